/*
 * Runs a second shop window with two panes: recharge gift packs (pos1) and a redeem-code form
 * (pos2), toggled by isrecharge. Choosing a pack through SetRecharge records it in nowSelect and
 * fills the pane from mBoxDic and mMallDic. btnOK asks for confirmation, and CallBackMsg sends
 * ID_Recharge for nowSelect on Yes. btnYes sends the typed code as ID_Exchange. NetData hides the
 * loading screen and reports the server's result code for both requests.
 */
using protoNet;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class UI_Shop2 : BaseUI
{
	/// <summary>
	/// True shows the gift-pack pane; false shows the code-entry pane.
	/// </summary>
	bool isrecharge;
	/// <summary>
	/// Item id of the selected pack. Both mBoxDic and mMallDic must hold it.
	/// </summary>
	int nowSelect;

	public UI_Shop2()
	{
	}

	void Start()
	{
		NetSocket.s_Instance.NetMsg += NetData;
	}

	void NetData(MsgType id, byte[] body)
	{
		if(id == MsgType.ID_Recharge)
		{
			(DataMng.s_instance.mUI["UI_Loading"] as UI_Loading).Hide();

			var p = NetSocket.mSender.DeCode_Msg_Int2(body);

			// Result codes 1 and 2 are failures and 3 is success. Any other code only hides the
			// loading screen.
			if(p.id == 1)
			{
				Base.Log("充值后才可以买");

				UI_Msg1.s_instance.ShowMsgID("UI_Shop2_err1");
			}
			else if(p.id == 2)
			{
				Base.Log("rmb不足");
				
				UI_Tip.AddTip(Base.GetLocMsg("Fail_empty"));
			}
			else if(p.id == 3)
			{
				UI_Tip.AddTip(Base.GetLocMsg("UI_Shop2_ok2"));
			}
		}
		else if(id == MsgType.ID_Exchange)
		{
			(DataMng.s_instance.mUI["UI_Loading"] as UI_Loading).Hide();
			
			var p = NetSocket.mSender.DeCode_Msg_Int2(body);
			
			if(p.id == 1)
			{
				Base.Log("兑换码已经被用过了");
				
				UI_Msg1.s_instance.ShowMsgID("UI_Shop2_err2");
			}
			else if(p.id == 2)
			{
				UI_Msg1.s_instance.ShowMsgID("UI_Shop2_ok");
			}
			else if(p.id == 3)
			{
				UI_Msg1.s_instance.ShowMsgID("UI_Shop2_err3");
			}
		}
	}

	public override void Show()
	{
		base.Show();

		// Reopening always returns to the gift pane with the first pack selected.
		isrecharge = true;
		nowSelect = 0;

		SetItem();
	}

	void SetItem()
	{
		if(isrecharge)
		{
			mTrans.FindChild("pos1").gameObject.SetActive(true);
			mTrans.FindChild("pos2").gameObject.SetActive(false);

			mTrans.FindChild("btn1/bg").gameObject.SetActive(true);
			mTrans.FindChild("btn2/bg").gameObject.SetActive(false);

			// Each entry to the gift pane reselects the first pack, id 902.
			SetRecharge("btnGift1", 902);
		}
		else
		{
			mTrans.FindChild("pos1").gameObject.SetActive(false);
			mTrans.FindChild("pos2").gameObject.SetActive(true);

			mTrans.FindChild("btn1/bg").gameObject.SetActive(false);
			mTrans.FindChild("btn2/bg").gameObject.SetActive(true);
		}
	}

	void SetRecharge(string btnName, int itemId)
	{
		nowSelect = itemId;

		// The selection marker is moved onto the chosen button's position.
		mTrans.Find("pos1/pngChoose").localPosition = mTrans.Find("pos1/" + btnName).localPosition;

		mTrans.Find("pos1/png1").GetComponent<UISprite>().spriteName = "h" + DataMng.mBoxDic[itemId].cardID;
		mTrans.Find("pos1/png1/Label").GetComponent<UILabel>().text = "" + DataMng.mBoxDic[itemId].cardCount;
		mTrans.Find("pos1/png2/Label").GetComponent<UILabel>().text = "" + DataMng.mBoxDic[itemId].money;

		// Five reward slots map to sprites png4 to png8, so every mBoxDic items and mins array
		// needs at least five entries. A zero item id hides its slot.
		for(int i = 1;i <= 5;i++)
		{
			Base.Log("ii===" + i);
			if(DataMng.mBoxDic[itemId].items[i-1] == 0)
			{
				mTrans.Find("pos1/png" + (i+3)).gameObject.SetActive(false);
				mTrans.Find("pos1/png" + (i+3) +"/Label").GetComponent<UILabel>().text = "";
			}
			else
			{
				mTrans.Find("pos1/png" + (i+3)).gameObject.SetActive(true);

				int items = DataMng.mBoxDic[itemId].items[i-1];
				int count = DataMng.mBoxDic[itemId].mins[i-1];
					
				mTrans.Find("pos1/png" + (i+3)).GetComponent<UISprite>().spriteName = "item_" + items;
				mTrans.Find("pos1/png" + (i+3) +"/Label").GetComponent<UILabel>().text = "" + count;
			}
		}

		// Same truncated percent discount as the shop: rmb 30 at 50 gives 15.
		float djz = DataMng.mMallDic[itemId].rmb * 
			DataMng.mMallDic[itemId].discount * 0.01f;

		SetText("pos1/lbNow", Base.GetLocMsg("currentprice") + (int)djz + Base.GetLocMsg("rmb"));


		SetText("pos1/lbOld", Base.GetLocMsg("overprice") + DataMng.mMallDic[itemId].rmb 
		        + Base.GetLocMsg("rmb"));
	}

	public override void NClick(string cmd)
	{
		base.NClick(cmd);

		if(cmd == "btn1")
		{
			isrecharge = true;

			SetItem();
		}
		else if(cmd == "btn2")
		{
			isrecharge = false;

			SetItem();
		}
		else if(cmd == "btnGift1")
		{
			SetRecharge(cmd, 902);
		}
		else if(cmd == "btnGift2")
		{
			SetRecharge(cmd, 910);
		}
		else if(cmd == "btnGift3")
		{
			SetRecharge(cmd, 911);
		}
		else if(cmd == "btnGift4")
		{
			SetRecharge(cmd, 912);
		}
		else if(cmd == "btnYes")
		{
			string tdStr = GetText("pos2/Input/Label");
			
			// An empty code sends nothing and shows no message.
			if(string.IsNullOrEmpty(tdStr))
			{
				return;
			}
			
			DataMng.s_instance.mUI["UI_Loading"].Show();
			NetSocket.mSender.Send_Msg_Int_Str(MsgType.ID_Exchange,0,tdStr);
		}
		else if(cmd == "btnOK")
		{
			float djz = DataMng.mMallDic[nowSelect].rmb * 
				DataMng.mMallDic[nowSelect].discount * 0.01f;

			string tStr = Base.GetLocMsg("UI_shop2_msg");
			tStr = tStr.Replace("%s", "" + (int)djz);
			tStr = tStr.Replace("%d", DataMng.mMallDic[nowSelect].name);

			UI_Msg2.s_instance.ShowMsg(this, 1, tStr);

			// The anim children of png1–png8, except png3, are hidden while the dialog is open and
			// restored in CallBackMsg.
			for(int i = 1;i <= 8;i++)
			{
				if(i == 3)
				{
					continue;
				}

				mTrans.Find("pos1/png" + i + "/anim").gameObject.SetActive(false);
			}
		}
		else if(cmd == "btnExit")
		{
			Hide();
			
			DataMng.s_instance.mUI["UI_Main"].Show();
		}
	}

	public override void CallBackMsg(int id, bool isYes)
	{
		base.CallBackMsg(id, isYes);

		// Only dialog 1 with Yes sends the recharge. The anim restore below runs for any answer.
		if(isYes && id == 1)
		{
			DataMng.s_instance.mUI["UI_Loading"].Show();
			NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Recharge, nowSelect, 0);
		}

		for(int i = 1;i <= 8;i++)
		{
			if(i == 3)
			{
				continue;
			}

			mTrans.Find("pos1/png" + i + "/anim").gameObject.SetActive(true);
		}
	}
}
