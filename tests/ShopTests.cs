/*
 * Drives the recruiter, shop, gift and bag screens through scripted clicks, with gems, bag counts,
 * paid totals and friend points set directly on the server account to reach each case. Results are
 * checked on the visible labels and on the server record, and some also on the client bag
 * UI_Bag.mBagList. NewPlayer leaves the tutorial in progress, while Player also ends it on the
 * client and the server. One fact adds a Peer as a second player, so draws made by someone else
 * show up in this player's recruiter.
 */
using System.Linq;
using System.Text.RegularExpressions;
using protoNet;
using Xunit;

// Group E: the recruiter (draws, the tutorial's step, others' draws), the shop, the bag, gift
// packs, redeem codes and the unpaid top-up.
public class ShopTests
{
	static string T(string key)
	{
		return Base.GetLocMsg(key);
	}

	/// <summary>
	/// Counts literal occurrences: Regex.Escape keeps characters such as ':' or '(' from being read
	/// as a pattern.
	/// </summary>
	static int Count(string shown, string text)
	{
		return Regex.Matches(shown, Regex.Escape(text)).Count;
	}

	/// <summary>A new player through the tutorial's first screens to UI_Main; its server account.</summary>
	static GameServer.Account NewPlayer(Play play, string name)
	{
		return play.NewPlayer(name, "btn1");
	}

	/// <summary>A new player whose tutorial is over, as its last step leaves it.</summary>
	static GameServer.Account Player(Play play, string name)
	{
		GameServer.Account a = NewPlayer(play, name);
		// Ending the tutorial takes two steps: the client's state is set to e_over without a
		// screen change, and the server's flag is cleared by hand.
		UI_Begin.ChangeState(false, DataMng.s_instance.mUI["UI_Main"], UI_Begin.NewPlayerState.e_over);
		a.tutorial = false;
		return a;
	}

	[Fact]
	public void TutorialRecruitStepDrawsShowsTheCardAndHandsOverToTheTown()
	{
		using (Play play = new Play("erin"))
		{
			GameServer.Account a = NewPlayer(play, "Erin");
			int cards = a.cards.Count;
			UI_Begin.ChangeState(true, DataMng.s_instance.mUI["UI_Main"], UI_Begin.NewPlayerState.e_main_d);
			Assert.Contains("pos2/lbInfo: " + T("UI_Main_Info4"), play.Shown);
			play.Run("click btnHide2", "click btnRaffle");
			play.WaitFor("posNewPlayer/lbInfo: " + T("UI_Recruiter_Info11"));
			play.Run("click btnHide", "click btn1");
			play.WaitFor("[UI_NewCardList]");
			play.WaitFor("lbLv: Lv:1");
			// The tutorial draw uses 5 gems, leaving 95, and adds exactly one card.
			Assert.Equal(95, a.rmb);
			Assert.Equal(cards + 1, a.cards.Count);
			Assert.Contains("pos/lbRmb: " + T("rmbNum") + "95", play.Shown);
			play.Run("click btnInfo");
			Assert.Contains("pos/lbInfo: " + T("UI_Recruiter_Info3"), play.Shown);
			play.Run("click btnExit");
			play.Wait(1.5f);
			// After the info panel closes, the list still shows a single level-1 card.
			Assert.Equal(1, Count(play.Shown, "lbLv: Lv:1"));
			play.Run("click btnReturn");
			Assert.Contains("posNewPlayer2/lbInfo: " + T("UI_Recruiter_Info2"), play.Shown);
			play.Run("click btnHide2", "click btnExit");
			// Leaving the recruiter moves the tutorial to e_main_e and shows hint UI_Main_Info5.
			Assert.Equal(UI_Begin.NewPlayerState.e_main_e, UI_Begin.nowState);
			Assert.Contains("pos2/lbInfo: " + T("UI_Main_Info5"), play.Shown);
		}
	}

