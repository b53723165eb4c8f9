/*
 * Tests the town screen with players made through the tutorial: upgrading, collecting tax, raiding
 * another player's town to station a card, releasing it, and meeting a rival on the adventure map.
 * NewPlayer walks each player through the tutorial's town step. Rival makes a peer player in a
 * chosen country, and Roll fixes the server's adventure draws. The server account, the peer's
 * received messages and the scene's text are checked together.
 */
using protoNet;
using Xunit;

// Group G: the town (upgrade, tax), raids and occupation, the duel from the map; two players.
public class TownTests
{
	static string T(string key)
	{
		return Base.GetLocMsg(key);
	}

	/// <summary>
	/// A new player through the tutorial's first screens (btnCountry picks the team), then the
	/// town's step as the recruiter's step hands over to it (e_main_e), which ends the tutorial.
	/// </summary>
	static GameServer.Account NewPlayer(Play play, string name, string btnCountry)
	{
		play.NewPlayer(name, btnCountry);
		// The tutorial jumps to e_main_e. btnHide2 and then btnTown enter the town step, whose
		// four btnHide clicks pass its info texts and end the tutorial on the server.
		UI_Begin.ChangeState(true, DataMng.s_instance.mUI["UI_Main"], UI_Begin.NewPlayerState.e_main_e);
		play.Run("click btnHide2", "click btnTown");
		play.WaitFor("pos/lbInfo: " + T("UI_Town_Info1"));
		play.Run("click btnHide", "click btnHide");
		Assert.Contains("pos/lbInfo: " + T("UI_Town_Info3"), play.Shown);
		play.Run("click btnHide");
		play.WaitFor("pos2/lbInfo: " + T("UI_Town_Info4"));
		play.Run("click btnHide2");
		play.Wait(0.5f);
		// The server login is uc_ plus the name in lower case, for example uc_gina for Gina.
		GameServer.Account a = play.server.accounts["uc_" + name.ToLower()];
		Assert.False(a.tutorial);
		return a;
	}

	/// <summary>Draws the same number each time (within the range asked for).</summary>
	class Roll : System.Random
	{
		/// <summary>
		/// Next returns value modulo the bound, so Roll(7) gives 7 for Next(10) and 2 for Next(5);
		/// other Random methods keep their base behaviour.
		/// </summary>
		readonly int value;

		public Roll(int value)
		{
			this.value = value;
		}

		public override int Next(int maxValue)
		{
			return value % maxValue;
		}
	}

	static Peer Rival(Play play, string login, int country)
	{
		Peer peer = new Peer(play, login);
		Msg_Int_Str nick = new Msg_Int_Str();
		nick.name = login;
		peer.Send(MsgType.ID_MyNick, nick);
		peer.Send(MsgType.ID_Country, country, 0);
		// Waiting for ID_Team_Pos ensures the rival's team exists on the server before it is
		// raided.
		peer.Get<Msg_ReInt2>(MsgType.ID_Team_Pos);
		return peer;
	}

	[Fact]
	public void TutorialTownThenUpgradeRefusedAcceptedAndShort()
	{
		using (Play play = new Play("gina"))
		{
			GameServer.Account a = NewPlayer(play, "Gina", "btn2");
			play.Run("click btnTown");
			string town = play.Shown;
			// At level 1 the town shows 220 and 280 in its zfMsg text and 20/20 occupation slots.
			// The first upgrade click is refused, and raising the player's level to 3 lets the
			// next one through.
			Assert.Contains("lbLv: " + T("UI_TownLv") + "1", town);
			Assert.Contains("posMy/lbmsg: " + T("UI_Town_zfMsg").Replace("%s", "220").Replace("%k", "280"), town);
			Assert.Contains("lbOccNum: " + T("UI_TownNum") + "20/20", town);
			play.Run("click btn1");
			play.WaitFor("txtMsg: " + T("UI_Town_Up1"));
			play.Run("click txtMsg");

			a.lv = 3;
			play.Run("click btn1");
			play.WaitFor("lbLv: " + T("UI_TownLv") + "2");
			town = play.Shown;
			// Reaching level 2 leaves 0 money, raises the values to 280 and 380, and shows the
			// next cost, 1000, in red. A further click gives UI_Town_Up2, and the level stays 2.
			Assert.Contains("posMy/lbmsg: " + T("UI_Town_zfMsg").Replace("%s", "280").Replace("%k", "380"), town);
			Assert.Contains("posMy/lbup: " + T("UI_Town_zfMoney") + "[f00000]1000[-]", town);
			Assert.Equal(0, a.money);
			play.Run("click btn1");
			play.WaitFor("lbTip: " + T("UI_Town_Up2"));
			Assert.Equal(2, a.townLv);
		}
	}

