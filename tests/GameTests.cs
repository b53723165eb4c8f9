using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using protoNet;
using Xunit;

// Group I: the bonus games' hub, modes 1-6 with their fights, buying plays, the mid-autumn rewards.
public class GameTests
{
	/// <summary>A new account past the tutorial at a level, its cards raised to 60 so fights end soon.</summary>
	static GameServer.Account Player(Play play, int lv)
	{
		GameServer.Account a = play.NewPlayer("Ivy", "btn1");
		a.tutorial = false;
		a.rewardDay = DateTime.Today;
		a.lv = lv;
		foreach (Msg_Card c in a.cards.Values)
		{
			c.lv = 60;
		}
		play.LogIn();
		play.WaitFor("[UI_Main]");
		return a;
	}

	/// <summary>Helper, line-up, fight: moves that line up three (the team's types first) until it ends.</summary>
	static void Fight(Play play, GameServer.Account a)
	{
		play.WaitFor("item(Clone)/lbName");
		play.Run("click item(Clone)", "click btnChoose", "wait 1", "click btnFight");
		play.WaitFor("11/group/bg");
		Win(play, a);
	}

	/// <summary>Moves that line up three (the team's types first) until the stage on the board ends.</summary>
	static void Win(Play play, GameServer.Account a)
	{
		for (int i = 0; i < 40 && !play.Shown.Contains("[UI_Victory]") && !play.Shown.Contains("[UI_MsgFail]"); i++)
		{
			// Between stages the board is away for a moment: a move waits for it.
			string shown = play.Shown;
			play.Run(shown.Contains("11/group/bg") ? Move(shown, a.team.Values.Select(id => a.cards[id].itemid).Append(1007), play.server.tables) : new[] { "wait 1" });
		}
		Assert.True(play.Shown.Contains("[UI_Victory]"), play.Shown);
		play.WaitFor("lbLv: Lv:");
	}

	/// <summary>
	/// A drag of a piece through one or two neighbouring slots (each passed swaps with it) that lines
	/// up the most threes, the team's colours counting triple: press, drags, release.
	/// </summary>
	public static string[] Move(string shown, IEnumerable<int> team, GameServer.Tables tables)
	{
		string[] pieces = { "", "btn023", "btn025", "btn024", "btn027", "btn026" };
		HashSet<string> mine = new HashSet<string>(team.Select(id => pieces[tables.cards[id].pro]));
		Dictionary<int, string> b = new Dictionary<int, string>();
		foreach (Match m in Regex.Matches(shown, @"^  (\d\d)/group/bg \((btn\d+)", RegexOptions.Multiline))
		{
			b[int.Parse(m.Groups[1].Value)] = m.Groups[2].Value;
		}
		int[] steps = { 1, -1, 10, -10 };
		List<int> best = new List<int> { 11, 12 };
		int bestScore = 0;
		foreach (int s in b.Keys)
		{
			foreach (int t1 in steps.Select(d => s + d).Where(b.ContainsKey))
			{
				foreach (int t2 in steps.Select(d => t1 + d).Where(t => t != s && b.ContainsKey(t)).Append(0))
				{
					List<int> path = t2 == 0 ? new List<int> { s, t1 } : new List<int> { s, t1, t2 };
					Dictionary<int, string> n = new Dictionary<int, string>(b);
					for (int i = 1; i < path.Count; i++)
					{
						string x = n[path[i - 1]];
						n[path[i - 1]] = n[path[i]];
						n[path[i]] = x;
					}
					int score = n.Sum(p => new[] { 1, 10 }.Count(d => n.GetValueOrDefault(p.Key + d) == p.Value
						&& n.GetValueOrDefault(p.Key + 2 * d) == p.Value) * (mine.Contains(p.Value) ? 3 : 1));
					if (score > bestScore)
					{
						bestScore = score;
						best = path;
					}
				}
			}
		}
		return new[] { "press " + best[0] }.Concat(best.Skip(1).Select(t => "drag " + (62.5 + (t % 10 - 1) * 103) + " " + (440 - (t / 10 - 1) * 96)))
			.Concat(new[] { "release", "wait 4" }).ToArray();
	}

