/*
 * Exit dialog toggled by Escape or Q in Update; OK ends the platform SDK session and quits. When
 * isUC is set, the key calls the SDK exit instead of toggling.
 */
using UnityEngine;

public class UI_MsgQuit : BaseUI {
	public static bool isUC = false;
	// Use this for initialization
	void Start () {
	
	}

	public override void Show(){
		base.Show ();
	}


	public override void NClick(string cmd){
		base.NClick (cmd);
		if(cmd == "btnOk"){
            PlatformServer.ExitSDK();
			Application.Quit ();
			
		}else if(cmd == "btnCancel"){
			Hide();
		}
	}

	public void QuitGame(){
		PlatformServer.ExitSDK ();
	}

	void Update(){
		if(Input.GetKeyUp (KeyCode.Escape) || Input.GetKeyUp(KeyCode.Q)){
			if(isUC){
				PlatformServer.ExitSDK();
			}else if(isShow){
				Hide ();
			}else{
				Show();
			}
		}
	}
}