	[Fact]
	public void TaxThenCooldownPaysGemsThenDailyMax()
	{
		using (Play play = new Play("tara"))
		{
			GameServer.Account a = NewPlayer(play, "Tara", "btn2");
			// btn3 collects 220 in tax. That leaves 9 of 10 collections and a ten-minute wait,
			// which may already read 09:5x when it is shown.
			play.Run("click btnTown", "click btn3");
			play.WaitFor("lbTip: " + T("item_get_money").Replace("%s", "220"));
			play.Run("click btnClose", "click btnTown");
			Assert.Contains("lbCount: " + T("UI_Town_count") + ":9/10", play.Shown);
			Assert.Matches("posMy/lbGetTime: " + T("UI_Town_time") + " (10:00|09:5)", play.Shown);
			play.Wait(1.2f);
			// During the wait, btn3 offers to pay instead. Confirming collects another 220, paid
			// for in gems, and leaves money at 1440, rmb at 90 and taxFree at 2.
			Assert.Contains("btn3/Label: " + T("UI_Town_up"), play.Shown);
			play.Run("click btn3");
			play.WaitFor("txtMsg: " + T("UI_Town_speed"));
			play.Run("click btnOK");
			play.WaitFor("lbTip: " + T("item_get_money").Replace("%s", "220"));
			Assert.Equal(1440, a.money);
			Assert.Equal(90, a.rmb);
			Assert.Equal(2, a.taxFree);

			// With taxFree and taxPaid both at 10, UI_Town_Up3 shows and the money does not
			// change.
			a.taxFree = 10;
			a.taxPaid = 10;
			play.Run("click btn3", "click btnOK");
			play.WaitFor("txtMsg: " + T("UI_Town_Up3"));
			Assert.Equal(1440, a.money);
		}
	}

