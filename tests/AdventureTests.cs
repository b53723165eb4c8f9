using System.Collections.Generic;
using System.Text.RegularExpressions;
using protoNet;
using Xunit;

// Group C: chapters and stages, the walk, the fight on the board, victory and defeat.
public class AdventureTests
{
	/// <summary>Enters stage 1 of a chapter from UI_Main through the chapters and the stage list.</summary>
	internal static void EnterStage(Play play, string tab)
	{
		play.Run("click btnFight", "wait 1", "click " + tab, "wait 1", "click item(Clone)", "click btnEnter");
		play.WaitFor("lbName: " + Base.GetLocMsg("UI_Map_title").Replace("%s", "1"));
		play.Run("click item(Clone)");
		play.WaitFor("[UI_MapGo]");
	}

	/// <summary>The board's pieces by slot, as `show` names their sprites.</summary>
	static Dictionary<int, string> Board(string shown)
	{
		Dictionary<int, string> b = new Dictionary<int, string>();
		foreach (Match m in Regex.Matches(shown, @"^  (\d\d)/group/bg \((btn\d+)", RegexOptions.Multiline))
		{
			b[int.Parse(m.Groups[1].Value)] = m.Groups[2].Value;
		}
		return b;
	}

	/// <summary>A drag from the piece to the next slot on the right, as screen pixels of that slot.</summary>
	static string DragRight(int slot)
	{
		return "drag " + (62.5 + slot % 10 * 103) + " " + (440 - (slot / 10 - 1) * 96);
	}

	/// <summary>Lets the game run until the board's first build has settled and the turn is the player's.</summary>
	static void WaitMyTurn(Play play)
	{
		UI_FightGame fight = (UI_FightGame)DataMng.s_instance.mUI["UI_FightGame"];
		play.Until(() => fight.mType == UI_FightGame.GameType.e_myTurn && fight.nowType == UI_FightGame.FType.e_wait);
	}

	[Fact]
	public void TutorialGoesFromTheMapThroughAFightToVictoryAndBackToMain()
	{
		using (Play play = new Play("c1"))
		{
			play.NewPlayer("Ann", "btn1");
			play.Run("click btnEnter", "click btnFight", "wait 1", "click item(Clone)", "click btnEnter", "wait 1", "click item(Clone)");
			play.WaitFor("lbInfo3: " + Base.GetLocMsg("UI_MapGo_Info3"));
			play.Run("click btnHide1", "click btnGo", "wait 2");
			play.WaitFor("posNewPlayer/lbInfo3: " + Base.GetLocMsg("UI_MapGo_Info5"));
			play.Run("click btnFight");
			play.WaitFor("lbName: Ancient Dragon");
			play.Run("click item(Clone)", "click btnChoose", "wait 1", "click btnFight");
			play.WaitFor("11/group/bg");
			Assert.Contains("card", Regex.Match(play.Shown, @"card\d/png \(s\d+\)").Value);
			play.Run("click btnHide");
			WaitMyTurn(play);
			play.Run("press 11", DragRight(11), "release", "wait 6");
			play.WaitFor("lbInfo: " + Base.GetLocMsg("UI_Fight_Info2"));
			// Only OK answers the skill's box in this step: another button first leaves it waiting.
			play.Run("click btnHide", "click my1", "click btnCancel", "click btnOK");
			// Map 101 stage 1: gold is the monsters' attack (40 + 10), exp a tenth of their hp (300 + 50).
			play.WaitFor("lbGoldNum: 50");
			Assert.Contains("lbExpNum: 35", play.Shown);
			Assert.Contains("lbTitle: Green Meadow " + Base.GetLocMsg("game_now_lv").Replace("%s", "1"), play.Shown);
			play.Run("click btnHide");
			Assert.Contains("pos/lbInfo: " + Base.GetLocMsg("UI_Main_Info2"), play.Shown);
			Assert.Contains("labMoney: 1050", play.Shown);
		}
	}