	[Fact]
	public void HubRefusesAGameAboveTheLevelAndTheTowerGoesStageByStage()
	{
		using (Play play = new Play("i1"))
		{
			GameServer.Account a = Player(play, 20);
			play.Run("click btnGame", "wait 1");
			Assert.Equal(5, Regex.Matches(play.Shown, "lbCount: " + Base.GetLocMsg("UI_CalraVik_ExcessNum") + "3").Count);
			play.Run("click btnEnter#6");
			Assert.Contains("lbTip: " + Base.GetLocMsg("not_fun").Replace("%s", "40"), play.Shown);
			play.Run("click btnEnter#1", "click btnFight", "wait 1");
			Fight(play, a);
			// Stage 1 of row 1: gold the monsters' attack 40, exp a tenth of their hp 250.
			Assert.Contains("lbTitle: " + Base.GetLocMsg("UI_CalraVik_Acti1").Replace("%s", "1"), play.Shown);
			Assert.Contains("lbGoldNum: 40", play.Shown);
			Assert.Contains("lbExpNum: 25", play.Shown);
			Assert.Contains("Label: Card Fragment", play.Shown);
			play.Run("click btnNext2", "wait 1");
			Assert.DoesNotContain("[UI_Victory]", play.Shown);
			Assert.Matches(@"card\d/png \(s\d+\)", play.Shown);
			Assert.Equal(1, a.gameStage);
			Assert.Equal(1, a.gameFreeUsed[101]);
			// Stages 2 to 5 end row 1 of the tower's table and stage 6 starts row 2; the run is left there.
			for (int stage = 2; stage <= 5; stage++)
			{
				Win(play, a);
				play.Run("click btnNext2", "wait 1");
			}
			play.Run("click btnReturn", "click btnOK");
			play.WaitFor("[UI_Main]");
			// The next run starts again at row 1: stage 2 lines up three of its monsters.
			play.Run("click btnGame", "wait 1", "click btnEnter#1", "click btnFight", "wait 1");
			Fight(play, a);
			play.Run("click btnNext2", "wait 1");
			MatchCollection enemies = Regex.Matches(play.Shown, @"card\d/png \(s(\d+)\)");
			Assert.Equal(3, enemies.Count);
			Assert.All(enemies, m => Assert.Contains("mon#" + m.Groups[1].Value, DataMng.mCalraVik1[1].monsters));
		}
	}

	static T Field<T>(FightFun fight, string name)
	{
		return (T)typeof(FightFun).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(fight);
	}

	[Fact]
	public void ASixMatchSplashDropsEveryEnemyItKillsAndBuffsAndElementsCount()
	{
		using (Play play = new Play("i9"))
		{
			GameServer.Account a = Player(play, 20);
			// The guild's attack buff.
			play.server.AddBuff(a, 5);
			play.Run("click btnGame", "wait 1", "click btnEnter#1", "click btnFight", "wait 1");
			play.WaitFor("item(Clone)/lbName");
			play.Run("click item(Clone)", "click btnChoose", "wait 1");
			// A light Golem faces the dark Dusk Blade in slot 1, a Goblin and a Slime stand further off.
			UI_PreFight.tarList.Clear();
			UI_PreFight.tarList[1] = "mon#2005";
			UI_PreFight.tarList[3] = "mon#2001";
			UI_PreFight.tarList[5] = "mon#2002";
			play.Run("click btnFight");
			play.WaitFor("11/group/bg");
			UI_FightGame board = (UI_FightGame)DataMng.s_instance.mUI["UI_FightGame"];
			play.Until(() => board.mType == UI_FightGame.GameType.e_myTurn && board.nowType == UI_FightGame.FType.e_wait);
			FightFun fight = (FightFun)DataMng.s_instance.mUI["UI_FightFun1"];
			Dictionary<int, FightFun.FightData> self = Field<Dictionary<int, FightFun.FightData>>(fight, "mSelf");
			Dictionary<int, FightFun.FightData> other = Field<Dictionary<int, FightFun.FightData>>(fight, "mOther");
			Dictionary<int, int> power = Field<Dictionary<int, int>>(null, "mSelfPower");
			// Only the Dusk Blade matches; the Golem and the Slime outlast the turn.
			self[2].type = 0;
			self[6].type = 0;
			other[1].hp = 1000000;
			other[5].hp = 1000000;
			// Row 1 dark but for 12, whose dark comes up from 22; the rest a checker of water and thunder.
			foreach (int key in board.mSlots.Keys)
			{
				int r = key / 10, c = key % 10;
				board.mSlots[key].type = r == 1 ? (c == 2 ? 1 : 5) : key == 22 ? 5 : (r + c) % 2 == 0 ? 1 : 3;
				fight.SetOneSlot(key);
			}
			int hp = self[1].hp;
			play.Run("press 22", "drag 165.5 440", "release");
			int hit = 0;
			play.Until(() => (hit = power.GetValueOrDefault(1)) > 0);
			play.Until(() => play.Shown.Contains("[UI_FightFun1]") && !play.Shown.Contains("my1/Label: " + hp + "\n"));
			// The splash of six killed the Goblin although the Dusk Blade's own hit went to the Golem.
			Assert.DoesNotContain("card3/png", play.Shown);
			Assert.Contains("card1/png", play.Shown);
			// Dark on light is weak, the guild buff adds its buffUp percent, the leader's Dark Pact doubles dark.
			Assert.Equal((int)(VGet.Check_Attack_Up(hit, 5, 4) * (1f + DataMng.mCalraVik4[1].buffUp * 0.01f) * 2f), Field<int>(fight, "allHit"));
			// The Golem's 40 is strong on dark: 48 off the Dusk Blade.
			Assert.Contains("my1/Label: " + (hp - 48) + "\n", play.Shown);
		}
	}

