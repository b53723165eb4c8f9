/*
 * Action menu for a chat participant. Chat opens a private conversation. Info shows loading and
 * requests the player's data. The reply in NetData hides loading and opens the player info panel
 * in place of the chat window.
 */
using UnityEngine;

public class UI_MsgChatInfo : BaseUI {


	int playerId = 0;
	string otherName;
	public UI_MsgChatInfo(){

	}

	// Use this for initialization
	void Start () {
		// Subscribed once at start, so the reply is handled even though this dialog is already
		// hidden when it arrives.
		NetSocket.s_Instance.NetMsg+= new NetSocket.GamePacketProc(NetData);
	}

	public void Show(int id,string other){
		base.Show ();
		playerId = id;
		otherName = other;
	}

	void NetData(MsgType id,byte[]body){
		if(id == MsgType.ID_Player_Info){
			protoNet.Msg_Friend tar= NetSocket.mSender.DeCode_Msg_Friend(body);
			UI_PlayerInfo3.nowTar = tar;

			DataMng.s_instance.mUI["UI_Loading"].Hide();


			Hide();
			UI_Chat ui = (UI_Chat)DataMng.s_instance.mUI["UI_Chat"];
			UI_PlayerInfo3 info = (UI_PlayerInfo3)DataMng.s_instance.mUI["UI_PlayerInfo3"];
			info.Show(ui);
			ui.Hide();

		}else if(id == MsgType.ID_Player_Error){
			Base.Log("没有这个玩家");
			DataMng.s_instance.mUI["UI_Loading"].Hide();
		}
	}

	public override void NClick(string cmd){
		base.NClick (cmd);
		if(cmd == "btnChat"){
			Hide();
			UI_Chat ui = (UI_Chat)DataMng.s_instance.mUI["UI_Chat"];
			ui.TalkToOne(playerId,otherName);
		}else if(cmd == "btnInfo"){
			DataMng.s_instance.mUI["UI_Loading"].Show();
			NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Player_Info,playerId,0);
			Hide();
		}else if(cmd == "btnCancel"){
			Hide ();
		}
	}
}
