// Group I, bonus games: stands in for the game server's six bonus games (the plays of a day, free
// and bought, entering one, the rewards of each stage won, the damage dealt) and the mid-autumn
// event's rewards. Rewards come from the game table and each game's rows (CalraVik1..6), at the
// stage the player reached, doubled in hard mode.
using System;
using System.Collections.Generic;
using protoNet;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>The level each game opens at, as the client gates them (UI_CalraVikMain).</summary>
		static readonly Dictionary<int, int> gameLevel = new Dictionary<int, int> { { 101, 15 }, { 102, 20 }, { 103, 35 }, { 104, 10 }, { 105, 30 }, { 106, 40 } };
		/// <summary>ID_Game_Enter's codes the client knows (UI_CalraVikMain.NetData).</summary>
		const int enterOk = 1, enterNotOpen = 2, enterNoPlays = 3, enterNoGems = 4;
		/// <summary>A card drop chance (CalraVik2/4 cardDrop) and the weights of cardList are out of this.</summary>
		const int dropScale = 10000000;
		/// <summary>
		/// The mid-autumn event: reward id, the card it gives (333/444/555, as UI_Zhongqiu shows them)
		/// or 0 for the mall item of that id, and how many of it a claim gives; each is claimed once.
		/// It runs zhongDays from the server's start.
		/// </summary>
		static readonly int[][] zhongRewards = { new[] { 333, 1020, 1 }, new[] { 444, 1007, 1 }, new[] { 555, 1001, 1 }, new[] { 915, 0, 3 } };
		const int zhongDays = 7;
		public DateTime zhongEnd = DateTime.Now.AddDays(zhongDays);
		/// <summary>ID_Zhong_Res codes (UI_Zhongqiu.NetData): 1 taken already, 2 over, 3 card bag full, 4 given.</summary>
		const int zhongTaken = 1, zhongOver = 2, zhongBagFull = 3, zhongGiven = 4;
		readonly Random gamesRandom = new Random();

		partial void RegisterGames()
		{
			handlers[MsgType.ID_Game_Enter] = (c, body) => GameEnter(c.account, Read<Msg_Int2>(body).id);
			handlers[MsgType.ID_Win_Game1] = (c, body) => WinGame(c.account, MsgType.ID_Win_Game1, Read<Msg_Int2>(body), Win1);
			handlers[MsgType.ID_Win_Game2] = (c, body) => WinGame(c.account, MsgType.ID_Win_Game2, Read<Msg_Int2>(body), Win2);
			handlers[MsgType.ID_Win_Game3] = (c, body) => WinGame(c.account, MsgType.ID_Win_Game3, Read<Msg_Int2>(body), Win3);
			handlers[MsgType.ID_Win_Game4] = (c, body) => WinGame(c.account, MsgType.ID_Win_Game4, Read<Msg_Int2>(body), Win4);
			handlers[MsgType.ID_Win_Game5] = (c, body) => WinGame(c.account, MsgType.ID_Win_Game5, Read<Msg_Int2>(body), Win5);
			handlers[MsgType.ID_Win_Game6] = (c, body) => WinGame(c.account, MsgType.ID_Win_Game6, Read<Msg_Int2>(body), Win6);
			// The damage of a fought stage; the client reads no answer.
			handlers[MsgType.ID_CalravikPower] = (c, body) => c.account.gameHit += Math.Max(0, Read<Msg_Int2>(body).id);
			handlers[MsgType.ID_Zhong_QiuYes] = (c, body) => ZhongTake(c.account, Read<Msg_Int2>(body).id);
			onLogin.Add(a =>
			{
				foreach (ConGame g in tables.games.Values)
				{
					if (GameOpen(g))
					{
						SendPlays(a, g.id);
					}
				}
				if (DateTime.Now < zhongEnd)
				{
					foreach (int[] r in zhongRewards)
					{
						Send(a, MsgType.ID_Zhong_Qiu, r[0], r[2]);
					}
				}
			});
		}

		/// <summary>A game is open within its hours of the day (startTime to endTime).</summary>
		static bool GameOpen(ConGame g)
		{
			int h = DateTime.Now.Hour;
			return h >= g.startTime && h < g.endTime;
		}

		/// <summary>The plays used today of a game, free and bought (counted afresh each day).</summary>
		int PlaysUsed(Account a, Dictionary<int, int> used, int game)
		{
			if (a.gameDay != DateTime.Today)
			{
				a.gameDay = DateTime.Today;
				a.gameFreeUsed.Clear();
				a.gameBuyUsed.Clear();
			}
			int n;
			return used.TryGetValue(game, out n) ? n : 0;
		}

		/// <summary>ID_Game_New {game, free plays used, bought plays used}: the client takes them from the table's allowance.</summary>
		void SendPlays(Account a, int game)
		{
			Send(a, MsgType.ID_Game_New, game, PlaysUsed(a, a.gameFreeUsed, game), PlaysUsed(a, a.gameBuyUsed, game));
		}

		/// <summary>
		/// Q ID_Game_Enter {game}: a game closed now or above the player's level gets 2; a free play
		/// left is used; else a play is bought for the game's needMoney gems (4 when short, ID_Gift_Rmb
		/// when paid); with none left to buy 3. A play used starts a run: R ID_Game_New, then ID_Game_Enter {1}.
		/// </summary>
		void GameEnter(Account a, int game)
		{
			ConGame g;
			int code = enterOk;
			if (!tables.games.TryGetValue(game, out g) || !GameOpen(g) || a.lv < gameLevel[game])
			{
				code = enterNotOpen;
			}
			else if (PlaysUsed(a, a.gameFreeUsed, game) < g.free)
			{
				a.gameFreeUsed[game] = PlaysUsed(a, a.gameFreeUsed, game) + 1;
			}
			else if (PlaysUsed(a, a.gameBuyUsed, game) >= g.buy)
			{
				code = enterNoPlays;
			}
			else if (a.rmb < g.needMoney)
			{
				code = enterNoGems;
			}
			else
			{
				a.rmb -= g.needMoney;
				a.gameBuyUsed[game] = PlaysUsed(a, a.gameBuyUsed, game) + 1;
				Send(a, MsgType.ID_Gift_Rmb, a.rmb, 0);
			}
			if (code == enterOk)
			{
				a.gameRun = game;
				a.gameStage = 0;
				SendPlays(a, game);
			}
			Send(a, MsgType.ID_Game_Enter, code, 0);
		}

		/// <summary>
		/// Q ID_Win_GameN {what the game sends, 1 hard / 0 normal}; R what the reward brings (ID_Money,
		/// ID_Gift_Rmb, ID_Card_Add, the bag's ID_Item_Buy, ID_Buff, ID_Level_Up), then ID_Win_GameN
		/// (Msg_WinItem). The game's rule gives the stage won (0 for a win that is not the next stage
		/// of the run under way: it gives nothing); the run ends at the game's last stage.
		/// </summary>
		void WinGame(Account a, MsgType type, Msg_Int2 m, Func<Account, Msg_Int2, Msg_WinItem, int> rule)
		{
			Msg_WinItem win = new Msg_WinItem();
			int game = 101 + Array.IndexOf(gameWins, type);
			if (a.gameRun == game)
			{
				Msg_WinItem got = new Msg_WinItem();
				int stage = rule(a, m, got);
				if (stage == a.gameStage + 1 && stage <= tables.games[game].count)
				{
					win = got;
					a.gameStage = stage;
					if (stage == tables.games[game].count)
					{
						a.gameRun = 0;
					}
					Pay(a, win, m.state == 1);
					if (game == 104)
					{
						// The boss's buff (upType 1 attack, 2 hp, 3 heal: UI_MyInfo's Buff_g_atk 5, Buff_g_hp 6, Buff_g_re 4).
						int up = tables.calraVik4[m.id].upType;
						AddBuff(a, up == 1 ? 5 : up == 2 ? 6 : 4);
					}
				}
			}
			Send(a, type, win);
		}

		/// <summary>Gives the win (amounts doubled in hard mode) and tells the client what changed.</summary>
		void Pay(Account a, Msg_WinItem win, bool hard)
		{
			int times = hard ? 2 : 1;
			win.money *= times;
			win.exp *= times;
			win.rmb *= times;
			foreach (Msg_Int2 item in win.items)
			{
				item.state *= times;
				BagPut(a, item.id, BagHeld(a, item.id) + item.state);
			}
			foreach (Msg_Int2 card in win.cards)
			{
				Msg_Card c = a.AddCard(card.id);
				card.state = c.id;
				Send(a, MsgType.ID_Card_Add, c);
			}
			if (win.money > 0)
			{
				a.money += win.money;
				Send(a, MsgType.ID_Money, a.money, 0);
			}
			if (win.rmb > 0)
			{
				a.rmb += win.rmb;
				Send(a, MsgType.ID_Gift_Rmb, a.rmb, 0);
			}
			if (win.exp > 0)
			{
				GainExp(a, win.exp);
			}
		}

		static void AddItem(Msg_WinItem win, int item, int count)
		{
			if (count > 0)
			{
				Msg_Int2 m = new Msg_Int2();
				m.id = item;
				m.state = count;
				win.items.Add(m);
			}
		}

		static void WinCard(Msg_WinItem win, int itemid)
		{
			Msg_Int2 m = new Msg_Int2();
			m.id = itemid;
			win.cards.Add(m);
		}

		/// <summary>A card of "id;weight|..." by weight, if the drop chance (out of dropScale) comes up.</summary>
		void DrawCard(Msg_WinItem win, int chance, string list)
		{
			if (gamesRandom.Next(dropScale) >= chance)
			{
				return;
			}
			string[] rows = list.Split('|');
			int total = 0;
			foreach (string r in rows)
			{
				total += int.Parse(r.Split(';')[1]);
			}
			int roll = gamesRandom.Next(total);
			foreach (string r in rows)
			{
				roll -= int.Parse(r.Split(';')[1]);
				if (roll < 0)
				{
					WinCard(win, int.Parse(r.Split(';')[0]));
					return;
				}
			}
		}

		/// <summary>
		/// Game 101, {the stage after the one won}: the CalraVik1 row whose stages hold it. Gold is the
		/// monsters' attack and exp a tenth of their hp (UI_FightFun1.GetOtherAtk/GetOtherHp), the
		/// boss's (times addBoss) on the row's last stage, which adds addExp and the row's card;
		/// 1 to maxDrop Card Fragments.
		/// </summary>
		int Win1(Account a, Msg_Int2 m, Msg_WinItem win)
		{
			int stage = m.id - 1;
			foreach (CalraVik1 r in tables.calraVik1.Values)
			{
				if (stage >= r.star && stage <= r.end)
				{
					int grow = (int)(stage / 10f);
					float atk = r.addAtk * stage + stage * r.growAtk * grow;
					float hp = r.addHp * stage + stage * r.growHp * grow;
					if (stage == r.end)
					{
						atk *= r.addBoss;
						hp *= r.addBoss;
						win.exp = r.addExp;
						WinCard(win, r.itemId);
					}
					win.money = (int)atk;
					win.exp += (int)(hp / 10);
					AddItem(win, fragmentItem, gamesRandom.Next(1, r.maxDrop + 1));
					return stage;
				}
			}
			return 0;
		}

		/// <summary>Game 102, {element block + stage} (UI_FightFun2): that CalraVik2 row's exp1, itemID x itemCount and maybe a card.</summary>
		int Win2(Account a, Msg_Int2 m, Msg_WinItem win)
		{
			CalraVik2 r;
			if (!tables.calraVik2.TryGetValue(m.id, out r))
			{
				return 0;
			}
			win.exp = r.exp1;
			AddItem(win, r.itemID, r.itemCount);
			DrawCard(win, r.cardDrop, r.cardList);
			return m.id % 100;
		}

		/// <summary>Game 103, {stage}: that CalraVik3 row's exp, 1 to maxDrop of its itemId and its boss's card.</summary>
		int Win3(Account a, Msg_Int2 m, Msg_WinItem win)
		{
			CalraVik3 r;
			if (!tables.calraVik3.TryGetValue(m.id, out r))
			{
				return 0;
			}
			win.exp = r.exp;
			AddItem(win, r.itemId, gamesRandom.Next(1, r.maxDrop + 1));
			WinCard(win, r.cardId);
			return m.id;
		}

		/// <summary>Game 104, {boss picked}: maybe a card of that CalraVik4 row (WinGame starts its buff).</summary>
		int Win4(Account a, Msg_Int2 m, Msg_WinItem win)
		{
			CalraVik4 r;
			if (!tables.calraVik4.TryGetValue(m.id, out r))
			{
				return 0;
			}
			DrawCard(win, r.cardDrop, r.cardList);
			return 1;
		}

		/// <summary>Game 105, {wheel's pick}: that CalraVik5 row's gold, gems (yb), exp and Card Fragments (piece).</summary>
		int Win5(Account a, Msg_Int2 m, Msg_WinItem win)
		{
			CalraVik5 r;
			if (!tables.calraVik5.TryGetValue(m.id, out r))
			{
				return 0;
			}
			win.money = r.gold;
			win.rmb = r.yb;
			win.exp = r.exp;
			AddItem(win, fragmentItem, r.piece);
			return 1;
		}

		/// <summary>Game 106, {damage}: a gold for each goldTimes of damage, the damage up to the boss's hp.</summary>
		int Win6(Account a, Msg_Int2 m, Msg_WinItem win)
		{
			win.money = Math.Min(Math.Max(0, m.id), tables.calraVik6.bossHp) / tables.calraVik6.goldTimes;
			return 1;
		}

		/// <summary>
		/// Q ID_Zhong_QiuYes {reward}: after the event or for a reward it has not, R ID_Zhong_Res {2};
		/// taken already {1}; a card with the card bag full {3}; else the cards (ID_Card_Add) or the
		/// items (ID_Item_Buy) and ID_Zhong_Res {4}.
		/// </summary>
		void ZhongTake(Account a, int id)
		{
			int[] reward = Array.Find(zhongRewards, r => r[0] == id);
			int code = zhongGiven;
			if (reward == null || DateTime.Now >= zhongEnd)
			{
				code = zhongOver;
			}
			else if (a.zhongTaken.Contains(id))
			{
				code = zhongTaken;
			}
			else if (reward[1] > 0 && a.cards.Count >= bagCards)
			{
				code = zhongBagFull;
			}
			else
			{
				a.zhongTaken.Add(id);
				if (reward[1] > 0)
				{
					for (int i = 0; i < reward[2]; i++)
					{
						Send(a, MsgType.ID_Card_Add, a.AddCard(reward[1]));
					}
				}
				else
				{
					BagPut(a, id, BagHeld(a, id) + reward[2]);
				}
			}
			Send(a, MsgType.ID_Zhong_Res, code, 0);
		}
	}
}
