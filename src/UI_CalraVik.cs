/*
 * Shows a list of side game modes keyed by id, tracks how many free and bought entries each mode
 * has left, and sends the player into the chosen mode. Start subscribes NetData to the socket. A
 * game-count message updates the shared static mGame table and turns the main screen's game tip on
 * or off. An enter reply either opens the matching fight screen through SetStart or shows a
 * failure tip. Show fills the list half a second later through CreateItem, which reads mGame for
 * the counts, and CallBackNList stores nowGameID and opens the mode's own screen once a level
 * check passes.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_CalraVikMain : BaseUI 
{
	/// <summary>
	/// Remaining entries for one mode: free and buy are the totals set in DataMng.mGameDic minus
	/// the used amounts the server reports, so they can be negative until CreateItem clamps free to
	/// zero.
	/// </summary>
	public class GameData
	{
		public int id;
		public int free;
		public int buy;
	}

	/// <summary>
	/// Found under the "NList" child on each Show and filled by CreateItem.
	/// </summary>
	private NList mList;

	
	/// <summary>
	/// Static so other screens can read it, and filled only by ID_Game_New messages. A mode with no
	/// entry here is treated as not open now, and both CreateItem and CallBackNList show "not_time"
	/// for it.
	/// </summary>
	public static Dictionary<int,GameData> mGame = new Dictionary<int,GameData>();
	
	/// <summary>
	/// Set to the clicked mode's id in CallBackNList before any checks, so it changes even when the
	/// click is then refused.
	/// </summary>
	public static int nowGameID = 0;
	
	// Use this for initialization
	void Start () 
	{
		NetSocket.s_Instance.NetMsg += NetData;	
	}
	
	/// <summary>
	/// Runs after the server accepts an entry and picks the next screen from
	/// UI_ChooseFriend.nowType. Fight types outside this chain open nothing.
	/// </summary>
	public void SetStart()
	{
		if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_pve) 
		{
			DataMng.s_instance.mUI["UI_FightPVE"].Show();  
			Base.Log("Before Fight:");
			// On a pending boss turn, shows the first story whose raid id matches the current map
			// and is marked to play before the boss, then stops searching.
			if (UI_MapGo.isBossTurn) 
			{
				foreach(Story story in DataMng.mStoryDic.Values)
				{
					if (story.raidId == UI_MapGo.walkMap.id && story.beforeBoss == 1)
					{
						UI_Mission mission = (UI_Mission)DataMng.s_instance.mUI["UI_Mission"];
						mission.Show(this,story.id);
						break;
					}
				}	
			}
		}
		else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik1) 
		{
			DataMng.s_instance.mUI["UI_FightFun1"].Show(); 	
		}
		else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik2) 
		{
			UI_CalraVik2 o = (UI_CalraVik2)DataMng.s_instance.mUI["UI_CalraVik2"];
			o.ReChoose();
		}
		else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik3) 
		{
			DataMng.s_instance.mUI["UI_FightFun3"].Show(); 
		}
		else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik4) 
		{
			UI_CalraVik4 o = (UI_CalraVik4)DataMng.s_instance.mUI["UI_CalraVik4"];
			o.ReChoose();
		}
		else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik5) 
		{
			UI_CalraVik5 o = (UI_CalraVik5)DataMng.s_instance.mUI["UI_CalraVik5"];
			o.ReChoose();
		}
		else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik6) 
		{
			DataMng.s_instance.mUI["UI_FightFun6"].Show();
		}
	}
	
	/// <summary>
	/// Handles only two message types: game counts (ID_Game_New) and the reply to an enter request
	/// (ID_Game_Enter). Any other id is ignored.
	/// </summary>
	private void NetData(MsgType id,byte[] body)
	{
		if (id == MsgType.ID_Game_New) 
		{
			protoNet.Msg_Int3 mint3 = NetSocket.mSender.DeCode_Msg_Int3(body);
			// A mode's first message creates its entry. Later messages overwrite its counts in
			// place rather than adding to them.
			if (!mGame.ContainsKey(mint3.x))
			{
				GameData temp = new GameData();
				temp.id = mint3.x;
				mGame[mint3.x] = temp;
			}
			
			// The id must also be a key of DataMng.mGameDic, or the dictionary indexer throws.
			// Example: a configured free of 3 and a reported y of 1 leave free at 2.
			mGame[mint3.x].free = DataMng.mGameDic[mint3.x].free - mint3.y;
			mGame[mint3.x].buy = DataMng.mGameDic[mint3.x].buy - mint3.z;
			
			Base.Log("============ game new "+mint3.x+"=="+mGame[mint3.x].free+"==="+mGame[mint3.x].buy);
			
			// The tip lights only when entries remain and the player meets that id's level gate,
			// which matches the gates in CallBackNList. For example, id 103 at level 34 lights
			// nothing.
			if (mGame[mint3.x].free > 0 || mGame[mint3.x].buy > 0) 
			{
				bool isIn = false;
				if (mint3.x == 101 && UI_MyInfo.selfInfo.lv >= 15) 
				{
					isIn = true;
				}
				else if (mint3.x == 102 && UI_MyInfo.selfInfo.lv >= 20) 
				{
					isIn = true;
				}
				else if (mint3.x == 103 && UI_MyInfo.selfInfo.lv >= 35) 
				{
					isIn = true;
				}
				else if (mint3.x == 104 && UI_MyInfo.selfInfo.lv >= 10) 
				{
					isIn = true;
				}
				else if (mint3.x == 105 && UI_MyInfo.selfInfo.lv >= 30) 
				{
					isIn = true;
				}
				else if (mint3.x == 106 && UI_MyInfo.selfInfo.lv >= 40) 
				{
					isIn = true;
				}
				
				if (isIn) 
				{
					UI_Main mm = (UI_Main)DataMng.s_instance.mUI["UI_Main"];
					mm.SetTip(UI_Main.EType.eGame,true);
				}
			}
			else
			{
				// With no entries left, the tip is cleared only when the stored "et" value for
				// eGame is 0. PlayerPrefs.GetInt also returns 0 for a missing key.
				int endTime = PlayerPrefs.GetInt("et"+(int)UI_Main.EType.eGame);
				if (endTime == 0) 
				{
					UI_Main mm = (UI_Main)DataMng.s_instance.mUI["UI_Main"];
					mm.SetTip(UI_Main.EType.eGame,false);
				}
			}
		}
		else if (id == MsgType.ID_Game_Enter) 
		{
			protoNet.Msg_Int2 mint2 = NetSocket.mSender.DeCode_Msg_Int2(body);
			// Reply code 1 hides the loading screen and goes on to SetStart. Codes 2, 3 and 4 show
			// a localized failure tip, and any other code does nothing.
			if (mint2.id == 1) 
			{
				Base.Log("成功");
				DataMng.s_instance.mUI["UI_Loading"].Hide();
				SetStart();
			}
			else if (mint2.id == 2) 
			{
				Base.Log("副本 未开放");
				UI_Tip.AddTip(Base.GetLocMsg("Fail_fb_not"));
				
			}
			else if (mint2.id == 3) 
			{
				Base.Log("已经达到最大值");
				UI_Tip.AddTip(Base.GetLocMsg("Fail_fb_max"));
				
			}
			else if (mint2.id == 4) 
			{
				Base.Log("元宝不足");
				UI_Tip.AddTip(Base.GetLocMsg("Fail_empty"));
				
			}
		}
	}
	
	public override void Show()
	{
		base.Show();
		mList = mTrans.FindChild("NList").GetComponent<NList>();
		// The list is built 0.5 seconds later through Invoke. CreateItem returns early if mTrans
		// is null by then.
		Invoke("CreateItem",0.5f);
		MusicMng.s_instance.PlayBg("jiemianbeijing");
	}
	
	private void CreateItem()
	{
		if (mTrans == null) 
		{
			return;
		}
		int index = 0;
		// index counts from 1 in the dictionary's enumeration order, so the backgrounds bgGFItem1,
		// bgGFItem2 and so on follow that order and not the id.
		foreach(int id in DataMng.mGameDic.Keys)
		{
			index++;
			Transform trans = mList.CreateItem(id);
			
			Texture tex = Resources.Load("bg/bgGFItem"+index) as Texture;
			trans.FindChild("bg").GetComponent<UITexture>().mainTexture = tex;
			// Shows whole hours. For example, startTime 12 and endTime 14 read "12:00-14:00".
			trans.FindChild("lbInfo").GetComponent<UILabel>().text = DataMng.mGameDic[id].startTime+":00-"+DataMng.mGameDic[id].endTime+":00";
			
			if(mGame.ContainsKey(id))
			{
				// A negative free is written back into the shared table as 0, and the count label
				// turns red at 0.
				mGame[id].free = mGame[id].free < 0?0:mGame[id].free;
				trans.FindChild("lbCount").GetComponent<UILabel>().text = Base.GetLocMsg("UI_CalraVik_ExcessNum")+mGame[id].free;
				if (mGame[id].free < 1) 
				{
					trans.FindChild("lbCount").GetComponent<UILabel>().color = Color.red;
				}
			}
			else
			{
				trans.FindChild("lbCount").GetComponent<UILabel>().color = Color.red;
				trans.FindChild("lbCount").GetComponent<UILabel>().text = Base.GetLocMsg("not_time");
			}

			// Reward icons per id. Ids 101, 103 and 106 show one icon and hide the other two
			// slots.
			if (id == 101) 
			{
				trans.Find("item/item1").GetComponent<UISprite>().spriteName = "item_106";
				trans.Find("item/item2").gameObject.SetActive(false);
				trans.Find("item/item3").gameObject.SetActive(false);
			}
			else if (id == 102) 
			{
				trans.Find("item/item1").GetComponent<UISprite>().spriteName = "item_111";
				trans.Find("item/item2").GetComponent<UISprite>().spriteName = "item_110";
				trans.Find("item/item3").GetComponent<UISprite>().spriteName = "item_112";
			}
			else if (id == 103) 
			{
				trans.Find("item/item1").GetComponent<UISprite>().spriteName = "item_908";
				trans.Find("item/item2").gameObject.SetActive(false);
				trans.Find("item/item3").gameObject.SetActive(false);
			}
			else if (id == 104) 
			{
				trans.Find("item/item1").GetComponent<UISprite>().spriteName = "fime34_14";
				trans.Find("item/item2").GetComponent<UISprite>().spriteName = "fime34_1";
				trans.Find("item/item3").GetComponent<UISprite>().spriteName = "fime34_2";
			}
			else if (id == 105) 
			{
				trans.Find("item/item1").GetComponent<UISprite>().spriteName = "item_108";
				trans.Find("item/item2").GetComponent<UISprite>().spriteName = "item_103";
				trans.Find("item/item3").GetComponent<UISprite>().spriteName = "item_104";
			}
			else if (id == 106) 
			{
				trans.Find("item/item1").GetComponent<UISprite>().spriteName = "jb_001";
				trans.Find("item/item2").gameObject.SetActive(false);
				trans.Find("item/item3").gameObject.SetActive(false);
			}
		}
		mList.UpdateGrid();
	}
	
	private void GetItemBG(int index)
	{
		if (index == 1) 
		{
			
		}
		else if (index == 2) 
		{
			
		}
		else if (index == 3) 
		{
			
		}
		else if (index == 4) 
		{
			
		}
		else if (index == 5) 
		{
			
		}
		else if (index == 6) 
		{
			
		}
	}

	/// <summary>
	/// Only btnExit is handled: it shows the main screen and hides this one.
	/// </summary>
	public override void NClick(string cmd)
	{
		base.NClick(cmd);
		if (cmd == "btnExit") 
		{
			DataMng.s_instance.mUI["UI_Main"].Show();  
			Hide();
		}
	}
	
	/// <summary>
	/// Reads the mode id from the clicked row's NListItem. Each id from 101 to 106 has a level gate
	/// of 15, 20, 35, 10, 30 and 40 in turn. A player below the gate gets the "not_fun" text with
	/// %s replaced by the required level. Otherwise the UI_CalraVik screen with the same last digit
	/// opens and this panel hides.
	/// </summary>
	public override void CallBackNList (Transform parent, string btnName)
	{
		base.CallBackNList (parent, btnName);
		int id = parent.GetComponent<NListItem>().msgID;
		nowGameID = id;
		if (!mGame.ContainsKey(id)) 
		{
			UI_Tip.AddTip(Base.GetLocMsg("not_time"));
			return;
		}
		if (id == 101) 
		{
			if (UI_MyInfo.selfInfo.lv < 15) 
			{
				string temp = Base.GetLocMsg("not_fun");
				temp = temp.Replace("%s","15");
				UI_Tip.AddTip(temp);
				return;
			}
			DataMng.s_instance.mUI["UI_CalraVik1"].Show(); 
			Hide();
		}
		else if (id == 102) 
		{
			if (UI_MyInfo.selfInfo.lv < 20) 
			{
				string temp = Base.GetLocMsg("not_fun");
				temp = temp.Replace("%s","20");
				UI_Tip.AddTip(temp);
				return;
			}
			DataMng.s_instance.mUI["UI_CalraVik2"].Show();  
			Hide();
		}
		else if (id == 103) 
		{
			if (UI_MyInfo.selfInfo.lv < 35) 
			{
				string temp = Base.GetLocMsg("not_fun");
				temp = temp.Replace("%s","35");
				UI_Tip.AddTip(temp);
				return;
			}
			DataMng.s_instance.mUI["UI_CalraVik3"].Show();
			Hide();
		}
		else if (id == 104) 
		{
			if (UI_MyInfo.selfInfo.lv < 10) 
			{
				string temp = Base.GetLocMsg("not_fun");
				temp = temp.Replace("%s","10");
				UI_Tip.AddTip(temp);
				return;
			}
			DataMng.s_instance.mUI["UI_CalraVik4"].Show();
			Hide();
		}
		else if (id == 105) 
		{
			if (UI_MyInfo.selfInfo.lv < 30) 
			{
				string temp = Base.GetLocMsg("not_fun");
				temp = temp.Replace("%s","30");
				UI_Tip.AddTip(temp);
				return;
			}
			DataMng.s_instance.mUI["UI_CalraVik5"].Show(); 
			Hide();
		}
		else if (id == 106) 
		{
			if (UI_MyInfo.selfInfo.lv < 40) 
			{
				string temp = Base.GetLocMsg("not_fun");
				temp = temp.Replace("%s","40");
				UI_Tip.AddTip(temp);
				return;
			}
			DataMng.s_instance.mUI["UI_CalraVik6"].Show();
			Hide();
		}
	}
}

/// <summary>
/// Show only finds the "ActiList" child and keeps its NList. Its button handler reacts to nothing
/// beyond the base class.
/// </summary>
public class UI_CalraVikTop : BaseUI 
{
	private NList mList;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	public override void Show()
	{
		mList = mTrans.FindChild("ActiList").GetComponent<NList>();
	}
	
	void CreateItem()
	{
		
	}

	public override void NClick ( string cmd )
	{
		base.NClick ( cmd );
		if (cmd == "btnLeft") 
		{
			
		}
		else if (cmd == "btnRight") 
		{
		}
	}
}
