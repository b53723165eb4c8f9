// Group I's part of a player of the server stand-in: the bonus games' plays used today, the run
// under way, the damage dealt in them, and the mid-autumn rewards taken.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>The day the plays below were counted on; by game id, the free and the bought plays used.</summary>
		public DateTime gameDay;
		public readonly Dictionary<int, int> gameFreeUsed = new Dictionary<int, int>();
		public readonly Dictionary<int, int> gameBuyUsed = new Dictionary<int, int>();
		/// <summary>The game of the play under way (0 when none) and the stages of it won so far.</summary>
		public int gameRun;
		public int gameStage;
		/// <summary>The damage dealt in bonus games, all told (ID_CalravikPower).</summary>
		public long gameHit;
		/// <summary>The mid-autumn rewards taken (reward ids).</summary>
		public readonly HashSet<int> zhongTaken = new HashSet<int>();
	}
}
