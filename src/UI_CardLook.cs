/*
 * Lists the player's cards from UI_Bag.mCardList in an NList to pick, sell or inspect. Each Show
 * overload takes a BagType, which decides which cards are left out, whether the checkboxes act as
 * a single choice and what btnOK does. mOldSelect pre-checks rows and mNotSelect removes them.
 * Create builds the rows half a second after Show: team cards come first, then the rest in
 * descending star of their mCardDic entry. For e_none, btnOK asks to sell the checked cards; for
 * the other types it hides this screen, shows the caller again and passes the checked ids to its
 * CallBackCardSelect.
 */
using UnityEngine;
using System.Collections.Generic;
using protoNet;
using System;
using System.Linq;

public class UI_CardLook : BaseUI {

    NList mList;

    public enum BagType
    {
        e_none,
        e_com_main,
        e_com_other,
        e_eat_main,
        e_eat_other,
        e_chat,
        e_occupy
    }

    /// <summary>
    /// Set by every Show and read by Create and NClick.
    /// </summary>
    BagType nowType;

    /// <summary>
    /// Keys collected from checked rows on btnOK; CallBackMsg sells this same list.
    /// </summary>
    List<int> mSelects = new List<int>();
    /// <summary>
    /// Keys whose rows start checked; cleared in each Show(who, bt) and then filled by the list
    /// overloads.
    /// </summary>
    List<int> mOldSelect = new List<int>();

    /// <summary>
    /// Keys that get no row at all; cleared and filled the same way as mOldSelect.
    /// </summary>
    List<int> mNotSelect = new List<int>();

    /// <summary>
    /// Caller to show again and notify on btnOK. The parameterless Show leaves it null and uses
    /// e_none, and the e_none paths never touch it.
    /// </summary>
    BaseUI want;

    /// <summary>
    /// Only the three-argument Show sets this, so the other overloads keep the value from the last
    /// such call; when false, btnExit is hidden.
    /// </summary>
    bool isShowCard = false;

    void Start()
    {
    }

    /// <summary>
    /// Opens in e_none mode with no caller, where btnOK offers to sell the checked cards.
    /// </summary>
    public override void Show()
    {
        Show(null, BagType.e_none);
    }

    public void Show(bool showCard,BaseUI who, BagType bt)
    {
        isShowCard = showCard;
        Show(who, bt);
    }

    public void Show(BaseUI who, BagType bt)
    {
        Base.Log("card llll===");
        mOldSelect.Clear();
        mNotSelect.Clear();
        want = who;
        nowType = bt;
        base.Show();
        mList = mTrans.FindChild("NList").GetComponent<NList>();

        if (!isShowCard)
        {
            mTrans.FindChild("btnExit").gameObject.SetActive(false);
        }

        mTrans.Find("arrow1").gameObject.SetActive(false);
        mTrans.Find("pos").gameObject.SetActive(false);
        if (UI_Begin.isNewPlayer)
        {
            if (UI_Begin.nowState == UI_Begin.NewPlayerState.e_card_up)
            {
                Base.Log("--------------------NewPlayer in CardLook");
                Base.Log("Step = " + UI_CardUp.nowStep);
                if (UI_CardUp.nowStep == UI_CardUp.NewPlayerStep.e_step2)
                {
                    mTrans.Find("pos").gameObject.SetActive(true);
                    mTrans.Find("pos/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Card_UP_1");
                }
                else if (UI_CardUp.nowStep == UI_CardUp.NewPlayerStep.e_step4)
                {
                    mTrans.Find("pos").gameObject.SetActive(true);
                    mTrans.Find("pos/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Card_Up_Info2");
                }
            }
            else if (UI_Begin.nowState == UI_Begin.NewPlayerState.e_town)
            {
                mTrans.FindChild("arrow1").gameObject.SetActive(true);   
            }         
        }

        //排序后生成
        Invoke("Create", 0.5f);

        mSelects.Clear();
        // In e_none mode the OK button is relabelled with the sell text.
        if (bt == BagType.e_none) {
            SetText("btnOK/Label", Base.GetLocMsg("UI_Bag_Sale"));
        }

        sortIndex = 0;
    }