	[Theory]
	[InlineData(2, "btnChoose", true)]
	[InlineData(3, null, false)]
	[InlineData(4, "btnChoose", false)]
	[InlineData(5, "btnScale", false)]
	public void EachModeChoosesEntersFightsAndShowsItsVictory(int mode, string spin, bool hard)
	{
		using (Play play = new Play("i" + mode))
		{
			if (mode == 3)
			{
				// Its first two stages with a single monster beside the boss.
				string rows = Path.Combine(play.config, "CalraVik3.json");
				File.WriteAllText(rows, File.ReadAllText(rows).Replace("\"mon#2001,mon#2002\"", "\"mon#2001\"").Replace("\"mon#2003,mon#2008,mon#2025\"", "\"mon#2003\""));
			}
			GameServer.Account a = Player(play, 35);
			play.Run("click btnGame", "wait 1", "click btnEnter#" + mode);
			if (hard)
			{
				play.Run("toggle cbHard on");
			}
			if (spin != null)
			{
				play.Run("click " + spin);
				play.WaitFor(spin + "/Label: " + Base.GetLocMsg("UI_CalraVik_ReChoose"));
				Assert.Contains("lbCount: " + Base.GetLocMsg("UI_Game_count").Replace("%s", "2").Replace("%k", "5"), play.Shown);
			}
			play.Run("click btnFight", "wait 1");
			Fight(play, a);
			Assert.Contains("lbTitle: " + Base.GetLocMsg("UI_CalraVik_Acti" + mode).Replace("%s", "1"), play.Shown);
			Assert.Equal(1, a.gameFreeUsed[100 + mode]);
			if (mode == 2)
			{
				// Stage 1 of the element spun: 50 exp and one stone, doubled in hard mode.
				Assert.Contains("lbExpNum: 100", play.Shown);
				Assert.Equal(2, a.bag[play.server.tables.calraVik2[UI_FightFun2.GetFightType() + 1].itemID]);
				play.Run("click btnNext2", "wait 1");
				Assert.Contains("[UI_FightFun2]", play.Shown);
			}
			else if (mode == 3)
			{
				Assert.Contains("lbExpNum: 100", play.Shown);
				Assert.Contains("Label: Goblin Chief", play.Shown);
				play.Run("click btnNext2", "wait 1");
				Assert.Contains("card1/png (s2003)", play.Shown);
				Assert.Contains("card3/png (s2041)", play.Shown);
				Assert.DoesNotContain("card2/png", play.Shown);
			}
			else if (mode == 4)
			{
				int up = play.server.tables.calraVik4[UI_CalraVik4.nowSelect].upType;
				Assert.True(a.buffs.ContainsKey(up == 1 ? 5 : up == 2 ? 6 : 4));
			}
			else
			{
				Assert.Contains("lbGoldNum: " + play.server.tables.calraVik5[UI_CalraVik5.nowSelect].gold, play.Shown);
			}
		}
	}

	[Fact]
	public void TheRaidRunsItsMinuteAndABoughtPlayStartsAFreshOne()
	{
		using (Play play = new Play("i6"))
		{
			GameServer.Account a = Player(play, 40);
			a.rmb = 100;
			play.Run("click btnGame", "wait 1", "click btnEnter#6", "click btnFight", "wait 1");
			Fight(play, a);
			Assert.Contains("lbGoldNum: " + a.gameHit / 10, play.Shown);
			play.Run("click btnNext2", "click btnGame", "wait 1", "click btnEnter#6");
			play.WaitFor("lbCount: " + Base.GetLocMsg("UI_Game_count").Replace("%s", "0").Replace("%k", "3"));
			play.Run("click btnFight");
			Assert.Contains("txtMsg: " + Base.GetLocMsg("UI_CalraVik_BuyMsg"), play.Shown);
			play.Run("click btnOK");
			play.WaitFor("item(Clone)/lbName");
			play.Run("click item(Clone)", "click btnChoose", "wait 1", "click btnFight");
			play.WaitFor("lbNum: " + Base.GetLocMsg("UI_CalraVik6"));
			play.WaitFor("11/group/bg");
			Assert.Equal(80, a.rmb);
			Assert.Equal(1, a.gameBuyUsed[106]);
			// A new minute: a move goes on fighting rather than ending on the last play's clock.
			play.Run(Move(play.Shown, new int[0], play.server.tables));
			Assert.DoesNotContain("[UI_Victory]", play.Shown);
		}
	}

