/*
 * Shows rewards received from the server and lets the player claim one after confirming. NetData
 * fills mdic from reward messages, mapping key to value (a repeated key overwrites the old value),
 * and shows result tips. Show writes each entry into buttons btn1, btn2 and so on and renames each
 * button to "btn" plus its key. NClick reads that key back and Change asks for confirmation; a yes
 * in CallBackMsg sends the claim.
 */
using UnityEngine;
using System.Collections.Generic;
using protoNet;

public class UI_Zhongqiu : BaseUI {
	private Transform nowTrans;
	private int nowSelect;
	private Dictionary<int,int> mdic = new Dictionary<int, int> ();
	// Use this for initialization
	void Start () {
		NetSocket.s_Instance.NetMsg += new NetSocket.GamePacketProc(NetData);
	}
	void NetData(MsgType id, byte[] body) {
		if (id == MsgType.ID_Zhong_Qiu) {
			Msg_Int2 msg = NetSocket.mSender.DeCode_Msg_Int2(body);
			mdic[msg.id] = msg.state;
		} else if (id == MsgType.ID_Zhong_Res) {
			Msg_Int2 msg = NetSocket.mSender.DeCode_Msg_Int2(body);
			// Codes 1 to 3 show a tip, code 4 shows a message naming the currently selected entry,
			// and any other code shows nothing.
			if (msg.id == 1) {
				UI_Tip.AddTip(Base.GetLocMsg("zhong_err1"));
			} else if (msg.id == 2) {
				UI_Tip.AddTip(Base.GetLocMsg("zhong_err2"));
			} else if (msg.id == 3) {
				UI_Tip.AddTip(Base.GetLocMsg("zhong_err3"));
			} else if (msg.id == 4) {
				string str = Base.GetLocMsg("zhong_err4");
				str = str.Replace("a",GetName(nowSelect));
				UI_Msg1.s_instance.ShowMsg(str);
			}
		}
	}

	public bool IsGet(){
		if (mdic.Count == 0) {
			return false;
		}
		return true;
	}

	public override void Show ()
	{
		base.Show ();
		nowTrans = mTrans.FindChild ("btn1/hight");
		int i=1;
		// Buttons are filled in the dictionary's enumeration order, starting at btn1. Keys 333,
		// 444 and 555 get fixed sprites and localized names; any other key gets an item sprite and
		// its mall name.
		foreach (int key in mdic.Keys) {
			if (key == 333) {
				mTrans.FindChild("btn" + i + "/png").GetComponent<UISprite>().spriteName = "h1020";
			} else if (key == 444) {
				mTrans.FindChild("btn" + i + "/png").GetComponent<UISprite>().spriteName = "h1007";
			} else if (key == 555) {
				mTrans.FindChild("btn" + i + "/png").GetComponent<UISprite>().spriteName = "h1001";
			} else {
				mTrans.FindChild("btn" + i + "/png").GetComponent<UISprite>().spriteName = "item_" + key;
			}
			mTrans.FindChild("btn" + i + "/lbName").GetComponent<UILabel>()
				.text = GetName(key);
			mTrans.FindChild("btn" + i + "/lbCmd").GetComponent<UILabel>().text 
				= mdic[key] + Base.GetLocMsg("zhong6");
			mTrans.FindChild("btn" + i).name = "btn" + key;
			i++;
		}
	}
	public override void NClick (string cmd)
	{
		base.NClick (cmd);
		if (cmd == "btnClose") {
			Hide();
			DataMng.s_instance.mUI["UI_Main"].Show();
		} else {
			// Any command other than btnClose must be "btn" followed by digits, so "btn333" gives
			// 333; any other text makes int.Parse throw.
			int key = int.Parse(cmd.Substring(3,cmd.Length-3));
			Base.Log("click=="+key);
			nowSelect = key;
			Change();
		}
	}
	string GetName(int key) {
		string str = string.Empty;
		if (key == 333) {
			str = Base.GetLocMsg("zhong3");
		} else if (key == 444) {
			str = Base.GetLocMsg("zhong4");
		} else if (key == 555) {
			str = Base.GetLocMsg("zhong5");
		} else {
			str = DataMng.mMallDic[key].name;
		}
		return str;
	}
	void Change() {
		if (nowTrans != null) {
			nowTrans.gameObject.SetActive(false);
		}
		nowTrans = mTrans.Find("btn" + nowSelect + "/hight");
		nowTrans.gameObject.SetActive(true);
		string str = Base.GetLocMsg("zhongqiu");
		str = str.Replace("a",""+mdic[nowSelect]);
		str = str.Replace("b",""+GetName(nowSelect));
		UI_Msg2.s_instance.ShowMsg(this,1,str);
	}
	public override void CallBackMsg (int id, bool isYes)
	{
		base.CallBackMsg (id, isYes);
		// Only a yes sends the claim for the selected key; a no sends nothing.
		if (isYes) {
			NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Zhong_QiuYes,nowSelect,0);
		}
	}
}
