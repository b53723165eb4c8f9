/*
 * Runs the team-formation screen: five member slots show the cards placed in them, and a summary
 * panel shows the team's cost, recovery, HP and attack per attribute, next to a picker panel that
 * lists owned cards in one of four sort orders. The server's ID_Team_Pos message fills the static
 * position→card maps in NetData, and SetTeam redraws from them 0.2 seconds later through Invoke. A
 * member click records nowPos and opens the picker, a list click records nowChoose, and btnOk
 * checks card state and cost before sending ID_Team_Add. While the new-player guide is at the
 * card-team state, NClick instead follows a fixed script tracked by the static nowStep and ignores
 * all other commands.
 */
using UnityEngine;
using System.Collections.Generic;
using protoNet;

public class UI_CardTeam : BaseUI
{
    /// <summary>
    /// Card list inside window2 that SetItem fills; it is assigned only in Show, so SetItem must
    /// not run before the first Show.
    /// </summary>
    NList mList;

    //display
    Transform mTransMsg;
    /// <summary>
    /// window2, the card picker panel with the sortable list and the selected card's details.
    /// </summary>
    Transform mTransCard;
    /// <summary>
    /// The "bgLight" highlight; member clicks move it horizontally under the clicked slot and keep
    /// its own y.
    /// </summary>
    Transform mHight;

    /// <summary>
    /// Maps slot position (1 to 5, matching the member1..member5 objects) to a card id that keys
    /// UI_Bag.mCardList; static, so every instance and other classes see one shared team.
    /// </summary>
    public static Dictionary<int, int> mCardTeam = new Dictionary<int, int>();  /// pos,card id
    /// <summary>
    /// Filled with exactly the same pairs as mCardTeam on each ID_Team_Pos message.
    /// </summary>
    public static Dictionary<int, int> mNowTeam = new Dictionary<int, int>();  /// pos,card id

    /// <summary>
    /// Slot picked by the last member click, 0 for none; it is reset to 0 after an add or remove is
    /// sent, so a repeated OK sends nothing until a slot is picked again.
    /// </summary>
    int nowPos = 0;
    /// <summary>
    /// Card id picked for nowPos, 0 for none; IsCardCanUse rejects anything not above 0.
    /// </summary>
    int nowChoose = 0;
    /// <summary>
    /// Sort key for SetItem: 1 star, 2 HP, 3 attack, 4 level; btnSort cycles 1→2→3→4→1.
    /// </summary>
    int sortIndex = 1;


    /// <summary>
    /// 新手的步骤
    /// </summary>
    public enum NewPlayerStep
    {
        e_none = 0,
        e_step1,    //描述布阵
        e_step2,   //引导进入::选择
        e_step3,  //选择卡片后
        e_step4,  //OK 之后
    }
    /// <summary>
    /// Guide progress; Show sets e_step1 only when the guide state is e_card_team, and NClick and
    /// CallBackNList advance it.
    /// </summary>
    public static NewPlayerStep nowStep = NewPlayerStep.e_none;
    public static UI_FightGame.FightType nowType = UI_FightGame.FightType.e_none;

    void Start()
    {
        // NetData receives every socket message and filters by MsgType itself.
        NetSocket.s_Instance.NetMsg += NetData;
    }

