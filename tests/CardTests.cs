/*
 * Drives the card screens through scripted clicks on a player, then checks the labels on screen
 * and the server's account record. Each fact gets its player from Start, which leaves it before or
 * after the tutorial, and opens lists through Open so their delayed fill has time to run. Team,
 * sale, feed and star-up results are checked on both the client (labels, UI_MyInfo, UI_Bag) and
 * the server (cards, team, money, bag). Some cases send requests straight through
 * NetSocket.mSender, so the server's own refusals are checked apart from the client's checks.
 */
using Xunit;

// Group D: card list and info, team, sell, level up, star up, and the tutorial's card steps.
// Country 1 gives the team Sea Guard (slot 1) and Sun Turtle; the starters 1001-1003 are free.
public class CardTests
{
	/// <summary>
	/// Short alias for the localized message lookup, so expected label text is built the same way
	/// the screens build it.
	/// </summary>
	static string Loc(string key)
	{
		return Base.GetLocMsg(key);
	}

	/// <summary>Runs the commands, then lets a list they open fill (UI_CardLook waits 0.5 s).</summary>
	static void Open(Play play, params string[] commands)
	{
		// Every command runs before the wait, so the half second is counted from the last click,
		// not the first.
		play.Run(commands);
		play.Wait(0.5f);
	}

	/// <summary>A new player up to the town's first tutorial step; a returning one when done.</summary>
	static Play Start(string name, bool tutorialDone)
	{
		Play play = new Play(name);
		if (tutorialDone)
		{
			// The flag only picks the login path; both paths use the same nick and button, so the
			// starting team and cards are the same either way.
			play.Returning("Dana", "btn3");
		}
		else
		{
			play.NewPlayer("Dana", "btn3");
		}
		return play;
	}

	[Fact]
	public void TeamAddAndRemoveShowCostAndTotals()
	{
		using (Play play = Start("d1", true))
		{
			play.Run("click btnCard");
			// A returning player's team costs 10 of 20; the later totals are checked against this
			// starting value.
			play.WaitFor("window1/lbCost: " + Loc("UI_Team_cost") + "10/20");
			// The open tab's button shows the tab again.
			play.Run("click pos/btnTeam");
			play.WaitFor("window1/lbCost: " + Loc("UI_Team_cost") + "10/20");
			play.Run("click member3", "click item(Clone)");
			// The edit window shows the current cost plus the chosen card's cost before saving: 10
			// + 2 against the cap of 20.
			Assert.Contains("window2/lbCostAll: " + Loc("UI_Team_cost") + "(10+2) / 20", play.Shown);
			play.Run("click btnOk");
			// After saving, the team total is 10 + 2 = 12.
			play.WaitFor("window1/lbCost: " + Loc("UI_Team_cost") + "12/20");
			Assert.Contains("window1/lbHp: " + Loc("UI_Team_hp") + "1375", play.Shown);
			// The second item in the list costs 2 more, so the total becomes 12 + 2 = 14.
			play.Run("click member4", "click item(Clone)#2", "click btnOk");
			play.WaitFor("member4/head (h1003)");
			Assert.Contains("window1/lbCost: " + Loc("UI_Team_cost") + "14/20", play.Shown);
			// Taking member 4 off brings the total back from 14 to 12, and the server's team has 3
			// entries again.
			play.Run("click member4", "click btnLeave", "click btnBack");
			play.WaitFor("window1/lbCost: " + Loc("UI_Team_cost") + "12/20");
			Assert.DoesNotContain("member4/head", play.Shown);
			Assert.Equal(3, play.server.accounts["uc_d1"].team.Count);

			// Card 1007 is given through the server, so the client must refresh its list before
			// the sort below shows it first.
			play.server.Give("give uc_d1 card 1007");
			play.Run("click member4", "click btnSort", "click item(Clone)", "click btnOk");
			// The sorted list puts the new card first, and it would push the total past the cap,
			// so the client refuses it with the cost tip.
			Assert.Contains("lbTip: " + Loc("UI_Team_notCost"), play.Shown);
			// The first slot can never be emptied: the client shows UI_Card_first and the server
			// team keeps its 3 entries.
			play.Run("click member1", "click btnLeave");
			play.WaitFor("txtMsg: " + Loc("UI_Card_first"));
			Assert.Equal(3, play.server.accounts["uc_d1"].team.Count);
		}
	}