    /// <summary>
    /// Create runs 0.5 s after Show(who, bt), so the ids added here are in place before any row is
    /// built.
    /// </summary>
    public void Show(BaseUI who, BagType bt, List<int> old, List<int> notID)
    {
        Show(who, bt);
        foreach (int id in old)
        {
            mOldSelect.Add(id);
        }

        foreach (int id in notID)
        {
            mNotSelect.Add(id);
        }
    }


    public void Show(BaseUI who, BagType bt, List<int> old)
    {
        Show(who, bt);
        foreach (int id in old)
        {
            mOldSelect.Add(id);
        }
    }

    int sortIndex = 0;

    public void Create()
    {
        // The deferred call returns early if mTrans is null when it fires.
        if (mTrans == null)
            return;
        System.DateTime t = System.DateTime.Now;
        float time1 = t.Millisecond;



        mList.Clear();
       



        // Bag keys are added in descending order of their mCardDic entry's star; every value is 0
        // and is not read.
        Dictionary<int, int> s = UI_Bag.mCardList.OrderByDescending(dic => DataMng.mCardDic[dic.Value.itemid].star)
            .ToDictionary(pair => pair.Key, pair => 0);


        System.DateTime t2 = System.DateTime.Now;
        float time2 = t2.Millisecond;

        Base.Log("排序时间+++++++++++ " + (time2-time1) + " +++++++++++");

        List<int> sortList = new List<int>();

        // Team slots 1 to 5 go first, in slot order, and are removed from s so they are not listed
        // twice. For example, the team {1:12, 3:40} gives 12, 40, then the other keys.
        for (int i = 1; i <= 5; i++)
        {
            if (!UI_CardTeam.mCardTeam.ContainsKey(i))
                continue;

            s.Remove(UI_CardTeam.mCardTeam[i]);

            sortList.Add(UI_CardTeam.mCardTeam[i]);
        }

        foreach (int key in s.Keys)
        {
            sortList.Add(key);
        }

        foreach (int key in sortList)
        {
            if (mNotSelect.Contains(key))
                continue;

            // In these three modes, keys above 4000 get no row, so they can never be checked and
            // returned.
            if (nowType == BagType.e_occupy || nowType == BagType.e_com_main || nowType == BagType.e_eat_main)
            {
                //霸占和主卡部分，查看的列表不能有空缺的卡片 4000为空缺卡
                if (key > 4000)
                {
                    continue;
                }
            }

            //霸占列表不能看到别人霸占的牌
            if (nowType == BagType.e_occupy && (UI_Bag.mCardList[key].state == 2 ||UI_Bag.mCardList[key].state == 3))
            {
                continue;
            }

            // NClick and CallBackNList later read each row's key from its NListItem.msgID.
            Transform item = mList.CreateItem(key);

            if (mOldSelect.Contains(key))
            {
                UIToggle a = item.FindChild("Checkbox").GetComponent<UIToggle>();
                a.value = true;
            }  

            // The label uses NGUI colour tags: the name in yellow closed by "[-]", then attack
            // from VGet.CardFight and the level, each on its own line.
            string temp = "[" + NGUIText.EncodeColor(Color.yellow) + "]";


            item.FindChild("head").GetComponent<UISprite>().spriteName = "h"+UI_Bag.mCardList[key].itemid;
            temp = temp + DataMng.mCardDic[UI_Bag.mCardList[key].itemid].name + "[-]\n";
            temp = temp + Base.GetLocMsg("atk") + VGet.CardFight(UI_Bag.mCardList[key]) + "\n";
            temp = temp + Base.GetLocMsg("level") + UI_Bag.mCardList[key].lv;
            item.FindChild("lbName").GetComponent<UILabel>().text = temp;
            item.FindChild("ModelStar").GetComponent<ModelStar>().SetStart(UI_Bag.mCardList[key]);
            item.FindChild("ModelStar2").GetComponent<ModelStar>().SetStart(UI_Bag.mCardList[key]);

            // Toggle group 1 makes these modes single-choice; e_none, e_eat_other and e_chat allow
            // several checked rows.
            if (nowType == BagType.e_com_main || nowType == BagType.e_eat_main || nowType == BagType.e_com_other ||nowType == BagType.e_occupy)
            {
                UIToggle tt = item.FindChild("Checkbox").GetComponent<UIToggle>();
                tt.group = 1;
            }

            //状态显示
            string state = string.Empty;
            // States 1 to 3 get localized text, other states show none, and only state 3 is drawn
            // in yellow.
            if (UI_Bag.mCardList[key].state == 1)
            {
                state = Base.GetLocMsg("UI_Town_state1");
            }
            else if (UI_Bag.mCardList[key].state == 2)
            {
                state = Base.GetLocMsg("UI_Town_state2");
            }
            else if (UI_Bag.mCardList[key].state == 3)
            {
                state = Base.GetLocMsg("UI_Town_state3");
            }

            temp = "[" + NGUIText.EncodeColor(Color.yellow) + "]";
            if (UI_Bag.mCardList[key].state == 3)
            {
                item.FindChild("lbState").GetComponent<UILabel>().text = temp + state;
            }
            else
            {
                item.FindChild("lbState").GetComponent<UILabel>().text = state;
            }
        }

        mList.UpdateGrid();


        float time3 = System.DateTime.Now.Millisecond;

        Base.Log("+++++++++++ " + (time3 - time1) + " +++++++++++");

        // The count shows the bag size over a fixed 60.
        SetText("lbCount", Base.GetLocMsg("UI_CardNum") + UI_Bag.mCardList.Count + "/60");
    }

