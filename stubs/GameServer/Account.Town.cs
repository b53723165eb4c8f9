// A player's town in the server stand-in: its level, the day's tax collections and raids.
using System;

namespace GameServer
{
	public partial class Account
	{
		public int townLv = 1;
		/// <summary>The day the counts below are for; a new day starts them again.</summary>
		public DateTime townDay;
		/// <summary>Free tax collections used today (at most ConTown.getCount).</summary>
		public int taxFree;
		/// <summary>Collections paid with gems today.</summary>
		public int taxPaid;
		public DateTime taxAt = DateTime.MinValue;
		public int raids;
	}

	/// <summary>A card of the occupier stationed in the owner's town.</summary>
	public class Occupation
	{
		public Account occupier;
		public Account owner;
		public int card;
		/// <summary>The card's state before it was stationed, given back on release.</summary>
		public int cardState;
		public DateTime start;
	}
}