	[Fact]
	public void SellTwoCardsForTheirPriceButNotATeamCard()
	{
		using (Play play = Start("d2", true))
		{
			Open(play, "click btnCard", "click pos/btnCard");
			// Opens the info panel of the third card before selling, to check its level cap, skill
			// and two-line text.
			play.Run("click btnInfo#3");
			Assert.Contains("lbMaxLv: " + Loc("UI_Team_maxLv") + "30", play.Shown);
			Assert.Contains("lbSkill: Mend", play.Shown);
			Assert.Contains("lbCardInfo2: A playful spirit of the lakes.\\nIts gentle splash heals allies.", play.Shown);
			play.Run("click btnExit", "click item(Clone)#3", "click item(Clone)#4", "click btnOK");
			// VGet.Sale_Card_Get_Money: star*lv*lv + saleMoney*lv = 1 + 50, twice.
			Assert.Contains("lbPriceNum: 102", play.Shown);
			play.Run("click btnOk");
			// Selling two of the five cards leaves 3 of the 60 places.
			play.WaitFor("lbCount: " + Loc("UI_CardNum") + "3/60");
			Assert.Contains("lbTip: " + Loc("item_get_money").Replace("%s", "102"), play.Shown);
			// The client's money goes from 1000 to 1102 as soon as the sale's answer arrives.
			Assert.Equal(1102, UI_MyInfo.selfInfo.money);
			play.Run("click item(Clone)#1", "click btnOK");
			// A team card can't be chosen for sale, so the client answers with UI_Bag_no and sends
			// nothing.
			Assert.Contains("txtMsg: " + Loc("UI_Bag_no"), play.Shown);

			// Asked directly, the server keeps a team card and names it.
			NetSocket.mSender.Send_Msg_ReInt2(MsgType.ID_Card_Sale, new System.Collections.Generic.List<protoNet.Msg_Int2> { new protoNet.Msg_Int2 { id = 4 } });
			play.Wait(1);
			// The refused sale leaves both the card and the money (1102) unchanged on the server.
			Assert.True(play.server.accounts["uc_d2"].cards.ContainsKey(4));
			Assert.Equal(1102, play.server.accounts["uc_d2"].money);
		}
	}

	[Fact]
	public void FeedTwoCardsShowsOldAgainstNewLevel()
	{
		using (Play play = Start("d3", true))
		{
			// Pressing OK before a main card is picked shows tip UI_Card_UP_1.
			play.Run("click btnCard", "click btnUp", "click btnOK");
			Assert.Contains("lbTip: " + Loc("UI_Card_UP_1"), play.Shown);
			Open(play, "click btnMain");
			// With a main card but no material, the second OK shows tip UI_Card_UP_2.
			play.Run("click item(Clone)#3", "click btnOK", "click btnOK");
			Assert.Contains("lbTip: " + Loc("UI_Card_UP_2"), play.Shown);
			Open(play, "click btnChoose");
			play.Run("click item(Clone)#1", "click item(Clone)#2", "click btnOK");
			// Two lv 1 Imps and Hares give 30+2 exp each; Water Sprite needs 50+2 for lv 2.
			Assert.Contains("lbGetExp: [FFF000]" + Loc("UI_Town_occ_get") + ":[-]64", play.Shown);
			Assert.Contains("lbNeedExp: [FFF000]" + Loc("UI_Card_Up_exp") + "[-]52", play.Shown);
			play.Run("click btnOK");
			play.WaitFor("pos/lbLv2: " + Loc("level") + "2");
			string shown = play.Shown;
			// The result panel shows old and new values side by side: lv 1 → 2 and atk 64 → 68.
			Assert.Contains("pos/lbLv: " + Loc("level") + "1", shown);
			Assert.Contains("pos/lbAtk: " + Loc("atk") + "64", shown);
			Assert.Contains("pos/lbAtk2: " + Loc("atk") + "68", shown);
			Assert.Contains("pos/lbHP2: " + Loc("UI_Team_hp") + "390", shown);
			// Money falls from 1000 to 956, so this feed costs 44 gold. The two fed cards are
			// removed, which leaves 3.
			Assert.Equal(956, play.server.accounts["uc_d3"].money);
			Assert.Equal(12, play.server.accounts["uc_d3"].cards[1].exp);
			Assert.Equal(3, play.server.accounts["uc_d3"].cards.Count);
		}
	}