	[Fact]
	public void WalkShowsTheApFallAndItsTipsWhenItRunsOut()
	{
		using (Play play = new Play("c2"))
		{
			GameServer.Account a = play.Returning("Vet", "btn1");
			EnterStage(play, "btn2");
			Assert.Contains("lbTitle: Burning Canyon", play.Shown);
			a.ap = 2;
			play.Run("click btnGo");
			play.WaitFor("lbTip: " + Base.GetLocMsg("ap_emyty"));
			a.ap = 0;
			play.Run("click btnGo");
			play.WaitFor("lbTip: " + Base.GetLocMsg("UI_MapGo_noAp"));
			Assert.Contains("lbInfo2: " + Base.GetLocMsg("UI_MapGo_Info2") + "0", play.Shown);
			a.ap = 50;
			play.Run("click btnGo", "wait 2");
			play.WaitFor("lbInfo1: " + Base.GetLocMsg("UI_MapGo_Info1") + "16/100");
			Assert.Contains("lbInfo2: " + Base.GetLocMsg("UI_MapGo_Info2") + a.ap, play.Shown);
		}
	}

	[Fact]
	public void BoardMoveSwapsThePiecesAndALostFightRevivesForGemsOrEnds()
	{
		using (Play play = new Play("c3"))
		using (Peer peer = new Peer(play, "c3peer"))
		{
			// Another player with a team: the first helper listed, a weak one.
			peer.Send(MsgType.ID_Country, 1, 0);
			GameServer.Account a = play.Returning("Vet", "btn1");
			// The guild's hp buff: the cards start with 20% more hp, and a revival gives it again.
			play.server.AddBuff(a, 6);
			EnterStage(play, "btn2");
			for (int i = 0; i < 12 && !play.Shown.Contains("pos/lbName"); i++)
			{
				play.Run(play.Shown.Contains("btnGo/") ? "click btnGo" : "press", "release", "wait 1.5");
			}
			play.Run("press", "release", "wait 1");
			play.WaitFor("lbName: c3peer");
			play.Run("click item(Clone)", "click btnChoose", "wait 1");
			// A tap on an empty slot while the swapped cards glide back lets them settle.
			play.Run("press card1", "drag 200 330", "release", "press card5", "release card5", "wait 1");
			Assert.Contains("card2/png/pngHead (h" + a.cards[a.team[1]].itemid + ")", play.Shown);
			Assert.Equal(0f, play.scene.Find("card1/png").transform.localPosition.x);
			play.Run("click btnFight", "wait 2");
			if (play.Shown.Contains("[UI_Mission]"))
			{
				play.Run("click btn1");
			}
			play.WaitFor("11/group/bg");
			WaitMyTurn(play);
			string hp = Regex.Match(play.Shown, @"my1/Label: \d+").Value;
			// The helper's line clear sweeps rows 2 and 4 from end to end.
			UI_PveFlash.helpID = 1002;
			play.Run("click btnHelp");
			play.Until(() => !play.Shown.Contains("  21/group/bg"));
			Assert.DoesNotContain("  26/group/bg", play.Shown);
			WaitMyTurn(play);
			Dictionary<int, string> before = Board(play.Shown);
			play.Run("press 11", DragRight(11));
			Dictionary<int, string> held = Board(play.Shown);
			Assert.Equal(before[12], held[11].Replace("_1", ""));
			Assert.Equal(before[11], held[12].Replace("_1", ""));
			play.Run("release");
			// The monsters hit back until the team falls (the helper too): revive for gems.
			for (int i = 0; i < 30 && !play.Shown.Contains("[UI_MsgFail]"); i++)
			{
				play.Run("press 11", DragRight(11), "release", "wait 4");
			}
			int gems = a.rmb;
			string box = "lbYb: " + Base.GetLocMsg("Fail_rmb").Replace("%s", "" + gems).Replace("\n", "\\n");
			Assert.Contains(box, play.Shown);
			play.Run("click btnOk");
			play.WaitGone(box);
			Assert.Equal(gems - 30, a.rmb);
			Assert.Contains(hp + "\n", play.Shown);
			for (int i = 0; i < 30 && !play.Shown.Contains("[UI_MsgFail]"); i++)
			{
				play.Run("press 11", DragRight(11), "release", "wait 4");
			}
			a.rmb = 5;
			play.Run("click btnOk", "wait 1");
			play.WaitFor("txtMsg: " + Base.GetLocMsg("Fail_empty"));
			Assert.Contains("[UI_Main]", play.Shown);
		}
	}

