/*
 * Levels up a chosen main card by consuming other selected cards. The player picks the main card
 * and the cards to consume in UI_CardLook. CallBackCardSelect receives the chosen ids, and nowType
 * tells it which of the two selections they belong to. Selections are kept in static fields, so
 * they survive Hide and Show. CardUp sends the request, and NetData handles the reply, opening
 * UI_NewCom1 on success. A tutorial path moves nowStep through its steps in a fixed order, with
 * each Show or click advancing it.
 */
using UnityEngine;
using System.Collections.Generic;
using protoNet;
public class UI_CardUp : BaseUI {
    /// <summary>
    /// Tutorial progress, also read by UI_CardTop. Show moves it from none to 1 and from 2 to 3;
    /// NClick moves it from 1 to 2 (btnMain), 3 to 4 (btnChoose) and 4 to 5 (btnOK).
    /// </summary>
    public enum NewPlayerStep
    {
        e_none,
        e_step1,
        e_step2,
        e_step3,
        e_step4,
        e_step5,
    }

    /// <summary>
    /// Records which list UI_CardLook was last opened for, so CallBackCardSelect knows how to use
    /// the returned ids.
    /// </summary>
    private enum SelectType
    {
        e_none,
        e_main,
        e_choose
    }
    /// <summary>
    /// Keys into UI_Bag.mCardList of the cards to be consumed.
    /// </summary>
    public static List<int> mSelects = new List<int>();
    /// <summary>
    /// Key of the main card; 0 means none chosen, and Show, SetInfo, SetMainCard and btnOK each
    /// check for it.
    /// </summary>
    public static int mCardId = 0;
    NList mList;
    SelectType nowType ;
    public static NewPlayerStep nowStep = NewPlayerStep.e_none;
    /// <summary>
    /// Cards consumed by the last request; filled in CardUp and cleared in EffectOver.
    /// </summary>
    public static List<Msg_Card> mComList = new List<Msg_Card>();
    /// <summary>
    /// The main card object captured when the request is sent, so EffectOver can pair it with the
    /// UI_Bag entry after the upgrade.
    /// </summary>
    Msg_Card oldCard;
	void Start () {
        // Subscribes to all network messages; NetData picks out the types it handles.
        NetSocket.s_Instance.NetMsg += NetData;
	}
    /// <summary>
    /// Gives UI_NewCardUp the card captured before the upgrade and the current UI_Bag entry for
    /// mCardId, then empties the consumed-card list.
    /// </summary>
    public void EffectOver()
    {
        UI_NewCardUp up = (UI_NewCardUp)DataMng.s_instance.mUI["UI_NewCardUp"];
        up.SetCard(oldCard, UI_Bag.mCardList[mCardId]);
        mComList.Clear();
    }
	
    public override void Show()
    {
        base.Show();
        mList = mTrans.FindChild("NList").GetComponent<NList>();
        // Hide the tutorial hint panel and its three resume buttons; the tutorial branch
        // re-enables the hint when needed.
        mTrans.FindChild("btnA").gameObject.SetActive(false);
        mTrans.FindChild("btnB").gameObject.SetActive(false);
        mTrans.FindChild("btnC").gameObject.SetActive(false);
        mTrans.FindChild("pos").gameObject.SetActive(false);

        // Show advances the tutorial only from none to 1 and from 2 to 3. Step 4 shows its hint
        // again without advancing, and steps 1 and 3 are advanced by NClick.
        if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_card_up)
        {
            if (nowStep == NewPlayerStep.e_none)
            {
                mTrans.FindChild("pos").gameObject.SetActive(true);
                mTrans.Find("pos/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Card_Up_Info1");
                nowStep = NewPlayerStep.e_step1;
            }
            else if (nowStep == NewPlayerStep.e_step2)
            {
                mTrans.FindChild("pos").gameObject.SetActive(true);
                mTrans.Find("pos/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Card_Up_Info2");
                nowStep = NewPlayerStep.e_step3;
            }
            else if (nowStep == NewPlayerStep.e_step4)
            {
                mTrans.FindChild("pos").gameObject.SetActive(true);
                mTrans.Find("pos/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Card_Up_Info3");
            }
            else if (nowStep == NewPlayerStep.e_step5)
            {
                
            }
        }
        SetInfo();
        // When a main card is set, it is drawn half a second later through Invoke.
        if (mCardId != 0)
        {
            Invoke("SetMainCard", 0.5f);
        }
        else {
            mTrans.FindChild("ModelCard").gameObject.SetActive(false);
        }