	[Fact]
	public void ServerRefusesShortGoldAndBusyCardsAndKeepsThem()
	{
		using (Play play = Start("d6", true))
		{
			GameServer.Account a = play.server.accounts["uc_d6"];
			// 43 gold is one short of the 44 this feed costs, so the server must refuse it.
			a.money = 43;
			play.Run("click btnCard", "click btnUp");
			Open(play, "click btnMain");
			Open(play, "click item(Clone)#3", "click btnOK", "click btnChoose");
			play.Run("click item(Clone)#1", "click item(Clone)#2", "click btnOK", "click btnOK");
			play.WaitFor("txtMsg: " + Loc("money_error"));
			// After the refusal all five cards are still there, the main card is still lv 1, and
			// no loading screen is left open.
			Assert.Equal(5, a.cards.Count);
			Assert.Equal(1, a.cards[1].lv);
			Assert.DoesNotContain("[UI_Loading]", play.Shown);

			play.Run("click btnOK");
			// A direct team request with arguments 3 and 5 must be refused with UI_Card_empty.
			NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Team_Add, 3, 5);
			play.WaitFor("txtMsg: " + Loc("UI_Card_empty"));
			play.Run("click btnOK");
			// A direct request to take entry 4 off the team must be refused with UI_Bag_no.
			NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Team_Remove, 4, 0);
			play.WaitFor("txtMsg: " + Loc("UI_Bag_no"));
			// Neither refused request changes the team: it still has 2 entries, and entry 2 still
			// holds 5.
			Assert.Equal(2, a.team.Count);
			Assert.Equal(5, a.team[2]);
		}
	}

	[Fact]
	public void StarUpNeedsTheLevelCapAndTheMaterialsThenAddsAStar()
	{
		using (Play play = Start("d4", true))
		{
			play.server.Give("give uc_d4 card 2003");
			play.server.Give("give uc_d4 card 2008 30");
			// Pressing OK before any card is chosen shows tip UI_Card_err4.
			play.Run("click btnCard", "click btnCom", "click btnOK");
			Assert.Contains("lbTip: " + Loc("UI_Card_err4"), play.Shown);
			// Sun Turtle (lv 1) with the Wolf: below the level cap.
			Open(play, "click btnCard");
			Open(play, "click item(Clone)#2", "click btnOK", "click btnItem");
			play.Run("click item(Clone)#1", "click btnOK", "click btnOK");
			play.WaitFor("txtMsg: " + Loc("UI_Card_err1"));
			// Storm Fox (lv 30) with the Wolf: 2 fragments and 2 thunder stones, none held.
			Open(play, "click btnOK", "click btnCard");
			Open(play, "click item(Clone)#4", "click btnOK", "click btnItem");
			Open(play, "click item(Clone)#1", "click btnOK");
			// The red 2 marks a material that is short.
			Assert.Contains("lb2: [ff0000]2", play.Shown);
			play.Run("click btnOK");
			play.WaitFor("txtMsg: " + Loc("UI_Card_err3"));
			// Once the materials are in the bag, pressing OK twice clears the error and sends the
			// star-up again.
			play.server.Give("give uc_d4 item 106 2");
			play.server.Give("give uc_d4 item 114 3");
			play.Run("click btnOK", "click btnOK");
			play.WaitFor("pos/ModelStar/starOn2 (star_on)");
			Assert.Contains("pos/lbAtk2: " + Loc("atk") + "770", play.Shown);
			GameServer.Account a = play.server.accounts["uc_d4"];
			// Card 7 goes up to 2 stars and card 6, used as material, is removed. Gold drops from
			// 1000 to 600. All of item 106 is used, and item 114 goes from 3 to 1 in both the
			// server bag and the client's UI_Bag copy.
			Assert.Equal(2, a.cards[7].star);
			Assert.False(a.cards.ContainsKey(6));
			Assert.Equal(600, a.money);
			Assert.False(a.bag.ContainsKey(106));
			Assert.Equal(1, a.bag[114]);
			Assert.Equal(1, UI_Bag.mBagList[114]);
		}
	}

	[Fact]
	public void TutorialTeamAndLevelUpStepsLeadToTheRecruitHint()
	{
		using (Play play = Start("d5", false))
		{
			// Sets the tutorial step directly instead of walking through the screens before it.
			UI_Begin.ChangeState(true, DataMng.s_instance.mUI["UI_Main"], UI_Begin.NewPlayerState.e_main_c);
			Assert.Contains("pos2/lbInfo: " + Loc("UI_Main_Info3"), play.Shown);
			play.Run("click btnHide2", "click btnCard");
			play.WaitFor("pos/lbInfo: " + Loc("UI_Card_Team_Info1"));
			// Each tutorial hint has to be hidden before the click behind it reaches its button.
			play.Run("click member2", "click btnHide", "click item(Clone)", "click btnOk");
			// Adding starter h1001 to slot 2 moves the hint on to UI_Card_Team_Info3.
			play.WaitFor("member2/head (h1001)");
			Assert.Contains("pos/lbInfo: " + Loc("UI_Card_Team_Info3"), play.Shown);
			play.Run("click btnHide", "click btnUp");
			Assert.Contains("pos/lbInfo: " + Loc("UI_Card_Up_Info1"), play.Shown);
			Open(play, "click btnMain");
			Assert.Contains("pos/lbInfo: " + Loc("UI_Card_UP_1"), play.Shown);
			// Picking the only offered card as the main card moves the hint to UI_Card_Up_Info2.
			play.Run("click item(Clone)", "click btnOK");
			Assert.Contains("pos/lbInfo: " + Loc("UI_Card_Up_Info2"), play.Shown);
			Open(play, "click btnChoose");
			play.Run("click item(Clone)", "click btnOK");
			Assert.Contains("pos/lbInfo: " + Loc("UI_Card_Up_Info3"), play.Shown);
			play.Run("click btnOK");
			// The level-up result waits for a touch. The extra 4 seconds let it accept input
			// before press and release.
			play.WaitFor("Label: " + Loc("touch_continue"));
			play.Wait(4);
			play.Run("press", "release");
			Assert.Contains("[UI_CardUp]", play.Shown);
			play.Run("click btnClose");
			Assert.StartsWith("[UI_Main]", play.Shown);
			Assert.Contains("pos2/lbInfo: " + Loc("UI_Main_Info4"), play.Shown);
			// Closing the card screen returns to UI_Main and moves the tutorial to e_main_d, which
			// points to the recruiter.
			Assert.Equal(UI_Begin.NewPlayerState.e_main_d, UI_Begin.nowState);
		}
	}
}
