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
		play.StartGame();
		play.WaitFor("lbMsg: " + T("UI_Update"));
		play.Run("press", "release");
		play.Wait(3);
		play.Run("click btnLogin");
		play.WaitFor("[UI_GameInfo]");
		play.Run("click btnNext", "type Input/Label " + name, "click btnOk", "click " + btnCountry, "click btnOk");
		play.WaitFor("pos2/item1");
		play.Run("press", "release");
		UI_Begin.ChangeState(true, DataMng.s_instance.mUI["UI_Main"], UI_Begin.NewPlayerState.e_main_e);
		play.Run("click btnHide2", "click btnTown");
		play.WaitFor("pos/lbInfo: " + T("UI_Town_Info1"));
		play.Run("click btnHide", "click btnHide");
		Assert.Contains("pos/lbInfo: " + T("UI_Town_Info3"), play.Shown);
		play.Run("click btnHide");
		play.WaitFor("pos2/lbInfo: " + T("UI_Town_Info4"));
		play.Run("click btnHide2");
		play.Wait(0.5f);
		GameServer.Account a = play.server.accounts["uc_" + name.ToLower()];
		Assert.False(a.tutorial);
		return a;
	}

	static Peer Rival(Play play, string login, int country)
	{
		Peer peer = new Peer(play, login);
		Msg_Int_Str nick = new Msg_Int_Str();
		nick.name = login;
		peer.Send(MsgType.ID_MyNick, nick);
		peer.Send(MsgType.ID_Country, country, 0);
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
			play.Run("click btnTown", "click btn3");
			play.WaitFor("lbTip: " + T("item_get_money").Replace("%s", "220"));
			play.Wait(1.2f);
			Assert.Contains("btn3/Label: " + T("UI_Town_up"), play.Shown);
			Assert.Contains("posMy/lbGetTime: " + T("UI_Town_time") + " 09:5", play.Shown);
			play.Run("click btn3");
			play.WaitFor("txtMsg: " + T("UI_Town_speed"));
			play.Run("click btnOK");
			play.WaitFor("lbTip: " + T("item_get_money").Replace("%s", "220"));
			Assert.Equal(1440, a.money);
			Assert.Equal(90, a.rmb);
			Assert.Equal(2, a.taxFree);

			a.taxFree = 10;
			a.taxPaid = 10;
			play.Run("click btn3", "click btnOK");
			play.WaitFor("txtMsg: " + T("UI_Town_Up3"));
			Assert.Equal(1440, a.money);
		}
	}
}