        Base.Log("up show....." + mCardId);
    }

    public override void Hide()
    {
        base.Hide();
        Base.Log("up hide");
    }

    public  void ResetMainCard()
    {
        mCardId = 0;
    }

    /// <summary>
    /// On ID_Card_UpLv, the reply id becomes the main card key, the loading panel and both card
    /// screens close, and UI_NewCom1 shows the upgrade result. ID_Card_Error codes 1, 2 and 3 each
    /// show their own message ID, and any error hides the loading panel. ID_Card_UpStar is passed
    /// on to UI_CardCom.
    /// </summary>
    void NetData(MsgType id, byte[] body)
    {
        if (id == MsgType.ID_Card_UpLv)
        {
            Msg_Int2 rev = NetSocket.mSender.DeCode_Msg_Int2(body);
            Base.Log("卡升级成功:id = " + rev.id);
            mCardId = rev.id;
            DataMng.s_instance.mUI["UI_Loading"].Hide();
            Hide();
            DataMng.s_instance.mUI["UI_CardTop"].Hide();
            UI_NewCom1 com = (UI_NewCom1)DataMng.s_instance.mUI["UI_NewCom1"];
            com.Show(UI_NewCom1.ShowType.e_cardUp);
        }
        else if (id == MsgType.ID_Card_Error)
        {
            Msg_Int2 rev = NetSocket.mSender.DeCode_Msg_Int2(body);
            if (rev.id == 1)
            {
                Base.Log("卡牌没有到最高等级，不能升星");
                UI_Msg1.s_instance.ShowMsgID("UI_Card_err1");
            }
            else if (rev.id == 2)
            {
                Base.Log("卡牌已经达到最高星级，不能再升了");
                UI_Msg1.s_instance.ShowMsgID("UI_Card_err2");
            }
            else if (rev.id == 3)
            {
                Base.Log("缺少合成材料");
                UI_Msg1.s_instance.ShowMsgID("UI_Card_err3");
            }
            DataMng.s_instance.mUI["UI_Loading"].Hide();
        }
        else if (id == MsgType.ID_Card_UpStar)
        {
            UI_CardCom com = (UI_CardCom)DataMng.s_instance.mUI["UI_CardCom"];
            com.UpCardOK();
        }

    }
    /// <summary>
    /// Adds one list entry per consumed card, with head sprite "h" plus its itemid, a level label
    /// and stars, then lays out the grid again.
    /// </summary>
    void CreateItem()
    {
        for (int i=0;i<mSelects.Count;i++)
        {
            Transform tf = mList.CreateItem(mSelects[i]);
            tf.FindChild("head").GetComponent<UISprite>().spriteName = "h" + UI_Bag.mCardList[mSelects[i]].itemid;
            tf.FindChild("Label").GetComponent<UILabel>().text = Base.GetLocMsg("level") + UI_Bag.mCardList[mSelects[i]].lv;
            tf.FindChild("ModelStar").GetComponent<ModelStar>().SetStart(UI_Bag.mCardList[mSelects[i]]);
        }
        mList.UpdateGrid();
    }
    /// <summary>
    /// With no main card, all three totals show 0. Otherwise gained exp and gold cost are summed
    /// over mSelects (two cards worth 50 and 30 exp give 80), and the needed exp comes from the
    /// main card.
    /// </summary>
    void SetInfo()
    {
        if (mCardId == 0)
        {
            SetText("lbGetExp", "[FFF000]" + Base.GetLocMsg("UI_Town_occ_get") + ":[-]" + 0);
            SetText("lbNeedExp", "[FFF000]" + Base.GetLocMsg("UI_Card_Up_exp") + "[-]" + 0);
            SetText("lbUseGold", "[FFF000]" + Base.GetLocMsg("UI_Card_up_m") + "[-]" + 0);
            return;
        }
        int getExp = 0;
        int useMoney = 0;
        int needExp = 0;
        foreach (int key in mSelects)
        {
            Base.Log("key==" + key);
            getExp += VGet.Card_Self_Exp(UI_Bag.mCardList[key]);
            useMoney += VGet.Eat_Card_Need_Money(UI_Bag.mCardList[key]);
        }
        
        Base.Log("caid==" + mCardId);
        needExp = VGet.Card_Up_Exp(UI_Bag.mCardList[mCardId]);
        SetText("lbGetExp", "[FFF000]" + Base.GetLocMsg("UI_Town_occ_get") + ":[-]" + getExp);
        SetText("lbNeedExp","[FFF000]"+ Base.GetLocMsg("UI_Card_Up_exp") +"[-]" +needExp);
        SetText("lbUseGold", "[FFF000]" + Base.GetLocMsg("UI_Card_up_m") + "[-]" + useMoney);
        
    }
    public override void NClick(string cmd)
    {
        base.NClick(cmd);
        // In the tutorial, only the button for the current step is acted on. btnHide collapses the
        // hint and shows that step's resume button (btnA, btnB or btnC for steps 1, 3 and 4). The
        // return skips the normal handling below.
        if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_card_up)
        {
            if (nowStep == NewPlayerStep.e_step1)
            {
                if (cmd == "btnMain")
                {
                    nowType = SelectType.e_main;
                    nowStep = NewPlayerStep.e_step2;
                    ShowMainCard();
                    Hide();
                }
                else if (cmd == "btnHide")
                {
                    mTrans.FindChild("pos").gameObject.SetActive(false);
                    mTrans.FindChild("btnA").gameObject.SetActive(true);
                }
            }
            else if (nowStep == NewPlayerStep.e_step3)
            {
                if (cmd == "btnChoose")
                {
                    nowStep = NewPlayerStep.e_step4;
                    nowType = SelectType.e_choose;
                    ShowEatCard();
                    Hide();
                }
                else if (cmd == "btnHide")
                {
                    mTrans.FindChild("pos").gameObject.SetActive(false);
                    mTrans.FindChild("btnB").gameObject.SetActive(true);
                }
            }

            else if (nowStep == NewPlayerStep.e_step4)
            {
                if (cmd == "btnOK")
                {
                    CardUp();
                    nowType = SelectType.e_none;
                    nowStep = NewPlayerStep.e_step5;
                }
                else if (cmd == "btnHide")
                {
                    mTrans.FindChild("pos").gameObject.SetActive(false);
                    mTrans.FindChild("btnC").gameObject.SetActive(true);
                }
            }
            return;
        }
        // ChangeState(e_card) makes UI_CardTop hide UI_CardLook on its next tab switch, since the
        // list is opened from here rather than through a tab.
        if (cmd == "btnMain")
        {
            UI_CardTop.ChangeState(UI_CardTop.CardType.e_card);
            nowType = SelectType.e_main;
            ShowMainCard();
            Hide();
        }
        else if (cmd == "btnChoose")
        {
            // Cards to consume can be picked only after a main card is set.
            if(mCardId >0){
                UI_CardTop.ChangeState(UI_CardTop.CardType.e_card);
            nowType = SelectType.e_choose;
            ShowEatCard();
            Hide();
            }
            
        }
        else if (cmd == "btnOK")
        {
            // Checked in order: a main card is chosen, at least one card is selected to consume,
            // and the main card is not already at the maximum level for its current star.
            if(mCardId == 0)
            {
                UI_Tip.AddTip(Base.GetLocMsg("UI_Card_UP_1"));
                return;
            }
            if (mSelects.Count == 0)
            {
                UI_Tip.AddTip(Base.GetLocMsg("UI_Card_UP_2"));
                return;
            }
            int maxLvel = VGet.Card_Now_Star_Max_Level(UI_Bag.mCardList[mCardId]);
            if (maxLvel == UI_Bag.mCardList[mCardId].lv)
            {
                UI_Msg1.s_instance.ShowMsgID("card_full");
                return;
            }
            CardUp();
            nowType = SelectType.e_none;
        }
    }

    /// <summary>
    /// Opens UI_CardLook in e_eat_other mode with the current mSelects. The fourth argument holds
    /// every card whose state is not 1, plus the main card itself.
    /// </summary>
    void ShowEatCard()
    {
        List<int> tempList = new List<int>();
        foreach (int key in UI_Bag.mCardList.Keys)
        {
            if (UI_Bag.mCardList[key].state != 1
                ||key == mCardId)
            {
                tempList.Add(key);
            }
        }
        UI_CardLook look = (UI_CardLook)DataMng.s_instance.mUI["UI_CardLook"];
        look.Show(this, UI_CardLook.BagType.e_eat_other, mSelects, tempList);
    }
    /// <summary>
    /// Opens UI_CardLook in e_eat_main mode with the current main card in the first list and every
    /// card with state 2 in the second.
    /// </summary>
    void ShowMainCard()
    {
        List<int> tempList = new List<int>();
        List<int> tempDis = new List<int>();
        foreach (int key in UI_Bag.mCardList.Keys)
        {
            if (UI_Bag.mCardList[key].state == 2)
            {
                tempList.Add(key);
            }
        }
        tempDis.Add(mCardId);
        UI_CardLook look = (UI_CardLook)DataMng.s_instance.mUI["UI_CardLook"];
        look.Show(this, UI_CardLook.BagType.e_eat_main, tempDis, tempList);
    }

    /// <summary>
    /// An empty selection changes nothing. Main mode takes only the first id. Choose mode replaces
    /// mSelects with the whole array, refreshes the totals at once, and builds the list items half
    /// a second later.
    /// </summary>
    public override void CallBackCardSelect(int[] selects)
    {
        base.CallBackCardSelect(selects);
        
        if (selects.Length == 0)
        {
            return;
        }

        if (nowType == SelectType.e_main)
        {
            
            mCardId = selects[0];
            Base.Log("card id==" + mCardId);

            int itemid = UI_Bag.mCardList[selects[0]].itemid;
            Base.Log("你选择了:" + DataMng.mCardDic[itemid].name + "作为主卡");
            Invoke("SetMainCard", 0.5f);
            Base.Log("kkkkkkkk" + mTrans);
            SetMainCard();
        }
        else if (nowType == SelectType.e_choose)
        {
            mSelects.Clear();
            Base.Log("-----------------------selects.length = " + selects.Length);
            for (int i = 0; i < selects.Length; i++)
            {
                mSelects.Add(selects[i]);
            }

            Invoke("CreateItem", 0.5f);
            SetInfo();
        }
    }

    /// <summary>
    /// Returns when no main card is set; otherwise shows the card model and sets its image and
    /// stars from UI_Bag.
    /// </summary>
    void SetMainCard()
    {
        if (mCardId == 0)
        {
            return;
        }
        mTrans.FindChild("ModelCard").gameObject.SetActive(true);
        ModelCard model =  mTrans.Find("ModelCard/bg").GetComponent<ModelCard>();
        model.SetItem(UI_Bag.mCardList[mCardId]);
        ModelStar star= mTrans.Find("ModelCard/ModelStar").GetComponent<ModelStar>();
        star.SetStart(UI_Bag.mCardList[mCardId]);

    }

    /// <summary>
    /// Sends one Msg_Int2 per consumed card, with id set to its key and state set to the main card
    /// key. For example, selects {7, 9} with main card 3 send (7,3) and (9,3). The loading panel
    /// stays up until NetData hides it, and oldCard is stored for EffectOver.
    /// </summary>
    void CardUp()
    {
        mComList.Clear();
        List<Msg_Int2> tempList = new List<Msg_Int2>();
        for (int i = 0; i < mSelects.Count; i++)
        {
            Msg_Int2 tempMsg = new Msg_Int2();
            tempMsg.id = mSelects[i];
            tempMsg.state = mCardId;
            tempList.Add(tempMsg);
            mComList.Add(UI_Bag.mCardList[mSelects[i]]);
        }
        NetSocket.mSender.Send_Msg_ReInt2(MsgType.ID_Card_UpLv, tempList);
        DataMng.s_instance.mUI["UI_Loading"].Show();
        oldCard = UI_Bag.mCardList[mCardId];
    }
}
