/*
 * Runs the login screen and the static tutorial flow other screens share. Start subscribes NetData
 * to incoming packets and sets up the platform SDK. Show opens the server connection. NetData
 * reacts to scene change, first load, login errors, lost or refused server, disconnect and
 * reconnect, and the login name reply. A disconnect sets isReconn, and Update then keeps calling
 * ConnectServer until tip_conn_ok clears it. ChangeState writes the static nowState before
 * ChangeScene reads it to open the screens for that tutorial step.
 */
using UnityEngine;

using protoNet;

/// <summary>
/// Login screen; also holds the static tutorial state and login name used across the game.
/// </summary>
public class UI_Begin : BaseUI {

    /// <summary>
    /// Set true by WantUserInfo.
    /// </summary>
    bool isWantId;
    
    /// <summary>
    /// Set by the server's first-load message; other screens read it to run the guided tutorial.
    /// </summary>
    public static bool isNewPlayer;
    public static bool isCountryOk;
    /// <summary>
    /// While isReconn is true, Update adds frame time to passTime and reconnects each time it
    /// passes 5 seconds. tip_disconn sets both, and tip_conn_ok clears isReconn.
    /// </summary>
    bool isReconn;
    float passTime;

    public static int version;

    /// <summary>
    /// Current tutorial step. ChangeState writes it and ChangeScene reads it.
    /// </summary>
    public static NewPlayerState nowState;
    /// <summary>
    /// Game time of the last accepted click; dropped clicks leave it unchanged. Example: accepted
    /// at 10.0, a click at 11.5 is dropped because 1.5 is not above 3, and a click at 13.2 is
    /// accepted because 3.2 is.
    /// </summary>
    float ctime;

    /// <summary>
    /// Filled from the server's ID_Use_Name reply and resent after every reconnect. An empty value
    /// means no login has happened yet.
    /// </summary>
    public static string loginName = string.Empty;
    public static string sid = string.Empty;

    /// <summary>
    /// Tutorial steps in order; ChangeScene opens the screen for each step.
    /// </summary>
    public enum NewPlayerState
    {
        e_none,
        e_gameInfo,
        e_setName,
        e_choiceForces,
        e_main_a,
        e_raid,
        e_raidList,
        e_mapGoInfo,
        e_selectFriends,
        e_preFight,
        e_fightUIInfo,
        e_victory,
        e_main_b,
        e_task,
        e_main_c,
        e_card_team,
        e_card_up,
        e_main_d,
        e_rec,
        e_main_e,
        e_town,
        e_main_f,
        e_over
    }

    /// <summary>
    /// Sets the step before opening screens, since ChangeScene reads nowState, not a parameter.
    /// </summary>
    public static void ChangeState(bool isHide, BaseUI who, NewPlayerState et)
    {
        nowState = et;
        if (isHide)
        {
            who.Hide();
        }
        ChangeScene(who);
    }