	[Fact]
	public void APowerNumberThatHasLandedCountsTheNextAmountOnce()
	{
		using (Play play = new Play("c5"))
		{
			play.StartGame();
			UI_Hit2.s_instance.ShowPower(1, 100, UnityEngine.Vector3.zero);
			play.WaitFor("[UI_Hit2]\n  Label: 100\n");
			play.Wait(1);
			UI_Hit2.s_instance.ShowPower(1, 20, UnityEngine.Vector3.zero);
			play.Wait(2);
			Assert.Contains("[UI_Hit2]\n  Label: 120\n", play.Shown);
		}
	}

	[Fact]
	public void ServerOpensStagesByBossesAndPaysOnlyForFightsMet()
	{
		using (Play play = new Play("c4"))
		using (Peer peer = new Peer(play, "c4peer"))
		{
			GameServer.Account a = play.server.accounts["c4peer"];
			peer.Send(MsgType.ID_Scene_Enter, 101, 3);
			Msg_Int2 entered = peer.Get<Msg_Int2>(MsgType.ID_Scene_Enter);
			Assert.Equal(101, entered.id);
			Assert.Equal(1, entered.state);
			peer.Send(MsgType.ID_Win_Pve, 0, 0);
			Assert.Equal(0, peer.Get<Msg_WinItem>(MsgType.ID_Win_Pve).money);
			for (int step = 1; step <= 5; step++)
			{
				peer.Send(MsgType.ID_Scene_Go, 0, 0);
			}
			play.Wait(1);
			Assert.Equal(108, peer.Get<Msg_Int2>(MsgType.ID_Scene_Drop).id);
			lock (peer.got)
			{
				peer.got.Clear();
			}
			peer.Send(MsgType.ID_Win_Pve, 0, 1);
			Msg_WinItem win = peer.Get<Msg_WinItem>(MsgType.ID_Win_Pve);
			// The boss of 101-1, hard: gold 50 x 1.5 x 2, exp 35 x 3 x 2, its card and a gem.
			Assert.Equal(150, win.money);
			Assert.Equal(210, win.exp);
			Assert.Equal(2040, win.cards[0].id);
			Assert.Equal(1, win.rmb);
			Assert.Equal(2, peer.Get<Msg_Int2>(MsgType.ID_Level_Up).id);
			peer.Send(MsgType.ID_Scene_Pass, 101, 1);
			Msg_Int3 now = peer.Get<Msg_Int3>(MsgType.ID_Scene_Now);
			Assert.Equal(2, now.z);
			peer.Send(MsgType.ID_Scene_Pass, 101, 1);
			play.Until(() => a.scenePass[1] == 2);
			Assert.Equal(2, a.scenePass[1]);
			a.scenePass[1] = 3;
			a.bossBeaten = true;
			a.walkMap = 101;
			a.walkPass = 3;
			peer.Send(MsgType.ID_Scene_Pass, 101, 3);
			play.Until(() => a.scenePass[1] == 1);
			Assert.Equal(102, a.sceneId[1]);
			Assert.Equal(1, a.scenePass[1]);
		}
	}

	[Fact]
	public void AGameFightLostWithTooFewGemsForTheReviveClosesItsView()
	{
		using (Play play = new Play("c6"))
		using (Peer peer = new Peer(play, "c6peer"))
		{
			// Another player with a team: the first helper listed, a weak one.
			peer.Send(MsgType.ID_Country, 1, 0);
			GameServer.Account a = play.Returning("Vet", "btn1");
			a.lv = 35;
			play.LogIn();
			play.Run("click btnGame", "wait 1", "click btnEnter#3", "click btnFight", "wait 1");
			play.WaitFor("lbName: c6peer");
			play.Run("click item(Clone)", "click btnChoose", "wait 1", "click btnFight");
			play.WaitFor("11/group/bg");
			WaitMyTurn(play);
			for (int i = 0; i < 30 && !play.Shown.Contains("[UI_MsgFail]"); i++)
			{
				play.Run("press 11", DragRight(11), "release", "wait 4");
			}
			a.rmb = 5;
			play.Run("click btnOk");
			play.WaitFor("txtMsg: " + Base.GetLocMsg("Fail_empty"));
			Assert.Contains("[UI_Main]", play.Shown);
			Assert.DoesNotContain("[UI_FightFun3]", play.Shown);
		}
	}
}
