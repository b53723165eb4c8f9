// Group F's part of a player of the server stand-in: the farm plot, login days, buffs, tasks,
// friend points and what the rankings count.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>When the farm plot was sown; null while the plot is empty.</summary>
		public DateTime? farmSown;
		/// <summary>The last day the player logged in, the days in a row so far, the day last rewarded.</summary>
		public DateTime loginDay;
		public int loginDays;
		public DateTime rewardDay;
		/// <summary>Buff id (UI_MyInfo.Buff) to the time it started.</summary>
		public readonly Dictionary<int, DateTime> buffs = new Dictionary<int, DateTime>();
		/// <summary>Task id to its state: 1 under way, 2 done and waiting to be received.</summary>
		public readonly SortedDictionary<int, int> tasks = new SortedDictionary<int, int>();
		/// <summary>Main tasks received; bounty progress (requests counted) by task id.</summary>
		public readonly HashSet<int> tasksReceived = new HashSet<int>();
		public readonly Dictionary<int, int> taskCount = new Dictionary<int, int>();
		/// <summary>Bounty refreshes left on flashDay, and when the last one was made.</summary>
		public int flashLeft;
		public DateTime flashDay;
		public DateTime flashAt;
		/// <summary>Bonus games won and friends greeted: the game and hello rankings.</summary>
		public int gamePoints;
		public int helloPoints;
		/// <summary>Ranking boards (1 lv, 2 fight, 3 hello, 4 game) whose reward was taken on takenDay.</summary>
		public readonly HashSet<int> taken = new HashSet<int>();
		public DateTime takenDay;
	}
}