    /// <summary>
    /// Each branch only opens, or for the card steps also closes, the screens of one step. e_none
    /// and e_mapGoInfo change nothing, and e_over only leaves tutorial mode.
    /// </summary>
    private static void ChangeScene(BaseUI who)
    {
        if (nowState == NewPlayerState.e_gameInfo)
        {
            DataMng.s_instance.mUI["UI_GameInfo"].Show();
        }
        else if (nowState == NewPlayerState.e_setName)
        {
            DataMng.s_instance.mUI["UI_SetName"].Show();
        }
        else if (nowState == NewPlayerState.e_choiceForces)
        {
            DataMng.s_instance.mUI["UI_ChoiceForces"].Show();
        }
        else if (nowState == NewPlayerState.e_main_a)
        {
            //Main
            DataMng.s_instance.mUI["UI_Main"].Show();
        }
        else if (nowState == NewPlayerState.e_raid)
        {
            //map
            DataMng.s_instance.mUI["UI_Map"].Show();
        }
        else if (nowState == NewPlayerState.e_raidList)
        {
            // The cast only works if the "UI_RaidList" entry is a UI_RaidList, and this overload
            // is shown with 101.
            UI_RaidList raidList = (UI_RaidList)DataMng.s_instance.mUI["UI_RaidList"];
            raidList.Show(101);
        }
        else if (nowState == NewPlayerState.e_mapGoInfo)
        {
        }
        else if (nowState == NewPlayerState.e_selectFriends)
        {
            DataMng.s_instance.mUI["UI_ChooseFriend"].Show();
        }
        else if (nowState == NewPlayerState.e_preFight)
        {
            // Before the pre-fight screen opens, the friend-choice dialog is closed if it is still
            // open.
            UI_MsgChooseFriend msgObj = (UI_MsgChooseFriend)DataMng.s_instance.mUI["UI_MsgChooseFriend"];
            if (msgObj.isShow)
            {
                msgObj.Hide();
            }
            DataMng.s_instance.mUI["UI_PreFight"].Show();
        }
        else if (nowState == NewPlayerState.e_fightUIInfo)
        {
            DataMng.s_instance.mUI["UI_FightPVE"].Show();
        }
        else if (nowState == NewPlayerState.e_victory)
        {
            DataMng.s_instance.mUI["UI_Victory"].Show();
        }
        else if (nowState == NewPlayerState.e_main_b)
        {
            DataMng.s_instance.mUI["UI_Main"].Show();
        }
        else if (nowState == NewPlayerState.e_task)
        {
            DataMng.s_instance.mUI["UI_Task"].Show();
        }
        else if (nowState == NewPlayerState.e_main_c)
        {
            DataMng.s_instance.mUI["UI_Main"].Show();
        }
        else if (nowState == NewPlayerState.e_card_team)
        {
            // The card steps chain: e_card_team opens CardTop and CardTeam, e_card_up swaps
            // CardTeam for CardUp, and e_main_d closes both before returning to main.
            DataMng.s_instance.mUI["UI_CardTop"].Show();
            DataMng.s_instance.mUI["UI_CardTeam"].Show();
        }
        else if (nowState == NewPlayerState.e_card_up)
        {
            DataMng.s_instance.mUI["UI_CardTeam"].Hide();
            DataMng.s_instance.mUI["UI_CardUp"].Show();
        }
        else if (nowState == NewPlayerState.e_main_d)
        {
            DataMng.s_instance.mUI["UI_CardTop"].Hide();
            DataMng.s_instance.mUI["UI_CardUp"].Hide();
            DataMng.s_instance.mUI["UI_Main"].Show();
        }
        else if (nowState == NewPlayerState.e_rec)
        {
            DataMng.s_instance.mUI["UI_Recruiter"].Show();
        }
        else if (nowState == NewPlayerState.e_main_e)
        {
            DataMng.s_instance.mUI["UI_Main"].Show();
        }
        else if (nowState == NewPlayerState.e_town)
        {
            DataMng.s_instance.mUI["UI_Town"].Show();
        }
        else if (nowState == NewPlayerState.e_main_f)
        {
            DataMng.s_instance.mUI["UI_Main"].Show();
        }
        else if (nowState == NewPlayerState.e_over)
        {
            // Reaching the last step ends tutorial mode.
            isNewPlayer = false;
        }
    }

	void Start () {
        // NetData now receives every packet type; it ignores the ones it does not test for.
        NetSocket.s_Instance.NetMsg += new NetSocket.GamePacketProc(NetData);
        UI_MsgQuit.isUC = true;
        Camera mCamera = Camera.main;
        UCCallbackMessage ucm = mCamera.GetComponent<UCCallbackMessage>();
        // The callback component is added only when the main camera lacks one, so repeated runs
        // add no duplicate.
        if (ucm == null)
        {
            mCamera.gameObject.AddComponent<UCCallbackMessage>();
        }
        PlatformServer.InitSDK();
	}
	
	public override void Show()
	{
		base.Show ();
		// The connection opens as soon as the screen shows, and the loading screen stays up until
		// tip_conn_ok hides it.
		ConnectServer();
        mTrans.FindChild("Input").gameObject.SetActive(false);
        mTrans.FindChild("lbUserName").gameObject.SetActive(false);
        SetText("Label",Base.GetLocMsg("version"));
        MusicMng.s_instance.PlayBg("denglujiemian");
	}

