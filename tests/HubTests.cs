/*
 * Drives the hub screens around UI_Main with scripted clicks and server pushes, and checks labels,
 * the server Account and locally saved settings. Most facts change Account fields or time stamps
 * on the server, then call LogIn again, so values read at login (farm ripeness, login days,
 * badges) are computed again from the changed record. Play gives the client, the server and the
 * visible text, and NewPlayer picks whether the player is mid-tutorial or past it.
 */
using System;
using GameServer;
using UnityEngine;
using Xunit;

// Group F: the hub - status, farm, daily reward, profile, settings, tasks, rankings, the tutorial's
// task step and last step.
public class HubTests
{
	/// <summary>
	/// A new player named through the tutorial's first screens; with past=true its tutorial is
	/// over (as the last step's ID_First_Load makes it) and the game started again on the main screen.
	/// </summary>
	static Account NewPlayer(Play play, string name, bool past = true)
	{
		// Both paths use button btn3 on the first screens; past only chooses between the returning
		// and the new-player login.
		return past ? play.Returning(name, "btn3") : play.NewPlayer(name, "btn3");
	}

	[Fact]
	public void MainShowsStateFarmGrowsAndDailyRewardCountsDays()
	{
		using (Play play = new Play("f1"))
		{
			Account a = NewPlayer(play, "Fay");
			play.Run("click btnFarm");
			// Sowing starts a countdown on the farm button, and only its leading digits are
			// matched.
			play.WaitFor("btnFarm/Label: 00:5");
			play.Run("click btnFarm");
			// Moves the sowing time back by one full growing period, so the next login finds the
			// crop ready without waiting.
			a.farmSown = a.farmSown.Value.AddSeconds(-Server.FarmSeconds);
			play.LogIn();
			play.WaitFor("btnFarm/Label: " + Base.GetLocMsg("UI_Farm_ok"));
			play.Run("click btnFarm");
			play.WaitFor(Base.GetLocMsg("UI_FarmGet").Replace("%s", "50"));
			// Harvesting adds 50 gold: 1000 + 50 = 1050.
			Assert.Contains("posHead/labMoney: 1050", play.Shown);
			Assert.Contains("btnFarm/Label: " + Base.GetLocMsg("UI_Farm_no"), play.Shown);

			// 111 exp is level 1's threshold (VGet.Player_Exp): 120 levels up and shows the box.
			Assert.Equal(111, play.server.ExpToNext(1));
			// 120 − 111 = 9 exp carries into level 2, and the header shows that share as 6%.
			play.server.GainExp(a, 120);
			play.WaitFor("lbLv: Lv:2");
			play.Run("click btnOK", "click btnHead", "click btnExit");
			Assert.Contains("posHead/lbLv: 2", play.Shown);
			Assert.Contains("posHead/lbExp: " + Base.GetLocMsg("Drop_exp") + ":6%", play.Shown);

			// The badge lit by a push stays lit on the next start; a buff lights its icon.
			protoNet.Msg_Friend f = new protoNet.Msg_Friend();
			f.id = 77;
			// An empty card object is set, so the friend request is complete enough to be sent.
			f.card = new protoNet.Msg_Card();
			play.server.Send(a, MsgType.ID_Friend_Want, f);
			play.server.AddBuff(a, 7);
			play.Wait(1);
			// Setting the last login and the last reward to yesterday, with 8 days counted, makes
			// the next login day 9 and lets the reward be claimed again.
			a.loginDay = DateTime.Today.AddDays(-1);
			a.loginDays = 8;
			a.rewardDay = DateTime.Today.AddDays(-1);
			play.LogIn();
			Assert.Contains(Base.GetLocMsg("UI_LoginReward_Info").Replace("%s", "9"), play.Shown);
			Assert.Contains("reward1/Label2", play.Shown);
			play.Run("click btnReward");
			play.WaitFor("[UI_Main]");
			// The daily reward adds 700 gold to the 1050 from the harvest.
			Assert.Contains("posHead/labMoney: " + (1050 + 700), play.Shown);
			Assert.Contains("posHead/labRmb: 105", play.Shown);
			// The friend badge lit by the earlier push and the buff icon are both expected to show
			// after the new login.
			Assert.Contains("posRight/up/btnFriend/eFriend (tip_new)", play.Shown);
			Assert.Contains("buf_exp (buf_exp)", play.Shown);
		}
	}

	[Fact]
	public void GoldGainedOnTheMapIsKeptForTheMainScreen()
	{
		using (Play play = new Play("f8"))
		{
			Account a = NewPlayer(play, "Mia");
			AdventureTests.EnterStage(play, "btn1");
			// Gold is changed only on the server and pushed with ID_Money. The main screen must
			// show the pushed value after returning from the map.
			a.money += 120;
			play.server.Send(a, MsgType.ID_Money, a.money, 0);
			play.Run("click btnReturn", "click btnOK");
			play.WaitFor("[UI_Map]");
			play.Run("click btnExit");
			// 1000 + 120 = 1120 shows once the main screen is back.
			play.WaitFor("posHead/labMoney: 1120");
		}
	}