    void NetData(MsgType id, byte[] body)
    {
        if (id == MsgType.ID_Team_Pos)
        {
            // The message carries (position, card id) pairs in the id and state fields of each
            // item.
            Msg_ReInt2 msg = NetSocket.mSender.DeCode_Msg_ReInt2(body);
            // Both maps are cleared before refilling so slots missing from the message become
            // empty; Dictionary.Add throws if one message repeats a position.
            mCardTeam.Clear();
            mNowTeam.Clear();
            for (int i = 0; i < msg.msg.Count; i++)
            {
                Msg_Int2 item = msg.msg[i];
                Base.Log("get card pos=" + item.id + "===item id=" + item.state);
                mCardTeam.Add(item.id, item.state);
                mNowTeam.Add(item.id, item.state);
                Base.Log("a = " + item.id + ", b = " + item.state);
            }

            // Only a visible screen is redrawn here; Show queues its own SetTeam when the screen
            // opens.
            if (isShow)
            {
                Invoke("SetTeam", 0.2f);
            }
        }
        else if (id == MsgType.ID_Team_Add)
        {
            // The add reply's body is not read; the redraw uses whatever mCardTeam holds when the
            // 0.2 second timer fires.
            Invoke("SetTeam", 0.2f);
        }
        else if (id == MsgType.ID_Team_Error)
        {
            Msg_Int2 item = NetSocket.mSender.DeCode_Msg_Int2(body);
            // Hides the loading overlay that btnOk showed before sending the add; error ids other
            // than 1, 2 and 3 only hide it.
            DataMng.s_instance.mUI["UI_Loading"].Hide();

            if (item.id == 1)        ///卡不是空状态
            {
                Base.Log("卡不是空状态");
                UI_Msg1.s_instance.ShowMsgID("UI_Card_empty");
            }
            else if (item.id == 2)   ///没有这个卡
            {
                UI_Msg1.s_instance.ShowMsgID("UI_Bag_no");
            }
            else if (item.id == 3)   ///队长卡
            {
                UI_Msg1.s_instance.ShowMsgID("UI_Card_first");
            }

        }
        else if (id == MsgType.ID_Card_Sale)
        {
            // Sale replies are handled here too; the card viewer is rebuilt only if it is
            // currently shown.
            DataMng.s_instance.mUI["UI_Loading"].Hide();
            UI_CardLook ul = ((UI_CardLook)DataMng.s_instance.mUI["UI_CardLook"]);
            if (ul.isShow)
            {
                ul.Create();
            }

        }
    }

