/*
 * OK hides this and shows the main screen; Cancel only hides it.
 */
using UnityEngine;

public class UI_MsgGiveUp  : BaseUI{

	public UI_MsgGiveUp(){

	}

	// Use this for initialization
	void Start () {
	
	}

	public override void NClick(string cmd){
		base.NClick (cmd);
		if (cmd == "btnOk") {
			Hide();
			DataMng.s_instance.mUI["UI_Main"].Show();
		}else if(cmd == "btnCancel" ){
			Hide ();
		}
	}
}
