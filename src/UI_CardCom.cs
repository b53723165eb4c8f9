/*
 * Runs a card star-up screen where the player picks a main card and a second card, sees the gold,
 * material and level requirements, and sends an ID_Card_UpStar request. The chosen bag keys are
 * kept in the static mainId and minorId, so they outlive hiding and re-showing the screen. NClick
 * opens UI_CardLook with a BagType and an exclusion list, and UI_CardLook answers through
 * CallBackCardSelect. After a pick, SetMainCard and SetMinorCard redraw the card, costs and
 * material slots half a second later through Invoke. SetMainCard also copies the main card into
 * oldCard, which EffectOver passes to UI_NewCardUp together with the current bag entry.
 */
using UnityEngine;
using System.Collections.Generic;
using protoNet;

public class UI_CardCom : BaseUI {

    /// <summary>
    /// Bag key in UI_Bag.mCardList of the main card, or 0 when none is chosen. Show, btnItem and
    /// btnOK all treat 0 as not ready. Because it is static, it holds its value across Show calls
    /// until ResetMainId runs or another card is picked.
    /// </summary>
    public static int mainId = 0;
    /// <summary>
    /// Bag key of the second card, or 0 when none is chosen; it is set back to 0 whenever a new
    /// main card is picked.
    /// </summary>
    public static int minorId = 0;

    ModelCard modelCard;
    ModelStar modelStar;

    /// <summary>
    /// Copy of the main card's id, itemid, star, exp and lv, taken in SetMainCard before the
    /// upgrade request is sent.
    /// </summary>
    Msg_Card oldCard;

    /// <summary>
    /// Which picker was opened last, so CallBackCardSelect knows whether the returned id is the
    /// main card or the second card.
    /// </summary>
    ComType nowType = ComType.e_none;
    int nowCardID;

    /// <summary>
    /// Item ids of the two material slots, rewritten on each SetMinorCard call; item1 stays 0 when
    /// slot 1 is not used.
    /// </summary>
    public static int item1 = 0;
    public static int item2 = 0;

    enum ComType
    {
        e_none,
        e_main,
        e_minor
    }

    void Start()
    {

    }

    /// <summary>
    /// Hands UI_NewCardUp the snapshot and the current bag entry for mainId; oldCard is still null
    /// if SetMainCard has not run yet.
    /// </summary>
    public void EffectOver()
    {
        UI_NewCardUp ui = (UI_NewCardUp)DataMng.s_instance.mUI["UI_NewCardUp"];
        ui.SetCard(oldCard,UI_Bag.mCardList[ mainId]);
    }

	public override void Show()
	{
        base.Show();
        // These components are looked up again on every Show because SetMainCard draws through
        // these fields.
        modelCard = mTrans.Find("ModelCard/bg").GetComponent<ModelCard>();
        modelStar = mTrans.Find("ModelCard/ModelStar").GetComponent<ModelStar>();
        // The main card is kept in a static field, so an earlier pick is drawn again when the
        // screen reopens.
        if (mainId == 0)
        {
            mTrans.FindChild("ModelCard").gameObject.SetActive(false);   
        }
        else
        {
            SetMainCard();   
        }
	}

    public void UpCardOK()
    {
        // Closes the loading panel, the top bar and this screen, then opens UI_NewCom1 in its
        // e_cardCom mode.
        DataMng.s_instance.mUI["UI_Loading"].Hide();
        DataMng.s_instance.mUI["UI_CardTop"].Hide();
        this.Hide();

        UI_NewCom1 ui = (UI_NewCom1)DataMng.s_instance.mUI["UI_NewCom1"];
        ui.Show(UI_NewCom1.ShowType.e_cardCom);
    }