    void NetData(MsgType id, byte[] body)
    {
        Base.Log("recv--------------"+id);
        if(id == MsgType.ID_Change_Scene)
        {
            Base.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
            //发送角色信息
            UI_Main.isGameStart = true;
            DataMng.s_instance.mUI["UI_Loading"].Hide();
            DataMng.s_instance.ChangeScene(DataMng.SceneType.e_main);
            // The JSON is built by hand, so the nick is escaped with backslashes first and quotes
            // second. "a\"b" becomes "a\\\"b"; the other order would double the backslashes added
            // for quotes. Appending string.Empty turns a null nick into an empty string before
            // Replace runs.
            string roleInfo="{\"roleId\":\""+UI_MyInfo.selfInfo.id+"\",\"roleName\":\""+(UI_MyInfo.selfInfo.nick+string.Empty).Replace("\\","\\\\").Replace("\"","\\\"")+"\",\"roleLevel\":\""+UI_MyInfo.selfInfo.lv+"\",\"zoneId\":1001,\"zoneName\":\"Server1\"}";
            UCGameSdk.submitExtendData("loginGameRole",roleInfo);
        }
        else if(id == MsgType.ID_First_Load)
        {
            // A first load clears these locally stored prompt and progress flags so they start
            // fresh for the new player.
            PlayerPrefs.DeleteKey("gameff5");
            PlayerPrefs.DeleteKey("gameff2");
            PlayerPrefs.DeleteKey("shello");
            PlayerPrefs.DeleteKey("stask");
            PlayerPrefs.DeleteKey("finishT");
            PlayerPrefs.DeleteKey("firstS");

            isNewPlayer = true;
        }
        else if(id == MsgType.ID_User_Login)
        {
            // A reply id of 1 shows user_error, and any other value shows user_error2.
            Msg_Int2 msg2 = NetSocket.mSender.DeCode_Msg_Int2(body);
            if (msg2.id == 1)
            {
                UI_Msg1.s_instance.ShowMsgID("user_error");
            }
            else
            {
                UI_Msg1.s_instance.ShowMsgID("user_error2");
                
            }
        }
        else if(id==MsgType.tip_lost_server)
        {
            // Dialog ids 1 and 2 both reconnect when accepted and quit when declined; see
            // CallBackMsg.
            UI_Msg2.s_instance.ShowMsg(this,1, Base.GetLocMsg("server_lost"));
        }
        else if (id == MsgType.tip_not_server)
        {
            UI_Msg2.s_instance.ShowMsg(this, 2, Base.GetLocMsg("server_not"));
        }
        else if(id == MsgType.tip_disconn)
        {
            // On disconnect, Update retries the connection every 5 seconds until tip_conn_ok
            // arrives.
            isReconn = true;
            // Resetting passTime here makes the first retry wait a full 5 seconds.
            passTime = 0;
            DataMng.s_instance.mUI["UI_Loading"].Show();
        }
        else if(id == MsgType.tip_conn_ok)
        {
            isReconn = false;
            DataMng.s_instance.mUI["UI_Loading"].Hide();
            // Before any login there is no name to resend, so a new connection only hides the
            // loading screen.
            if (string.IsNullOrEmpty(loginName)) { return; }
            Base.Log("重新连接=="+loginName);
            // After a reconnect the stored name is sent again so the session is restored without
            // the player logging in.
            NetSocket.mSender.Send_Msg_Int_str2(MsgType.ID_Use_Name,1,loginName,"test");
        }
        else if (id == MsgType.ID_Use_Name)
        {
            Msg_Int_Str msg = NetSocket.mSender.DeCode_Msg_Int_Str(body);
            // The server's name overwrites any earlier value, and it is what later reconnects
            // send.
            loginName = msg.name;
        }
    }

	public override void NClick (string cmd)
	{
		base.NClick (cmd);
        // Any click within 3 seconds of the last accepted click is dropped, including the login
        // retry from dialog 3.
        if (Time.time - ctime > 3)
        {
            ctime = Time.time;
        }
        else { return; }
		if(cmd == "btnLogin")
		{
            // The loading screen goes up before the platform SDK login starts.
            DataMng.s_instance.mUI["UI_Loading"].Show();
            PlatformServer.Login();
		}
		else if(cmd == "btnChange")
		{
			Hide();
			DataMng.s_instance.mUI["UI_Help"].Show();
		}
        else if (cmd == "btnQuit")
        {
            PlatformServer.ExitSDK();
        }
	}

    public void WantUserInfo()
    { 
        isWantId = true;
    }

    void ConnectServer()
    {
        Base.Log("connect to server.....");
        NetSocket.s_Instance.OpenConnect();
        // Each attempt, including every 5-second retry, shows the loading screen again.
        DataMng.s_instance.mUI["UI_Loading"].Show();
    }

    void Update()
    {
        if(isReconn)
        {
            // At 60 frames per second passTime passes 5 after about 300 frames. It is reset after
            // each attempt, so retries continue at that pace while isReconn stays true.
            passTime += Time.deltaTime;
            if(passTime>5)
            {
                ConnectServer();
                passTime = 0;
            }
        }
    }

    public override void CallBackMsg(int id, bool isYes)
    {
        base.CallBackMsg(id, isYes);
        // Declining any dialog quits the game; accepting 1 or 2 reconnects and 3 retries login.
        if(!isYes)
        {//退出游戏
            UI_MsgQuit uq = (UI_MsgQuit)DataMng.s_instance.mUI["UI_MsgQuit"];
            // A declined dialog with any id quits through the registered UI_MsgQuit screen.
            uq.QuitGame();
        }
        else
        {
            if (id == 1 || id == 2)
            {//重连
                ConnectServer();
            }
            else if(id==3)
            {
                NClick("btnLogin");
            }
        }
    }
}
