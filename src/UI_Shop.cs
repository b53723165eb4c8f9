/*
 * Runs the in-game shop window with three tabs: discounted goods, full-price goods and payment
 * packs. NetData receives every socket message through the NetMsg event subscribed in Start and
 * reacts only to the shop, item and money ids. ID_Shop replies fill mItems. SetItem rebuilds
 * mList1 for whichever tab curType names. A click on a list entry stores its id in mItemId and
 * opens a confirmation. CallBackMsg later reads curType and mItemId to send the purchase or start
 * payment.
 */
using System.Collections.Generic;

using protoNet;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class UI_Shop : BaseUI
{
	/// <summary>
	/// Chooses which list SetItem builds. No code in this class assigns e_none.
	/// </summary>
	enum ShopType
	{
		e_none,

		e_discount,
		e_fullPrice,
		e_pay,
	};

	/// <summary>
	/// Server-side state for one shop item, taken from an ID_Shop reply: the remaining purchase
	/// count and the discount as a percentage.
	/// </summary>
	struct ItemData
	{
		public int id;
		public int count;
		public int discount;
	};

	private NList mList1;

	/// <summary>
	/// Id of the list entry clicked last. It stays set until the next click, so CallBackMsg can
	/// read it when the dialog is answered.
	/// </summary>
	int mItemId;

	ShopType curType = ShopType.e_discount;

	/// <summary>
	/// Keyed by item id. A later ID_Shop reply for the same id replaces the earlier entry.
	/// </summary>
	Dictionary<int, ItemData> mItems = new Dictionary<int, ItemData>();

	public UI_Shop()
	{

	}

	void Start()
	{
		// Every UI that subscribes gets every message, so NetData filters by id itself.
		NetSocket.s_Instance.NetMsg += NetData;

		curType = ShopType.e_discount;
	}

	void NetData(MsgType id, byte[] body)
	{
		if(id == MsgType.ID_Shop)
		{
			// The three ints arrive in order as item id, remaining count and discount percent.
			var p = NetSocket.mSender.DeCode_Msg_Int3(body);

			
			ItemData data;
			data = new ItemData();
			data.id = p.x;
			data.count = p.y;
			data.discount = p.z;

			mItems[data.id] = data;

			// Rebuilds only while the window is open. A hidden window picks up new data on its
			// next Show.
			if(isShow)
			{
				SetItem();
			}
		}
		else if(id == MsgType.ID_Money_error)
		{
			(DataMng.s_instance.mUI["UI_Loading"] as UI_Loading).Hide();

			UI_Msg1.s_instance.ShowMsgID("money_error");
		}
		else if(id == MsgType.ID_Item_Buy)
		{
			//购买
			var p = NetSocket.mSender.DeCode_Msg_Int2(body);

			Base.Log("item===" + p.id + "===" + p.state);

			// The main screen's bag tip is set only the first time an id enters the bag.
			if(UI_Bag.mBagList.ContainsKey(p.id) == false)
			{
				UI_Main m = DataMng.s_instance.mUI["UI_Main"] as UI_Main;

                m.SetTip(UI_Main.EType.eBag,true);
			}

			int num = p.state;

			// The reply carries the new total, so the gain is total minus what was held: held 3,
			// reply 5 gives 2 shown to the player.
			if(UI_Bag.mBagList.ContainsKey(p.id))
			{
				 num = p.state - UI_Bag.mBagList[p.id];
			}

			// Stores the total, not the gain, so the next buy subtracts correctly.
			UI_Bag.mBagList[p.id] = p.state;

			if(isShow)
			{
				(DataMng.s_instance.mUI["UI_Loading"] as UI_Loading).Hide();
				
				string tdStr = Base.GetLocMsg("UI_Shop_ok");
				tdStr = tdStr.Replace("%s", DataMng.mMallDic[p.id].name);
				tdStr = tdStr.Replace("%k", "" + num);
				UI_Msg1.s_instance.ShowMsg(tdStr);
            }

			// Runs whether or not the shop is visible, so the bag entry exists even when the
			// confirmation is skipped.
			UI_Bag now = DataMng.s_instance.mUI["UI_Bag"] as UI_Bag;
			now.Create(p.id);
		}
		else if(id == MsgType.ID_Item_Error)
		{
			//不能购买
			var p = NetSocket.mSender.DeCode_Msg_Int2(body);

			// Only codes 1, 3 and 4 produce output; any other code is logged nowhere.
			if(p.id == 1)
			{
				Base.Log("商品不可销售");
				
				UI_Msg1.s_instance.ShowMsgID("UI_Show_not_sale");
			}
			else if(p.id == 3)
			{
				Base.Log("商品不能使用");
				
				UI_Tip.AddTip(Base.GetLocMsg("UI_Shop_no_use"));
			}
			else if(p.id == 4)
			{
				Base.Log("体力丹不能使用");
				
				UI_Tip.AddTip(Base.GetLocMsg("UI_AP_Full"));
			}
		}
		else if(id == MsgType.ID_Item_Delete)
		{
			//删除
			var p = NetSocket.mSender.DeCode_Msg_Int2(body);
			
			UI_Bag now = DataMng.s_instance.mUI["UI_Bag"] as UI_Bag;
			if(UI_Bag.mBagList.ContainsKey(p.id))
			{
				UI_Bag.mBagList.Remove(p.id);
			}
			
			// Calling Show again rebuilds the open bag without the removed item.
			if(now.isShow)
			{
				now.Show();
			}
		}
		else if(id == MsgType.ID_Item_Use)
		{
			//使用
			var p1 = NetSocket.mSender.DeCode_Msg_ReInt2(body);

			Base.Log("Msg Count = " + p1.msg.Count);

			// Shows one image tip per returned pair, using the pair's state as the amount and its
			// id to pick the sprite.
			for(int i = 0;i < p1.msg.Count;i++)
			{
				UI_Tip.AddImageTip("+" + p1.msg[i].state, "item_" + p1.msg[i].id);
			}


			UI_Bag now = DataMng.s_instance.mUI["UI_Bag"] as UI_Bag;
			if(now.isShow)
			{
				now.Show();
			}
		}
		else if(id == MsgType.ID_Item_Get)
		{
			//得到物品
			var p = NetSocket.mSender.DeCode_Msg_Int2(body);
			
			// Here p.state means different things per code: a card id for 1, an amount for 3 and
			// 6.
			if(p.id == 1)
			{
				//卡牌
				string tStr = Base.GetLocMsg("item_get_card");
				tStr = tStr.Replace("%s", DataMng.mCardDic[p.state].name);
				
				UI_Tip.AddTip(tStr);
			}
			else if(p.id == 3)
			{
				//经验 text
				string tStr = Base.GetLocMsg("item_get_exp");
				tStr = tStr.Replace("%s", "" + p.state);
				UI_Msg1.s_instance.ShowMsg(tStr);
			}
			else if(p.id == 4)
			{
				//第一场双倍卷text
				UI_Msg1.s_instance.ShowMsg(Base.GetLocMsg("item_get_buff1"));
			}
			else if(p.id == 5)
			{
				//连续胜利双倍卷text
				UI_Msg1.s_instance.ShowMsg(Base.GetLocMsg("item_get_buff2"));
			}
			else if(p.id == 6)
			{
				//体力丹
				UI_Msg1.s_instance.ShowMsg(Base.GetLocMsg("item_get_ap") + p.state);
			}
		}
	}

	public override void Show()
	{
		base.Show();

		mList1 = mTrans.FindChild("NList1").GetComponent<NList>();

		UpdateMoney();
		// Each opening starts on the discount tab, whichever tab was open before.
		curType = ShopType.e_discount;
		SetCurButton(curType);

		// Unity calls SetItem by name after half a second. This is why SetItem checks mTrans
		// before using it.
		Invoke("SetItem", 0.5f);
	}

	void SetCurButton(ShopType type)
	{
		if(type == ShopType.e_discount)
		{
			mTrans.Find("btnFav/bg").gameObject.SetActive(true);
			mTrans.Find("btnGoods/bg").gameObject.SetActive(false);
		}
		else if(type == ShopType.e_fullPrice)
		{
			mTrans.Find("btnFav/bg").gameObject.SetActive(false);
			mTrans.Find("btnGoods/bg").gameObject.SetActive(true);
		}
	}

	public void UpdateMoney()
	{
		Base.Log("shop update money");
		mTrans.FindChild("lbGoldNum").GetComponent<UILabel>().text = "" + UI_MyInfo.selfInfo.money;
		mTrans.FindChild("lbYbNum").GetComponent<UILabel>().text = "" + UI_MyInfo.selfInfo.rmb;
	}

	void SetItem()
	{
		if(mTrans == null)
		{
			return;
		}

		SetCurButton(curType);

		if(curType == ShopType.e_discount)
		{
			mList1.Clear();
			// An item appears on this tab only if it has an ID_Shop entry, has a non-zero gold or
			// rmb price, and is not an excluded id.
			foreach(var k in DataMng.mMallDic.Keys)
			{
				if(mItems.ContainsKey(k) == false)
				{
					continue;
				}

				if(DataMng.mMallDic[k].price == 0 &&
					 DataMng.mMallDic[k].rmb == 0)
				{
					continue;
				}

				// Ids 901–903 and 910 and above are left out on both goods tabs. 902 and 910–912
				// are the packs UI_Shop2 offers.
				if(k == 901 || k == 902 || k == 903 || k >= 910)
				{
					continue;
				}

				Transform tran = mList1.CreateItem(k);
				
				tran.FindChild("icon").GetComponent<UISprite>().spriteName = "item_" + k;
				tran.FindChild("lbInfo").GetComponent<UILabel>().text = DataMng.mMallDic[k].function;
				tran.FindChild("lbName").GetComponent<UILabel>().text = DataMng.mMallDic[k].name;
				
				if(DataMng.mMallDic[k].price > 0)
				{
					// The discount is a percent: price 200 at 80 gives 160. The result is
					// truncated, so 99 at 85 gives 84.15, shown as 84.
					float djz = DataMng.mMallDic[k].price * mItems[k].discount * 0.01f;
					
					tran.FindChild("lbOver").GetComponent<UILabel>().text = 
						DataMng.mMallDic[k].price + Base.GetLocMsg("money");

					
					tran.Find("pos/lbCur").GetComponent<UILabel>().text = 
						((int)djz) + Base.GetLocMsg("money");
				}
				else if(DataMng.mMallDic[k].rmb > 0)
				{
					float djz = DataMng.mMallDic[k].rmb * mItems[k].discount * 0.01f;
					
					tran.FindChild("lbOver").GetComponent<UILabel>().text = 
						DataMng.mMallDic[k].rmb + Base.GetLocMsg("rmb");
					
					tran.Find("pos/lbCur").GetComponent<UILabel>().text = 
						((int)djz) + Base.GetLocMsg("rmb");
				}
				
				// Shows the remaining count against the item's creditNum limit.
				tran.Find("pos/lbCount").GetComponent<UILabel>().text =
					Base.GetLocMsg("shop_limit") + mItems[k].count + "/" + DataMng.mMallDic[k].creditNum;

				// Items with no purchases left keep their row but lose the buy button.
				if(mItems[k].count == 0)
				{
					tran.FindChild("btnBuy1").gameObject.SetActive(false);
				}
			}

			mList1.UpdateGrid();
		}
		else if(curType == ShopType.e_fullPrice)
		{
			mList1.Clear();
			// This tab ignores mItems, so it lists items even before any ID_Shop reply.
			foreach(var k in DataMng.mMallDic.Keys)
			{
				if(DataMng.mMallDic[k].price == 0 && 
					 DataMng.mMallDic[k].rmb == 0)
				{
					continue;
				}

				if(k == 901 || k == 902 || k == 903 || k >= 910)
				{
					continue;
				}

				Transform tran = mList1.CreateItem(k);
				
				tran.FindChild("icon").GetComponent<UISprite>().spriteName = "item_" + k;
				tran.FindChild("lbInfo").GetComponent<UILabel>().text = DataMng.mMallDic[k].function;
				tran.FindChild("lbName").GetComponent<UILabel>().text = DataMng.mMallDic[k].name;
				
				if(DataMng.mMallDic[k].price > 0)
				{
					tran.FindChild("lbOver").GetComponent<UILabel>().text = 
						DataMng.mMallDic[k].price + Base.GetLocMsg("money");
				}
				else if(DataMng.mMallDic[k].rmb > 0)
				{
					tran.FindChild("lbOver").GetComponent<UILabel>().text = 
						DataMng.mMallDic[k].rmb + Base.GetLocMsg("rmb");
				}

				// Hides the discount price and limit group, which only the discount tab fills.
				tran.FindChild("pos").gameObject.SetActive(false);
			}

			mList1.UpdateGrid();
		}
		else if(curType == ShopType.e_pay)
		{
			mList1.Clear();
			foreach(var k in DataMng.mPay.Keys)
			{
				Transform tran = mList1.CreateItem(k);
				
				tran.FindChild("icon").GetComponent<UISprite>().spriteName = DataMng.mPay[k].png;
				tran.FindChild("lbInfo").GetComponent<UILabel>().text = "";
				tran.FindChild("lbName").GetComponent<UILabel>().text = "";
				
				

					string str1 = Base.GetLocMsg("Pay");
					int count1 = DataMng.mPay[k].dou;
					
					string str2 = Base.GetLocMsg("Pay_uc");
					// Displayed amount is ten times dou: dou 6 shows 60.
					count1 *= 10;

				tran.FindChild("lbOver").GetComponent<UILabel>().text =
					"[" + NGUIText.EncodeColor(Color.white) + "]" + DataMng.mPay[k].rmb +  Base.GetLocMsg("rmb") + "[-]\n" +
						 count1 + str2;

				tran.FindChild("pos").gameObject.SetActive(false);
			}
			
			mList1.UpdateGrid();
		}

		// Unlike SetCurButton, this also handles btnPay, so the pay tab gets its highlight here.
		SetHightLight();
	}

	void SetHightLight()
	{
		if(curType == ShopType.e_discount)
		{
			mTrans.Find("btnFav/bg").gameObject.SetActive(true);
			mTrans.Find("btnGoods/bg").gameObject.SetActive(false);
			mTrans.Find("btnPay/bg").gameObject.SetActive(false);
		}
		else if(curType == ShopType.e_fullPrice)
		{
			mTrans.Find("btnFav/bg").gameObject.SetActive(false);
			mTrans.Find("btnGoods/bg").gameObject.SetActive(true);
			mTrans.Find("btnPay/bg").gameObject.SetActive(false);
		}
		else if(curType == ShopType.e_pay)
		{
			mTrans.Find("btnFav/bg").gameObject.SetActive(false);
			mTrans.Find("btnGoods/bg").gameObject.SetActive(false);
			mTrans.Find("btnPay/bg").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// A tab button rebuilds the list only when it changes the tab, so clicking the active tab does
	/// nothing.
	/// </summary>
	public override void NClick(string cmd)
	{
		base.NClick(cmd);

		if(cmd == "btnFav")
		{
			if(curType != ShopType.e_discount)
			{
				curType = ShopType.e_discount;
				
				SetItem();
			}
		}
		else if(cmd == "btnGoods")
		{
			if(curType != ShopType.e_fullPrice)
			{
				curType = ShopType.e_fullPrice;
				
				SetItem();
			}
		}
		else if(cmd == "btnPay")
		{
			if(curType != ShopType.e_pay)
			{
				curType = ShopType.e_pay;
				
				SetItem();
			}
		}
		else if(cmd == "btnExit")
		{
			DataMng.s_instance.mUI["UI_Main"].Show();
			Hide();
		}
	}

	public override void CallBackNList(Transform parent, string btnName)
	{
		base.CallBackNList(parent, btnName);

		// msgID is the key given to CreateItem, which is a mMallDic id or a mPay id depending on
		// the tab.
		mItemId = parent.GetComponent<NListItem>().msgID;
		if(curType == ShopType.e_fullPrice)
		{
			UI_MsgBuy now = DataMng.s_instance.mUI["UI_MsgBuy"] as UI_MsgBuy;

			now.Show(this, mItemId, 1);
		}
		else if(curType == ShopType.e_discount)
		{
			string tStr = Base.GetLocMsg("UI_Shop_ask");
			tStr = tStr.Replace("%n", "" + DataMng.mMallDic[mItemId].rmb);
			// The rmb template is the default. Gold-priced items switch to the second template.
			// Both show the undiscounted price.
			if(DataMng.mMallDic[mItemId].price > 0)
			{
				tStr = Base.GetLocMsg("UI_Shop_ask2");
				tStr = tStr.Replace("%n", "" + DataMng.mMallDic[mItemId].price);
			}
							
				tStr = tStr.Replace("%s", DataMng.mMallDic[mItemId].name + "x1");
				// Dialog id 1 comes back to CallBackMsg, which acts on the current tab rather than
				// the id.
				UI_Msg2.s_instance.ShowMsg(this, 1, tStr);
		}
		else if(curType == ShopType.e_pay)
		{
			string str1 = Base.GetLocMsg("PayOk_91");
			str1 = str1.Replace("%s", "" + DataMng.mPay[mItemId].dou);
			
			string str2 = Base.GetLocMsg("PayOk_uc");
			// Same tenfold conversion as the pay tab label.
			str2 = str2.Replace("%s", "" + DataMng.mPay[mItemId].dou * 10);

			str2 = str2.Replace("%d", "" + DataMng.mPay[mItemId].rmb);

			UI_Msg2.s_instance.ShowMsg(this, 1, str2);
		}
	}

	public override void CallBackMsg(int id, bool isYes)
	{
		base.CallBackMsg(id, isYes);

		// Only the discount and pay tabs act on Yes here. The full-price tab sends nothing from
		// this method.
		if(isYes)
		{
			if(curType == ShopType.e_discount)
			{
				NetSocket.mSender.Send_Msg_Int3(MsgType.ID_Item_Buy, mItemId, 2, 1);
			}

			if(curType == ShopType.e_pay)
			{
				Base.Log("pay==="+mItemId);
				// Starts the payment SDK call with the pack's dou amount, passing the pack id as a
				// string.
				UCGameSdk.pay(false, DataMng.mPay[mItemId].dou, 3228, "roleid1", "rolename1", "lvNone", 
				              "" + mItemId, "http://203.0.113.10:12801");
			}
		}
	}
}