    /// <summary>
    /// 显示
    /// </summary>
    public override void Show()
    {
        base.Show();
        // Clears the slot choice left from the last visit so an OK cannot reuse it.
        nowPos = 0;
        mHight = mTrans.FindChild("bgLight");

        mList = mTrans.Find("window2/NList").GetComponent<NList>();


        // The four guide buttons and the guide hint start hidden; the guide branch below and
        // NClick turn them on step by step.
        mTrans.FindChild("btnA").gameObject.SetActive(false);
        mTrans.FindChild("btnB").gameObject.SetActive(false);
        mTrans.FindChild("btnC").gameObject.SetActive(false);
        mTrans.FindChild("btnD").gameObject.SetActive(false);
        mTrans.FindChild("pos").gameObject.SetActive(false);

        //是否新手
        if (UI_Begin.isNewPlayer && (UI_Begin.nowState == UI_Begin.NewPlayerState.e_card_team))
        {
            nowStep = NewPlayerStep.e_step1;
            mTrans.FindChild("pos").gameObject.SetActive(true);
            mTrans.Find("pos/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Card_Team_Info1");
        }

        // The screen opens on the summary panel, and the picker's icons and stars are reset so no
        // earlier selection is shown.
        mTransMsg = mTrans.FindChild("window1");
        mTransCard = mTrans.FindChild("window2");
        mTransMsg.gameObject.SetActive(true);
        mTransCard.gameObject.SetActive(false);
        mTrans.Find("window2/icon").GetComponent<UISprite>().spriteName = "fime05";
        mTrans.Find("window2/icon1").GetComponent<UISprite>().spriteName = "fime05";
        mTrans.Find("window2/star").gameObject.SetActive(false);

        // Deferred like the other redraws; SetTeam hides the loading overlay itself.
        Invoke("SetTeam", 0.2f);
        Base.Log("=========== team show ====");
    }
    /// <summary>
    /// 显示卡片列表
    /// </summary>
    void SetItem()
    {
        // Guards the delayed Invoke calls, which can fire before the screen's transform exists.
        if (mTrans == null)
        {
            return;
        }
        Base.Log("=========== nlist===" + mList);
        mList.Clear();
        Base.Log("count===" + UI_Bag.mCardList.Count);

        // tt maps card id to sort value and ss holds the bare values; uu will hold card ids in
        // final order.
        Dictionary<int, int> tt = new Dictionary<int, int>();
        List<int> ss = new List<int>();
        List<int> uu = new List<int>();

        Base.Log("sort index==" + sortIndex);
        string ind = string.Empty;
        // Only one of the four branches runs; a sortIndex outside 1 to 4 would leave the list
        // empty.
        if (sortIndex == 1)
        {
            foreach (int i in UI_Bag.mCardList.Keys)
            {
                tt.Add(i, UI_Bag.mCardList[i].star);
                ss.Add(UI_Bag.mCardList[i].star);
            }
            ind = Base.GetLocMsg("sort_star");
        }
        if (sortIndex == 2)
        {
            foreach (int i in UI_Bag.mCardList.Keys)
            {
                int hp = VGet.Card_Hp(UI_Bag.mCardList[i]);
                tt.Add(i, hp);
                ss.Add(hp);
            }
            ind = Base.GetLocMsg("sort_hp");
        }
        if (sortIndex == 3)
        {
            foreach (int i in UI_Bag.mCardList.Keys)
            {
                int atk = VGet.Card_Atk(UI_Bag.mCardList[i]);
                tt.Add(i, atk);
                ss.Add(atk);
            }
            ind = Base.GetLocMsg("sort_atk");
        }
        if (sortIndex == 4)
        {
            foreach (int i in UI_Bag.mCardList.Keys)
            {
                tt.Add(i, UI_Bag.mCardList[i].lv);
                ss.Add(UI_Bag.mCardList[i].lv);
            }
            ind = Base.GetLocMsg("sort_lv");
        }
        SetText("window2/lbSort", ind);
        // Sort then Reverse gives descending order, highest star, HP, attack or level first.
        ss.Sort();
        ss.Reverse();
        Base.Log("========" + ss.Count + "======" + tt.Count);

        // Turns the sorted values back into card ids: each value takes the first remaining card in
        // tt with that value, and removing it lets equal values map to different cards. Example:
        // stars {7:3, 9:5, 12:3} give ss [5,3,3] and uu [9,7,12], with ties in tt's enumeration
        // order. Removing then breaking at once stops the loop before the changed dictionary is
        // enumerated again.
        for (int i = 0; i < ss.Count; i++)
        {
            int xx = ss[i];
            foreach (int index in tt.Keys)
            {
                if (tt[index] == xx)
                {
                    uu.Add(index);
                    tt.Remove(index);
                    break;
                }
            }
        }

        for (int j = 0; j < uu.Count; j++)
        {
            int i = uu[j];

            // Only cards in state 1 are listed, the same state IsCardCanUse requires before an
            // add.
            if (UI_Bag.mCardList[i].state == 1)
            {
                Transform item = mList.CreateItem(i);
                Base.Log("item id==" + UI_Bag.mCardList[i].itemid);
                int id = UI_Bag.mCardList[i].itemid;
                item.FindChild("head").GetComponent<UISprite>().spriteName = "h" + id;
                item.FindChild("ModelStar").GetComponent<ModelStar>().SetStart(UI_Bag.mCardList[i]);
            }
        }

        // Called once after all items are created so the grid is laid out a single time.
        mList.UpdateGrid();
    }
    /// <summary>
    /// 设置信息
    /// </summary>
    /// <param name="id"></param>
    void SetSelectMsg(int id)
    {
        Base.Log("-----------------------Id = " + id);
        // Also used for occupied slots; the member-click branch then resets nowChoose to 0 so OK
        // does not resend the card already in place.
        nowChoose = id;
        int itemId = UI_Bag.mCardList[id].itemid;
        mTrans.Find("window2/icon").GetComponent<UISprite>().spriteName = "h" + itemId;
        mTrans.Find("window2/star").gameObject.SetActive(true);
        ConCard cardData = DataMng.mCardDic[itemId];
        Base.Log("++++++++++++++++itemId = " + itemId);
        // Skill text is built when either the skill id or the leader-skill id is known; otherwise
        // the whole label shows the "none" text.
        if (DataMng.mSkill.ContainsKey(cardData.skillID) || DataMng.mSkill.ContainsKey(cardData.leaderID))
        {

            string name = cardData.name;
            string skill = string.Empty;
            string lead = string.Empty;
            if (cardData.skillID != 0)
            {
                skill = DataMng.mSkill[cardData.skillID].name;
            }
            else
            {
                skill = Base.GetLocMsg("none");
            }

            if (cardData.leaderID != 0)
            {
                lead = DataMng.mSkill[cardData.leaderID].name;
            }
            else
            {
                lead = Base.GetLocMsg("none");
            }

            string sk = Base.GetLocMsg("UI_Skill").Replace("%s", skill);
            string le = Base.GetLocMsg("UI_Team_Skill").Replace("%s", lead);
            // The bracketed hex codes are label colour markup, showing the card name in colour
            // above the two skill lines.
            string text = "[FFF000]" + name + "[-]\n" + sk + "\n" + le;
            SetText("window2/lbSkill2", text);
        }
        else
        {
            SetText("window2/lbSkill2", Base.GetLocMsg("none"));
        }

        SetText("window2/lbLHp", Base.GetLocMsg("UI_Team_hp") + VGet.Card_Hp(UI_Bag.mCardList[id]));
        SetText("window2/lbLAtk", Base.GetLocMsg("UI_Team_atk") + VGet.Card_Atk(UI_Bag.mCardList[id]));
        SetText("window2/lbLCost", Base.GetLocMsg("UI_Team_cost") + VGet.Card_Cost(UI_Bag.mCardList[id]));
        SetText("window2/lbLMaxLv", Base.GetLocMsg("UI_Team_maxLv") + VGet.Card_Now_Star_Max_Level(UI_Bag.mCardList[id]));
        SetText("window2/lbLLv", Base.GetLocMsg("UI_Team_lv") + UI_Bag.mCardList[id].lv);
        SetText("window2/lbLRe", Base.GetLocMsg("UI_Team_re") + VGet.Card_Re(UI_Bag.mCardList[id]));
        mTrans.Find("window2/star").GetComponent<ModelStar>().SetStart(UI_Bag.mCardList[id]);


        // Shows "(other slots + this card) / limit"; myOtherCost skips nowPos, so a replaced card
        // is not counted twice. Example: others 20, card 8, limit 40 gives "(20+8) / 40".
        string cost = Base.GetLocMsg("UI_Team_cost")  + "("+  myOtherCost()+"+";
        cost+= VGet.Card_Cost(UI_Bag.mCardList[id]) + ") / " + GetMaxCost();
        SetText("window2/lbCostAll", cost);

    }
    /// <summary>
    /// 获取职业对应图片
    /// </summary>
    /// <param name="pro"></param>
    /// <returns></returns>
    public static string GetProPng(int pro)
    {
        // Maps attribute values 1 to 5 to sprite names; any other value gives an empty string.
        if (pro == 1)
        {
            return "bg10_7";
        }
        else if (pro == 2)
        {
            return "bg10_6";
        }
        else if (pro == 3)
        {
            return "bg10_8";
        }
        else if (pro == 4)
        {
            return "bg10_9";
        }
        else if (pro == 5)
        {
            return "bg10_10";
        }
        return string.Empty;
    }

