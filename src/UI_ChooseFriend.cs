/*
 * Lists the server's friend supporters and lets the player pick one before a fight. Show clears
 * the cache, shows the loading UI and sends a friend request. NetData stores each ID_Game_Friend
 * reply in mTemFriend and, on ID_Game_FriendOver, hides loading and schedules CreateItem after 0.2
 * seconds. Clicking an item stores the friend in static nowFriend and opens UI_MsgChooseFriend,
 * whose answer comes back through CallBackMsg to open UI_PreFight. During the new-player tutorial
 * only the first listed friend (mIndex) opens the dialog, and only btnHide reacts among clicks.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 支援者选取
/// </summary>
public class UI_ChooseFriend : BaseUI
{ 
	private NList mList;
	//因为好友编号都不一样，取第一项作为新手引导
	private int mIndex;
	/// <summary>
	/// Keyed by friend id, so a repeated message for the same id replaces the earlier entry.
	/// </summary>
	private Dictionary<int,protoNet.Msg_Friend> mTemFriend = new Dictionary<int,protoNet.Msg_Friend>();
	public int nowChoose;
	public static UI_FightGame.FightType nowType;
	public static protoNet.Msg_Friend nowFriend;

	void Start()
	{
		// Subscribed in Start, so NetData sees every network message for the object's life and
		// filters by message id itself.
		NetSocket.s_Instance.NetMsg += NetData;
	}

	void NetData (MsgType id,byte[] body)
	{
		if (id == MsgType.ID_Game_Friend)
		{
			protoNet.Msg_Friend mFriend = NetSocket.mSender.DeCode_Msg_Friend (body);
			//自身的不添加
			if (mFriend.id == UI_MyInfo.selfInfo.id)
				return;
			// The indexer is used rather than Add, so a duplicate id overwrites instead of
			// throwing.
			mTemFriend[mFriend.id] = mFriend;
		}
		else if (id == MsgType.ID_Game_FriendOver)
		{
			DataMng.s_instance.mUI["UI_Loading"].Hide();
			// If the panel was hidden before the list finished arriving, no items are built.
			if (isShow)
			{
				Invoke("CreateItem",0.2f);
			}
		}
	}

	public override void Show ()
	{
		base.Show ();
		// Cleared before the request so friends from an earlier opening don't mix with the new
		// reply.
		mTemFriend.Clear ();
		//箭头及说明设置不显示
		mTrans.FindChild ("arrowPos").gameObject.SetActive (false);
		mTrans.FindChild ("pos").gameObject.SetActive (false);
		if (UI_Begin.isNewPlayer)
		{
			mTrans.FindChild ("pos").gameObject.SetActive (true);
			mTrans.Find ("pos/lbInfo").GetComponent<UILabel> ().text = Base.GetLocMsg ("UI_SelectFriends_Info");
		}
		mList = mTrans.FindChild ("NList").GetComponent<NList> ();
		nowChoose = 0;
		DataMng.s_instance.mUI ["UI_Loading"].Show ();
		NetSocket.mSender.Send_Msg_Int2 (MsgType.ID_Game_Friend, 0, 0);
	}

	void CreateItem()
	{
		// Re-checked because the 0.2 second Invoke delay can span a Hide.
		if (!isShow)
			return;
		mList.SetLightPng ("pngLight");
		mList.Clear ();
		int index = 1;
		// mIndex takes the first key the dictionary enumerates; if mTemFriend is empty it keeps
		// its previous value.
		foreach (int key in mTemFriend.Keys) {
			//第一个要存起来
			if (index == 1) {
				mIndex = key;
			}
			// The friend id is the item's key and comes back as NListItem.msgID in the click
			// handlers.
			Transform tr = mList.CreateItem (key);
			// A card level of 12 gives the label "Lv:12".
			tr.FindChild ("lbLv").GetComponent<UILabel> ().text = "Lv:" + mTemFriend [key].card.lv + string.Empty;
			tr.FindChild ("lbName").GetComponent<UILabel> ().text = mTemFriend [key].name;
			int fight = VGet.Card_Atk (mTemFriend[key].card);
			tr.FindChild ("lbFight").GetComponent<UILabel>().text = Base.GetLocMsg("UI_CF_atk")+":"+fight;
			int itemID = mTemFriend [key].card.itemid;
			tr.FindChild ("head").GetComponent<UISprite> ().spriteName = "h" + itemID;
			tr.FindChild ("ModelStar").GetComponent<ModelStar> ().SetStart (mTemFriend [key].card);
			index++;
		}
		mList.UpdateGrid ();
	}
	
	public override void CallBackNList (Transform tr)
	{
		base.CallBackNList (tr);
		// msgID is the friend id given to mList.CreateItem, so it indexes mTemFriend directly.
		nowChoose = tr.GetComponent<NListItem>().msgID;
		//如果是新手阶段
		if (UI_Begin.isNewPlayer)
		{
			//并且选择的是本次新手引导的朋友
			if (nowChoose == mIndex)
			{
				nowFriend = mTemFriend[nowChoose];
				mTrans.FindChild ("arrowPos").gameObject.SetActive (false);
				UI_MsgChooseFriend mFri = (UI_MsgChooseFriend)DataMng.s_instance.mUI["UI_MsgChooseFriend"];
				mFri.Show(this,nowFriend.card);
			}
			// In the tutorial, clicking any friend other than mIndex does nothing beyond the base
			// handling.
			return;
		}
		nowFriend = mTemFriend[nowChoose];
		UI_MsgChooseFriend mFri2 = (UI_MsgChooseFriend)DataMng.s_instance.mUI["UI_MsgChooseFriend"];
		mFri2.Show (this,nowFriend.card);
	}

	//子标签点击事件
	public override void CallBackNList (Transform parent, string btnName)
	{
		base.CallBackNList (parent, btnName);
		// Same selection rules as the whole-item click above, reached through a child button of
		// the item.
		nowChoose = parent.GetComponent<NListItem>().msgID;
		//如果是新手阶段
		if (UI_Begin.isNewPlayer)
		{
			//并且选择的是本次新手引导的朋友
			if (nowChoose == mIndex)
			{
				nowFriend = mTemFriend[nowChoose];
				mTrans.FindChild ("arrowPos").gameObject.SetActive (false);
				UI_MsgChooseFriend mFri = (UI_MsgChooseFriend)DataMng.s_instance.mUI["UI_MsgChooseFriend"];
				mFri.Show(this,nowFriend.card);
			}
			return;
		}
		nowFriend = mTemFriend[nowChoose];
		UI_MsgChooseFriend mFri2 = (UI_MsgChooseFriend)DataMng.s_instance.mUI["UI_MsgChooseFriend"];
		mFri2.Show (this,nowFriend.card);
	}

	//所有的click事件都通过NClick（）来处理
	public override void NClick(string cmd)
	{
		base.NClick (cmd);
		// In the tutorial btnHide swaps the explanation box for the arrow, and every other
		// command, btnBack included, is ignored.
		if (UI_Begin.isNewPlayer)
		{
			if (cmd == "btnHide")
			{
				mTrans.FindChild ("pos").gameObject.SetActive (false);
				mTrans.FindChild ("arrowPos").gameObject.SetActive (true);
			}
			return;
		}
		//返回游戏功能
		if (cmd == "btnBack") {
			Hide();
			// Returns to the screen matching nowType; any other type only hides this panel.
			if (nowType == UI_FightGame.FightType.e_pve)
				DataMng.s_instance.mUI["UI_MapGo"].Show();
			else if (nowType == UI_FightGame.FightType.e_calraVik1)
				DataMng.s_instance.mUI["UI_CalraVik1"].Show();
			else if (nowType == UI_FightGame.FightType.e_calraVik2)
				DataMng.s_instance.mUI["UI_CalraVik2"].Show();
			else if (nowType == UI_FightGame.FightType.e_calraVik3)
				DataMng.s_instance.mUI["UI_CalraVik3"].Show();
			else if (nowType == UI_FightGame.FightType.e_calraVik4)
				DataMng.s_instance.mUI["UI_CalraVik4"].Show();
			else if (nowType == UI_FightGame.FightType.e_calraVik5)
				DataMng.s_instance.mUI["UI_CalraVik5"].Show();
			else if (nowType == UI_FightGame.FightType.e_calraVik6)
				DataMng.s_instance.mUI["UI_CalraVik6"].Show();

		}
	}

	//点击确认按钮
	public override void CallBackMsg (int id, bool isYes)
	{
		base.CallBackMsg (id, isYes);
		//如果索要朋友点击否的话，什么都不做
		if (!isYes)
		{
			// Declining clears the choice, but nowFriend keeps the friend last shown in the
			// dialog.
			nowChoose = 0;
		}
		else
		{
			//如果是新手阶段
			if (UI_Begin.isNewPlayer)
			{
				UI_Begin.ChangeState(true,this,UI_Begin.NewPlayerState.e_preFight);
			}
			else
			{
				// The fight type is handed to UI_FightGame before UI_PreFight opens.
				UI_FightGame.mUIType = nowType;
				DataMng.s_instance.mUI ["UI_PreFight"].Show ();
				Hide ();
			}
		}
	}
}
