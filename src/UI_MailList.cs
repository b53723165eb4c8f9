/*
 * Keeps the player's mailbox in static state and draws it as a list. Network handlers fill mMails
 * (mail by id) and mNews (ids not yet read), apply deletions sent by the server and set the mail
 * tip on UI_Main. SetItem rebuilds the NList from mMails sorted by id, labelling type, title,
 * sender, age and read state. Opening a mail stores its id in target, shows UI_ReadMail and
 * reports it read; deleting only sends a request, and the entry leaves mMails when an
 * ID_Mail_Delete message comes back.
 */
using UnityEngine;
using System.Collections.Generic;  
using protoNet;
public class UI_MailList : BaseUI {
	/// <summary>
	/// Looked up in Show each time the screen opens.
	/// </summary>
	private NList mList;
	/// <summary>
	/// Static so mail received while the screen is hidden is kept; a repeated id overwrites the
	/// earlier mail.
	/// </summary>
	public static Dictionary<int,Msg_Mail> mMails = new Dictionary<int, Msg_Mail>();
	public static List<int> mNews = new List<int>();
	
	/// <summary>
	/// Id of the mail last clicked in the list.
	/// </summary>
	public static int target = 0;
	/// <summary>
	/// Set when a "#sys#" mail arrives; mTimeStr then holds the part of its body before the first
	/// '|'.
	/// </summary>
	public static bool isHave = false;
	public static string mTimeStr = string.Empty;
	// Use this for initialization
	void Start () {
		NetSocket.s_Instance.NetMsg += NetData;
	}
	
	void NetData(MsgType id, byte[] body)
	{
		if(id == MsgType.ID_Mail)
		{
			Msg_Mail msg = NetSocket.mSender.DeCode_Msg_Mail(body);
			mMails[msg.id] = msg;
			if(msg.title == "#sys#")
			{
				isHave = true;
				string[] Temp = msg.msg.Split('|');
				mTimeStr = Temp[0];
			}
			
			SetItem();
			
			UI_Main main  = (UI_Main)DataMng.s_instance.mUI["UI_Main"];
			main.SetTip(UI_Main.EType.eMail,true);
		}
		else if(id == MsgType.ID_Mail_Delete)
		{
			Msg_Int2 msg = NetSocket.mSender.DeCode_Msg_Int2(body);
			// Local removal happens only here, when this message arrives.
			if(mMails.ContainsKey(msg.id))
			{
				mMails.Remove(msg.id);
				SetItem();
			}
			if(mNews.Contains(msg.id))
			{
				mNews.Remove(msg.id);
			}
			// If a mail was open in the reader, the reader is closed and the list reopened.
			if(DataMng.s_instance.mUI["UI_ReadMail"].isShow)
			{
				DataMng.s_instance.mUI["UI_ReadMail"].Hide();
				Show();
			}
			
		}	
		else if(id == MsgType.ID_Mail_New)
		{
			Msg_Int_Str msg = NetSocket.mSender.DeCode_Msg_Int_Str(body);
				
			// msg.name holds ids separated by '|'; "12|15|" adds 12 and 15, empty or non-numeric
			// parts are skipped, and ids already listed aren't added twice.
			string[] strA = msg.name.Split('|');
			foreach(string id2 in strA)
			{
				if(string.IsNullOrEmpty(id2))
					continue;
				
				//过滤掉  id为null的邮件
				int n;
				if(int.TryParse(id2,out n))
				{
					int ID = int.Parse(id2);
					if(!mNews.Contains(ID))
					{
						mNews.Add(ID);
						Base.Log("没看过"+ID);
					}
				}
					
			}
			Base.Log("======="+msg.name);
			UI_Main main  = (UI_Main)DataMng.s_instance.mUI["UI_Main"];
			main.SetTip(UI_Main.EType.eMail,true);
		}	
		else if(id == MsgType.ID_BuChang)
		{
			//补偿已经发放
			Msg_Int2 msg = NetSocket.mSender.DeCode_Msg_Int2(body);
			string s = Base.GetLocMsg("UI_Mail_sys4");
			// %a becomes msg.id and %b the name of mall item msg.state.
			s = s.Replace("%a",""+msg.id);
			s = s.Replace("%b",DataMng.mMallDic[msg.state].name);
			UI_Msg1.s_instance.ShowMsg(s);
		}	
	}
	
	public override void Show ()
	{
		base.Show ();
		mList = mTrans.FindChild("NList").GetComponent<NList>();
		
		// The list is filled half a second after opening rather than at once.
		Invoke ("SetItem",0.5f);
		
		mTrans.FindChild("lbCount").GetComponent<UILabel>().text = mMails.Count+"/30";
		MusicMng.s_instance.PlayBg("jiemianbeijing");
		
	}
	