    /// <summary>
    /// 设置队形
    /// </summary>
    void SetTeam()
    {
        if (mTrans == null)
        {
            return;
        }
        // Ends the loading state begun by an add request, since the add reply schedules this
        // redraw.
        DataMng.s_instance.mUI["UI_Loading"].Hide();
        // All five slots are blanked first so positions no longer in mCardTeam show empty.
        for (int pos = 1; pos <= 5; pos++)
        {
            mTrans.Find("member" + pos + "/head").gameObject.SetActive(false);
            mTrans.Find("star" + pos).gameObject.SetActive(false);
            SetText("member" + pos + "/Label", string.Empty);
        }

        // Running totals over the team; day holds the attribute-5 attack shown under the darkAtt
        // label.
        int day = 0, light = 0, water = 0, thunder = 0, fire = 0, alltp = 0, allcp = 0, all = 0;
        foreach (int pos in mCardTeam.Keys)
        {
            int id = mCardTeam[pos];
            Base.Log("id====" + id + "===pos===" + pos);
            int itemid = UI_Bag.mCardList[id].itemid;
            Base.Log("team===" + itemid);
            mTrans.Find("member" + pos + "/head").gameObject.SetActive(true);
            mTrans.Find("member" + pos + "/head").GetComponent<UISprite>().spriteName = "h" + itemid;
            SetText("member" + pos + "/Label", Base.GetLocMsg("UI_Team_lv") + UI_Bag.mCardList[id].lv);
            mTrans.Find("star" + pos).gameObject.SetActive(true);
            mTrans.Find("star" + pos).GetComponent<ModelStar>().SetStart(UI_Bag.mCardList[id]);
            //cost,re,hp
            allcp += VGet.Card_Cost(UI_Bag.mCardList[id]);
            alltp += VGet.Card_Re(UI_Bag.mCardList[id]);
            all += VGet.Card_Hp(UI_Bag.mCardList[id]);
            //attack
            if (DataMng.mCardDic[itemid].pro == 1)
            {
                water += VGet.Card_Atk(UI_Bag.mCardList[id]);
            }
            else if (DataMng.mCardDic[itemid].pro == 2)
            {
                fire += VGet.Card_Atk(UI_Bag.mCardList[id]);
            }
            else if (DataMng.mCardDic[itemid].pro == 3)
            {
                thunder += VGet.Card_Atk(UI_Bag.mCardList[id]);
            }
            else if (DataMng.mCardDic[itemid].pro == 4)
            {
                light += VGet.Card_Atk(UI_Bag.mCardList[id]);
            }
            else if (DataMng.mCardDic[itemid].pro == 5)
            {
                day += VGet.Card_Atk(UI_Bag.mCardList[id]);
            }

            // Only position 1 supplies the leader skill text; with no card at position 1 the label
            // keeps its previous text.
            if (pos == 1)   //leader skill
            {
                int leadeId = DataMng.mCardDic[itemid].leaderID;
                Base.Log("leadid==" + leadeId);
                string text = "[ffe020]" + Base.GetLocMsg("leader_skill") + "[-]";
                if (DataMng.mSkill.ContainsKey(leadeId))
                {
                    text += DataMng.mSkill[leadeId].name;
                    text += "\n" + DataMng.mSkill[leadeId].cmd;
                }
                else
                {
                    text += Base.GetLocMsg("none");
                }
                SetText("window1/lbSkill", text);

            }
        }

        int cost = GetMaxCost();
        Base.Log("cost=====" + cost + "===now cost==" + allcp);
        // Shows used cost against the limit from GetMaxCost.
        SetText("window1/lbCost", Base.GetLocMsg("UI_Team_cost") + allcp + "/" + cost);
        SetText("window1/lbDarkAtt", Base.GetLocMsg("darkAtt") + day);
        SetText("window1/lbElecAtt", Base.GetLocMsg("thunderAtt") + thunder);
        SetText("window1/lbWaterAtt", Base.GetLocMsg("waterAtt") + water);
        SetText("window1/lbLightAtt", Base.GetLocMsg("lightAtt") + light);
        SetText("window1/lbFireAtt", Base.GetLocMsg("fireAtt") + fire);
        SetText("window1/lbHp", Base.GetLocMsg("UI_Team_hp") + all);
        SetText("window1/lbRe", Base.GetLocMsg("UI_Team_re") + alltp);
        SetText("window1/lbTitle1", Base.GetLocMsg("leader_msg"));
    }
    /// <summary>
    /// 最大费用
    /// </summary>
    /// <returns></returns>
    public static int GetMaxCost()
    {
        // Base cost plus twice the truncated 7/8 of the player level. Example: level 10 gives
        // 10*7/8 = 8.75, truncated to 8, times 2 = 16 added to baseCost.
        int cost = DataMng.mPlayer.baseCost + (int)(UI_MyInfo.selfInfo.lv * 7f / 8f) * 2;
        return cost;
    }
    /// <summary>
    /// 判断费用是否够
    /// </summary>
    bool CheckCost()
    {
        // Adds the chosen card to the cost of every other slot and rejects only when the sum goes
        // above the limit; a sum equal to the limit passes.
        int now = myOtherCost();
        int max = GetMaxCost();
        now += VGet.Card_Cost(UI_Bag.mCardList[nowChoose]);
        if (now > max)
        {
            UI_Tip.AddTip(Base.GetLocMsg("UI_Team_notCost"));
            return false;
        }
        return true;
    }
    /// <summary>
    /// 已有卡片费用总和
    /// </summary>
    /// <returns></returns>
    int myOtherCost()
    {
        int now = 0;
        // The slot being edited is skipped because its card is about to be replaced by nowChoose.
        foreach (int pos in mCardTeam.Keys)
        {
            if (pos == nowPos)
            {
            }
            else
            {
                now += VGet.Card_Cost(UI_Bag.mCardList[mCardTeam[pos]]);
            }
        }
        return now;
    }
    /// <summary>
    /// 卡是否重复
    /// </summary>
    /// <returns></returns>
    bool IsCardCanUse()
    {
        // Accepts a chosen card only if it is in state 1; no choice, or any other state, shows the
        // same tip and fails.
        if (nowChoose > 0)
        {
            Base.Log("++++++" + mCardTeam.Count + "====" + nowPos);

            if (UI_Bag.mCardList[nowChoose].state == 1)
            {
                return true;
            }
        }
        UI_Tip.AddTip(Base.GetLocMsg("UI_Team_use"));
        return false;
    }
    /// <summary>
    /// 按钮事件
    /// </summary>
    /// <param name="cmd"></param>
    public override void NClick(string cmd)
    {
        // The guide branch always returns, so during the guide only the scripted commands below
        // have any effect.
        base.NClick(cmd);

        //是否新手
        if (UI_Begin.isNewPlayer && (UI_Begin.nowState == UI_Begin.NewPlayerState.e_card_team))
        {
            if (nowStep == NewPlayerStep.e_step1)
            {
                // Only the second slot advances step 1; the position is parsed from the text after
                // "member".
                if (cmd == "member2")  ////要选择第二个人位置,会出现选择卡片页面
                {
                    nowPos = int.Parse(cmd.Substring(6, cmd.Length - 6));

                    Vector3 vv = mTrans.FindChild(cmd).localPosition;
                    mHight.localPosition = new Vector3(vv.x, mHight.localPosition.y, 0);
                    if (!mTransCard.gameObject.activeSelf)
                    {
                        mTransMsg.gameObject.SetActive(false);
                        mTransCard.gameObject.SetActive(true);

                        // Uses a longer 0.5 second delay than the normal member click before
                        // filling the list.
                        Invoke("SetItem", 0.5f);
                    }


                    //提示下一步 
                    nowStep = NewPlayerStep.e_step2;  //引导进入::选择
                    mTrans.FindChild("btnA").gameObject.SetActive(false);
                    mTrans.FindChild("pos").gameObject.SetActive(true);
                    mTrans.Find("pos/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Card_Team_Info2");
                }
                else if (cmd == "btnHide")  //将左边的一闪一闪的 消失
                {
                    mTrans.FindChild("pos").gameObject.SetActive(false);
                    mTrans.FindChild("btnA").gameObject.SetActive(true);
                }
            }
            else if (nowStep == NewPlayerStep.e_step2)  //选择卡片
            {
                if (cmd == "btnHide")
                {
                    mTrans.FindChild("pos").gameObject.SetActive(false);
                    mTrans.FindChild("btnB").gameObject.SetActive(true);
                }
            }
            else if (nowStep == NewPlayerStep.e_step3) //ok按钮
            {
                // Step 3 runs the normal add checks, but advances to step 4 even when a check
                // fails and nothing is sent.
                if (cmd == "btnOk" && nowChoose != 0)  //选好卡片OK
                {
                    mTransMsg.gameObject.SetActive(true);
                    mTransCard.gameObject.SetActive(false);

                    /// 检查能不能加卡
                    if (nowChoose != 0)
                    {
                        bool ok = IsCardCanUse();
                        Base.Log("card use==" + ok);
                        if (ok)
                        {
                            bool info = CheckCost();
                            if (info && nowPos > 0 && nowChoose > 0)
                            {
                                NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Team_Add, nowPos, nowChoose);
                                DataMng.s_instance.mUI["UI_Loading"].Show();
                                nowPos = 0;
                            }
                        }

                    }
                    nowChoose = 0;
                    ////提示下一步    ok之后     
                    nowStep = NewPlayerStep.e_step4;
                    mTrans.FindChild("btnD").gameObject.SetActive(false);
                    // Puts the OK button back to depths 6/7 after CallBackNList raised them to
                    // 32/33 during step 3.
                    mTrans.Find("window2/btnOk/Background").GetComponent<UISprite>().depth = 6;
                    mTrans.Find("window2/btnOk/Label").GetComponent<UILabel>().depth = 7;
                    mTrans.FindChild("pos").gameObject.SetActive(true);
                    mTrans.Find("pos/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Card_Team_Info3");
                }
            }
            else if (nowStep == NewPlayerStep.e_step4)
            {
                if (cmd == "btnHide")
                {
                    mTrans.FindChild("pos").gameObject.SetActive(false);
                    mTrans.FindChild("btnC").gameObject.SetActive(true);
                }
            }
            return;
        }