	[Fact]
	public void ServerRefusesAboveTheLevelShortOfGemsOrPlaysAndPaysOnlyTheNextStage()
	{
		using (Play play = new Play("i7"))
		using (Peer peer = new Peer(play, "i7peer"))
		{
			GameServer.Account a = play.server.accounts["i7peer"];
			Func<MsgType, int, int, Msg_Int2> ask = (type, id, state) =>
			{
				lock (peer.got) peer.got.Clear();
				peer.Send(type, id, state);
				return peer.Get<Msg_Int2>(type);
			};
			Assert.Equal(2, ask(MsgType.ID_Game_Enter, 106, 0).id);
			a.lv = 40;
			Assert.Equal(1, ask(MsgType.ID_Game_Enter, 106, 0).id);
			a.rmb = 0;
			Assert.Equal(4, ask(MsgType.ID_Game_Enter, 106, 0).id);
			a.rmb = 50;
			Assert.Equal(1, ask(MsgType.ID_Game_Enter, 106, 0).id);
			Msg_Int3 plays = peer.Get<Msg_Int3>(MsgType.ID_Game_New);
			Assert.Equal(new[] { 106, 1, 1 }, new[] { plays.x, plays.y, plays.z });
			Assert.Equal(30, a.rmb);
			a.gameBuyUsed[106] = 3;
			Assert.Equal(3, ask(MsgType.ID_Game_Enter, 106, 0).id);
			// Game 1 sends the stage after the one won: a stage skipped or a game not entered pays nothing.
			ask(MsgType.ID_Game_Enter, 101, 0);
			lock (peer.got) peer.got.Clear();
			peer.Send(MsgType.ID_Win_Game1, 3, 0);
			Assert.Equal(0, peer.Get<Msg_WinItem>(MsgType.ID_Win_Game1).exp);
			lock (peer.got) peer.got.Clear();
			peer.Send(MsgType.ID_Win_Game3, 1, 0);
			Assert.Equal(0, peer.Get<Msg_WinItem>(MsgType.ID_Win_Game3).exp);
			// Stage 5 is row 1's boss, hard: attack 40x5 and hp 250x5 times addBoss 2, doubled; 100 more exp; its card.
			a.gameStage = 4;
			lock (peer.got) peer.got.Clear();
			peer.Send(MsgType.ID_Win_Game1, 6, 1);
			Msg_WinItem win = peer.Get<Msg_WinItem>(MsgType.ID_Win_Game1);
			Assert.Equal(800, win.money);
			Assert.Equal(700, win.exp);
			Assert.Equal(2001, win.cards[0].id);
			Assert.Equal(5, a.gameStage);
		}
	}

	[Fact]
	public void MidAutumnGivesEachRewardOnceWithItsCountThenRefuses()
	{
		using (Play play = new Play("i8"))
		using (Peer peer = new Peer(play, "i8peer"))
		{
			GameServer.Account a = Player(play, 5);
			play.Run("click btnZhong");
			Assert.Contains("btn333/lbName: " + Base.GetLocMsg("zhong3"), play.Shown);
			Assert.Contains("btn915/lbCmd: 3" + Base.GetLocMsg("zhong6"), play.Shown);
			play.Run("click btn333");
			Assert.Contains("txtMsg: Receive " + Base.GetLocMsg("zhong3") + " x 1?", play.Shown);
			play.Run("click btnOK", "wait 1");
			play.WaitFor("txtMsg: " + Base.GetLocMsg("zhong_err4").Replace("a", Base.GetLocMsg("zhong3")));
			Assert.Contains(a.cards.Values, c => c.itemid == 1020);
			play.Run("click btnOK", "click btn333", "click btnOK", "wait 1");
			play.WaitFor("lbTip: " + Base.GetLocMsg("zhong_err1"));
			GameServer.Account b = play.server.accounts["i8peer"];
			while (b.cards.Count < 60)
			{
				b.AddCard(2001);
			}
			peer.Send(MsgType.ID_Zhong_QiuYes, 444, 0);
			Assert.Equal(3, peer.Get<Msg_Int2>(MsgType.ID_Zhong_Res).id);
			// A claim gives all of the count the screen asks about: "Receive Mooncake x 3?".
			lock (peer.got) peer.got.Clear();
			peer.Send(MsgType.ID_Zhong_QiuYes, 915, 0);
			Assert.Equal(4, peer.Get<Msg_Int2>(MsgType.ID_Zhong_Res).id);
			Assert.Equal(3, b.bag[915]);
			play.server.zhongEnd = DateTime.Now;
			lock (peer.got) peer.got.Clear();
			peer.Send(MsgType.ID_Zhong_QiuYes, 915, 0);
			Assert.Equal(2, peer.Get<Msg_Int2>(MsgType.ID_Zhong_Res).id);
		}
	}
}
