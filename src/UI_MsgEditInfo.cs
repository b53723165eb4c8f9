/*
 * Signature editor: OK sends the typed text as the new signature and closes, but stays open on
 * empty text or more than 30 characters.
 */
using UnityEngine;

public class UI_MsgEditInfo : BaseUI {


	int myId = 0;
	public UI_MsgEditInfo(){

	}

	// Use this for initialization
	void Start () {
	
	}

	public void Show(int id){
		base.Show ();
		myId = id;

	}

	public override void NClick(string cmd){
		base.NClick (cmd);
		if (cmd == "btnOk") {
			string tempName = GetText("Input/Label");
			if(string.IsNullOrEmpty(tempName))
				return;
			if(tempName.Length>30){
				UI_Tip.AddTip(Base.GetLocMsg("UI_ReInfo_Length_Error"));
				return;
			}

			NetSocket.mSender.Send_Msg_Int_Str (MsgType.ID_Mysign, 0, tempName);
			Hide ();

		} else if (cmd == "btnCancel") {
			
			Hide ();
		}
	}
}