        // Closes the picker, then sends the add only when a slot and a card are chosen, the card
        // is usable and the cost fits; nowChoose is cleared either way.
        if (cmd == "btnOk")          ///OK
        {
            mTransMsg.gameObject.SetActive(true);
            mTransCard.gameObject.SetActive(false);


            /// 检查能不能加卡
            if (nowChoose != 0)
            {
                bool ok = IsCardCanUse();
                Base.Log("card use==" + ok);
                if (ok)
                {
                    bool info = CheckCost();
                    if (info && nowPos > 0 && nowChoose > 0)
                    {
                        Base.Log("++++++++++");
                        NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Team_Add, nowPos, nowChoose);
                        DataMng.s_instance.mUI["UI_Loading"].Show();
                        nowPos = 0;
                    }
                }

            }
            nowChoose = 0;
        }
        else if (cmd.IndexOf("member") == 0)  ///选择卡片
        {
            // Commands look like "member3"; the text after the first six characters is parsed as
            // the position, and a non-numeric suffix makes int.Parse throw.
            int pos = int.Parse(cmd.Substring(6, cmd.Length - 6));

            Vector3 vv = mTrans.FindChild(cmd).localPosition;
            mHight.localPosition = new Vector3(vv.x, mHight.localPosition.y, 0);

            // The list is rebuilt only when the picker opens; clicks while it is open only move
            // the highlight and change the slot.
            if (!mTransCard.gameObject.activeSelf)
            {
                mTransMsg.gameObject.SetActive(false);
                mTransCard.gameObject.SetActive(true);
                mHight.gameObject.SetActive(true);

                Invoke("SetItem", 0.2f);
            }

            // An occupied slot shows its current card's details in the picker.
            if (mCardTeam.ContainsKey(pos))
            {
                SetSelectMsg(mCardTeam[pos]);
            }
            nowPos = pos;

            // A visible head means the slot is filled, so the choice set by SetSelectMsg is
            // dropped and OK needs a new card pick.
            if (mTrans.FindChild(cmd + "/head").gameObject.activeSelf)
            {
                nowChoose = 0;
            }

        }
        else if (cmd == "btnSort")   ///排序方式
        {
            // Cycles 1 to 4 and redraws the list in the new order.
            sortIndex++;
            if (sortIndex == 5)
            {
                sortIndex = 1;
            }
            Invoke("SetItem", 0.2f);
        }
        else if (cmd == "btnClose")  ///关闭
        {
            Hide();
            // Returns to the pre-fight screen when this screen was opened from it, otherwise to
            // the main screen.
            if (UI_PreFight.isPreFight)
            {
                DataMng.s_instance.mUI["UI_PreFight"].Show();

            }
            else
            {

                DataMng.s_instance.mUI["UI_Main"].Show();
            }

        }
        else if (cmd == "btnLeave")  ///解除
        {
            // Sends a removal only for a chosen slot whose head is visible, that is an occupied
            // slot, and refreshes the list so the freed card can be listed again.
            if (nowPos > 0 && mTrans.FindChild("member" + nowPos + "/head").gameObject.activeSelf)
            {
                NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Team_Remove, nowPos, 0);
                nowPos = 0;
                Invoke("SetItem", 0.2f);
            }
        }
        else if (cmd == "btnBack")  ///返回
        {
            // Leaves the picker without sending anything; nowPos stays set, so a later OK with a
            // new pick still targets that slot.
            mTransMsg.gameObject.SetActive(true);
            mTransCard.gameObject.SetActive(false);
            mHight.gameObject.SetActive(false);
            nowChoose = 0;
        }
    }
    /// <summary>
    /// 选择卡片
    /// </summary>
    /// <param name="tr"></param>
    public override void CallBackNList(Transform tr)
    {
        base.CallBackNList(tr);
        // In guide step 2 the click only records the card and moves to step 3, raising OK's depth
        // to 32/33; card details are not shown.
        if (UI_Begin.isNewPlayer && nowStep == NewPlayerStep.e_step2)
        {
            nowChoose = tr.GetComponent<NListItem>().msgID;
            nowStep = NewPlayerStep.e_step3;
            mTrans.FindChild("btnB").gameObject.SetActive(false);
            mTrans.FindChild("btnD").gameObject.SetActive(true);
            mTrans.Find("window2/btnOk/Background").GetComponent<UISprite>().depth = 32;
            mTrans.Find("window2/btnOk/Label").GetComponent<UILabel>().depth = 33;
            return;
        }
        int msgid = tr.GetComponent<NListItem>().msgID;
        // Outside that step the click shows the card's details, and SetSelectMsg also records it
        // as nowChoose.
        SetSelectMsg(msgid);
    }
}
