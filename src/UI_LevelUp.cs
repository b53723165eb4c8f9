/*
 * Shows a level-up popup: when opened it reads the player's level from UI_MyInfo.selfInfo, fills
 * lbMsg3 with a milestone message, writes the level into lbLv and plays the "shengji" effect;
 * btnOK hides it.
 */
using UnityEngine;

public class UI_LevelUp : BaseUI {
 

	void Start () {
	
	}
	public override void Show()
	{
		base.Show();
		
		// Only the exact levels 10, 15, 20 up to 40 map to UI_Level_1 to UI_Level_7; any other
		// level, such as 12 or 45, empties lbMsg3 so an earlier message is not left showing.
		if(UI_MyInfo.selfInfo.lv == 10)
		{
			SetText("lbMsg3",Base.GetLocMsg("UI_Level_1"));
		}
		else if(UI_MyInfo.selfInfo.lv == 15)
		{
			SetText("lbMsg3",Base.GetLocMsg("UI_Level_2"));
		}
		else if(UI_MyInfo.selfInfo.lv == 20)
		{
			SetText("lbMsg3",Base.GetLocMsg("UI_Level_3"));
		}
		else if(UI_MyInfo.selfInfo.lv == 25)
		{
			SetText("lbMsg3",Base.GetLocMsg("UI_Level_4"));
		}
		else if(UI_MyInfo.selfInfo.lv == 30)
		{
			SetText("lbMsg3",Base.GetLocMsg("UI_Level_5"));
		}
		else if(UI_MyInfo.selfInfo.lv == 35)
		{
			SetText("lbMsg3",Base.GetLocMsg("UI_Level_6"));
		}
		else if(UI_MyInfo.selfInfo.lv == 40)
		{
			SetText("lbMsg3",Base.GetLocMsg("UI_Level_7"));
		}
		else
		{
			SetText("lbMsg3",string.Empty);
		}
		SetText("lbLv","Lv:"+UI_MyInfo.selfInfo.lv);
		MusicMng.s_instance.PlayEffect("shengji");
	}
	public override void NClick (string cmd)
	{
		base.NClick (cmd);
		if(cmd == "btnOK")
		{
			Hide();
		}
	}
}
