/*
 * Defeat dialog: Show displays the rmb balance and plays the failure sound. OK asks the server to
 * buy health, and NetData's reply either restarts the fight or, on id 0, returns to the main
 * screen with a message. Cancel hides the fight screen for the current fight type, then opens the
 * map for PVE or the main screen otherwise.
 */
using UnityEngine;

public class UI_MsgFail : BaseUI {
	float sendTime = 0;
	public UI_MsgFail(){

	}

	// Use this for initialization
	void Start () {
		NetSocket.s_Instance.NetMsg+= new NetSocket.GamePacketProc(NetData);
	}

	void NetData(MsgType id,byte[]body){
		if (id == MsgType.ID_Buy_HP) {
			protoNet.Msg_Int2 data=NetSocket.mSender.DeCode_Msg_Int2(body);
			if(data.id == 0){
				//钱不够 回主页
				DataMng.s_instance.mUI["UI_Main"].Show();
				DataMng.s_instance.mUI["UI_FightPVE"].Hide();
				FightFun.nowFun.Hide();
				DataMng.s_instance.mUI["UI_FightGame"].Hide();
				Hide();
				UI_Msg1.s_instance.ShowMsgID("Fail_empty");
			}else{
				// Clearing the send time lets OK send again at once the next time this dialog
				// appears.
				sendTime=0;
				Hide();
				FightFun.nowFun.ReGame();
			}
		}
	}

	public override void Show(){
		base.Show ();
		string str=Base.GetLocMsg("Fail_rmb");
		str=str.Replace("%s",""+UI_MyInfo.selfInfo.rmb);
		SetText ("lbYb", str);
		MusicMng.s_instance.PlayEffect ("shibai");
	}

	public override void NClick(string cmd){
		base.NClick (cmd);
		if (cmd == "btnOk") {
			// Allows one request per 10 seconds of game time, measured from the last send; before
			// any send, sendTime is 0.
			if(Time.time-sendTime<10)
				return;
			NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Buy_HP,0,0);
			sendTime=Time.time;

		}else if(cmd == "btnCancel"){
			if(UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik1){
				DataMng.s_instance.mUI["UI_FightFun1"].Hide();
			}else if(UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik2){
				DataMng.s_instance.mUI["UI_FightFun2"].Hide();
			}else if(UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik3){
				DataMng.s_instance.mUI["UI_FightFun3"].Hide();
			}else if(UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik4){
				DataMng.s_instance.mUI["UI_FightFun4"].Hide();
			}else if(UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik5){
				DataMng.s_instance.mUI["UI_FightFun5"].Hide();
			}else if(UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik6){
				DataMng.s_instance.mUI["UI_FightFun6"].Hide();
			}
			if(UI_FightGame.mUIType == UI_FightGame.FightType.e_pve){
				DataMng.s_instance.mUI["UI_FightPVE"].Hide();
				DataMng.s_instance.mUI["UI_MapGo"].Show();
			}else{
				DataMng.s_instance.mUI["UI_Main"].Show();
			}
			DataMng.s_instance.mUI["UI_FightGame"].Hide();
			Hide();

		}
	}

}