    public override void NClick(string cmd)
    {
        base.NClick(cmd);

        if (cmd == "btnCard")
        {
            // Opens the picker in e_com_main mode with the current main card pre-checked; if
            // mainId is 0, that 0 is passed too. This screen hides until the picker calls back.
            UI_CardTop.ChangeState(UI_CardTop.CardType.e_card);
            nowType = ComType.e_main;

            List<int> oldlist = new List<int>();
            oldlist.Add(mainId);

            UI_CardLook ui = (UI_CardLook)DataMng.s_instance.mUI["UI_CardLook"];
            ui.Show(this, UI_CardLook.BagType.e_com_main, oldlist);

            this.Hide();
        }
        if (cmd == "btnItem")
        {
            // A main card is required because the filter below compares each candidate against the
            // main card's mCardDic entry.
            if (mainId == 0)
                return;

            UI_CardTop.ChangeState(UI_CardTop.CardType.e_card);

            nowType = ComType.e_minor;

            List<int> exceptlist = new List<int>();

            int mainItemId = UI_Bag.mCardList[mainId].itemid;

            // A card is excluded if it is the main card, if its state is not 1, if its star equals
            // the star of its own mCardDic entry, or if that entry's star differs from the main
            // card's entry star. For example, with the main entry at star 3, a state-1 card whose
            // entry star is 3 and whose own star is 2 stays selectable. A card whose own star is
            // 3, or whose entry star is 4, is excluded. One card can be added twice when both
            // checks match.
            foreach (int id in UI_Bag.mCardList.Keys)
            {
                if (id == mainId)
                {
                    exceptlist.Add(id);
                    continue;
                }
                else
                {
                    if (UI_Bag.mCardList[id].state != 1)
                    {
                        exceptlist.Add(id);
                    }
                    else
                    {
                        int minorItemId = UI_Bag.mCardList[id].itemid;
                        if (DataMng.mCardDic[minorItemId].star == UI_Bag.mCardList[id].star)
                        {
                            exceptlist.Add(id);
                        }
                        if (DataMng.mCardDic[mainItemId].star != DataMng.mCardDic[minorItemId].star)//主卡和副卡的星级不同
                        {
                            exceptlist.Add(id);
                        }
                    }
                    
                }
            }

            UI_CardLook ui = (UI_CardLook)DataMng.s_instance.mUI["UI_CardLook"];
            // No card is pre-checked for the second card.
            ui.Show(this, UI_CardLook.BagType.e_com_other, new List<int>(), exceptlist);

            this.Hide();
        }
        if (cmd == "btnOK")
        {
            // Both keys must be set, or only a localized tip is shown.
            if (mainId == 0 || minorId == 0)
            {
                UI_Tip.AddTip(Base.GetLocMsg("UI_Card_err4"));
                return;
            }

            int mainItemId = UI_Bag.mCardList[mainId].itemid;
            // If the main card's star equals its mCardDic entry star, a message is shown and
            // nothing is sent. Otherwise the request goes out and the loading panel stays up until
            // UpCardOK hides it.
            if (DataMng.mCardDic[mainItemId].star == UI_Bag.mCardList[mainId].star)
            {
                UI_Msg1.s_instance.ShowMsgID("UI_NewUp_max");
            }
            else
            {
                Base.Log("mainid---" + mainId + "===minor==" + minorId);

                NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Card_UpStar, mainId, minorId);
                DataMng.s_instance.mUI["UI_Loading"].Show();   
            }      
        }
    }

    //当卡武被选
    public override void CallBackCardSelect(int[] selects)
    {
        base.CallBackCardSelect(selects);
        Base.Log("CallBack Length = " + selects.Length);
        if (selects.Length == 0)
            return;

        // A new main card drops the second card: its slots are cleared at once and minorId is set
        // to 0. SetMainCard runs 0.5 s later and reads the new mainId.
        if (nowType == ComType.e_main)
        {
            mainId = selects[0];
            Base.Log("MainId = " + mainId + ", MainItemId = ");
            ReSetMinor();
            Invoke("SetMainCard", 0.5f);
            minorId = 0;
        }

        // Only the first returned id is used. SetMainCard runs at once to refresh the gold text,
        // and SetMinorCard is deferred by 0.5 s.
        if (nowType == ComType.e_minor)
        {
            Base.Log("Length = " + selects.Length);
            if (selects.Length >= 1)
            {
                minorId = selects[0];
                Base.Log("升级用卡为" + minorId);
                Invoke("SetMinorCard", 0.5f);
            }

            SetMainCard();
        }
    }

    /// <summary>
    /// mainId must be a key in UI_Bag.mCardList, or the dictionary indexer throws.
    /// </summary>
    void SetMainCard()
    {
        mTrans.FindChild("ModelCard").gameObject.SetActive(true);

        Base.Log("SetMainCard:mainId = " + mainId);
     

        modelCard.SetItem(UI_Bag.mCardList[mainId]);
        modelStar.SetStart(UI_Bag.mCardList[mainId]);

        // An NGUI red colour tag is added when money is short. For example, with money 500 and a
        // cost of 800, the label gets "[ff0000]" before its text and 800.
        string colorWord = string.Empty;
        int NeedGold = VGet.AddStar_Card_Need_Money(UI_Bag.mCardList[mainId]);
        if (UI_MyInfo.selfInfo.money < NeedGold)
        {
            colorWord = "[ff0000]";
        }
        SetText("lbUseGold", colorWord + Base.GetLocMsg("UI_Card_up_m") + NeedGold);

        // The snapshot is taken here, before any upgrade reply, so EffectOver can show the before
        // and after state.
        oldCard = new Msg_Card();
        oldCard.id = UI_Bag.mCardList[mainId].id;
        oldCard.itemid = UI_Bag.mCardList[mainId].itemid;
        oldCard.star = UI_Bag.mCardList[mainId].star;
        oldCard.exp = UI_Bag.mCardList[mainId].exp;
        oldCard.lv = UI_Bag.mCardList[mainId].lv;
    }

    /// <summary>
    /// Resets the second-card button and the four material slots to sprite "fime05" and clears
    /// labels lb1 to lb4.
    /// </summary>
    void ReSetMinor()
    {
        mTrans.Find("btnItem/Background").GetComponent<UISprite>().spriteName = "fime05";
        for (int i = 1; i <= 4; i++)
        {
            mTrans.FindChild("item" + i).GetComponent<UISprite>().spriteName = "fime05";
            SetText("lb"+i, string.Empty);
        }
    }

    public void ResetMainId()
    {
        mainId = 0;
    }

    /// <summary>
    /// Clears the slots, shows the second card's head sprite, then fills in each requirement: slot
    /// 1 with item 106, slot 2 with a material chosen by pro, and the main card's level against its
    /// star cap. A label turns red when the bag cannot cover it.
    /// </summary>
    void SetMinorCard()
    {
        ReSetMinor();

        int itemid = UI_Bag.mCardList[minorId].itemid;
        mTrans.Find("btnItem/Background").GetComponent<UISprite>().spriteName = "h" + itemid;

        //需求突破石
        item1 = 0;
        string colorWord = string.Empty;
        // When both cards share an itemid, slot 1 stays cleared and item1 stays 0.
        if (UI_Bag.mCardList[minorId].itemid != UI_Bag.mCardList[mainId].itemid)
        {//同名牌的融合石 不扣除
            int numNeed1 = VGet.AddStar_Card_Need_Frame(UI_Bag.mCardList[mainId]);

            // A missing bag entry counts as a shortfall. For example, if 5 are needed and the bag
            // holds 3, the label reads "[ff0000]5".
            if (!UI_Bag.mBagList.ContainsKey(106))
            {
                colorWord = "[ff0000]";
            }
            else
            {
                if (UI_Bag.mBagList[106] < numNeed1)
                {
                    colorWord = "[ff0000]";
                }
            }
            SetText("lb1", colorWord + numNeed1);
            mTrans.FindChild("item1").GetComponent<UISprite>().spriteName = "item_106";
            item1 = 106;
        } 
        
        #region 本职位的材料信息

        //主卡本职位的材料信息
        int numNeed2 = 0;
        int eItemId2 = 0;
        //需要同职位卡片 
        int main_itemid = UI_Bag.mCardList[mainId].itemid;
        int main_pro = DataMng.mCardDic[main_itemid].pro;
        // The main card's pro picks the material id; a pro outside 1 to 5 leaves 0, and the slot
        // then uses sprite "item_0".
        if (main_pro == 1)
        {
            eItemId2 = 110;
        }
        else if (main_pro == 2)
        {
            eItemId2 = 111;
        }
        else if (main_pro == 3)
        {
            eItemId2 = 114;
        }
        else if (main_pro == 4)
        {
            eItemId2 = 112;
        }
        else if (main_pro == 5)
        {
            eItemId2 = 113;
        }

        item2 = eItemId2;
        int main_star = UI_Bag.mCardList[mainId].star;


        // The required count comes from DataMng.mPlayer.num1 to num4 by the main card's star; a
        // star outside 1 to 4 leaves it at 0.
        if (main_star == 1)
        {
            numNeed2 = DataMng.mPlayer.num1;
        }
        else if (main_star == 2)
        {
            numNeed2 = DataMng.mPlayer.num2;
        }
        else if (main_star == 3)
        {
            numNeed2 = DataMng.mPlayer.num3;
        }
        else if (main_star == 4)
        {
            numNeed2 = DataMng.mPlayer.num4;
        }

        // Reset so that slot 1's colour does not carry over into slot 2.
        colorWord = string.Empty;
        if (!UI_Bag.mBagList.ContainsKey(eItemId2))
        {
            colorWord = "[ff0000]";
        }
        else
        {
            if (UI_Bag.mBagList[eItemId2] < numNeed2)
            {
                colorWord = "[ff0000]";
            }
        }

        SetText("lb2", colorWord + numNeed2);
        mTrans.FindChild("item2").GetComponent<UISprite>().spriteName = "item_" + eItemId2;

        Base.Log("需要材料===" + eItemId2 + "==数量=" + numNeed2 + "==碎片106数量=");
        #endregion

        //等级需求
        //需求副卡等级 
        int maxLevel = VGet.Card_Now_Star_Max_Level(UI_Bag.mCardList[mainId]);

        

        colorWord = string.Empty;
        // The label is red while the level is below the cap for the current star; for example, lv
        // 25 with a cap of 30 shows "25/30" in red.
        if (UI_Bag.mCardList[mainId].lv < maxLevel)
        {
           colorWord = "[ff0000]";
        }

        SetText("lbNeedLevel", colorWord+Base.GetLocMsg("UI_Card_com_3") + UI_Bag.mCardList[mainId].lv + "/" + maxLevel);
    }

}
