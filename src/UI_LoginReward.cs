/*
 * Runs the daily login reward screen. Show deals nine card entries from the loginreward text asset
 * and shows the login-day count taken from an earlier ID_Day_Gift message. Pressing btnReward
 * sends an ID_Day_Gift request and opens the loading screen. When an ID_Day_Reward message
 * arrives, each won item (id and count) is shown as a tip and queued in mReward, and FlopItem
 * places the queued items on random cards with an effect. Two seconds later GetOver closes the
 * screen, resets the day count and returns to UI_Main.
 */
using UnityEngine;
using System.Collections.Generic;	
using protoNet;
public class UI_LoginReward : BaseUI {
	/// <summary>
	/// Item ids as they appear in ID_Day_Reward entries; SetIcon maps each one to a card sprite.
	/// </summary>
	private const int ITEM_GOLD = 1;
	private const int ITEM_YB = 2;
	private const int ITEM_EXP = 908;
	private const int ITEM_AP = 103;
	private const int ITEM_PIECE = 106;
	private const int ITEM_KEY = 107;
	private const int ITEM_EXPS = 909;
	private const int ITEM_APS = 104;
	
	private int mCount = 0;
	
	private Dictionary<int,string> mItem = new Dictionary<int,string>();
	private List<string> mReward = new List<string>();
	private List<string> mList = new List<string>();
	private List<int> mPos = new List<int>();
	
	/// <summary>
	/// Day count from the last ID_Day_Gift message; static, so it keeps its value between Show
	/// calls until GetOver sets it back to 0.
	/// </summary>
	public  static int mLoadDay = 0;
	void Start () {
		NetSocket.s_Instance.NetMsg += NetData;
	}
	
	void NetData(MsgType id, byte[] body)
	{
		if(id == MsgType.ID_Day_Gift)//获取登陆天数
		{
			Msg_Int2 msg = NetSocket.mSender.DeCode_Msg_Int2(body);
			
			
			// Only msg.id is used as the number of login days; it is displayed on the next Show,
			// not immediately.
			mLoadDay = msg.id;
			
			
		}
		else if(id == MsgType.ID_Day_Reward)//获取每日 转盘
		{
			Msg_ReInt2 msg = NetSocket.mSender.DeCode_Msg_ReInt2(body);
	
			// Each entry carries the item id in id and the amount in state.
			for(int i = 0; i < msg.msg.Count; i++)
			{
				int item = msg.msg[i].id;
				// Gold gets no tip but is still logged and queued for flipping.
				if(item == ITEM_GOLD)
				{
				}
				else if(item == ITEM_YB)
				{
					UI_Tip.AddImageTip(Base.GetLocMsg("value_rmb").Replace("%s",""+msg.msg[i].state), "yb_002");
				}
				else if(item == 3)
				{
					// Item id 3 ends handling at once: later entries get no tip and nothing is
					// flipped, but the screen still closes after two seconds and entries already
					// queued in mReward stay unshown.
					Invoke("GetOver",2f);	
					DataMng.s_instance.mUI["UI_Loading"].Hide();
					return;//不转了  马上退出 
				}
				else
				{
					// Other ids take their display name from DataMng.mMallDic and the sprite
					// "item_" plus the id.
					UI_Tip.AddImageTip(DataMng.mMallDic[msg.msg[i].id].name+"+"+msg.msg[i].state,"item_"+msg.msg[i].id);//此处显示item名字
				}
				
				Base.Log("得到物品++"+msg.msg[i].id+"==="+"数量="+msg.msg[i].state);
				mReward.Add(msg.msg[i].id+"|"+msg.msg[i].state);
			}
			
			// The flip runs before the delayed close, so the cards stay visible for those two
			// seconds.
			FlopItem();//翻奖
			Invoke("GetOver",2f);
			DataMng.s_instance.mUI["UI_Loading"].Hide();
		}
	
	}
	void GetOver()//等转盘转完以后 显示道具
	{
		Hide();
		// Because the count is reset after hiding, a later Show displays 0 until another
		// ID_Day_Gift message arrives.
		mLoadDay = 0;
		DataMng.s_instance.mUI["UI_Main"].Show();
		
	}
	
	public override void Show ()
	{
		base.Show ();
		// InitUI runs first so the per-visit lists and cards are reset before the text is filled.
		InitUI();
		Base.Log("load day=========="+mLoadDay);
		
		string strInfo = Base.GetLocMsg("UI_LoginReward_Info");
		
		// %s in the localized text becomes the day count; day 5 puts 5 in its place.
		strInfo = strInfo.Replace("%s",""+mLoadDay);
		
		SetText("lbInfo",strInfo);
		
		SetRewardLabel();
		
	}
	
