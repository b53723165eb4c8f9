/*
 * Tests the start-up path: packet download and its cache, failing and recovered connections,
 * account creation through the tutorial, a refused login, reconnecting, the Escape quit and logins
 * from platform SDK callbacks. ToLogin starts the game, waits for the update screen and taps
 * through it to the login screen, where most tests begin.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Group B: download, cache, connect, login, reconnect, tutorial, quit, platform callbacks.
public class StartTests
{
	static void ToLogin(Play play)
	{
		play.StartGame();
		play.WaitFor("lbMsg: " + Base.GetLocMsg("UI_Update"));
		// The press and release tap past the update screen, and the three-second wait lets the
		// connection finish.
		play.Run("press", "release");
		play.Wait(3);
	}

	[Fact]
	public void FirstStartDownloadsThenCacheUntilNewerVersion()
	{
		using (Play play = new Play("b1"))
		{
			play.StartGame();
			play.WaitFor("lbMsg: " + Base.GetLocMsg("UI_Update"));
			Assert.StartsWith("[UI_Update]", play.Shown);
			// The first start downloads packet.txt into the data folder and loads card data from
			// it.
			Assert.True(File.Exists(Path.Combine(play.data, "packet.txt")));
			Assert.True(DataMng.mCardDic.ContainsKey(1033));
			play.Run("press", "release");
			Assert.StartsWith("[UI_Begin]", play.Shown);
			Assert.Contains("Label: " + Base.GetLocMsg("version"), play.Shown);

			// A second start with the same version skips the update screen and goes straight to
			// UI_Begin.
			play.StartGame();
			play.WaitFor("[UI_Begin]");
			Assert.StartsWith("[UI_Begin]", play.Shown);

			// No version from the server: the game asks to try again, and OK does.
			play.server.Close();
			play.StartGame();
			play.WaitFor("txtMsg: " + Base.GetLocMsg("not_update"));
			play.server.Start(play.host, Play.port);
			play.Run("click btnOK");
			play.WaitFor("[UI_Begin]");

			// Overwriting the stored version in the config folder makes the next start download
			// again.
			File.WriteAllText(Path.Combine(play.config, "version.txt"), "3");
			play.StartGame();
			play.WaitFor("[UI_Update]");
			Assert.StartsWith("[UI_Update]", play.Shown);
		}
	}

	[Fact]
	public void NoServerShowsServerNotThenOkConnects()
	{
		using (Play play = new Play("b2"))
		{
			// A failed download keeps no packet and asks to try again; OK downloads.
			play.server.Close();
			play.StartGame();
			play.WaitFor("txtMsg: " + Base.GetLocMsg("not_update"));
			Assert.False(File.Exists(Path.Combine(play.data, "packet.txt")));
			play.server.Start(play.host, Play.port);
			play.Run("click btnOK");
			play.WaitFor("lbMsg: " + Base.GetLocMsg("UI_Update"));
			// After the download, Stop makes the game connection fail with server_not, and btnOK
			// reconnects to UI_Begin once the server is back.
			play.server.Stop();
			play.Run("press", "release");
			play.WaitFor("txtMsg: " + Base.GetLocMsg("server_not"));
			play.server.Start(play.host, Play.port);
			play.Run("click btnOK");
			play.WaitGone("[UI_Loading]");
			Assert.Equal("[UI_Begin]", play.Shown.Split('\n')[0]);
		}
	}

	[Fact]
	public void NewAccountTutorialReachesMainWithItsName()
	{
		using (Play play = new Play("b3"))
		{
			ToLogin(play);
			play.Run("click btnLogin");
			play.WaitFor("[UI_GameInfo]");
			// Alexander is refused as too long, while Alex passes to the force choice, where btn3
			// gives a team of two.
			play.Run("click btnNext", "type Input/Label Alexander", "click btnOk");
			Assert.Contains("lbTip: " + Base.GetLocMsg("user_name_long"), play.Shown);
			play.Run("type Input/Label Alex", "click btnOk");
			Assert.Contains("[UI_ChoiceForces]", play.Shown);
			play.Run("click btn3", "click btnOk");
			play.WaitFor("pos2/item1 (h1033)");
			play.Run("press", "release");
			string main = play.Shown;
			Assert.StartsWith("[UI_Main]", main);
			Assert.Contains("posHead/lbName: Alex", main);
			Assert.Contains("lbInfo: " + Base.GetLocMsg("UI_Main_Info1"), main);
			Assert.Equal(2, play.server.accounts["uc_b3"].team.Count);
		}
	}

	[Fact]
	public void RefusedLoginShowsItsError()
	{
		using (Play play = new Play("b4"))
		{
			ToLogin(play);
			// A login sent for the account uc_b4 with the password wrong is refused with
			// user_error.
			NetSocket.mSender.Send_Msg_Int_str2(MsgType.ID_User_Login, 0, "uc_b4", "wrong");
			play.WaitFor("txtMsg: " + Base.GetLocMsg("user_error"));
		}
	}

	[Fact]
	public void ReconnectAfterServerRestartSendsTheName()
	{
		using (Play play = new Play("b5"))
		{
			ToLogin(play);
			play.Run("click btnLogin");
			// The server stops right after the login click, so the client shows UI_Loading until
			// it reconnects. It keeps its login name, and the server account has a connection
			// again.
			play.server.Stop();
			play.WaitFor("[UI_Loading]");
			play.server.Start(play.host, Play.port);
			play.WaitGone("[UI_Loading]");
			Assert.NotNull(play.server.accounts["uc_b5"].conn);
			Assert.Equal("uc_b5", UI_Begin.loginName);
		}
	}

	[Fact]
	public void EscapeGoesThroughTheSdkExitAndEnds()
	{
		using (Play play = new Play("b6"))
		{
			ToLogin(play);
			play.Run("key Escape");
			Assert.True(Engine.QuitRequested);
		}
	}

	[Fact]
	public void OtherPlatformsLogInThroughTheirCallbacks()
	{
		using (Play play = new Play("b7"))
		{
			ToLogin(play);
			GameObject cam = Camera.main.gameObject;
			// A DK login callback with user id 42 creates the account baidu_42.
			cam.AddComponent<DKSdkCallbackMessage>().OnDKSdkCallback("{\"callbackType\":\"Login\",\"code\":1021,\"data\":{\"user_id\":\"42\",\"user_name\":\"dk\",\"user_sessionid\":\"s\"}}");
			play.Wait(1);
			Assert.True(play.server.accounts.ContainsKey("baidu_42"));

			// Port 1 makes the connection that follows the ND callback fail, so server_not shows.
			NetSocket.s_Instance.mPort = 1;
			cam.AddComponent<NDSdkCallbackMessage>().OnNDSdkCallback("{\"callbackType\":\"Login\",\"code\":0,\"data\":\"{}\"}");
			play.WaitFor(Base.GetLocMsg("server_not"));
		}
	}
}
