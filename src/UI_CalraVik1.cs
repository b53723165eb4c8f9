/*
 * Panel for one fight mode: showing it fills in its info and sets UI_ChooseFriend's fight type.
 * The fight button opens the friend chooser while the current game's free count is above zero.
 * Failing that, it asks a yes/no question with id 1 while its buy count is above zero, and a yes
 * there also opens the chooser. Otherwise it shows a message, and exit returns to UI_CalraVikMain.
 */
using UnityEngine;

//打豆豆
public class UI_CalraVik1 : CalraVik {
	
	// Use this for initialization
	void Start () {
	
	}
	public override void Show()
	{
		base.Show ();
		SetInfo ();
		UI_ChooseFriend.nowType=UI_FightGame.FightType.e_calraVik1;
		SetNumber ();
	}
	public override void NClick (string cmd)
	{
		base.NClick (cmd);
		if (cmd == "btnFight") {
			if (UI_CalraVikMain.mGame [UI_CalraVikMain.nowGameID].free > 0) {
					UI_ChooseFriend.nowType = UI_FightGame.FightType.e_calraVik1;
					DataMng.s_instance.mUI ["UI_ChooseFriend"].Show ();
					Hide ();
			}else if(UI_CalraVikMain.mGame[UI_CalraVikMain.nowGameID].buy>0){
				UI_Msg2 msg = (UI_Msg2)DataMng.s_instance.mUI["UI_Msg2"];
				msg.ShowMsg(this,1,Base.GetLocMsg("UI_CalraVik_BuyMsg"));
			}else{
				UI_Msg1 msg = (UI_Msg1)DataMng.s_instance.mUI["UI_Msg1"];
				msg.ShowMsgID("UI_CalraVik_NoBuyMsg");
			}
		} else if (cmd == "btnExit") {
			DataMng.s_instance.mUI["UI_CalraVikMain"].Show();
			Hide();
		}
	}

	public override void CallBackMsg (int id, bool isYes)
	{
		base.CallBackMsg (id, isYes);
		if(!isYes) return;
		if (id == 1) {
			UI_ChooseFriend.nowType=UI_FightGame.FightType.e_calraVik1;
			DataMng.s_instance.mUI ["UI_ChooseFriend"].Show ();
			Hide ();
		}
	}
}