	[Fact]
	public void AnotherTownSeenFromFriendsLeavesTheOwnTownWhole()
	{
		using (Play play = new Play("f7"))
		{
			Account a = NewPlayer(play, "Ola");
			play.Run("click btnFriend");
			protoNet.Msg_MyInfo other = new protoNet.Msg_MyInfo();
			other.id = 20001;
			other.nick = "Max";
			other.lv = 9;
			other.power = 900;
			// A pushed ID_Other_Town makes the header show another player's name. The own money
			// label is hidden while it shows.
			play.server.Send(a, MsgType.ID_Other_Town, other);
			play.WaitFor("posHead/lbName: Max");
			Assert.DoesNotContain("posHead/labMoney", play.Shown);
			play.Run("click btnExit");
			play.WaitFor("posHead/lbName: Ola");
			// Leaving the other town brings back the own header with its money of 1000, and the
			// task button still opens its screen.
			Assert.Contains("posHead/labMoney: 1000", play.Shown);
			play.Run("click btnTask");
			play.WaitFor("[UI_Task]");
		}
	}

	[Fact]
	public void ProfileRenamesAndSignsWithinTheirLengths()
	{
		using (Play play = new Play("f2"))
		{
			Account a = NewPlayer(play, "Gus");
			// A seven-letter name is refused with the length tip, while the five-letter name below
			// is accepted.
			play.Run("click btnHead", "click btnRename", "type Input/Label Gustavo", "click btnOk");
			Assert.Contains("lbTip: " + Base.GetLocMsg("UI_ReName_Length_Error"), play.Shown);
			play.Run("type Input/Label Guido", "click btnOk");
			play.WaitFor("lbName: " + Base.GetLocMsg("nick") + ":Guido");
			// A signature of 31 characters is refused; the 17-character one below is accepted, and
			// both values reach the server account.
			play.Run("click btnEdit", "type Input/Label " + new string('x', 31), "click btnOk");
			Assert.Contains("lbTip: " + Base.GetLocMsg("UI_ReInfo_Length_Error"), play.Shown);
			play.Run("type Input/Label Out on the meadow", "click btnOk");
			play.WaitFor("pos1/lbSignature: Out on the meadow");
			Assert.Equal("Guido", a.nick);
			Assert.Equal("Out on the meadow", a.sign);
		}
	}

	[Fact]
	public void SettingsAreKeptForTheNextStart()
	{
		using (Play play = new Play("f3"))
		{
			NewPlayer(play, "Sam");
			// The slider and toggle are saved on OK. Calling LogIn again rebuilds the screens, so
			// the values shown next are read back from storage.
			play.Run("click btnSetting", "slide pos1/Slider1 0.4", "toggle pos1/CheckOff on", "click btnOk");
			play.LogIn();
			play.Run("click btnSetting");
			Assert.Equal(0.4f, play.scene.Find("pos1/Slider1").GetComponent<UISlider>().value);
			Assert.True(play.scene.Find("pos1/CheckOff").GetComponent<UIToggle>().value);
			// Turning effects off is stored as 0 under eff_sound in PlayerPrefs.
			Assert.Equal(0, PlayerPrefs.GetInt("eff_sound"));
			play.Run("toggle pos1/CheckOn on");
			// Switching CheckOn is checked by reading 1 from the bg_sound key.
			Assert.Equal(1, PlayerPrefs.GetInt("bg_sound"));
		}
	}

	[Fact]
	public void TasksAreAcceptedFinishedReceivedAndRefreshed()
	{
		using (Play play = new Play("f4"))
		{
			Account a = NewPlayer(play, "Tia");
			play.Run("click btnTask");
			play.WaitFor("lbName: " + play.server.tables.tasks[101].name);
			// The main task is done once its goal is met on the server: received, the next comes.
			a.scenePass[1] = 1;
			play.Run("click btnBounty", "click btnAccept");
			// These waits give each tab change its answer from the server.
			play.Wait(2.5f);
			play.Run("click btnMain");
			play.Wait(2.5f);
			Assert.Equal(2, a.tasks[101]);
			play.Run("click btnReceive");
			play.Wait(2.5f);
			play.WaitFor("lbName: " + play.server.tables.tasks[102].name);
			Assert.DoesNotContain(play.server.tables.tasks[101].name, play.Shown);
			// Receiving task 101 gives 500 gold on top of 1000, plus 5 friend points.
			Assert.Equal(1000 + 500, a.money);
			Assert.Equal(5, a.friendPoints);

			// Bounties: give up one, finish one with gems (too few first), receive it.
			play.Run("click btnBounty");
			play.Wait(2.5f);
			int id = FirstBounty(a);
			play.Run("click btnGiveup");
			play.Wait(2.5f);
			Assert.False(a.tasks.ContainsKey(id));
			play.Run("click btnAccept");
			play.WaitFor("btnFinish/Label");
			id = FirstBounty(a);
			// With no gems, finishing a bounty early is refused with Fail_empty.
			a.rmb = 0;
			play.Run("click btnFinish", "click btnOK");
			play.WaitFor("lbTip: " + Base.GetLocMsg("Fail_empty"));
			a.rmb = 100;
			play.Run("click btnFinish", "click btnOK");
			play.WaitFor("btnReceive/Label");
			// Finishing early costs minMoney / 100 gems, at least 1. A minMoney of 250 costs 2
			// gems and one of 50 costs 1, taken from the 100 gems.
			Assert.Equal(100 - Math.Max(1, play.server.tables.tasks[id].minMoney / 100), a.rmb);
			int money = a.money;
			play.Run("click btnReceive");
			play.WaitFor("lbFinish: " + Base.GetLocMsg("finish"));
			// Receiving the bounty pays its minMoney in gold on top of the money held just before.
			Assert.Equal(money + play.server.tables.tasks[id].minMoney, a.money);

			// Refreshes: the first is free, then each asks for gems, until none are left today.
			play.Run("click btnRefresh");
			// After one refresh the counter reads 4, and the finished bounty no longer shows.
			play.WaitFor("lbCount: " + Base.GetLocMsg("UI_Task_left").Replace("%s", "4"));
			play.Wait(1);
			Assert.DoesNotContain("lbFinish: " + Base.GetLocMsg("finish"), play.Shown);
			// Setting the refreshes left to 0 makes the next refresh fail with Fail_flash_empty.
			a.flashLeft = 0;
			play.Run("click btnRefresh", "click btnOK");
			play.WaitFor("txtMsg: " + Base.GetLocMsg("Fail_flash_empty"));
		}
	}