	[Fact]
	public void DrawsOfEachKindListTheCardsTakeTheirCostOrTellTheShortage()
	{
		using (Play play = new Play("elsa"))
		{
			GameServer.Account a = Player(play, "Elsa");
			play.Run("click btnRaffle", "click btn4");
			play.WaitFor("txtMsg: " + T("UI_Recruiter_Err1"));
			play.Run("click btnOK", "click btn2", "click btnOK");
			play.WaitFor("txtMsg: " + T("UI_Recruiter_Err2"));
			// With item 909 in the bag, the btn1 draw uses it up instead of being refused.
			a.bag[909] = 1;
			play.Run("click btnOK", "click btn1", "click btnOK");
			play.WaitFor("lbLv: Lv:1");
			Assert.False(a.bag.ContainsKey(909));
			play.Run("click btnAgain", "click btnOK");
			play.WaitFor("pos/lbRmb: " + T("rmbNum") + "45");
			play.Wait(1.5f);
			// After the repeated draw, 11 level-1 labels are on the list, and the card-count label
			// matches the server's card count.
			Assert.Equal(11, Count(play.Shown, "lbLv: Lv:1"));
			Assert.Contains("pos/lbNum: " + T("cardNum") + a.cards.Count, play.Shown);
			play.Run("click btnReturn", "click btn3", "click btnOK");
			play.WaitFor("txtMsg: " + T("UI_Recruiter_Err3"));
			// The btn3 draw is refused for lack of gems, so the gem count stays at 45.
			Assert.Equal(45, a.rmb);

			a.bag[106] = 12;
			a.friendPoints = 50;
			play.Run("click btnOK", "click btn2", "click btnOK");
			play.WaitFor("[UI_NewCardList]");
			// The btn2 draw takes 10 of item 106, leaving 2, and the client bag copy shows the
			// same number.
			Assert.Equal(2, a.bag[106]);
			Assert.Equal(2, UI_Bag.mBagList[106]);
			play.Run("click btnReturn", "click btn4");
			play.WaitFor("[UI_NewCardList]");
			// The btn4 draw uses all 50 friend points.
			Assert.Equal(0, a.friendPoints);
			// The two highest card keys are the newest cards, and their star counts show what the
			// last draws could give.
			int[] last = a.cards.Keys.OrderByDescending(k => k).Take(2).ToArray();
			Assert.True(play.server.tables.cards[a.cards[last[0]].itemid].star <= 2);
			Assert.True(play.server.tables.cards[a.cards[last[1]].itemid].star <= 3);
		}
	}

	[Fact]
	public void RecruiterListsOthersDrawsWithTheirCards()
	{
		using (Play play = new Play("eddy"))
		{
			Player(play, "Eddy");
			using (Peer peer = new Peer(play, "uc_rival"))
			{
				Msg_Int_Str nick = new Msg_Int_Str();
				nick.name = "Rival";
				peer.Send(MsgType.ID_MyNick, nick);
				// Has the rival draw a card. The gift answer's first entry is that card's key in
				// the rival's account.
				peer.Send(MsgType.ID_Gift_Rmb, 0, 0);
				Msg_ReInt2 gift = peer.Get<Msg_ReInt2>(MsgType.ID_Gift);
				Msg_Card card = play.server.accounts["uc_rival"].cards[gift.msg[0].id];
				play.Run("click btnRaffle");
				play.WaitFor("PlayerName: Rival");
				// The recruiter lists the rival's nick together with the drawn card's name from
				// the client's card table.
				Assert.Contains("HeroName: " + DataMng.mCardDic[card.itemid].name, play.Shown);
				play.Run("click btnInfo");
				Assert.Contains("lbLv: " + T("UI_Team_lv") + "1", play.Shown);
				Assert.Contains("[UI_CardInfo]", play.Shown);
			}
		}
	}

	[Fact]
	public void ShopBuysDiscountedAndInQuantityThenRefusesWhatGoldCannotPay()
	{
		using (Play play = new Play("emma"))
		{
			GameServer.Account a = Player(play, "Emma");
			play.Run("click btnShop");
			play.WaitFor("pos/lbCount: " + T("shop_limit") + "5/5");
			// The discounted price is 160, so the first purchase leaves 1000 − 160 = 840 and uses
			// one of the 5 discounted buys.
			Assert.Contains("pos/lbCur: 160" + T("money"), play.Shown);
			play.Run("click btnBuy1", "click btnOK");
			play.WaitFor("txtMsg: " + T("UI_Shop_ok").Replace("%s", "Small AP Potion").Replace("%k", "1"));
			Assert.Contains("lbGoldNum: 840", play.Shown);
			Assert.Contains("pos/lbCount: " + T("shop_limit") + "4/5", play.Shown);
			play.Run("click btnOK", "click btnGoods", "click btnBuy1", "type Input/Label 3", "click btnMax");
			// The pay line reads 600 for the 3 typed in, before the Max button has any visible
			// effect on it.
			Assert.Contains("lbPay: " + T("UI_Shop_Need_Gold").Replace("s%", "600"), play.Shown);
			play.Run("click btnBuy");
			play.WaitFor("txtMsg: " + T("UI_Shop_ok").Replace("%s", "Small AP Potion").Replace("%k", "3"));
			// 840 − 600 = 240, and the bag holds 1 + 3 = 4 of item 101.
			Assert.Contains("lbGoldNum: 240", play.Shown);
			Assert.Equal(4, a.bag[101]);
			play.Run("click btnOK", "click btnBuy1", "click btnAdd", "click btnAdd", "click btnBuy");
			// More than 240 gold can't be paid, so the server refuses and the gold stays at 240.
			play.WaitFor("txtMsg: " + T("money_error"));
			Assert.Equal(240, a.money);
			play.Run("click btnOK", "click btnExit", "click btnStore");
			play.WaitFor("lbHave: " + T("UI_Bag_have") + "4");
		}
	}

