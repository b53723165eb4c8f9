/*
 * Receives and shows the player's profile. NetData decodes server messages into the static
 * selfInfo and otherInfo and applies money, rmb, nick, sign, level and buff updates. It also
 * refreshes the main and shop screens when visible. Show opens the profile tab and SetItem fills
 * it. Update ages buffs once per second.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_MyInfo : BaseUI {
	/// <summary>
	/// Replaced whole by each profile message; the other handlers edit it in place, so a profile
	/// must arrive first.
	/// </summary>
	public static protoNet.Msg_MyInfo selfInfo;
	public static protoNet.Msg_MyInfo otherInfo;
	public static int selfAp = 0;
	public static int maxAp = 0;


	//buff时间
	float passTime = 0;
	Transform mPos1;
	Transform mPos2;
	/// <summary>
	/// Which tab, pos1 profile or pos2 VIP, is active; clicking the active tab does nothing.
	/// </summary>
	enum UIState{e_none,e_myInfo,e_vip}
	UIState nowState = UIState.e_none;

	/// <summary>
	/// Buff message ids are cast straight to this enum.
	/// </summary>
	public enum Buff{
		Buff_i_atk=2,
		Buff_i_hp=3,
		Buff_g_re=4,
		Buff_g_atk=5,
		Buff_g_hp=6,
		Buff_Exp=7,
	}
	public class MyBuff{
		public Buff mBuff;
		/// <summary>
		/// Seconds elapsed, seeded from the server and advanced by one per tick; the buff expires
		/// once this exceeds maxTime.
		/// </summary>
		public float getTime;
		public float maxTime;
	}
	/// <summary>
	/// Keyed by buff type, so a repeated buff message replaces the entry and restarts its time.
	/// </summary>
	public static Dictionary<Buff,MyBuff> mBuff = new Dictionary<Buff,MyBuff>();
	// Use this for initialization
	void Start () {
		NetSocket.s_Instance.NetMsg+= new NetSocket.GamePacketProc(NetData);
	}

	void NetData(MsgType id,byte[] body){
		if (id == MsgType.ID_MyInfo) {
			selfInfo = NetSocket.mSender.DeCode_Msg_MyInfo (body);
			UI_Main mUI = (UI_Main)DataMng.s_instance.mUI ["UI_Main"];
			if (mUI.isShow) {
				mUI.SetMoney ();
				mUI.SetRmb ();
			}
			Base.Log ("----------自己的等级:" + selfInfo.lv + "==经验=" + selfInfo.exp);
			SetItem ();
		} else if (id == MsgType.ID_Other_Town) {
			otherInfo = NetSocket.mSender.DeCode_Msg_MyInfo (body);
			UI_Main mUI = (UI_Main)DataMng.s_instance.mUI ["UI_Main"];
			UI_Town.nowTown = otherInfo.id;
			UI_Friends ui = (UI_Friends)DataMng.s_instance.mUI ["UI_Friends"];
			mUI.ShowInOther (ui);
			DataMng.s_instance.mUI ["UI_Loading"].Hide ();
			DataMng.s_instance.mUI ["UI_PlayerInfo1"].Hide ();
			DataMng.s_instance.mUI ["UI_PlayerInfo2"].Hide ();
			DataMng.s_instance.mUI ["UI_PlayerInfo3"].Hide ();
			DataMng.s_instance.mUI ["UI_PlayerInfo4"].Hide ();
		} else if (id == MsgType.ID_MyNick) {
			protoNet.Msg_Int_Str str = NetSocket.mSender.DeCode_Msg_Int_Str (body);
			selfInfo.nick = str.name;
			if (isShow) {
				SetText ("lbName", Base.GetLocMsg ("nick") + ":" + selfInfo.nick);
			}
		} else if (id == MsgType.ID_Mysign) {
			protoNet.Msg_Int_Str str = NetSocket.mSender.DeCode_Msg_Int_Str (body);
			selfInfo.sign = str.name;
			if (isShow) {
				SetText ("pos1/lbSignature", str.name);
			}
		} else if (id == MsgType.ID_Money) {
			protoNet.Msg_Int2 data=NetSocket.mSender.DeCode_Msg_Int2(body);
			//判断是否为战斗奖励而定
			if(UI_Main.isGameStart){
				int nowNum=data.id-selfInfo.money;
				if(nowNum>0 && !DataMng.s_instance.mUI["UI_MapGo"].isShow){
					string str=Base.GetLocMsg("item_get_money");
					str=str.Replace("%s",""+nowNum);
					UI_Tip.AddTip(str);
				}
			}
			selfInfo.money=data.id;
			UI_Main mUI = (UI_Main)DataMng.s_instance.mUI ["UI_Main"];
			if (mUI.isShow) {
				mUI.SetMoney ();
			}
			UI_Shop shop = (UI_Shop)DataMng.s_instance.mUI ["UI_Shop"];
			if (shop.isShow) {
				shop.UpdateMoney();
			}

		} else if (id == MsgType.ID_Gift_Rmb) {
			protoNet.Msg_Int2 data=NetSocket.mSender.DeCode_Msg_Int2(body);
			Base.Log("RMB 点改变 "+data.id);
			// A gain is announced only when the old balance was positive.
			if(selfInfo.rmb>0 && selfInfo.rmb<data.id){
				//增加了 需要显示增加了多少
				int addRmb = data.id - selfInfo.rmb;
				UI_Msg1.s_instance.ShowMsg(Base.GetLocMsg("UI_Victor_rmb")+" "+addRmb);
			}
			selfInfo.rmb=data.id;
			UI_Main mUI = (UI_Main)DataMng.s_instance.mUI ["UI_Main"];
			if (mUI.isShow) {
				mUI.SetRmb ();
			}
			UI_Shop shop = (UI_Shop)DataMng.s_instance.mUI ["UI_Shop"];
			Base.Log("shop show="+shop.isShow);
			if (shop.isShow) {
				shop.UpdateMoney();
			}
		} else if (id == MsgType.ID_Level_Up) {
			protoNet.Msg_Int2 data=NetSocket.mSender.DeCode_Msg_Int2(body);
			Base.Log ("玩家升级了 lv=" + data.id + "==now exp=" + data.state);
			// Level 0 means no level change; exp is still updated.
			if (data.id > 0) {
				selfInfo.lv = data.id;
				Base.Log ("显示人物升级界面");
				DataMng.s_instance.mUI ["UI_LevelUp"].Show ();
			}
			selfInfo.exp = data.state;
		}else if(id == MsgType.ID_Buff){
			protoNet.Msg_Int2 data = NetSocket.mSender.DeCode_Msg_Int2(body);
			Buff key = (Buff)data.id;
			mBuff[key] = new MyBuff();
			mBuff[key].mBuff = key;
			mBuff[key].getTime = data.state;
			// These two buffs last 3600 seconds, the rest 86400.
			if(key == Buff.Buff_i_atk || key == Buff.Buff_i_hp){
				mBuff[key].maxTime = 3600;
			}else{
				mBuff[key].maxTime = 3600*24;
			}
		}
    }


	/// <summary>
	/// Always opens on the profile tab and reads selfInfo, so a profile must already have arrived.
	/// </summary>
	public override void Show(){
		base.Show ();
		nowState = UIState.e_myInfo;
		mTrans.Find ("btnVip/bg").gameObject.SetActive (false);
		mTrans.Find ("btnMyInfo/bg").gameObject.SetActive (true);;
		mPos1 = mTrans.FindChild ("pos1");
		mPos2 = mTrans.FindChild ("pos2");
		mPos2.gameObject.SetActive (false);
		mTrans.Find("pos1/lbSignature").GetComponent<UILabel>().text = selfInfo.sign;
		SetItem ();
	}

	/// <summary>
	/// Maps a level to its band's title from the player table keys 10, 25, 40, 55 and 70. Below 10
	/// gives the localized none. For example, level 30 falls in 25 to 39 and uses key 25.
	/// </summary>
	string GetHonourName(int lv){
		string str = string.Empty;
		if (lv < 10) {
			str += Base.GetLocMsg("none");
		} else if (10 <= lv && lv < 25) {
			str += DataMng.mPlayerData [10].name;
		} else if (25 <= lv && lv < 40) {
			str += DataMng.mPlayerData [25].name;
		} else if (40 <= lv && lv < 55) {
			str += DataMng.mPlayerData [40].name;
		} else if (55 <= lv && lv < 70) {
			str+=  DataMng.mPlayerData [55].name;
		} else if (lv>=70) {
			str += DataMng.mPlayerData [70].name;
		} 
		return str;
	}

	/// <summary>
	/// Same bands as GetHonourName, giving "+" plus the band's addCost, or "+0" below level 10.
	/// </summary>
	string GetCostAdd(int lv){
		string str = "+";
		if (lv < 10) {
			str += "0";
		} else if (10 <= lv && lv < 25) {
			str += DataMng.mPlayerData [10].addCost;
		} else if (25 <= lv && lv < 40) {
			str += DataMng.mPlayerData [25].addCost;
		} else if (40 <= lv && lv < 55) {
			str += DataMng.mPlayerData [40].addCost;
		} else if (55 <= lv && lv < 70) {
			str+= DataMng.mPlayerData [55].addCost;
		} else if (lv>=70) {
			str += DataMng.mPlayerData [70].addCost;
		} 
		return str;
	}


	void SetItem(){
		// Fills only a visible panel; Show calls this again after opening.
		if (isShow) {
			
			// The card in team slot 1, looked up in the bag by that id.
			int idIndex =UI_CardTeam.mCardTeam[1];
			ModelCard model=mTrans.FindChild("pos1/ModelCard/bg").GetComponent<ModelCard>();
			Base.Log("modelCard = "+model);
			model.SetItem(UI_Bag.mCardList[idIndex]);

			ModelStar star = mTrans.Find ("pos1/ModelCard/ModelStar").GetComponent<ModelStar> ();
			star.SetStart (UI_Bag.mCardList[idIndex]);

			string str=Base.GetLocMsg("UI_Friend_count");
			str=str.Replace("%s",""+UI_Friends.mFriends.Count);
			SetText ("pos1/lbFriends",str);

			SetText ("pos1/lbHonour", Base.GetLocMsg ("UI_Honour"));

			SetText ("pos1/lbHonourName", GetHonourName (selfInfo.lv));

			SetText ("pos1/lbCostAdd", "[fff000]"+Base.GetLocMsg ("UI_Friend_CostAdd")+"[-]" + GetCostAdd (selfInfo.lv));

			SetText ("pos1/lbId", "[fff000]ID:[-]"+selfInfo.id);

			SetText ("pos1/lbLevel", "[fff000]Lv:[-]"+selfInfo.lv);

			SetText ("pos1/lbName","[fff000]"+Base.GetLocMsg ("UI_name")+"[-]"+ selfInfo.nick);
		}
	}

	public override void NClick(string cmd){
		base.NClick (cmd);
		if (cmd == "btnExit") {
			Hide ();
			DataMng.s_instance.mUI ["UI_Main"].Show ();
		} else if (cmd == "btnRename") {
			UI_MsgRename ui = (UI_MsgRename)DataMng.s_instance.mUI ["UI_MsgRename"];
			ui.Show (this,selfInfo.id);
	
		} else if (cmd == "btnEdit") {
			UI_MsgEditInfo ui = (UI_MsgEditInfo)DataMng.s_instance.mUI ["UI_MsgEditInfo"];
			ui.Show (selfInfo.id);
		} else if (cmd == "btnVip") {
			if(nowState== UIState.e_vip)
				return;
			nowState = UIState.e_vip;
			mPos2.gameObject.SetActive (true);
			mPos1.gameObject.SetActive (false);
			mTrans.Find ("btnVip/bg").gameObject.SetActive (true);
			mTrans.Find ("btnMyInfo/bg").gameObject.SetActive (false);
		} else if (cmd == "btnMyInfo") {
			if(nowState== UIState.e_myInfo)
				return;
			nowState = UIState.e_myInfo;
			mPos1.gameObject.SetActive (true);
			mPos2.gameObject.SetActive (false);
			mTrans.Find ("btnVip/bg").gameObject.SetActive (false);
			mTrans.Find ("btnMyInfo/bg").gameObject.SetActive (true);
		}
	}

	void Update(){
		if (mBuff.Count == 0) {
			return;
		}
		passTime += Time.deltaTime;
		if (passTime > 1 && mBuff.Count>0) {
			passTime = 0;
			// Removing a buff ends the loop, since a Dictionary cannot change while enumerated, so
			// buffs after it skip this tick.
			foreach(Buff key in mBuff.Keys){
				mBuff[key].getTime++;
				if(mBuff[key].getTime>mBuff[key].maxTime){
					//物品过期
					mBuff.Remove(key);
					break;
				}
			}
		}
	}
}
