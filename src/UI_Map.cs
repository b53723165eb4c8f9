/*
 * Lists the maps the player has reached and lets them pick one to open its raid list. Show hides
 * the detail panel and tab highlights, then fills the list after a short delay. The btn1 tab lists
 * keys below 200 up to nowMap.norId, and the btn2 tab lists keys above 200 up to nowMap.greatId;
 * each adds the next locked map in grey. Picking an item sets enterID and opens the "pos" panel,
 * whose btnEnter passes enterID to UI_RaidList. While UI_Begin.isNewPlayer is set, only map 101
 * and btnEnter respond, and btnEnter advances the tutorial instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Map : BaseUI {

	/// <summary>
	/// Map key picked from the list; btnEnter hands it to UI_RaidList.Show.
	/// </summary>
	private int enterID;
	
	NList mList;
	/// <summary>
	/// Sorted keys of the unlocked entries, not including the grey locked one; "itemN" commands
	/// index into it counting from one.
	/// </summary>
	List<int> mKeys = new List<int>();
	
	/// <summary>
	/// Key of the grey locked entry, checked so a click on it is refused; it keeps its old value
	/// when no such entry is added.
	/// </summary>
	private int nextID;

	private void Start(){
	}
	
	public override void Show(){
		base.Show();
		
		mList = mTrans.FindChild("NList").GetComponent<NList>();
		mTrans.FindChild("btnA").gameObject.SetActive(false);
		mTrans.FindChild("pos").gameObject.SetActive(false);
		mTrans.Find("btn2/bg").gameObject.SetActive(false);
		mTrans.FindChild("bg2").gameObject.SetActive(false);
		
		if(UI_Begin.isNewPlayer)	
		{	
			mTrans.FindChild("btnA").gameObject.SetActive(true);
			mTrans.FindChild("btnExit").GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			mTrans.FindChild("pos/tip").gameObject.SetActive(false);
		}
		
		// The fill runs later through Invoke, and SetItem returns early if mTrans is null by then.
		Invoke("SetItem",0.3f);
	}
	
	#region set item
	
	void SetItem(){
	
		if(mTrans == null)
		{
			return;
		}
		mKeys.Clear();
		mList.Clear();
		foreach(int key in DataMng.mMapDic.Keys)
		{
			
			// Normal maps are keys below 200; for example, with norId 5, the keys 1 to 5 present
			// in the dictionary are listed.
			if(key < 200 && key <= UI_MapGo.nowMap.norId)
			{
				mKeys.Add(key);	
			}
		}
		
		// Dictionary key order is not guaranteed, so sorting puts the list in ascending order.
		mKeys.Sort();
		
		for (int i = 0; i < mKeys.Count; i++)
		{
			if(mKeys[i] > UI_MapGo.nowMap.norId){
				continue;
			
			}
			Transform tr = mList.CreateItem(mKeys[i]);
			tr.FindChild("lbTitle").GetComponent<UILabel>().text = DataMng.mMapDic[mKeys[i]].name;
		}
		
		//最下显示未解锁的
		if(DataMng.mMapDic.ContainsKey(UI_MapGo.nowMap.norId+1))
		{
			//有的话初始化当前数据
			nextID = UI_MapGo.nowMap.norId+1;
			// The key right after norId, if it exists, is added last and greyed out to show it is
			// locked.
			Transform tr = mList.CreateItem(nextID);
			tr.FindChild("lbTitle").GetComponent<UILabel>().text = DataMng.mMapDic[nextID].name;
			tr.FindChild("lbTitle").GetComponent<UILabel>().color = Color.gray;
			tr.FindChild("bgIcon").GetComponent<UISprite>().color = Color.gray;
			
		}
		
		if(UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_raid)
		{
			// In the tutorial raid step, the second child of the list's first child gets a larger
			// collider and a shifted icon. CallBackNList puts z back to 0 after map 101 is picked.
			mList.transform.GetChild(0).GetChild(1).GetComponent<BoxCollider>().size = new Vector3(520f,90f,10f);
			mList.transform.GetChild(0).GetChild(1).FindChild("bgIcon").localPosition = new Vector3(0f,-10f,-5f);
		
		}
		
		mList.UpdateGrid();
	}
	
	void SetItem2(){
	
	if(mTrans == null)
		{
			return;
		}
		mKeys.Clear();
		mList.Clear();
		foreach(int key in DataMng.mMapDic.Keys)
		{
			// Hard maps are keys above 200 up to greatId, built the same way as in SetItem.
			if(key > 200 && key <= UI_MapGo.nowMap.greatId)
			{
				mKeys.Add(key);	
			}
		}
		
		mKeys.Sort();
		
		for (int i = 0; i < mKeys.Count; i++)
		{
			if(mKeys[i] > UI_MapGo.nowMap.greatId){
				continue;
			
			}
			Transform tr = mList.CreateItem(mKeys[i]);
			tr.FindChild("lbTitle").GetComponent<UILabel>().text = DataMng.mMapDic[mKeys[i]].name;
		}
		//最下显示未解锁的
		if(DataMng.mMapDic.ContainsKey(UI_MapGo.nowMap.greatId+1))
		{
			//有的话初始化当前数据
			nextID = UI_MapGo.nowMap.greatId+1;
			Transform tr = mList.CreateItem(nextID);
			tr.FindChild("lbTitle").GetComponent<UILabel>().text = DataMng.mMapDic[nextID].name;
			tr.FindChild("lbTitle").GetComponent<UILabel>().color = Color.gray;
			tr.FindChild("bgIcon").GetComponent<UISprite>().color = Color.gray;
			
		}
		
		mList.UpdateGrid();
	}
	#endregion
	
	public override void CallBackNList(Transform tr)
	{
		base.CallBackNList(tr);
		
		
		if(UI_Begin.isNewPlayer)
		{
			// In the tutorial only map 101 opens the panel, and other picks do nothing.
			if(tr.GetComponent<NListItem>().msgID == 101)
			{
				enterID = tr.GetComponent<NListItem>().msgID;
				mTrans.FindChild("pos").gameObject.SetActive(true);
				// Depths 11 and 12 draw the enter button above the other widgets.
				mTrans.Find("pos/btnEnter/Background").GetComponent<UISprite>().depth = 11;
				mTrans.Find("pos/btnEnter/Label").GetComponent<UILabel>().depth = 12;
				mTrans.Find("lbTitle").GetComponent<UILabel>().text = DataMng.mMapDic[enterID].name;
				mTrans.Find("pos/lbTxt").GetComponent<UILabel>().text = DataMng.mMapDic[enterID].cmd;
		
				mTrans.FindChild("btnA").gameObject.SetActive(false);
				mTrans.FindChild("bg2").gameObject.SetActive(false);
				
				mList.transform.GetChild(0).GetChild(1).GetComponent<BoxCollider>().size = new Vector3(520f,90f,0f);
				mList.transform.GetChild(0).GetChild(1).FindChild("bgIcon").localPosition = new Vector3(0f,-10f,0f);
			}
		}
		else
		{
			int msgId = tr.GetComponent<NListItem>().msgID;
			// The grey locked entry shows a tip instead of opening the panel.
			if(nextID == msgId)
			{
				UI_Tip.AddTip(GetLocMsg("UI_Map_notEnter"));
				return;
			}
			enterID = msgId;
			mTrans.FindChild("pos").gameObject.SetActive(true);
			mTrans.Find("pos/lbTxt").GetComponent<UILabel>().text = DataMng.mMapDic[enterID].cmd;
		}
	}
	
	public override void NClick(string cmd)
	{
		base.NClick(cmd);
		
		if(UI_Begin.isNewPlayer)
		{
			if(cmd == "btnEnter")
			{
				// In the tutorial, btnEnter moves to the raid list step through UI_Begin rather
				// than opening UI_RaidList directly.
				UI_Begin.ChangeState(true,this,UI_Begin.NewPlayerState.e_raidList);
			}
		}
		else
		{
			if(cmd == "btnEnter")
			{
				UI_RaidList mUIRaidList = (UI_RaidList)DataMng.s_instance.mUI["UI_RaidList"];
				mUIRaidList.Show(enterID);
				Hide();
			}
		
			else if(cmd == "btnCancel")
			{
				
				mTrans.FindChild("pos").gameObject.SetActive(false);
			}
		
		
			else if(cmd == "btn1")
			{
				mTrans.Find("btn1/bg").gameObject.SetActive(true);
				mTrans.Find("btn2/bg").gameObject.SetActive(false);
				// Each tab swaps the highlight, then refills the list after 0.5 s.
				Invoke("SetItem",0.5f);
			}
			else if(cmd == "btn2")
			{
				mTrans.Find("btn1/bg").gameObject.SetActive(false);
				mTrans.Find("btn2/bg").gameObject.SetActive(true);
				Invoke("SetItem2",0.5f);
			}
			else if(cmd == "btnExit")
			{
				DataMng.s_instance.mUI["UI_Main"].Show();
				Hide();
			}
		
			else if(cmd.IndexOf("item") == 0)
			{
				// Strips the "item" prefix, so "item3" gives index 3 and selects mKeys[2].
				int index = int.Parse(cmd.Substring(4,cmd.Length - 4));
				
				Log("id==="+index+"==="+mKeys.Count);
				if(mKeys.Count >= index)
				{
					enterID = mKeys[index-1];
					mTrans.FindChild("pos").gameObject.SetActive(true);
					SetText("lbTitle",DataMng.mMapDic[enterID].name);
				}
			}
		}
	}

	public class MapData{
		public int id1;
		public int pass1;
		
		public int id2;
		public int pass2;
	
	}
}