	[Fact]
	public void RaidWinStationsACardSeenOnBothSidesThenReleased()
	{
		using (Play play = new Play("rhea"))
		{
			GameServer.Account a = NewPlayer(play, "Rhea", "btn2");
			using (Peer peer = Rival(play, "rival", 4))
			{
				int rivalId = play.server.accounts["rival"].id;
				// btn2 opens the raid and shows the player's own value as 1537. The rival is then
				// found at 1477, and the raid ends offering UI_Town_zhu.
				play.Run("click btnTown", "click btn2");
				Assert.Contains("pos1/Label: " + T("UI_TownName2") + "1537", play.Shown);
				play.Run("click btnGo");
				play.WaitFor("pos2/Label: rival" + T("UI_TownName") + "1477");
				play.WaitFor("posDown/btnOK/Label: " + T("UI_Town_zhu"));
				Assert.Contains("posDown/lbName: rival", play.Shown);
				play.Run("click btnOK");
				play.WaitFor("[UI_CardLook]");
				// Picking a card in UI_CardLook and confirming stations it. The rival gets
				// ID_Occupy_Add with Rhea's id and the card in b, ID_Occupy_Get naming Rhea, and
				// the card's data. The client lists one occupation and gives the card state 2.
				play.Run("click Checkbox", "click btnOK");
				Msg_Int4 owner = peer.Get<Msg_Int4>(MsgType.ID_Occupy_Add);
				int card = owner.b;
				Assert.Equal(a.id, owner.a);
				Assert.Equal("Rhea", peer.Get<Msg_Int4>(MsgType.ID_Occupy_Get).name);
				Assert.Equal(card, peer.Get<Msg_Card>(MsgType.ID_Occupy_Card).id);
				play.Until(() => UI_Town.mOccupys.Count > 0 && UI_Bag.mCardList[card].state == 2);
				UI_Town.OccData mine = Assert.Single(UI_Town.mOccupys);
				Assert.Equal(rivalId, mine.occID);
				Assert.Equal(card, mine.cardID);
				Assert.Equal(2, UI_Bag.mCardList[card].state);

				// The only rival's town is taken: the march finds no one, stops and counts no raid.
				int left = UI_TownGo.OccNum;
				play.Run("click btnGo");
				play.Wait(3);
				Assert.Contains("btnGo/Label", play.Shown);
				Assert.Equal(left, UI_TownGo.OccNum);
				// A win reported against the already taken town gives UI_Town_error2, and one
				// against the unknown id 999 gives UI_Town_null.
				NetSocket.mSender.Send_Msg_Int4(MsgType.ID_Walk_Win, rivalId, card, 0, 0, "rival");
				play.WaitFor("txtMsg: " + T("UI_Town_error2"));
				play.Run("click txtMsg");
				NetSocket.mSender.Send_Msg_Int4(MsgType.ID_Walk_Win, 999, 1, 0, 0, "nobody");
				play.WaitFor("txtMsg: " + T("UI_Town_null"));

				// The release takes two sends, z 1 and then z 2, with ID_Release_Ask read between
				// them. The owner then gets ID_Occupy_GetNull, and the client's card returns to
				// its server state.
				peer.Send(MsgType.ID_Walk_Release, new Msg_Int3 { x = a.id, y = card, z = 1 });
				peer.Get<Msg_Int2>(MsgType.ID_Release_Ask);
				peer.Send(MsgType.ID_Walk_Release, new Msg_Int3 { x = a.id, y = card, z = 2 });
				Assert.Equal("rival", peer.Get<Msg_Int_Str>(MsgType.ID_Occupy_GetNull).name);
				play.Until(() => UI_Town.mOccupys.Count == 0 && UI_Bag.mCardList[card].state == a.cards[card].state);
				Assert.Empty(UI_Town.mOccupys);
				Assert.Equal(a.cards[card].state, UI_Bag.mCardList[card].state);
				Assert.NotEqual((int)MsgType.SCardOccupy, a.cards[card].state);
			}
		}
	}

	[Fact]
	public void RaidLostAddsTheRivalThenMapDuelWon()
	{
		using (Play play = new Play("lena"))
		{
			GameServer.Account a = NewPlayer(play, "Lena", "btn1");
			using (Peer peer = Rival(play, "strong", 3))
			{
				// This raid is lost: the return button and a result show, btnAdd sends the rival a
				// friend request, and no occupation is made.
				play.Run("click btnTown", "click btn2", "click btnGo");
				play.WaitFor("posDown/btnOK/Label: " + T("UI_Go_return"));
				Assert.Contains("posRes/Label", play.Shown);
				play.Run("click btnAdd");
				Assert.Contains("lbTip: " + T("UI_Friend_add"), play.Shown);
				Assert.Equal(a.id, peer.Get<Msg_Friend>(MsgType.ID_Friend_Want).id);
				play.Run("click btnOK");
				play.Wait(1);
				Assert.Contains("btnGo/Label", play.Shown);
				Assert.Empty(play.server.occupations);

				// Met on the map: a step of the walk draws the other player; when the pop-up has grown, Fight.
				play.server.adventureRandom = new Roll(7);
				play.Run("click btnReturn");
				AdventureTests.EnterStage(play, "btn1");
				play.Run("click btnGo");
				play.WaitFor("posFriend/lbName: strong");
				play.WaitFor("btnGo/Label");
				play.Run("click btnFight");
				GameServer.Account met = play.server.accounts["strong"];
				play.WaitFor("pos2/Label: strong" + T("UI_TownName") + VGet.CardFight(met.cards[met.team[1]]));
				play.WaitFor("posDown/btnOK/Label: " + T("UI_Town_zhu"));
				play.Run("click btnOK");
				play.WaitFor("[UI_CardLook]");
				play.Run("click Checkbox", "click btnOK");
				// Winning the duel stations a card in the met player's town, so the server holds
				// one occupation, owned by strong.
				Assert.Equal(a.id, peer.Get<Msg_Int4>(MsgType.ID_Occupy_Add).a);
				Assert.Equal(met.id, Assert.Single(play.server.occupations).owner.id);
			}
		}
	}
}
