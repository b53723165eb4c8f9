/*
 * Drives a game-entry panel for the game in UI_CalraVikMain.nowGameID. OnActivate turns the cbEasy
 * toggle into UI_FightGame.isHard. SetInfo fills the title, description and remaining free and
 * bought counts. EnterGame sends the id to the server and shows the loading UI.
 */
using UnityEngine;
using protoNet;

public class CalraVik : BaseUI
{

    public CalraVik() { }
	
	public override void OnActivate()
	{
        UIToggle ut = mTrans.FindChild("cbEasy").GetComponent<UIToggle>();
        Base.Log("难度==="+ut.value);
        // Hard mode is the inverse of the toggle, so a checked easy box gives isHard false.
        UI_FightGame.isHard = !ut.value;
	}

    public void SetNumber()
    {
        int id = UI_CalraVikMain.nowGameID;
        string s = Base.GetLocMsg("UI_Game_count");
        int f = UI_CalraVikMain.mGame[id].free;
        s = s.Replace("%s", "" + f);
        int b = UI_CalraVikMain.mGame[id].buy;
        // Buy counts above 99 show the UI_Game_max text instead of a number: 100 shows that text,
        // while 99 shows 99.
        if (b > 99)
        {
            s = s.Replace("%k", Base.GetLocMsg("UI_Game_max"));
        }
        else { s = s.Replace("%k", "" + b); }
        SetText("lbCount", s);
    }

    public void SetInfo()
    {
        UI_Victory.nowGameIndex = 1;
        int id = UI_CalraVikMain.nowGameID;
        Base.Log("now id==="+id+"===name="+DataMng.mGameDic[id].name);
        SetNumber();
        string s = Base.GetLocMsg("UI_Game_info"+id);
        s = s.Replace("%s",""+DataMng.mGameDic[id].free);
        SetText("lbInfo", s);
        SetText("lbTitle", DataMng.mGameDic[id].name);
    }

    public void EnterGame()
    { 
        Base.Log("send ID_Game_Enter");
        NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Game_Enter,UI_CalraVikMain.nowGameID,0);
        DataMng.s_instance.mUI["UI_Loading"].Show();
    }
}
