/*
 * Keeps the player's friend, request, suggestion and occupation lists and draws whichever one
 * nowType selects into a single NList. Server messages reaching NetData fill or prune the
 * dictionaries and redraw the list only while that tab is showing. Clicks in NClick and
 * CallBackNList send requests back, and replies return through NetData, such as occupation info or
 * the yes/no dialog answered in CallBackMsg. The clicked row's id waits in target between a click
 * and that reply. SayHello throttles greeting mails per player through PlayerPrefs, and Update
 * counts occupation times down each second.
 */
using UnityEngine;
using System.Collections.Generic;
using protoNet;

public class UI_Friends : BaseUI {
	public enum FriendType{
		e_friend,
		e_want,
		e_push,
		e_seach,
		e_occupy,
	}
	/// <summary>
	/// Static, so the last tab survives hiding and reopening the panel and decides which dictionary
	/// SetItem draws.
	/// </summary>
	public static FriendType  nowType=FriendType.e_friend;
	private NList mList;
	/// <summary>
	/// Row id of the last clicked item: a player id on the friend, request and suggestion tabs, but
	/// an index into UI_Town.mOccupys on the occupy tab, because SetItem creates those rows by
	/// index; SetItem resets it to 0.
	/// </summary>
	private int target;
	//o我的好友，1申请信息，2推荐列表
	private Dictionary<int,Msg_Friend> mFriendWant=new Dictionary<int, Msg_Friend>();
	/// <summary>
	/// Suggested players, gathered one per ID_Friend_Push message until ID_Friend_PushOver draws
	/// them.
	/// </summary>
	private Dictionary<int,Msg_Friend> mFriendPush=new Dictionary<int, Msg_Friend>();
	/// <summary>
	/// Player data keyed by the occID of UI_Town.mOccupys entries; the occupy tab reads it by that
	/// key.
	/// </summary>
	private Dictionary<int,Msg_Friend> mFriendOccupy=new Dictionary<int, Msg_Friend>();
	/// <summary>
	/// True from Show until the exit button is pressed.
	/// </summary>
	public static bool isFriendOperation=false;
	/// <summary>
	/// Confirmed friends, static so other screens can read them; the count label shows their number
	/// against 20.
	/// </summary>
	public static Dictionary<int,Msg_Friend> mFriends =new Dictionary<int, Msg_Friend>(); 
	void  Start () {
		// Each start clears the greeting record, so SayHello's wait restarts for every id.
		NetSocket.s_Instance.NetMsg+=NetData;
		PlayerPrefs.DeleteKey("shello");
	}
	/// <summary>
	/// Dispatches on message id, and each branch decodes the body itself; data arriving while
	/// another tab shows waits for the next SetItem.
	/// </summary>
	void NetData(MsgType id,byte[] body)
	{
		if (id == MsgType.ID_Friend_Want) {
			Msg_Friend friend=NetSocket.mSender.DeCode_Msg_Friend(body);
			// Indexer assignment, so a repeated request from the same id replaces the stored one
			// instead of throwing.
			mFriendWant[friend.id]=friend;
			if(isShow&&nowType==FriendType.e_want)
			{
				SetItem();
			}
			UI_Main ui=(UI_Main)DataMng.s_instance.mUI["UI_Main"];
			ui.SetTip(UI_Main.EType.eFriend,true);
		} else if (id == MsgType.ID_Want_Delete) {
			Msg_Int2 msg=NetSocket.mSender.DeCode_Msg_Int2(body);
			if(mFriendWant.ContainsKey(msg.id))
			{
				mFriendWant.Remove(msg.id);
			}
			if(isShow&&nowType==FriendType.e_want)
			{
				SetItem();
			}
		} else if (id == MsgType.ID_Friend_Add) {
			Msg_Friend friend=NetSocket.mSender.DeCode_Msg_Friend(body);
			mFriends[friend.id]=friend;
			Base.Log("-----add friend---"+friend.id);
			if(isShow&&nowType==FriendType.e_friend)
			{
				SetItem();
			}
			if(UI_Main.isGameStart)
			UI_Tip.AddTip(Base.GetLocMsg("UI_Tip_addok"));
		} else if (id == MsgType.ID_Friend_Delete) {
			Msg_Int2 msg=NetSocket.mSender.DeCode_Msg_Int2(body);
			// The redraw happens only when the id was present, while the tip below shows whenever
			// the game has started.
			if(mFriends.ContainsKey(msg.id))
			{
				mFriends.Remove(msg.id);
				if(isShow&&nowType==FriendType.e_friend)
				{
					SetItem();
				}
			}
			if(UI_Main.isGameStart)
			UI_Tip.AddTip(Base.GetLocMsg("UI_Tip_delok"));
		} else if (id == MsgType.ID_Friend_Push) {
			Msg_Friend friend=NetSocket.mSender.DeCode_Msg_Friend(body);
			// Keys equal to the player's own id never enter mFriendPush.
			if(UI_MyInfo.selfInfo.id==friend.id) return;
			mFriendPush[friend.id]=friend;
		} else if (id == MsgType.ID_Friend_PushOver) {
			// Suggestions are drawn in one pass after the last arrives; the loading panel opened
			// by NClick is hidden here only if the push tab is still showing.
			if(isShow&&nowType==FriendType.e_push)
			{
				SetItem();
				DataMng.s_instance.mUI ["UI_Loading"].Hide ();
			}
		} else if (id == MsgType.ID_Friend_Search) {
			//do nothing
		} else if (id == MsgType.ID_Friend_Error) {
			//好友满了
			Base.Log("自己或者对方的好友达到上限");
		} else if (id == MsgType.ID_Friend_point) {
			//赠送象牙
			Msg_Int2 msg= NetSocket.mSender.DeCode_Msg_Int2(body);
			// msg.id carries the new total, not the increment: with myPoint 40 and msg.id 45 the
			// tip shows +5.
			int add=msg.id-UI_Bag.myPoint;
			UI_Bag.myPoint=msg.id;
			if(isShow)
			UI_Tip.AddTip(Base.GetLocMsg("friendPoint")+"+"+add);
		} else if (id == MsgType.ID_Want_OccInfo) {
				UI_PlayerInfo4 info=(UI_PlayerInfo4)DataMng.s_instance.mUI["UI_PlayerInfo4"];
				// Reply to the request ShowPlayerInfo sends on the occupy tab; this panel hides
				// and the info panel opens with it as caller.
				UI_PlayerInfo4.nowTar=NetSocket.mSender.DeCode_Msg_Friend(body);
				Hide();
				info.Show(this);
				DataMng.s_instance.mUI ["UI_Loading"].Hide ();
		} else if (id == MsgType.ID_Occupy_Friend) {
			Msg_Friend friend=NetSocket.mSender.DeCode_Msg_Friend(body);
			// Must arrive before the occupy tab is drawn, since SetItem looks up this dictionary
			// by each occupation's occID.
			mFriendOccupy[friend.id]=friend;
		} else if (id == MsgType.ID_Release_Ask) {
			// Dialog id 9 is answered in CallBackMsg, which releases the occupation at index
			// target.
			UI_Msg2.s_instance.ShowMsg(this,9,Base.GetLocMsg("UI_Town_ask"));
			DataMng.s_instance.mUI ["UI_Loading"].Hide ();
		}
	}
	public override void Show ()
	{
		base.Show ();
		isFriendOperation=true;
		// mList is looked up on every Show; SetItem and Update use it afterwards.
		mList=mTrans.FindChild("NList").GetComponent<NList>();
		SetText("lbTitle",Base.GetLocMsg("UI_Friend_Title1"));
		Invoke("SetItem",0.5f);
		MusicMng.s_instance.PlayBg("jiemianbeijing");
	}
	/// <summary>
	/// key is a row's msgID, an index into UI_Town.mOccupys; a positive time shows the countdown,
	/// zero or less shows the UI_TownOK text.
	/// </summary>
	void SetOccupyTime(Transform tr,int key)
	{
		if(UI_Town.mOccupys[key].time>0)
		tr.FindChild("lbTime").GetComponent<UILabel>().text=UI_Main.GetTimeInt(UI_Town.mOccupys[key].time);
		else tr.FindChild("lbTime").GetComponent<UILabel>().text=Base.GetLocMsg("UI_TownOK");
	}
	/// <summary>
	/// Rebuilds the list for nowType: clears rows and target, hides every tab highlight plus btn3
	/// and btn4, then the matching branch switches its own back on. Rows on the first three tabs
	/// are keyed by player id, which CallBackNList reads back as msgID.
	/// </summary>
	public void SetItem()
	{	if (mTrans == null)
				return;
		Base.Log("set items");
		mList.Clear();
		target=0;
		ResetBtn ();
		string count=Base.GetLocMsg ("UI_Friend_count");
		// Example: with 7 friends the %s becomes 7/20.
		count=count.Replace("%s",mFriends.Count+"/20");
		SetText ("lbCount",count);
		SetText ("lbId",Base.GetLocMsg("myID")+UI_MyInfo.selfInfo.id);
		SetText ("btn5/Label",Base.GetLocMsg("UI_Friend_36"));
		Base.Log("+++++++++"+nowType);
		if (nowType == FriendType.e_friend) {
			mTrans.Find("btnfriend/bg").gameObject.SetActive(true);
			foreach(int key in mFriends.Keys)
			{
				Transform tr=mList.CreateItem(key);
				tr.FindChild("lbAtk").GetComponent<UILabel>().text=Base.GetLocMsg("atk")+mFriends[key].power;
				tr.FindChild("lbDate").GetComponent<UILabel>().text=Base.GetLocMsg("last_upTime")+UI_MailList.GetTimeStr(mFriends[key].uptime);
				tr.FindChild("lbLevel").GetComponent<UILabel>().text=Base.GetLocMsg("level")+mFriends[key].lv;
				tr.FindChild("lbName").GetComponent<UILabel>().text=mFriends[key].name;
				tr.Find("btnIcon/icon").GetComponent<UISprite>().spriteName="h"+mFriends[key].card.itemid;
				tr.FindChild("ModelStar").GetComponent<ModelStar>().SetStart(mFriends[key].card);
				tr.Find("btn1/Label").GetComponent<UILabel>().text=Base.GetLocMsg("UI_Friend_11");//发送象牙
				tr.Find("btnLeave/Label").GetComponent<UILabel>().text=Base.GetLocMsg("UI_Friend_14");//删除好友
				tr.FindChild("bgTime").gameObject.SetActive(false);
				tr.FindChild("lbTime").gameObject.SetActive(false);
			}
			mTrans.FindChild("btn4").gameObject.SetActive(true);
			SetText ("btn4/Label",Base.GetLocMsg("UI_Friend_15"));
		} else if (nowType == FriendType.e_want) {
			mTrans.Find("btnwant/bg").gameObject.SetActive(true);
			foreach(int key in mFriendWant.Keys)
			{
				Transform tr=mList.CreateItem(key);
				tr.FindChild("lbAtk").GetComponent<UILabel>().text=Base.GetLocMsg("atk")+mFriendWant[key].power;
				tr.FindChild("lbDate").GetComponent<UILabel>().text=Base.GetLocMsg("last_upTime")+UI_MailList.GetTimeStr(mFriendWant[key].uptime);
				tr.FindChild("lbLevel").GetComponent<UILabel>().text=Base.GetLocMsg("level")+mFriendWant[key].lv;
				tr.FindChild("lbName").GetComponent<UILabel>().text=mFriendWant[key].name;
				tr.Find("btnIcon/icon").GetComponent<UISprite>().spriteName="h"+mFriendWant[key].card.itemid;
				tr.FindChild("ModelStar").GetComponent<ModelStar>().SetStart(mFriendWant[key].card);
				tr.Find("btn1/Label").GetComponent<UILabel>().text=Base.GetLocMsg("UI_Friend_22");//接受申请
				tr.Find("btnLeave/Label").GetComponent<UILabel>().text=Base.GetLocMsg("UI_Friend_23");//拒绝
				tr.FindChild("bgTime").gameObject.SetActive(false);
				tr.FindChild("lbTime").gameObject.SetActive(false);
			}
			mTrans.FindChild("btn3").gameObject.SetActive(true);
			mTrans.FindChild("btn4").gameObject.SetActive(true);
			SetText ("btn3/Label",Base.GetLocMsg("UI_Friend_25"));
			SetText ("btn4/Label",Base.GetLocMsg("UI_Friend_26"));
		} else if (nowType == FriendType.e_push) {
			mTrans.Find("btnpush/bg").gameObject.SetActive(true);
			foreach(int key in mFriendPush.Keys)
			{
				Transform tr=mList.CreateItem(key);
				tr.FindChild("lbAtk").GetComponent<UILabel>().text=Base.GetLocMsg("atk")+mFriendPush[key].power;
				tr.FindChild("lbDate").GetComponent<UILabel>().text=Base.GetLocMsg("last_upTime")+UI_MailList.GetTimeStr(mFriendPush[key].uptime);
				tr.FindChild("lbLevel").GetComponent<UILabel>().text=Base.GetLocMsg("level")+mFriendPush[key].lv;
				tr.FindChild("lbName").GetComponent<UILabel>().text=mFriendPush[key].name;
				tr.Find("btnIcon/icon").GetComponent<UISprite>().spriteName="h"+mFriendPush[key].card.itemid;
				tr.FindChild("ModelStar").GetComponent<ModelStar>().SetStart(mFriendPush[key].card);
				tr.Find("btn1/Label").GetComponent<UILabel>().text=Base.GetLocMsg("UI_Friend_32");//加为好友
				tr.FindChild("bgTime").gameObject.SetActive(false);
				tr.FindChild("lbTime").gameObject.SetActive(false);
				// Suggested players have no second action, so btnLeave is hidden.
				tr.FindChild("btnLeave").gameObject.SetActive(false);
			}
			mTrans.FindChild("btn3").gameObject.SetActive(true);
			mTrans.FindChild("btn4").gameObject.SetActive(true);
			SetText ("btn3/Label",Base.GetLocMsg("UI_Friend_34"));//按血脉类型
			SetText ("btn4/Label",Base.GetLocMsg("UI_Friend_35"));//全部

		}
		// A separate if from the chain above, but nowType holds one value, so at most one branch
		// draws.
		if (nowType == FriendType.e_occupy) {
			Base.Log("======================"+UI_Town.mOccupys.Count);
			mTrans.Find("btnoccupy/bg").gameObject.SetActive(true);
			for(int i=0;i<UI_Town.mOccupys.Count;i++)
			{
				int key=UI_Town.mOccupys[i].occID;
				// Keyed by index i rather than player id, so target and SetOccupyTime treat msgID
				// as an index.
				Transform tr=mList.CreateItem(i);
				// Each occID must already be in mFriendOccupy from ID_Occupy_Friend, or the
				// indexer throws.
				tr.FindChild("lbAtk").GetComponent<UILabel>().text=Base.GetLocMsg("atk")+mFriendOccupy[key].power;
				tr.FindChild("lbDate").GetComponent<UILabel>().text=Base.GetLocMsg("last_upTime")+UI_MailList.GetTimeStr(UI_Town.mOccupys[i].time);
				tr.FindChild("lbLevel").GetComponent<UILabel>().text=Base.GetLocMsg("level")+mFriendOccupy[key].lv;
				tr.FindChild("lbName").GetComponent<UILabel>().text=UI_Town.mOccupys[i].name;
				Msg_Card card= mFriendOccupy[UI_Town.mOccupys[i].occID].card;
				tr.FindChild("ModelStar").GetComponent<ModelStar>().SetStart(card);
				tr.Find("btnIcon/icon").GetComponent<UISprite>().spriteName="h"+card.itemid;
				tr.FindChild("btn1").gameObject.SetActive(false);//不可撤退
			}
			mTrans.FindChild("btn4").gameObject.SetActive(false);
			SetText ("btn4/Label",Base.GetLocMsg("UI_Friend_34"));//按血脉类型
		} else {
		}
		mList.UpdateGrid();
	}
	void ResetBtn()
	{
		mTrans.Find("btnfriend/bg").gameObject.SetActive(false);
		mTrans.Find("btnwant/bg").gameObject.SetActive(false);
		mTrans.Find("btnpush/bg").gameObject.SetActive(false);
		mTrans.Find("btnoccupy/bg").gameObject.SetActive(false);
		mTrans.FindChild("btn3").gameObject.SetActive(false);
		mTrans.FindChild("btn4").gameObject.SetActive(false);
	}
	/// <summary>
	/// Only a yes acts: id 1 deletes the friend in target, and id 9 releases the occupation at
	/// index target with final argument 2, where the row buttons send 1.
	/// </summary>
	public override void  CallBackMsg (int id, bool isYes)
	{
		base.CallBackMsg (id, isYes);
		if(!isYes) return;
		if (id == 1) {
			Base.Log("want delete otherid="+target+"===my="+UI_MyInfo.selfInfo.id);
			NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Delete,target,0);
		} else if (id == 9) {
			NetSocket.mSender.Send_Msg_Int3(MsgType.ID_Walk_Release,UI_Town.mOccupys[target].occID,UI_Town.mOccupys[target].cardID,2);
		}
	}
	/// <summary>
	/// Stores the clicked row's id in target, ignoring the player's own id, then routes by button
	/// name and tab.
	/// </summary>
	public override void CallBackNList (Transform parent, string btnName)
	{
		Base.Log("now=="+nowType+";name="+btnName);
		base.CallBackNList (parent,btnName);
		target=parent.GetComponent<NListItem>().msgID;
		if (target == UI_MyInfo.selfInfo.id) {
			target=0;
			Base.Log("error same id");
			return;
		}
		if (btnName == "btnInfo") {
			ShowPlayerInfo();
			// On the occupy tab the panel stays up until the ID_Want_OccInfo reply, whose handler
			// hides it.
			if(nowType!=FriendType.e_occupy)
			Hide();
		} else if (btnName == "btnIcon") {
			ShowPlayerInfo();
			Hide();
		} 
		else if(btnName=="btn1")
		{
			if(nowType==FriendType.e_push)
			{
				// Guards against the own id and the 0 that SetItem leaves in target.
				if(target==UI_MyInfo.selfInfo.id||target==0) return;
				NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Want,target,0);
				UI_Tip.AddTip(Base.GetLocMsg("UI_Friend_add"));
			} 
			else
				if(nowType==FriendType.e_friend)
			{
				SayHello(target);
			}
			else if(nowType==FriendType.e_want)
			{
				if(target==UI_MyInfo.selfInfo.id||target==0) return;
				NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Add,target,0);
			}else if(nowType==FriendType.e_occupy)
			{
					// target is the row index here, so it picks the occupation directly.
					NetSocket.mSender.Send_Msg_Int3(MsgType.ID_Walk_Release,UI_Town.mOccupys[target].occID,UI_Town.mOccupys[target].cardID,1);
					DataMng.s_instance.mUI ["UI_Loading"].Show ();
			}
		}
		else if(btnName=="btnLeave")
		{
			if(nowType==FriendType.e_friend)
			{
				// The redraw reads mFriends unchanged; the row disappears when ID_Friend_Delete
				// removes the entry.
				NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Delete,target,0);
				SetItem();
			} else if(nowType==FriendType.e_want)
			{
				// Only ID_Want_Delete or the bulk buttons in NClick remove entries from
				// mFriendWant, so this redraw still shows the row.
				NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Reject,target,0);
				SetItem();
			}else if(nowType==FriendType.e_push)
			{
			}
			else if(nowType==FriendType.e_occupy)
			{
					NetSocket.mSender.Send_Msg_Int3(MsgType.ID_Walk_Release,UI_Town.mOccupys[target].occID,UI_Town.mOccupys[target].cardID,1);
			}
		}
	}
	/// <summary>
	/// Sets UI_PlayerInfo.nowTar from the first dictionary holding target (friends, then
	/// suggestions, then requests), then opens the tab's own info panel. On the occupy tab target
	/// is an index, so it asks the server and waits for ID_Want_OccInfo.
	/// </summary>
	private void  ShowPlayerInfo(){
		if(mFriends.ContainsKey(target)) UI_PlayerInfo.nowTar=mFriends[target];
		else if(mFriendPush.ContainsKey(target)) UI_PlayerInfo.nowTar=mFriendPush[target];
		else if(mFriendWant.ContainsKey(target)) UI_PlayerInfo.nowTar=mFriendWant[target];
		if (nowType == FriendType.e_occupy) {
				DataMng.s_instance.mUI ["UI_Loading"].Show ();
				NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Want_OccInfo,UI_Town.mOccupys[target].occID,0);
		} else if (nowType == FriendType.e_friend) {
			UI_PlayerInfo1 info=(UI_PlayerInfo1)DataMng.s_instance.mUI["UI_PlayerInfo1"];
			UI_PlayerInfo1.nowTar=mFriends[target];
			info.Show(this);
		} else if (nowType == FriendType.e_want) {
			UI_PlayerInfo2 info=(UI_PlayerInfo2)DataMng.s_instance.mUI["UI_PlayerInfo2"];
			UI_PlayerInfo2.nowTar=mFriendWant[target];
			info.Show(this);
		} else if (nowType == FriendType.e_push) {
			UI_PlayerInfo3 info=(UI_PlayerInfo3)DataMng.s_instance.mUI["UI_PlayerInfo3"];
			UI_PlayerInfo3.nowTar=mFriendPush[target];
			info.Show(this);
		}
	}
	/// <summary>
	/// This single-argument callback only records target, with the same own-id guard.
	/// </summary>
	public override void CallBackNList (Transform tr)
	{
		base.CallBackNList (tr);
		target=tr.GetComponent<NListItem>().msgID;
		if (target == UI_MyInfo.selfInfo.id) {
			target=0;
			Base.Log("error same id");
			return;
		}
	}

	/// <summary>
	/// Tab buttons switch and redraw only when the tab changes. The block after the first chain
	/// runs for every command, so btn3 and btn4 act on the tab current at that point.
	/// </summary>
	public override void NClick (string cmd)
	{
		base.NClick (cmd);
		Base.Log("cmd==="+cmd+"==="+"now="+nowType);
		if (cmd == "btnfriend") {
			if(nowType!=FriendType.e_friend)
			{
				SetText("lbTitle",Base.GetLocMsg("UI_Friend_Title1"));
				nowType=FriendType.e_friend;
				SetItem();
			}
		} else if (cmd == "btnwant") {
			if(nowType!=FriendType.e_want)
			{
				SetText("lbTitle",Base.GetLocMsg("UI_Friend_Title2"));
				nowType=FriendType.e_want;
				SetItem();
			}
		} else if (cmd == "btnpush") {
			if(nowType!=FriendType.e_push)
			{
				SetText("lbTitle",Base.GetLocMsg("UI_Friend_Title3"));
				nowType=FriendType.e_push;
				SetItem();
				// Suggestions are fetched only while the list is empty; the loading panel closes
				// on ID_Friend_PushOver.
				if(mFriendPush.Count==0)
				{
					Base.Log("get push");
					DataMng.s_instance.mUI ["UI_Loading"].Show ();
					NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Push,0,0);
				}
			}
		} else if (cmd == "btnoccupy") {
			if(nowType!=FriendType.e_occupy)
			{
				SetText("lbTitle",Base.GetLocMsg("UI_Friend_Title4"));
				nowType=FriendType.e_occupy;
				SetItem();
			}
		} 
		else if(cmd=="btn5"){
			string value=GetText("Input/Label").Trim();
			if(string.IsNullOrEmpty(value))
			{
				UI_Tip.AddTip(Base.GetLocMsg("UI_Friend_IDNull"));//"uid为空";
					return;
			}
			int id=0;
			// Text that is not a number or is out of int range, such as 12ab, fails TryParse and
			// shows tip_id_error.
			if(int.TryParse(value,out id))
			{
				NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Want,id,0);
				SetText("Input/Label",string.Empty);
				UI_Tip.AddTip(Base.GetLocMsg("UI_Friend_add"));
			}else
			{
				UI_Msg1.s_instance.ShowMsgID("tip_id_error");
			}
		}
		else if (cmd == "btnExit") {
				Hide ();
				isFriendOperation=false;
			// Resets the viewed town to the player's own before returning to the main screen.
			UI_Town.nowTown=UI_MyInfo.selfInfo.id;
					DataMng.s_instance.mUI ["UI_Main"].Show ();
		}
		if (nowType == FriendType.e_friend) {
			if(cmd=="btn4")
			{
				foreach(int key in mFriends.Keys)
				{
					// Each friend passes SayHello's wait separately, so some get a waiting tip
					// instead of a mail.
					SayHello(key);
				}
			}
		} else if (nowType == FriendType.e_want) {
			if(cmd=="btn3")
			{
				foreach(int key in mFriendWant.Keys)
				{
					NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Add,key,0);
				}
				// Cleared locally without waiting for replies; accepted players reach mFriends
				// through ID_Friend_Add.
				mFriendWant.Clear();
				SetItem();
				UI_Tip.AddTip(Base.GetLocMsg("UI_Friend_add"));
			}else if(cmd=="btn4")
			{
				foreach(int key in mFriendWant.Keys)
				{
					NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Reject,key,0);
				}
				mFriendWant.Clear();
				SetItem();
			}
		} else if (nowType == FriendType.e_push) {
			if(cmd=="btn3")
			{
				// Refresh: the list empties and is refilled by ID_Friend_Push messages.
				mFriendPush.Clear();
				DataMng.s_instance.mUI ["UI_Loading"].Show ();
				NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Push,0,0);

			}else if(cmd=="btn4")
			{
				foreach(int key in mFriendPush.Keys)
				{
					// A key of 0 leaves NClick at once, before the buttons below are hidden; each
					// request sent shows its own tip.
					if(key==UI_MyInfo.selfInfo.id||key==0) return;
					NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Want,key,0);
					UI_Tip.AddTip(Base.GetLocMsg("UI_Friend_add"));
				}
				// Hides btn1 on every active row under the grid's first child, so requests just
				// sent cannot be repeated from those rows.
				int childCount=mList.transform.GetChild(0).childCount;
				Transform parentx=mList.transform.GetChild(0);
				Base.Log("------child="+childCount);
				for(int i=0;i<childCount;i++)
				{
					Transform child=parentx.GetChild(i);
					if(child.gameObject.activeSelf)
						child.FindChild("btn1").gameObject.SetActive(false);
				}
			}
		} 
		else if (nowType == FriendType.e_occupy) {
		}
	}
	/// <summary>
	/// Sends a greeting mail to id at most once per ten steps of the time value below, keeping the
	/// last send per id in PlayerPrefs key shello. The record is rebuilt on each call and saved at
	/// the end.
	/// </summary>
	public static void SayHello(int id)
	{
		int year=System.DateTime.Now.Year;
		int month=System.DateTime.Now.Month;
		int day=System.DateTime.Now.Day;
		int hour=System.DateTime.Now.Hour;
		int minute=System.DateTime.Now.Minute;
		// Months count as 30 days and years as 360; within one day it is plain minutes, e.g. 09:58
		// and 10:05 differ by 7.
		int time=year*12*30*24*60+month*30*24*60+day*24*60+hour*60+minute;
		string newValue=string.Empty;
		string strMail=PlayerPrefs.GetString("shello");
		// Stored as |id=time|id=time, so the leading | yields an empty first piece, skipped below.
		string[] mails=strMail.Split('|');
		bool isAdd=false;
		foreach(string mail in mails)
		{
			if(string.IsNullOrEmpty(mail)) continue;
			// Matches only entries that start with id and =, so id 1 does not match an entry for
			// 12.
			if(mail.IndexOf(id+"=")==0)
			{
				isAdd=true;
				string[] m=mail.Split('=');
				int t=int.Parse(m[1]);
				// A greeting goes out only when ten such minutes have passed since the last one to
				// this id; otherwise the stored entry is kept unchanged.
				if(time-t>=10)
				{
					// The entry is rewritten with the new time; entries for other ids are copied
					// unchanged.
					newValue=newValue+"|"+id+"="+time;
					NetSocket.mSender.Send_Msg_Mail(MsgType.ID_Mail,id,"#hello#",string.Empty);
					UI_Tip.AddTip(Base.GetLocMsg("PlayerInfo_tip"));
				}else{
					string str=Base.GetLocMsg("UI_FriendTalk");
					// Remaining wait shown to the player. Example: t 3 minutes ago gives 7.
					int dis=10-time+t;
					str=str.Replace("%s",""+dis);
					UI_Tip.AddTip(str);
					Base.Log("时间未到"+dis);
					newValue=newValue+"|"+mail;
				}
			}
			else if(!string.IsNullOrEmpty(mail))
			{
				newValue=newValue+"|"+mail;
			}
		}
		// No entry for id yet, so the first greeting goes out and starts its record.
		if(!isAdd)
		{
			newValue=newValue+"|"+id+"="+time;
			NetSocket.mSender.Send_Msg_Mail(MsgType.ID_Mail,id,"#hello#",string.Empty);
			UI_Tip.AddTip(Base.GetLocMsg("PlayerInfo_tip"));
		}
		Base.Log("save hello:"+newValue);
		PlayerPrefs.SetString("shello",newValue);
	}
	/// <summary>
	/// Seconds gathered since the last tick in Update.
	/// </summary>
	float timePass;
	void Update()
	{
		// Ticks once per second even while hidden, cutting every occupation's time by 1; only the
		// occupy tab's labels are then refreshed.
		timePass+=Time.deltaTime;
		if (timePass < 1) {
				return;		
		}
		timePass=0;
		for(int i=0;i<UI_Town.mOccupys.Count;i++)
		{
			UI_Town.mOccupys[i].time--;
		}
		if (mTrans == null)
				return;
		if (nowType != FriendType.e_occupy)
				return;
		Transform trParent= mList.transform.GetChild (0);
		int childs=trParent.childCount;
		for (int i=0; i<childs; i++) {
			Transform tr=trParent.GetChild(i);
			if(tr.gameObject.activeSelf)
			{
			// msgID is the index SetItem gave this row on the occupy tab.
			int key=tr.GetComponent<NListItem>().msgID;
			SetOccupyTime(tr,key);
			}
		}
	}
}
