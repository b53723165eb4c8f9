/*
 * Shows the cards just recruited as a list, and offers to recruit again or go back. Show writes
 * the card count and rmb to labels, then schedules SetItem one second later. SetItem builds one
 * row per id in UI_Recruiter.mTemp, looked up in UI_Bag.mCardList. Clicking a row opens
 * UI_CardInfo for that card. "btnAgain" asks for confirmation through UI_Msg2 with id 1, which
 * CallBackMsg answers by sending a recruit request, and "btnReturn" reopens UI_Recruiter.
 */
using UnityEngine;
using protoNet;

public class UI_NewCardList : BaseUI {
    private NList mList;
	// Use this for initialization
	void Start () {
	
	}
	
    public override void Show()
    {
        base.Show();
        mList = mTrans.FindChild("NList").GetComponent<NList>();
        int num = UI_Bag.mCardList.Count;
        SetText("pos/lbNum", Base.GetLocMsg("cardNum") + num.ToString());

        int rmbCard=0;
        if (UI_Bag.mBagList.ContainsKey(106))
        {
            rmbCard = UI_Bag.mBagList[106];
        }

        SetText("pos/lbRmb", Base.GetLocMsg("rmbNum") + UI_MyInfo.selfInfo.rmb);
        // Invoke calls SetItem by its string name, so renaming the method breaks the delayed fill
        // without a compile error.
        Invoke("SetItem",1.0f);
    }

    //-------------初始化---------------
    private void SetItem()
    {
        // The delayed call can fire after the panel's transform is gone, so it stops before
        // touching mList.
        if (mTrans == null) {
            return;
        }
        mList.Clear();
        // Each mTemp entry is a key into mCardList, and a key missing there throws. The row is
        // created with mc.id so CallBackNList can read the same id back from NListItem.msgID.
        for (int a = 0; a < UI_Recruiter.mTemp.Count; a++) {
            Msg_Card mc = UI_Bag.mCardList[UI_Recruiter.mTemp[a]];
 
            //获取item
            Transform mItem = mList.CreateItem(mc.id);
 
            //可以在这里 设置 每个item的情况
            mItem.FindChild("lbAtk").GetComponent<UILabel>().text ="Atk:"+ VGet.Card_Atk(mc).ToString();
            mItem.FindChild("lbCost").GetComponent<UILabel>().text = "Cost:"+VGet.Card_Cost(mc).ToString();
            mItem.FindChild("lbHP").GetComponent<UILabel>().text = "HP:"+VGet.Card_Hp(mc).ToString();
            mItem.FindChild("lbLv").GetComponent<UILabel>().text = "Lv:"+mc.lv.ToString();
            mItem.FindChild("lbName").GetComponent<UILabel>().text = DataMng.mCardDic[mc.itemid].name;
            mItem.FindChild("head").GetComponent<UISprite>().spriteName = "h"+mc.itemid;
            mItem.FindChild("ModelStar").GetComponent<ModelStar>().SetStart(mc);
            mItem.FindChild("bgPro").GetComponent<UISprite>().spriteName = UI_CardTeam.GetProPng(DataMng.mCardDic[mc.itemid].pro);

        }
        mList.UpdateGrid();
    }

    public override void CallBackNList(Transform parent, string btnName)
    {
        base.CallBackNList(parent, btnName);
        // msgID is the card id passed to CreateItem in SetItem, so it indexes mCardList directly.
        int nb = parent.GetComponent<NListItem>().msgID;

		Msg_Card mb = UI_Bag.mCardList [nb];
		UI_CardInfo uc = (UI_CardInfo)DataMng.s_instance.mUI ["UI_CardInfo"];
		uc.Show (this, mb);
    }

    public override void NClick(string cmd)
    {
        base.NClick(cmd);
        if (cmd == "btnAgain")
        {
            // A bag already holding 50 or more cards gets a "bag full" message, and no
            // confirmation dialog opens.
            if (UI_Bag.mCardList.Count >= 50)
            {
                UI_Msg1.s_instance.ShowMsgID("UI_BagFull");
                return;
            }
            UI_Msg2.s_instance.ShowMsg(this, 1, Base.GetLocMsg("UI_NewC_rmb11"));
        }
        else if (cmd == "btnReturn")
        {
            Hide();
            DataMng.s_instance.mUI["UI_Recruiter"].Show();
        }
    }

    public override void CallBackMsg(int id, bool isYes)
    {
        base.CallBackMsg(id, isYes);
        if (isYes==false)
        {
            return;
        }
        // Any "yes" hides this panel before the id is checked, so a dialog id other than 1 only
        // closes the list.
        Hide();
        if (id==1)
        {
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Gift_Rmb11,0,0);
        }
    }
}