	/// <summary>
	/// Resets per-visit state, then deals nine distinct entries: each draw removes the picked line
	/// from mList, so the asset needs at least nine non-empty lines or a draw finds mList empty.
	/// </summary>
	void InitUI()
	{
		mCount = 0;
		mList.Clear();
		mItem.Clear();
		mReward.Clear();
		
		TextAsset textAsset=Resources.Load ("loginreward") as TextAsset;
		string[] list = textAsset.text.Split('\n');
	
		for(int i =  0; i < list.Length; i++)
		{
			if(string.IsNullOrEmpty(list[i]))
				continue;
			
			// Keeps the part after the first '#'; the card index is the raw line index plus one,
			// so skipped empty lines still advance it.
			mList.Add(list[i].Split(new char[] { '#' })[1]);
			mTrans.Find("item"+(i+1)+"/bg").gameObject.SetActive(false);
		}
		
		for(int i = 1; i <= 9; i++)//道具信息
		{
			
			int index = Random.Range(0,mList.Count);
			mItem.Add(i,mList[index]);
			mList.RemoveAt(index);
						
		}
	}
	public override void NClick (string cmd)
	{
		base.NClick (cmd);
		if(cmd == "btnReward")
		{
			NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Day_Gift,0,0);
			DataMng.s_instance.mUI["UI_Loading"].Show();
			// Hides the button after sending, so it can't be pressed again until something shows
			// it.
			mTrans.FindChild("btnReward").gameObject.SetActive(false);
		}
		
	}
	/// <summary>
	/// Unknown ids leave the card's sprite unchanged; for example ITEM_GOLD (1) sets item_905 on
	/// card "item"+index.
	/// </summary>
	void SetIcon(int itemId,int index)
	{
		switch(itemId)
		{
		case ITEM_GOLD:
			mTrans.Find("item"+index+"/Background").GetComponent<UISprite>().spriteName = "item_905";
			break;
		case ITEM_YB:
			mTrans.Find("item"+index+"/Background").GetComponent<UISprite>().spriteName = "item_114";
			break;	
		case ITEM_EXP:
			mTrans.Find("item"+index+"/Background").GetComponent<UISprite>().spriteName = "item_101";
			break;	
		case ITEM_EXPS:
			mTrans.Find("item"+index+"/Background").GetComponent<UISprite>().spriteName = "item_909";
			break;
		case ITEM_AP:
			mTrans.Find("item"+index+"/Background").GetComponent<UISprite>().spriteName = "item_103";
			break;	
		case ITEM_APS:
			mTrans.Find("item"+index+"/Background").GetComponent<UISprite>().spriteName = "item_104";
			break;
		case ITEM_KEY:
			mTrans.Find("item"+index+"/Background").GetComponent<UISprite>().spriteName = "item_107";
			break;	
		case ITEM_PIECE:
			mTrans.Find("item"+index+"/Background").GetComponent<UISprite>().spriteName = "item_106";
			break;	
		default:
			break;
			
			
		}
		
	}
	void SetRewardLabel()//显示每天拥有额外奖励的物品
	{
				
		// Bounds are exclusive: days 8–13 show one extra label, 15–20 two, 22–29 three; days 7,
		// 14, 21 and 30 or more change none. Labels are only switched on here, never off.
		if(mLoadDay < 14 && mLoadDay > 7)
		{
			mTrans.Find("reward1/Label2").gameObject.SetActive(true);		
		}
		else if(mLoadDay < 21 && mLoadDay > 14)
		{
			mTrans.Find("reward1/Label2").gameObject.SetActive(true);	
			mTrans.Find("reward2/Label2").gameObject.SetActive(true);
		}
		else if(mLoadDay < 30 && mLoadDay > 21)
		{
			mTrans.Find("reward1/Label2").gameObject.SetActive(true);	
			mTrans.Find("reward2/Label2").gameObject.SetActive(true);
			mTrans.Find("reward3/Label2").gameObject.SetActive(true);	
		}
		
		
	}
	
	/// <summary>
	/// mPos is filled afresh with the nine slot numbers on each flip, so no slot can be drawn twice.
	/// </summary>
	void FlopItem()//翻奖  第一步：后端构造了9个空位   第二步：每个空位中  分别插入一个 接受到的物品
	{
		mPos.Clear();
		for(int i = 1; i <= 9; i++)
		{
			mPos.Add(i);
		}
		
		// At most nine rewards can be placed; a tenth would draw from an empty mPos.
		for(int i = 0; i < mReward.Count;i++)
		{
			
			int index = Random.Range(0,mPos.Count);
			Base.Log("Index = "+index);
			int pos = mPos[index];
			
			int itemId = int.Parse(mReward[i].Split('|')[0]);//此处只需要 物品的Id    id|num 因为展示界面无数量展示
			
			mPos.RemoveAt(index);
			
			Base.Log("pos = "+pos+", item = "+itemId);
			
			
			
			SetIcon(itemId,pos);
			GameObject effect = Instantiate(Resources.Load ("2d effect/giftEff/anim")) as GameObject;
			
			// Parents the effect to the chosen card, then resets its local position and rotation
			// so it sits at the card centre.
			effect.transform.parent = mTrans.FindChild("item"+pos);

			effect.transform.localPosition  = new Vector3(0,0,0);
			effect.transform.localScale  = new Vector3(100,100,1);
			effect.transform.eulerAngles  = new Vector3(0,0,0);
			
			
		}
	}
}
