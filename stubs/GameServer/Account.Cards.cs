// The player's part that the card requests keep beyond Account.cs (cards, team): the items that
// star-up spends (card fragments 106 and the element stones 110-114), as the client's
// UI_Bag.mBagList holds them.
using System.Collections.Generic;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>Item id to the count held.</summary>
		public readonly Dictionary<int, int> bag = new Dictionary<int, int>();
	}
}
