/// <summary>
/// Single-button message box reached through s_instance, which Start sets. ShowMsgID looks up the
/// localized text, and the ids "lost_server" and "user_error" set isClosed, which stays set. From
/// then on every click hides the box and also forwards "btnOk" to UI_MsgQuit.
/// </summary>
public class UI_Msg1 : BaseUI {
	public static UI_Msg1 s_instance;
    private bool isClosed = false;
	void Start(){
		s_instance = GetComponent<UI_Msg1> ();
	}

    public void ShowMsgID(string msgID)
    {
        if (msgID == "lost_server" || msgID == "user_error") {
            isClosed = true;
        }
        string msg = Base.GetLocMsg(msgID);                   
        ShowMsg(msg);
    }
    public void ShowMsg(string msg) {
        Show();

        SetText("txtMsg", msg);
    }

	public override void NClick(string cmd){
		base.NClick (cmd);
		Hide ();
        if (isClosed) {
            UI_MsgQuit tar = (UI_MsgQuit)DataMng.s_instance.mUI["UI_MsgQuit"];
            tar.NClick("btnOk");
        }
	}
}