	/// <summary>
	/// Returns the first task id of 200 or more that the account holds, counting those ids as
	/// bounties. It returns 0 when there is none. When several are held, which one comes first
	/// depends on the order of a.tasks.Keys.
	/// </summary>
	static int FirstBounty(Account a)
	{
		foreach (int t in a.tasks.Keys)
		{
			if (t >= 200)
			{
				return t;
			}
		}
		return 0;
	}

	[Fact]
	public void RankingsOrderThePlayersAndGiveTheirRewardOnce()
	{
		using (Play play = new Play("f5"))
		{
			Account a = NewPlayer(play, "Ria");
			// A second account at level 9 with no cards is put straight into the server's account
			// map, so it appears in the rankings.
			Account other = new Account();
			other.id = 20001;
			other.nick = "Max";
			other.lv = 9;
			play.server.accounts["other"] = other;
			play.Run("click btnTop");
			// On the level list the level-9 account is first, so the player shows rank 2 and is
			// listed after it.
			play.WaitFor("lbMyRank: " + Base.GetLocMsg("myLbIndex") + "2");
			string shown = play.Shown;
			Assert.True(shown.IndexOf("lbName: Max") < shown.IndexOf("lbName: Ria"));
			play.Run("click btnAtk");
			// On the attack list the player ranks 1 and shows the power the server computes for
			// the account.
			Assert.Contains("lbMyRank: " + Base.GetLocMsg("myLbIndex") + "1", play.Shown);
			Assert.Contains("lbAtk: " + play.server.Power(a), play.Shown);
			play.Run("click btnReceive");
			// The reward is item 905, named in the message. Pressing again below shows the general
			// tab's refusal.
			play.WaitFor("txtMsg: " + Base.GetLocMsg("UI_TopGet") + play.server.tables.items[905].name);
			// The general tab keeps the button; no greetings yet, so its reward is refused.
			play.Run("click btnOK", "click btnLv", "click btnGeneral", "click btnReceive");
			// The general tab keeps the receive button, but with no greetings sent its reward is
			// refused with UI_TopError.
			play.WaitFor("txtMsg: " + Base.GetLocMsg("UI_TopError"));
		}
	}

	[Fact]
	public void TutorialTaskStepAndLastStepEndIt()
	{
		using (Play play = new Play("f6"))
		{
			Account a = NewPlayer(play, "Nia", false);
			// Jumps to the task step of the tutorial without walking the steps before it.
			UI_Begin.ChangeState(true, DataMng.s_instance.mUI["UI_Main"], UI_Begin.NewPlayerState.e_main_b);
			play.Wait(0.5f);
			Assert.Contains("pos/lbInfo: " + Base.GetLocMsg("UI_Main_Info2"), play.Shown);
			play.Run("click btnTask");
			play.WaitFor("lbInfo: " + Base.GetLocMsg("UI_Task_Info1"));
			// Receiving the first task moves the tutorial to the card step, whose hint is
			// UI_Main_Info3.
			play.Run("click btnReceive1");
			Assert.Contains("pos2/lbInfo: " + Base.GetLocMsg("UI_Main_Info3"), play.Shown);
			// Jumps to the last step. Hiding its hint is what sends the request that clears the
			// server's tutorial flag.
			UI_Begin.ChangeState(true, DataMng.s_instance.mUI["UI_Main"], UI_Begin.NewPlayerState.e_main_f);
			play.Wait(0.5f);
			play.Run("click btnHide2");
			// Waits until the server account's tutorial flag is cleared.
			play.Until(() => !a.tutorial);
			Assert.False(a.tutorial);
			play.LogIn();
			// With the tutorial over, the next login opens the login reward screen first.
			Assert.StartsWith("[UI_LoginReward]", play.Shown);
		}
	}
}
