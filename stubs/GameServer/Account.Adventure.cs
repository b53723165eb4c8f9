// Group C's part of a player of the server stand-in: the stage being walked and the AP clock.
using System;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>The stage being walked (map id, stage) and the steps taken; map 0 when none.</summary>
		public int walkMap;
		public int walkPass;
		public int walkStep;
		/// <summary>A monster met on the walk (or its boss) that a won fight may claim.</summary>
		public bool walkMonster;
		/// <summary>The stage's boss was beaten: its ID_Scene_Pass may open the next stage.</summary>
		public bool bossBeaten;
		/// <summary>When the AP was last counted up (an AP comes back every Server.apSeconds).</summary>
		public DateTime apTime = DateTime.UtcNow;
	}
}
