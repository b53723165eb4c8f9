/*
 * Skill confirmation: OK or Cancel passes the stored skill id with true or false to the caller's
 * CallBackMsg, then hides.
 */
using UnityEngine;

public class UI_MsgCastSkill :BaseUI {

	BaseUI mContext;
	int id = 0;
	public UI_MsgCastSkill(){

	}

	public void Show(BaseUI ui,int skillId){
		base.Show ();
		mContext = ui;
		id = skillId;
	}

	// Use this for initialization
	void Start () {
	
	}

	public override void NClick(string cmd){
		base.NClick (cmd);
		if(cmd=="btnOk"){
			mContext.CallBackMsg(id,true);
			Hide();
		}else if(cmd == "btnCancel"){
			mContext.CallBackMsg(id,false);
			Hide();
		}
	}
		
}
