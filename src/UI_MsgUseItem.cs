using UnityEngine;

/// <summary>
/// 使用道具 确认提示窗口
/// </summary>
public class UI_MsgUseItem :BaseUI {

	// Use this for initialization
	void Start () {
	
	}

	public void Show(int itemId){
		base.Show ();
	}

	void SetMessage(){
	}

	public override void NClick(string cmd){
		base.NClick (cmd);
		if(cmd == "btnOk"){
			Hide();
		}else if(cmd == "btnCancel"){
			Hide();
		}
	}
}