    /// <summary>
    /// When message 1 is answered yes, every key in mSelects is sent for sale with state 0 and the
    /// loading panel is shown; an empty selection sends nothing.
    /// </summary>
    public override void CallBackMsg(int id, bool isYes)
    {
        base.CallBackMsg(id, isYes);
        if (!isYes)
            return;
        if (id == 1)
        {
            List<Msg_Int2> ss = new List<Msg_Int2>();
            foreach (int i in mSelects)
            {
                Msg_Int2 mi = new Msg_Int2();
                mi.id = i;
                mi.state = 0;
                ss.Add(mi);
            }
            if (ss.Count == 0)
                return;

            NetSocket.mSender.Send_Msg_ReInt2(MsgType.ID_Card_Sale, ss);
            DataMng.s_instance.mUI["UI_Loading"].Show();
        }
    }

    public override void NClick(string cmd)
    {
        base.NClick(cmd);

        // In the card-up tutorial only the first checked row is taken, and nothing happens when
        // none is checked or the mode is e_none.
        if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_card_up)
        {
            if (cmd == "btnOK")
            {
                mSelects.Clear();
                Transform t = mTrans.Find("NList/UIGrid");
                // Only active rows under NList/UIGrid count, and the loop stops at the first
                // checked one.
                for (int i = 0; i < t.GetChildCount(); i++)
                {
                    Transform tChild = t.GetChild(i);
                    if (tChild.gameObject.activeSelf)
                    {
                        UIToggle thisTog = tChild.FindChild("Checkbox").GetComponent<UIToggle>();
                        if (thisTog.isChecked)
                        {
                            int thisKey = tChild.GetComponent<NListItem>().msgID;
                            mSelects.Add(thisKey);
                            break;
                        }
                    }

                }

                if (mSelects.Count <= 0)
                    return;

                if (nowType != BagType.e_none)
                {
                    Hide();
                    want.Show();
                    want.CallBackCardSelect(mSelects.ToArray());
                }
            }
            else if(cmd == "btnHide")
            {
                mTrans.Find("pos").gameObject.SetActive(false);
                mTrans.Find("arrow1").gameObject.SetActive(true);
            }
        }
        else
        {
            if (cmd == "btnOK")
            {
                // All checked rows are collected, and any card whose state is not 1 blocks the
                // sale. Otherwise "%s" in the prompt becomes the count, for example "3". With
                // nothing checked the prompt shows 0.
                if (nowType == BagType.e_none)
                {
                    mSelects.Clear();
                    Transform t = mTrans.Find("NList/UIGrid");
                    for (int i = 0; i < t.GetChildCount(); i++)
                    {
                        Transform tChild = t.GetChild(i);
                        if (tChild.gameObject.activeSelf)
                        {
                            UIToggle thisTog = tChild.FindChild("Checkbox").GetComponent<UIToggle>();
                            if (thisTog.isChecked)
                            {
                                int thisKey = tChild.GetComponent<NListItem>().msgID;
                                mSelects.Add(thisKey);
                            }
                        }

                    }

                    bool isOK = true;
                    foreach (int ss in mSelects)
                    {
                        if (UI_Bag.mCardList[ss].state != 1)
                        {
                            isOK = false;
                            break;
                        }
                    }


                    if (isOK)
                    {
                        string msg = Base.GetLocMsg("UI_Bag_ask");
                        msg = msg.Replace("%s", "" + mSelects.Count);
                        UI_MsgSell ui = (UI_MsgSell)DataMng.s_instance.mUI["UI_MsgSell"];
                        ui.Show(this, mSelects, msg);
                    }
                    else
                    {
                        UI_Msg1.s_instance.ShowMsgID("UI_Bag_no");
                    }
                }
                else if (nowType == BagType.e_occupy || nowType == BagType.e_com_main || nowType == BagType.e_eat_main)
                {
                    mSelects.Clear();
                    Transform t = mTrans.Find("NList/UIGrid");
                    for (int i = 0; i < t.GetChildCount(); i++)
                    {
                        Transform tChild = t.GetChild(i);
                        if (tChild.gameObject.activeSelf)
                        {
                            UIToggle thisTog = tChild.FindChild("Checkbox").GetComponent<UIToggle>();
                            if (thisTog.isChecked)
                            {
                                int thisKey = tChild.GetComponent<NListItem>().msgID;
                                mSelects.Add(thisKey);
                                Base.Log("select key=" + thisKey);
                                break;   
                            }
                        }
                    }
                    Base.Log("call back");
                    if (nowType == BagType.e_occupy && mSelects.Count == 0)
                    {
                        UI_Tip.AddTip(Base.GetLocMsg("UI_TownCard"));
                        return;
                    }

                    Hide();
                    want.Show();
                    want.CallBackCardSelect(mSelects.ToArray());
                }
                else
                {
                    // The remaining modes return every checked key, possibly none.
                    mSelects.Clear();
                    Transform t = mTrans.Find("NList/UIGrid");
                    for (int i = 0; i < t.GetChildCount(); i++)
                    {
                        Transform tChild = t.GetChild(i);
                        if (tChild.gameObject.activeSelf)
                        {
                            UIToggle thisTog = tChild.FindChild("Checkbox").GetComponent<UIToggle>();
                            if (thisTog.isChecked)
                            {
                                int thisKey = tChild.GetComponent<NListItem>().msgID;
                                mSelects.Add(thisKey);
                            }
                        }

                    }

                    Hide();
                    want.Show();
                    want.CallBackCardSelect(mSelects.ToArray());

                }   
            }
            else if (cmd == "btnExit")
            {
                // Outside the tutorial, the exit button does the same as OK.
                NClick("btnOK");
            }
        }
    }


    //选中桥 快捷选中
    public override void CallBackNList(Transform tr)
    {
        // Tapping a row flips its checkbox. In the tutorial the checkbox ends checked, and arrow1
        // moves under btnOK at (0, -70, 0).
        base.CallBackNList(tr);
        UIToggle thisTog = tr.FindChild("Checkbox").GetComponent<UIToggle>();
        if (UI_Begin.isNewPlayer)
        {
            thisTog.value = !thisTog.value;
            thisTog.value = true;
            Transform act = mTrans.FindChild("arrow1");
            if (act != null)
            {
                act.parent = mTrans.FindChild("btnOK");
                act.localPosition = new Vector3(0, -70, 0);   
            }
        }
        else
            thisTog.value = !thisTog.value;
    }

    /// <summary>
    /// btnInfo opens UI_CardInfo for that row's card without passing a caller.
    /// </summary>
    public override void CallBackNList(Transform parent, string btnName)
    {
        Base.Log("--->>>" + btnName);
        base.CallBackNList(parent, btnName);

        if (btnName == "btnInfo")
        {
            int key = parent.GetComponent<NListItem>().msgID;
            UI_CardInfo ui = (UI_CardInfo)DataMng.s_instance.mUI["UI_CardInfo"];
            ui.Show(UI_Bag.mCardList[key]);
        }   
    }
}
