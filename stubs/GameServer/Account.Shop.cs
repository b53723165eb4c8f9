// Group E's part of a player of the server stand-in: the bag, friend points, the shop's daily
// discount stock, redeemed codes and what the player has paid for Gems.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>Bag: item id to count.</summary>
		public readonly Dictionary<int, int> bag = new Dictionary<int, int>();
		/// <summary>Friend points: greetings earn them, the recruiter's btn4 spends them.</summary>
		public int friendPoints;
		/// <summary>Gems bought by a top-up. UC credits them through the game server's notify URL;
		/// the stand-in's UC answers unpaid, so only a test sets this.</summary>
		public int paid;
		/// <summary>Discount units bought on shopDay, by item id.</summary>
		public readonly Dictionary<int, int> shopBought = new Dictionary<int, int>();
		public DateTime shopDay;
		/// <summary>Redeem codes this player has used.</summary>
		public readonly HashSet<string> codesUsed = new HashSet<string>();
	}
}
