/*
 * Nickname editor: OK rejects names over 6 characters, otherwise sends the name with the stored
 * id, reshows the calling panel and closes.
 */
using UnityEngine;

public class UI_MsgRename : BaseUI {


	int myId = 0;
	BaseUI ui;
	public UI_MsgRename(){

	}

	// Use this for initialization
	void Start () {
	
	}

	public void Show(BaseUI who,int id){
		base.Show ();
		ui = who;
		myId = id;
	}

	public override void NClick(string cmd){
		base.NClick (cmd);
		if (cmd == "btnOk") {
			string tempName = GetText("Input/Label");
			if(tempName.Length>6){
				UI_Tip.AddTip(Base.GetLocMsg("UI_ReName_Length_Error"));
				return;
			}

			NetSocket.mSender.Send_Msg_Int_Str (MsgType.ID_MyNick, myId, tempName);
			ui.Show();
			Hide ();

		} else if (cmd == "btnCancel") {

			Hide ();
		}
	}
}
