/*
 * Dialog with three buttons. OK hides it and UI_Town and shows UI_TownFight. Cancel mails "#help#"
 * to every entry in UI_Friends.mFriends, then shows a tip. Close only hides it.
 */
using UnityEngine;

public class UI_TownMsg : BaseUI 
{
	public UI_TownMsg()
	{
	}
	
	void Start () {
	}
	
	public override void NClick (string cmd)
	{
		base.NClick (cmd);
		
		if(cmd=="btnOK")
		{
			Hide();
			DataMng.s_instance.mUI["UI_TownFight"].Show();
			DataMng.s_instance.mUI["UI_Town"].Hide();
		}
		else if(cmd=="btnCancel")
		{
			Hide();
			foreach(int i in UI_Friends.mFriends.Keys)
			{
				NetSocket.mSender.Send_Msg_Mail(MsgType.ID_Mail,UI_Friends.mFriends[i].id,"#help#",string.Empty);
			}
			UI_Tip.AddTip(Base.GetLocMsg("UI_Town_HelpOK"));
		}
		else if(cmd=="btnClose")
		{
			Hide();
		}
	}
}
