// Group F, the hub: stands in for the game server's farm, daily login reward, profile, player
// level and buffs, tasks and rankings. Times are the server's clock; every amount comes from the
// player's state and the config tables (the task table's rewards, the Player row's exp figures).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using protoNet;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>A seed ripens in this many seconds; a harvest gives this much gold per player level.</summary>
		public const int FarmSeconds = 60;
		const int farmGoldPerLv = 50;
		/// <summary>Bounty refreshes a day, the wait before a free one, and the gems one costs before then.</summary>
		const int flashPerDay = 5;
		const int flashWait = 1800;
		const int flashGems = 10;
		/// <summary>Buffs from items last an hour (UI_MyInfo: Buff_i_atk 2, Buff_i_hp 3), others a day; 7 doubles exp.</summary>
		const int buffExp = 7;
		/// <summary>Rows a ranking shows, and the ranks whose players may take the board's reward.</summary>
		const int boardRows = 20;
		const int rewardRanks = 3;
		/// <summary>Each board's reward (UI_TopList shows 904..906 as lbExp1..3); hello gives a friendship badge.</summary>
		static readonly Dictionary<int, int> boardReward = new Dictionary<int, int> { { 1, 904 }, { 2, 905 }, { 3, 107 }, { 4, 906 } };

		static readonly MsgType[] gameWins = { MsgType.ID_Win_Game1, MsgType.ID_Win_Game2, MsgType.ID_Win_Game3, MsgType.ID_Win_Game4, MsgType.ID_Win_Game5, MsgType.ID_Win_Game6 };
		/// <summary>
		/// What each bounty (task type 1) counts, by task id: the requests that advance it. The goal
		/// is the first number of the task's taskInfo text ("Defeat 10 goblins.").
		/// </summary>
		static readonly Dictionary<int, MsgType[]> bountyRequests = new Dictionary<int, MsgType[]>
		{
			{ 201, new MsgType[] { MsgType.ID_Win_Pve } },
			{ 202, new MsgType[] { MsgType.ID_Town_Get } },
			{ 203, new MsgType[] { MsgType.ID_Gift_Rmb, MsgType.ID_Gift_Rmb11, MsgType.ID_Gift_Point, MsgType.ID_Gift_Frame } },
			{ 204, new MsgType[] { MsgType.ID_Scene_Go } },
			{ 205, new MsgType[] { MsgType.ID_Card_Sale } },
			{ 206, new MsgType[] { MsgType.ID_Mail } },
			{ 207, gameWins },
			{ 208, new MsgType[] { MsgType.ID_Item_Buy } },
		};

		partial void RegisterHub()
		{
			handlers[MsgType.ID_Farm_Seed] = (c, body) => FarmSeed(c.account);
			handlers[MsgType.ID_Farm_Get] = (c, body) => FarmGet(c.account);
			handlers[MsgType.ID_Day_Gift] = (c, body) => DayReward(c.account);
			handlers[MsgType.ID_Mysign] = (c, body) =>
			{
				c.account.sign = Read<Msg_Int_Str>(body).name;
				Send(c.account, MsgType.ID_Mysign, c.account.id, c.account.sign);
			};
			handlers[MsgType.ID_Task] = (c, body) => TaskAccept(c.account, Read<Msg_Int2>(body).id);
			handlers[MsgType.ID_Task_Remove] = (c, body) => TaskGiveUp(c.account, Read<Msg_Int2>(body).id);
			handlers[MsgType.ID_Task_Finish] = (c, body) =>
			{
				Msg_Int2 m = Read<Msg_Int2>(body);
				if (m.state == 2)
				{
					TaskPaidFinish(c.account, m.id);
				}
				else
				{
					TaskReceive(c.account, m.id);
				}
			};
			handlers[MsgType.ID_Task_Flash] = (c, body) => TaskFlash(c.account);
			handlers[MsgType.ID_GetLB_LV] = (c, body) => Rankings(c.account);
			handlers[MsgType.ID_GetLB_Take] = (c, body) => RankingTake(c.account, Read<Msg_Int2>(body).id);
			onLogin.Add(HubLogin);
		}

		void HubLogin(Account a)
		{
			if (a.farmSown != null)
			{
				SendFarm(a);
			}
			foreach (int buff in a.buffs.Keys.ToList())
			{
				int passed = (int)(DateTime.Now - a.buffs[buff]).TotalSeconds;
				if (passed > BuffSeconds(buff))
				{
					a.buffs.Remove(buff);
				}
				else
				{
					Send(a, MsgType.ID_Buff, buff, passed);
				}
			}
			// Days in a row: a login the day after the last one adds a day, a gap starts again.
			DateTime today = DateTime.Today;
			if (a.loginDay != today)
			{
				a.loginDays = a.loginDay == today.AddDays(-1) ? a.loginDays + 1 : 1;
				a.loginDay = today;
			}
			// The reward screen would take the tutorial's place on the main screen: not before it ends.
			if (!a.tutorial && a.rewardDay != today)
			{
				Send(a, MsgType.ID_Day_Gift, a.loginDays, 0);
			}
			NextMainTask(a);
			CheckTasks(a);
			foreach (KeyValuePair<int, int> t in a.tasks)
			{
				Send(a, MsgType.ID_Task, t.Key, t.Value);
			}
			FlashDay(a);
			Send(a, MsgType.ID_Task_Flash, FlashPassed(a), flashWait);
			Send(a, MsgType.ID_Task_Num, a.flashLeft, 0);
		}

		// ---- farm ----

		void FarmSeed(Account a)
		{
			if (a.farmSown == null)
			{
				a.farmSown = DateTime.Now;
			}
			SendFarm(a);
		}

		/// <summary>ID_Farm_Seed Int3(plot, seconds grown, seconds to ripen).</summary>
		void SendFarm(Account a)
		{
			int grown = (int)Math.Min(FarmSeconds, (DateTime.Now - a.farmSown.Value).TotalSeconds);
			Send(a, MsgType.ID_Farm_Seed, 1, grown, FarmSeconds);
		}

		void FarmGet(Account a)
		{
			if (a.farmSown == null)
			{
				Send(a, MsgType.ID_Farm_Del, null);
				return;
			}
			if ((DateTime.Now - a.farmSown.Value).TotalSeconds < FarmSeconds)
			{
				SendFarm(a);
				return;
			}
			int gold = farmGoldPerLv * a.lv;
			a.farmSown = null;
			a.money += gold;
			Send(a, MsgType.ID_Money, a.money, 0);
			Send(a, MsgType.ID_Farm_Get, gold, 0);
			Send(a, MsgType.ID_Farm_Del, null);
		}

		// ---- daily reward ----

		/// <summary>
		/// Gold for each day in a row up to a week; from day 8, 15 and 22 the extra rewards that
		/// UI_LoginReward's reward1..3 labels announce (gems, then more gems). Taken today: item 3,
		/// which the client reads as "nothing to spin".
		/// </summary>
		void DayReward(Account a)
		{
			Msg_ReInt2 m = new Msg_ReInt2();
			if (a.rewardDay == DateTime.Today || a.tutorial)
			{
				m.msg.Add(Pair(3, 0));
				Send(a, MsgType.ID_Day_Reward, m);
				return;
			}
			a.rewardDay = DateTime.Today;
			int gold = 100 * Math.Min(a.loginDays, 7);
			int gems = (a.loginDays >= 8 ? 5 : 0) + (a.loginDays >= 15 ? 5 : 0) + (a.loginDays >= 22 ? 10 : 0);
			a.money += gold;
			Send(a, MsgType.ID_Money, a.money, 0);
			m.msg.Add(Pair(1, gold));
			if (gems > 0)
			{
				a.rmb += gems;
				Send(a, MsgType.ID_Gift_Rmb, a.rmb, 0);
				m.msg.Add(Pair(2, gems));
			}
			Send(a, MsgType.ID_Day_Reward, m);
		}

		static Msg_Int2 Pair(int id, int state)
		{
			Msg_Int2 p = new Msg_Int2();
			p.id = id;
			p.state = state;
			return p;
		}

		// ---- level and buffs ----

		/// <summary>
		/// The exp a player of level lv must have in all to reach the next level, as the client's
		/// VGet.Player_Exp counts it: the sum over levels 1..lv of l*l*(l+addExp)+baseExp.
		/// </summary>
		public int ExpToNext(int lv)
		{
			int result = 0;
			for (int l = lv; l > 0; l--)
			{
				result += l * l * (l + tables.player.addExp) + tables.player.baseExp;
			}
			return result;
		}

		/// <summary>
		/// Adds player exp (doubled under the exp buff) and levels up while it passes the threshold;
		/// tells the client by ID_Level_Up (new level, or 0 without a level-up; the exp).
		/// </summary>
		public void GainExp(Account a, int exp)
		{
			if (a.buffs.ContainsKey(buffExp))
			{
				exp *= 2;
			}
			a.exp += exp;
			bool up = false;
			while (a.lv < tables.player.maxLv && a.exp >= ExpToNext(a.lv))
			{
				a.lv++;
				up = true;
			}
			Send(a, MsgType.ID_Level_Up, up ? a.lv : 0, a.exp);
			if (up)
			{
				Send(a, MsgType.ID_Max_AP, MaxAp(a), 0);
			}
		}

		/// <summary>Starts (or starts again) a buff, as an item's use does, and tells the client.</summary>
		public void AddBuff(Account a, int buff)
		{
			a.buffs[buff] = DateTime.Now;
			Send(a, MsgType.ID_Buff, buff, 0);
		}

		static int BuffSeconds(int buff)
		{
			return buff == 2 || buff == 3 ? 3600 : 86400;
		}

		// ---- tasks ----

		/// <summary>After each request of a player: bounty progress, then tasks now done.</summary>
		partial void HubAfter(Conn c, MsgType type, byte[] body)
		{
			Account a = c.account;
			if (a == null)
			{
				return;
			}
			if (type == MsgType.ID_Mail && Read<Msg_Mail>(body).title != "#hello#")
			{
				return;
			}
			int step = type == MsgType.ID_Card_Sale ? Read<Msg_ReInt2>(body).msg.Count : 1;
			if (gameWins.Contains(type))
			{
				a.gamePoints += step;
			}
			if (type == MsgType.ID_Mail)
			{
				a.helloPoints += step;
			}
			foreach (KeyValuePair<int, MsgType[]> b in bountyRequests)
			{
				int state;
				if (b.Value.Contains(type) && a.tasks.TryGetValue(b.Key, out state) && state == 1)
				{
					int n;
					a.taskCount.TryGetValue(b.Key, out n);
					a.taskCount[b.Key] = n + step;
				}
			}
			CheckTasks(a);
		}
		partial void HubAfter(Conn c, MsgType type, byte[] body);

		/// <summary>Marks done (state 2, told to the client) each task under way whose goal is met.</summary>
		void CheckTasks(Account a)
		{
			foreach (int id in a.tasks.Keys.ToList())
			{
				if (a.tasks[id] == 1 && TaskDone(a, id))
				{
					a.tasks[id] = 2;
					Send(a, MsgType.ID_Task, id, 2);
				}
			}
		}

		/// <summary>
		/// A main task's goal read off the player's state (its taskInfo text says which); a bounty's
		/// by the requests counted against the number in its text.
		/// </summary>
		bool TaskDone(Account a, int id)
		{
			switch (id)
			{
				case 101: return a.sceneId[1] > 101 || a.scenePass[1] >= 1;
				case 102: return a.sceneId[1] > 101;
				case 103: return a.team.Count >= 5;
				case 104: return a.cards.Values.Any(c => c.lv >= 5);
				case 105: return a.sceneId[1] > 102;
				case 106: return a.cards.Values.Any(c => tables.cards.ContainsKey(c.itemid) && c.star > tables.cards[c.itemid].star);
			}
			int n;
			a.taskCount.TryGetValue(id, out n);
			Match goal = Regex.Match(tables.tasks[id].taskInfo, "[0-9]+");
			return bountyRequests.ContainsKey(id) && n >= (goal.Success ? int.Parse(goal.Value) : 1);
		}

		/// <summary>The first main task (type other than 1) not yet received is under way.</summary>
		void NextMainTask(Account a)
		{
			foreach (Task t in tables.tasks.Values.OrderBy(t => t.taskId))
			{
				if (t.type != 1 && !a.tasksReceived.Contains(t.taskId))
				{
					if (!a.tasks.ContainsKey(t.taskId))
					{
						a.tasks[t.taskId] = 1;
					}
					return;
				}
			}
		}

		void TaskAccept(Account a, int id)
		{
			Task t;
			if (!tables.tasks.TryGetValue(id, out t) || t.type != 1 && !a.tasks.ContainsKey(id))
			{
				return;
			}
			if (!a.tasks.ContainsKey(id))
			{
				a.tasks[id] = 1;
				a.taskCount[id] = 0;
			}
			Send(a, MsgType.ID_Task, id, a.tasks[id]);
		}

		void TaskGiveUp(Account a, int id)
		{
			Task t;
			if (tables.tasks.TryGetValue(id, out t) && t.type == 1)
			{
				a.tasks.Remove(id);
				a.taskCount.Remove(id);
				Send(a, MsgType.ID_Task_Remove, id, 0);
			}
		}

		/// <summary>Gems to finish a bounty at once: one per 100 gold of its reward.</summary>
		int FinishGems(int id)
		{
			return Math.Max(1, tables.tasks[id].minMoney / 100);
		}

		void TaskPaidFinish(Account a, int id)
		{
			int state;
			if (!a.tasks.TryGetValue(id, out state) || tables.tasks[id].type != 1)
			{
				return;
			}
			if (state == 1)
			{
				if (a.rmb < FinishGems(id))
				{
					Send(a, MsgType.ID_Task_Error, 2, 0);
					return;
				}
				a.rmb -= FinishGems(id);
				a.tasks[id] = 2;
				Send(a, MsgType.ID_Gift_Rmb, a.rmb, 0);
			}
			Send(a, MsgType.ID_Task, id, a.tasks[id]);
		}

		/// <summary>A done task's reward from the task table: gold, gems, exp and friend points.</summary>
		void TaskReceive(Account a, int id)
		{
			int state;
			if (!a.tasks.TryGetValue(id, out state))
			{
				return;
			}
			if (state != 2)
			{
				Send(a, MsgType.ID_Task, id, state);
				return;
			}
			Task t = tables.tasks[id];
			a.tasks.Remove(id);
			a.taskCount.Remove(id);
			Send(a, MsgType.ID_Task_Remove, id, 0);
			Send(a, MsgType.ID_Task_Finish, id, 0);
			a.money += t.minMoney;
			Send(a, MsgType.ID_Money, a.money, 0);
			if (t.rmb > 0)
			{
				a.rmb += t.rmb;
				Send(a, MsgType.ID_Gift_Rmb, a.rmb, 0);
			}
			a.friendPoints += t.friend;
			Send(a, MsgType.ID_Friend_point, a.friendPoints, 0);
			GainExp(a, (int)t.minExp);
			if (t.type != 1)
			{
				a.tasksReceived.Add(id);
				NextMainTask(a);
				CheckTasks(a);
				foreach (KeyValuePair<int, int> next in a.tasks)
				{
					if (tables.tasks[next.Key].type != 1)
					{
						Send(a, MsgType.ID_Task, next.Key, next.Value);
					}
				}
			}
		}

		void FlashDay(Account a)
		{
			if (a.flashDay != DateTime.Today)
			{
				a.flashDay = DateTime.Today;
				a.flashLeft = flashPerDay;
			}
		}

		int FlashPassed(Account a)
		{
			return (int)Math.Min(flashWait, (DateTime.Now - a.flashAt).TotalSeconds);
		}

		/// <summary>
		/// A bounty refresh: none left today is error 1; before the wait is over it costs gems
		/// (short: error 2). Then ID_Task_Flash (seconds passed, wait) and ID_Task_Num (refreshes left).
		/// </summary>
		void TaskFlash(Account a)
		{
			FlashDay(a);
			if (a.flashLeft <= 0)
			{
				Send(a, MsgType.ID_Task_Error, 1, 0);
				return;
			}
			if (FlashPassed(a) < flashWait)
			{
				if (a.rmb < flashGems)
				{
					Send(a, MsgType.ID_Task_Error, 2, 0);
					return;
				}
				a.rmb -= flashGems;
				Send(a, MsgType.ID_Gift_Rmb, a.rmb, 0);
			}
			a.flashLeft--;
			a.flashAt = DateTime.Now;
			Send(a, MsgType.ID_Task_Flash, 0, flashWait);
			Send(a, MsgType.ID_Task_Num, a.flashLeft, 0);
		}

		// ---- rankings ----

		/// <summary>
		/// The player's power, as the client's VGet.MyAtk counts it: over the team's cards, atk, hp
		/// and re (VGet.Card_Atk/Card_Hp/Card_Re: base*star + lv*add*(int)(lv/10+1)) weighted by the
		/// Player row's baseAtk, baseHp and baseRe.
		/// </summary>
		public int Power(Account a)
		{
			float hp = 0, atk = 0, re = 0;
			foreach (int id in a.team.Values)
			{
				Msg_Card c;
				ConCard cc;
				if (!a.cards.TryGetValue(id, out c) || !tables.cards.TryGetValue(c.itemid, out cc))
				{
					continue;
				}
				int t = (int)(c.lv / 10.0f + 1);
				atk += (int)(cc.baseAtt * c.star + c.lv * cc.addAtt * t);
				hp += (int)(cc.baseHp * c.star + c.lv * cc.addHp * t);
				re += (int)(cc.baseRe * c.star + c.lv * cc.addRe * t);
			}
			return (int)(atk * tables.player.baseAtk + hp * tables.player.baseHp + re * tables.player.baseRe);
		}

		/// <summary>The players it holds (those past naming), best first, on board 1 lv, 2 fight, 3 hello, 4 game.</summary>
		List<Account> Board(int board)
		{
			IEnumerable<Account> all = accounts.Values.Where(p => p.nick.Length > 0);
			switch (board)
			{
				case 1: return all.OrderByDescending(p => p.lv).ThenByDescending(p => p.exp).ThenBy(p => p.id).ToList();
				case 2: return all.OrderByDescending(p => Power(p)).ThenBy(p => p.id).ToList();
				case 3: return all.OrderByDescending(p => p.helloPoints).ThenBy(p => p.id).ToList();
				default: return all.OrderByDescending(p => p.gamePoints).ThenBy(p => p.id).ToList();
			}
		}

		static int BoardValue(Server s, Account p, int board)
		{
			return board == 4 ? p.gamePoints : board == 3 ? p.helloPoints : s.Power(p);
		}

		/// <summary>Ranks from 1; 0 when not on the board.</summary>
		int Rank(Account a, int board)
		{
			return Board(board).IndexOf(a) + 1;
		}

		/// <summary>The top ranks with something to show (greetings, games won) take a reward once a day.</summary>
		bool CanTake(Account a, int board)
		{
			if (a.takenDay != DateTime.Today)
			{
				a.takenDay = DateTime.Today;
				a.taken.Clear();
			}
			int rank = Rank(a, board);
			return rank > 0 && rank <= rewardRanks && BoardValue(this, a, board) > 0 && !a.taken.Contains(board);
		}

		/// <summary>
		/// The level, fight and game boards, each row Int4(rank, value, lv, id, name) sent from the
		/// last row up (the client turns them round), then the reward flags and the player's ranks.
		/// </summary>
		void Rankings(Account a)
		{
			MsgType[] types = { MsgType.ID_GetLB_LV, MsgType.ID_GetLB_Fight, MsgType.ID_GetLB_Game };
			int[] boards = { 1, 2, 4 };
			for (int b = 0; b < 3; b++)
			{
				List<Account> rows = Board(boards[b]);
				for (int i = Math.Min(rows.Count, boardRows) - 1; i >= 0; i--)
				{
					Send(a, types[b], Int4(i + 1, BoardValue(this, rows[i], boards[b]), rows[i].lv, rows[i].id, rows[i].nick));
				}
			}
			Send(a, MsgType.ID_GetLB_Gift, Int4(CanTake(a, 1) ? 1 : 0, CanTake(a, 2) ? 1 : 0, CanTake(a, 4) ? 1 : 0, CanTake(a, 3) ? 1 : 0, null));
			Send(a, MsgType.ID_GetLB_All_Over, Int4(Rank(a, 1), Rank(a, 2), Rank(a, 4), 0, null));
		}

		static Msg_Int4 Int4(int x, int y, int z, int w, string name)
		{
			Msg_Int4 m = new Msg_Int4();
			m.a = x;
			m.b = y;
			m.c = z;
			m.d = w;
			m.name = name;
			return m;
		}

		/// <summary>ID_GetLB_Take Int2(reward item, board); 99 when the player may not take it.</summary>
		void RankingTake(Account a, int board)
		{
			if (!boardReward.ContainsKey(board) || !CanTake(a, board))
			{
				Send(a, MsgType.ID_GetLB_Take, 0, 99);
				return;
			}
			a.taken.Add(board);
			BagPut(a, boardReward[board], BagHeld(a, boardReward[board]) + 1);
			Send(a, MsgType.ID_GetLB_Take, boardReward[board], board);
		}
	}
}
