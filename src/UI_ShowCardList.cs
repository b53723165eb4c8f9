/*
 * Shows a list of cards given as a '|'-separated id string. For example, "101|205" builds two
 * entries. Show stores the string and schedules SetItem half a second later. SetItem builds one
 * entry per id, rating each card as a star 1, level 1 copy. Clicking an entry opens UI_CardInfo
 * with that same default card. Exiting returns to UI_Chat.
 */
using protoNet;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class UI_ShowCardList : BaseUI
{
	private NList mList;
	
	string Id;

	public UI_ShowCardList()
	{
	}

	void Start()
	{
	}

	public void Show(BaseUI who, string idArray)
	{
		base.Show();

		mList = mTrans.FindChild("NList").GetComponent<NList>();

		Id = idArray;

		Base.Log("ID = " + Id);
		
		Invoke("SetItem", 0.5f);
	}

	void SetItem()
	{
		mList.Clear();

		// int.Parse below throws on any part that is not a number, including an empty part from a
		// trailing '|'.
		string[] arr = Id.Split('|');

		for(int i = 0;i < arr.Length;i++)
		{
			Msg_Card p = new Msg_Card();

			p.id = 0;
			p.itemid = int.Parse(arr[i]);
			p.star = 1;
			p.lv = 1;
			
			Transform tr = mList.CreateItem(p.itemid);

			tr.FindChild("card").GetComponent<UISprite>().spriteName = "h" + arr[i];
			tr.FindChild("lbName").GetComponent<UILabel>().text = DataMng.mCardDic[p.itemid].name;
			tr.FindChild("lbAtk").GetComponent<UILabel>().text = Base.GetLocMsg("atk") + " " + VGet.CardFight(p);
			tr.FindChild("ModelStar1").GetComponent<ModelStar>().SetStart(p);
			tr.FindChild("ModelStar2").GetComponent<ModelStar>().SetStart(p);
		}

		mList.UpdateGrid();
	}

	public override void NClick(string cmd)
	{
		base.NClick(cmd);

		if(cmd == "btnExit")
		{
			DataMng.s_instance.mUI["UI_Chat"].Show();
			
			Hide();
		}
	}

	public override void CallBackNList(Transform tr)
	{
		base.CallBackNList(tr);

		int num = tr.GetComponent<NListItem>().msgID;

		Base.Log("你点击的卡牌ID为:" + num);
		Base.Log("武将名 = "+DataMng.mCardDic[num].name + ", 星级 = " +DataMng.mCardDic[num].star
			+ ", 信息 = " + DataMng.mCardDic[num].selfInfo);

		// The info view gets the same star 1, level 1 card as the list, not the star read from
		// mCardDic above.
		Msg_Card data = new Msg_Card();

		data.id = 0;
		data.itemid = num;
		data.star = 1;
		data.lv = 1;

		UI_CardInfo p = DataMng.s_instance.mUI["UI_CardInfo"] as UI_CardInfo;

		p.Show(data);
	}

}
