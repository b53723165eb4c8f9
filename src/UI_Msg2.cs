/// <summary>
/// Confirmation box reached through s_instance. ShowMsg(call, id, msg) stores a caller and an id;
/// NClick then reports CallBackMsg(id, true) for "btnOK" and CallBackMsg(id, false) for any other
/// command. Hide destroys the box's GameObject and sets mTrans to null, so each shown box answers
/// once. In the tutorial state e_fightUIInfo, the arrow appears unless the id is 2, and only
/// "btnOK" closes the box; other clicks put the callback back and leave the box open. The one- and
/// two-argument ShowMsg overloads leave callBack and callID unchanged.
/// </summary>
public class UI_Msg2 : BaseUI {
    private BaseUI callBack;
    private int callID;
    

   public static UI_Msg2 s_instance;
	void Start () {
        s_instance = GetComponent<UI_Msg2>();
	}

    public void ShowMsgID(string msgID)
    {
        string msg = Base.GetLocMsg(msgID);
        ShowMsg(msg);
    }
    public void ShowMsg(string msg)
    {
        Show();
        SetText("txtMsg", msg);
    }
    public void ShowMsg(BaseUI call, int id, string msg)
    {
        callID = id;
        callBack = call;
        Show();
        mTrans.FindChild("arrow").gameObject.SetActive(false);
        if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_fightUIInfo && callID != 2)
        {
            mTrans.FindChild("arrow").gameObject.SetActive(true);
        }
        SetText("txtMsg", msg);
    }
    public override void Hide()
    {       
        UnityEngine.Object.Destroy(mTrans.gameObject);
        mTrans = null;
    }

    public override void NClick(string cmd)
    {
        base.NClick(cmd);
        // The callback is cleared before it is called, so a second click or a nested pop-up cannot
        // fire it twice. A click that leaves the box open keeps it.
        BaseUI tar = callBack;
        callBack = null;

        if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_fightUIInfo)
        {
            if (cmd == "btnOK")
            {
                if (tar != null)
                {
                    tar.CallBackMsg(callID, true);
                }
                Hide();
            }
            else
            {
                callBack = tar;
            }
            return;
        }

        if (cmd == "btnOK")
        {
            if (tar != null) {
                tar.CallBackMsg(callID, true);
            }
        }
        else {
            if (tar != null) {
                tar.CallBackMsg(callID, false);
            }
        }
        Hide();
    }
}