	[Fact]
	public void CodesBagUseAndSalePacksAndAnUnpaidTopUp()
	{
		using (Play play = new Play("ella"))
		{
			GameServer.Account a = Player(play, "Ella");
			// An unknown code gets UI_Shop2_err3. The first valid code gets ok, and the same code
			// a second time gets err2.
			play.Run("click btnGift", "click btn2", "type Input/Label NOPE", "click btnYes");
			play.WaitFor("txtMsg: " + T("UI_Shop2_err3"));
			play.Run("click btnOK", "type Input/Label welcome", "click btnYes");
			play.WaitFor("txtMsg: " + T("UI_Shop2_ok"));
			play.Run("click btnOK", "click btnYes");
			play.WaitFor("txtMsg: " + T("UI_Shop2_err2"));
			Assert.Equal(1, a.bag[901]);

			play.Run("click btnOK", "click btn1", "click btnOK", "click btnOK");
			play.WaitFor("txtMsg: " + T("UI_Shop2_err1"));
			// The sale pack is refused with err1 until the account's paid total is set to 6.
			a.paid = 6;
			play.Run("click btnOK", "click btnOK", "click btnOK");
			play.WaitFor("lbTip: " + T("UI_Shop2_ok2"));
			// The pack costs 24 of the 100 gems and gives 5000 gold and 10 of item 106. The
			// level-up window that follows must be closed first.
			Assert.Equal(100 - 24, a.rmb);
			Assert.Equal(1000 + 5000, a.money);
			Assert.Equal(10, UI_Bag.mBagList[106]);
			play.WaitFor("[UI_LevelUp]");
			play.Run("click UI_LevelUp(Clone)/btnOK", "click btnOK", "click btnGift4", "click btnOK", "click btnOK");
			play.WaitFor("lbTip: " + T("Fail_empty"));

			play.Run("click btnExit", "click btnStore");
			play.WaitFor("lbHave: " + T("UI_Bag_have") + "1");
			play.Run("click item(Clone)", "click btnUse");
			play.WaitFor("lbTip: +20");
			// Using item 901 shows +20 and gives 2000 gold, and item 901 is removed from the bag.
			Assert.Contains("lbTip: " + T("item_get_money").Replace("%s", "2000"), play.Shown);
			Assert.False(a.bag.ContainsKey(901));
			play.WaitFor("lbHave: " + T("UI_Bag_have") + "30");
			play.Run("click item(Clone)", "click btnUse");
			play.WaitFor("lbTip: " + T("UI_Shop_no_use"));
			play.Run("click btnSale", "click btnOK");
			play.WaitFor("lbHave: " + T("UI_Bag_have") + "29");
			// One item sells for 10 gold: 6000 + 2000 + 10 = 8010, and the bag count drops from 30
			// to 29.
			Assert.Equal(6000 + 2000 + 10, a.money);
			Assert.Contains("lbMoney: " + T("money") + ": 8010", play.Shown);

			play.Run("click btnExit", "click btnShop", "click btnPay", "click btnBuy1", "click btnOK");
			play.WaitFor("txtMsg: pay cancelled");
			Assert.Contains("pay ", UCGameSdk.calls.Last());
			// A cancelled top-up leaves the gems at 76 on the server and on the label.
			Assert.Equal(76, a.rmb);
			Assert.Contains("lbYbNum: 76", play.Shown);
		}
	}
}