	//设置 列表
	void SetItem()
	{
		// Network handlers call this too, possibly before the screen has a transform; then there
		// is nothing to draw.
		if(mTrans == null)
		{
			return;	
		}
		
		List<int> keys = new List<int>();
		
		foreach(int key in mMails.Keys)
		{
			keys.Add(key);	
		}
		
		// Sorting the copied keys orders the list by mail id, not by arrival.
		keys.Sort();
		mTrans.FindChild("lbCount").GetComponent<UILabel>().text = mMails.Count+"/30";
		
		mList.Clear();
		
		
		for(int i = 0; i < keys.Count; i++)
		{
			int id = keys[i];
			
			Transform item = mList.CreateItem(id);
			
			// Type 1 is labelled normal; every other type is labelled system.
			if(mMails[id].type == 1)
			{
				item.FindChild("lbType").GetComponent<UILabel>().text = Base.GetLocMsg("mail_nor");
			}
			else
			{
				item.FindChild("lbType").GetComponent<UILabel>().text = Base.GetLocMsg("mail_sys");
			}
			
			// Titles #hello#, #sys# and #help# are markers replaced by localized text; any other
			// title is shown as sent.
			if(mMails[id].title == "#hello#")
			{
				item.FindChild("lbTitle").GetComponent<UILabel>().text = Base.GetLocMsg("mail_title")+Base.GetLocMsg ("UI_Mail_hello");
			}
			else if(mMails[id].title == "#sys#")
			{
				Base.Log("系统邮件....");
				item.FindChild("lbTitle").GetComponent<UILabel>().text = Base.GetLocMsg("mail_title")+Base.GetLocMsg ("UI_Mail_sys0");
			}
			else if(mMails[id].title == "#help#")
			{
				item.FindChild("lbTitle").GetComponent<UILabel>().text = Base.GetLocMsg("mail_title")+Base.GetLocMsg ("UI_Town_M1");
			}
			else
			{
				item.FindChild("lbTitle").GetComponent<UILabel>().text = Base.GetLocMsg("mail_title")+mMails[id].title;
			}
			item.FindChild("lbFrom").GetComponent<UILabel>().text = Base.GetLocMsg("mail_from")+mMails[id].from;
			
			string time = GetTimeStr(mMails[id].time);
			
			item.FindChild("lbData").GetComponent<UILabel>().text = time;
			
			// Unread mails show icon and hide isRead; read mails the reverse.
			if(mNews.Contains(id))
			{
				item.FindChild("isRead").gameObject.SetActive(false);
				item.FindChild("icon").gameObject.SetActive(true);
			}
			else
			{
				item.FindChild("isRead").gameObject.SetActive(true);
				item.FindChild("icon").gameObject.SetActive(false);
			}
			
		}
		mList.UpdateGrid();
	}
	public static string GetTimeStr(int time)
	{
		Base.Log("get time=="+time);
			// Treats time as seconds: removing the second and minute remainders leaves whole hours
			// h. Up to 24 hours returns "today", else whole days plus todayPre; 90000 gives min
			// 1500, h 25, so "1" plus todayPre, while 86400 (24 h) still counts as today.
			int s = time%60;
			int min = (time-s)/60;
			int x = min%60;
			int h = (min -x)/60;
			int d = h;
			
			
			if(d <= 24)
			{
				return Base.GetLocMsg("today");
			}
			
			return (d/24)+Base.GetLocMsg("todayPre");	
	}
	
	public override void NClick (string cmd)
	{
		base.NClick (cmd);
		
		if(cmd == "btnWrite")//写信
		{
			DataMng.s_instance.mUI["UI_WriteMail"].Show();//写信界面
			Hide();
		}
		else if(cmd == "btnExit")//退出返回
		{
			Hide();
			DataMng.s_instance.mUI["UI_Main"].Show();//主界面
		}
	}
	
	public override void CallBackNList (Transform parent, string btnName)
	{
		base.CallBackNList (parent, btnName);
		// target is set before either button is handled, so both branches below use this item's
		// msgID.
		target = parent.GetComponent<NListItem>().msgID;
		if(btnName == "btnOpen")
		{
			DataMng.s_instance.mUI["UI_ReadMail"].Show();//读信
			Hide();
			
			Base.Log("open=="+target);
			// The read report is sent only the first time a new mail is opened.
			if(mNews.Contains(target))
			{
				mNews.Remove(target);
				NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Mail_Read,target,0);// 已读
			}
		}
		else if(btnName == "btnDelete")
		{
			// A "#sys#" mail can't be deleted from here; a tip is shown and nothing is sent.
			if(mMails[target].title == "#sys#")
			{
				UI_Tip.AddTip(Base.GetLocMsg("UI_Mail_sys6"));//邮件仍有剩余补偿未领取
				return;
			}
			
			if(mNews.Contains(target))//如果没读过此邮件    则从新邮件表剔除
			{
				mNews.Remove(target);
			}
			
			// The mail stays in mMails until the ID_Mail_Delete message comes back.
			NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Mail_Delete,target,0);//删除
			
			
		}
	}
	
}
