using System;
using protoNet;
using Xunit;

// Group H: friends, chat and mail between two players (the scene's player and a Peer).
public class SocialTests
{
	/// <summary>
	/// A new account through the tutorial to the main screen; the tutorial's later steps (groups
	/// C-G) are skipped to its last one, whose btnHide2 ends it as the game does.
	/// </summary>
	static GameServer.Account NewPlayer(Play play, string name)
	{
		play.StartGame();
		play.WaitFor("lbMsg: " + Base.GetLocMsg("UI_Update"));
		play.Run("press", "release");
		play.Wait(3);
		play.Run("click btnLogin");
		play.WaitFor("[UI_GameInfo]");
		play.Run("click btnNext", "type Input/Label " + name, "click btnOk", "click btn1", "click btnOk");
		play.WaitFor("pos2/item1");
		play.Run("press", "release");
		UI_Begin.ChangeState(true, DataMng.s_instance.mUI["UI_Main"], UI_Begin.NewPlayerState.e_main_f);
		play.Wait(1);
		play.Run("click btnHide2");
		Assert.False(UI_Begin.isNewPlayer);
		return play.server.Find(UI_MyInfo.selfInfo.id);
	}

	/// <summary>A second player with a nick and a country (so that it is suggested).</summary>
	static Peer Other(Play play, string login, string nick)
	{
		Peer p = new Peer(play, login);
		Msg_Int_Str n = new Msg_Int_Str();
		n.name = nick;
		p.Send(MsgType.ID_MyNick, n);
		p.Send(MsgType.ID_Country, 2, 0);
		p.Get<Msg_Int2>(MsgType.ID_Country_OK);
		return p;
	}

	[Fact]
	public void FriendRequestsAcceptRejectSuggestAndDelete()
	{
		using (Play play = new Play("h1"))
		{
			GameServer.Account me = NewPlayer(play, "Ann");
			using (Peer bob = Other(play, "bob", "Bob"))
			using (Peer cid = Other(play, "cid", "Cid"))
			{
				cid.Send(MsgType.ID_Friend_Want, me.id, 0);
				play.Run("click btnFriend", "click btnwant");
				play.WaitFor("lbName: Cid");
				bob.Send(MsgType.ID_Friend_Want, me.id, 0);
				play.WaitFor("lbName: Bob");
				play.Run("click btnLeave");
				play.WaitFor("lbName: Bob");
				Assert.DoesNotContain("Cid", play.Shown);
				play.Run("click btn1");
				play.WaitFor("lbTip: " + Base.GetLocMsg("UI_Tip_addok"));
				Assert.Equal("Ann", bob.Get<Msg_Friend>(MsgType.ID_Friend_Add).name);
				play.Run("click btnfriend");
				play.WaitFor("lbName: Bob");
				Assert.Contains("lbCount: " + Base.GetLocMsg("UI_Friend_count").Replace("%s", "1/20"), play.Shown);

				play.Run("type Input/Label abc", "click btn5");
				play.WaitFor("txtMsg: " + Base.GetLocMsg("tip_id_error"));
				play.Run("click btnOK", "click btnpush");
				play.WaitFor("lbName: Cid");
				Assert.DoesNotContain("lbName: Bob", play.Shown);
				play.Run("click btn1");
				Assert.Equal("Ann", cid.Get<Msg_Friend>(MsgType.ID_Friend_Want).name);

				play.Run("click btnfriend", "click btnLeave");
				play.WaitFor("lbTip: " + Base.GetLocMsg("UI_Tip_delok"));
				Assert.Equal(me.id, bob.Get<Msg_Int2>(MsgType.ID_Friend_Delete).id);
				Assert.Empty(me.friends);
				Assert.Empty(play.server.accounts["bob"].friends);
			}
		}
	}
}
