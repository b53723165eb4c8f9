using UnityEngine;

/// <summary>
/// The Prism, opened from UI_Main's btnPrism: its stage list (maps above 300) or back to the main screen.
/// </summary>
public class UI_Prism : BaseUI
{
	public override void NClick(string cmd)
	{
		base.NClick(cmd);
		if (cmd == "btnEnter")
		{
			Hide();
			UI_RaidList raidList = (UI_RaidList)DataMng.s_instance.mUI["UI_RaidList"];
			raidList.Show(UI_MapGo.nowMap.evilId);
		}
		else if (cmd == "btnExit")
		{
			Hide();
			DataMng.s_instance.mUI["UI_Main"].Show();
		}
	}
}
