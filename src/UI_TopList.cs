/*
 * A leaderboard window asks the server for rankings when shown and fills a scrolling grid from the
 * replies. Show clears the three row lists and sends one request. NetData, subscribed in Start,
 * appends each incoming row to the level, fight or game list; the all-over message stores the
 * player's own three ranks, reverses the lists and calls SetItem. NClick changes nowType, which
 * SetBtnBg and SetItem both read to highlight a tab and choose which list and reward flag to draw.
 * Reward messages set or clear the isGet fields, which control the receive button.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_TopList : BaseUI
{
    /// <summary>
    /// One leaderboard row decoded from a four-int message: index is the rank shown, value the
    /// score column and lv the level column.
    /// </summary>
    struct LBData
    {
        public int id;
        public int index;
        public int value;
        public int lv;
        public string name;
    }

    /// <summary>
    /// Tab selection. e_general has no row list of its own, so SetItem leaves the grid empty for
    /// it.
    /// </summary>
    enum SortType
    {
        e_none,
        e_lv,
        e_atk,
        e_acti,
        e_general,
    }

    /// <summary>
    /// Grid component, looked up again on every Show.
    /// </summary>
    NList mList;
    List<LBData> mLsLv = new List<LBData>();
    List<LBData> mLsFight = new List<LBData>();
    List<LBData> mLsGame = new List<LBData>();

    int myIndexLv;
    int myIndexFight;
    int myIndexGame;

    /// <summary>
    /// Reward flags set from the gift message. Zero hides the receive button for that tab and any
    /// other value shows it; isGetHello is cleared by a take reply but never tested by SetItem.
    /// </summary>
    int isGetLv;
    int isGetGame;
    int isGetHello;
    int isGetFight;

    SortType nowType;

    void Start()
    {
        // NetData runs for every network message, whether or not the window is showing, so rows
        // can arrive while it is hidden.
        NetSocket.s_Instance.NetMsg += NetData;
    }

    void NetData(MsgType id, byte[] body)
    {
        // Rows are only appended, never sorted or deduplicated, so the order shown is the arrival
        // order reversed on the all-over message.
        if (id == MsgType.ID_GetLB_LV)
        {
            protoNet.Msg_Int4 msg = NetSocket.mSender.DeCode_Msg_Int4(body);
            LBData data = new LBData();
            data.index = msg.a;
            data.value = msg.b;
            data.lv = msg.c;
            data.id = msg.d;
            data.name = msg.name;
            mLsLv.Add(data);
        }
        else if (id == MsgType.ID_GetLB_Fight)
        {
            protoNet.Msg_Int4 msg = NetSocket.mSender.DeCode_Msg_Int4(body);
            LBData data = new LBData();
            data.index = msg.a;
            data.value = msg.b;
            data.lv = msg.c;
            data.id = msg.d;
            data.name = msg.name;
            mLsFight.Add(data);
        }
        else if (id == MsgType.ID_GetLB_Game)
        {
            protoNet.Msg_Int4 msg = NetSocket.mSender.DeCode_Msg_Int4(body);
            LBData data = new LBData();
            data.index = msg.a;
            data.value = msg.b;
            data.lv = msg.c;
            data.id = msg.d;
            data.name = msg.name;
            mLsGame.Add(data);
        }
        else if (id == MsgType.ID_GetLB_All_Over)
        {
            // Closes a batch: a, b and c are the player's own rank on the level, fight and game
            // boards, in that order.
            protoNet.Msg_Int4 msg = NetSocket.mSender.DeCode_Msg_Int4(body);
            myIndexLv = msg.a;
            myIndexFight = msg.b;
            myIndexGame = msg.c;

            // Rows are drawn in list order, so reversing turns arrival order around: rows received
            // with index 3, 2, 1 are listed as 1, 2, 3.
            mLsFight.Reverse();
            mLsLv.Reverse();
            mLsGame.Reverse();
            // Draws nothing unless mTrans is set and the level list has rows.
            SetItem();
        }
        else if (id == MsgType.ID_GetLB_Gift)
        {
            protoNet.Msg_Int4 msg = NetSocket.mSender.DeCode_Msg_Int4(body);
            Base.Log("get lb gift==" + msg.a + "==" + msg.b + "==" + msg.c + "===" + msg.d);
            // The gift message's field order is a level, b fight, c game, d hello, which differs
            // from the take-reply state numbers below.
            isGetLv = msg.a;
            isGetHello = msg.d;
            isGetGame = msg.c;
            isGetFight = msg.b;
        }
        else if (id == MsgType.ID_GetLB_Take)
        {
            protoNet.Msg_Int2 msg = NetSocket.mSender.DeCode_Msg_Int2(body);
            // state names the board whose reward was taken: 1 level, 2 fight, 3 hello, 4 game,
            // matching the numbers NClick sends. 99 reports failure and returns before msg.id is
            // looked up.
            if (msg.state == 1)
                isGetLv = 0;
            else if (msg.state == 2)
                isGetFight = 0;
            else if (msg.state == 3)
                isGetHello = 0;
            else if (msg.state == 4)
                isGetGame = 0;
            else if (msg.state == 99)
            {
                UI_Msg1.s_instance.ShowMsg(Base.GetLocMsg("UI_TopError"));
                return;
            }
            // msg.id is a key into the mall dictionary, so an id that is not in it throws.
            string str = Base.GetLocMsg("UI_TopGet") + DataMng.mMallDic[msg.id].name;
            UI_Msg1.s_instance.ShowMsg(str);
            if (isShow)
            {
                // Hides the button directly instead of redrawing, so the list stays as it is.
                mTrans.FindChild("btnReceive").gameObject.SetActive(false);
            }
        }
    }

    public override void Show()
    {
        base.Show();
        // Every showing starts on the level tab; nowType must be set before SetBtnBg reads it.
        nowType = SortType.e_lv;
        mList = mTrans.FindChild("NList").GetComponent<NList>();
        mTrans.FindChild("btnReceive").gameObject.SetActive(false);
        mTrans.Find("btnReceive/Background").GetComponent<UISprite>().spriteName = "btn02_1";

        SetBtnBg();

        Base.Log("lists 000===" + mList);
        // Clearing before the request keeps rows from a previous showing from being doubled when
        // the server sends them again.
        mLsLv.Clear();
        mLsGame.Clear();
        mLsFight.Clear();
        // Only the level request is sent here; the fight and game lists fill from whatever rows
        // the handler receives.
        NetSocket.mSender.Send_Msg_Int2(MsgType.ID_GetLB_LV, 0, 0);

        // Mall items 904, 905 and 906 name the three rewards; a missing key throws.
        SetText("lbExp1", DataMng.mMallDic[904].name);
        SetText("lbExp2", DataMng.mMallDic[905].name);
        SetText("lbExp3", DataMng.mMallDic[906].name);
    }

    void SetItem()
    {
        // A non-empty level list is the signal that data has arrived. While it is empty no tab
        // draws, even one whose own list has rows.
        if (mTrans == null || mLsLv.Count == 0)
        {
            return;
        }
        Base.Log("nowtype===" + nowType);
        // Clearing first makes a tab switch replace the rows instead of adding to them.
        mList.Clear();
        if (nowType == SortType.e_lv)
        {
            Base.Log("===get==" + isGetLv);
            if (isGetLv == 0)
            {
                mTrans.FindChild("btnReceive").gameObject.SetActive(false);
            }
            else
            {
                mTrans.FindChild("btnReceive").gameObject.SetActive(true);
            }
            // The level tab uses the same "atk" header text for its score column as the fight tab.
            mTrans.FindChild("lb4").GetComponent<UILabel>().text = Base.GetLocMsg("atk");
            foreach (LBData info in mLsLv)
            {
                // Each grid item is keyed by the row's player id.
                Transform tr = mList.CreateItem(info.id);
                tr.FindChild("lbAtk").GetComponent<UILabel>().text = "" + info.value;
                tr.FindChild("lbLevel").GetComponent<UILabel>().text = "" + info.lv;
                tr.FindChild("lbName").GetComponent<UILabel>().text = "" + info.name;
                tr.FindChild("lbQuence").GetComponent<UILabel>().text = "" + info.index;

            }
            SetText("lbMyRank", Base.GetLocMsg("myLbIndex") + myIndexLv);
        }
        else if (nowType == SortType.e_atk)
        {
            if (isGetFight == 0)
            {
                mTrans.FindChild("btnReceive").gameObject.SetActive(false);
            }
            else
            {
                mTrans.FindChild("btnReceive").gameObject.SetActive(true);
            }
            mTrans.FindChild("lb4").GetComponent<UILabel>().text = Base.GetLocMsg("atk");
            foreach (LBData info in mLsFight)
            {
                Transform tr = mList.CreateItem(info.id);
                tr.FindChild("lbAtk").GetComponent<UILabel>().text = "" + info.value;
                tr.FindChild("lbLevel").GetComponent<UILabel>().text = "" + info.lv;
                tr.FindChild("lbName").GetComponent<UILabel>().text = "" + info.name;
                tr.FindChild("lbQuence").GetComponent<UILabel>().text = "" + info.index;

            }
            SetText("lbMyRank", Base.GetLocMsg("myLbIndex") + myIndexFight);
        }
        else if (nowType == SortType.e_acti)
        {
            if (isGetGame == 0)
            {
                mTrans.FindChild("btnReceive").gameObject.SetActive(false);
            }
            else
            {
                mTrans.FindChild("btnReceive").gameObject.SetActive(true);
            }
            // The activity tab labels its score column with acti_point.
            mTrans.FindChild("lb4").GetComponent<UILabel>().text = Base.GetLocMsg("acti_point");
            foreach (LBData info in mLsGame)
            {
                Transform tr = mList.CreateItem(info.id);
                tr.FindChild("lbAtk").GetComponent<UILabel>().text = "" + info.value;
                tr.FindChild("lbLevel").GetComponent<UILabel>().text = "" + info.lv;
                tr.FindChild("lbName").GetComponent<UILabel>().text = "" + info.name;
                tr.FindChild("lbQuence").GetComponent<UILabel>().text = "" + info.index;
            }
            SetText("lbMyRank", Base.GetLocMsg("myLbIndex") + myIndexGame);
        }
        else if (nowType == SortType.e_general)
        {

        }
        // Runs for every tab, including e_general, whose grid stays empty.
        mList.UpdateGrid();
    }

    void SetBtnBg()
    {
        // All four highlights are switched off first so that only one tab is marked; e_none leaves
        // all of them off.
        mTrans.Find("btnLv/bg").gameObject.SetActive(false);
        mTrans.Find("btnAtk/bg").gameObject.SetActive(false);
        mTrans.Find("btnActi/bg").gameObject.SetActive(false);
        mTrans.Find("btnGeneral/bg").gameObject.SetActive(false);
        if (nowType == SortType.e_lv)
        {
            mTrans.Find("btnLv/bg").gameObject.SetActive(true);
        }
        else if (nowType == SortType.e_atk)
        {
            mTrans.Find("btnAtk/bg").gameObject.SetActive(true);
        }
        else if (nowType == SortType.e_acti)
        {
            mTrans.Find("btnActi/bg").gameObject.SetActive(true);
        }
        else if (nowType == SortType.e_general)
        {
            mTrans.Find("btnGeneral/bg").gameObject.SetActive(true);
        }
    }
    public override void NClick(string cmd)
    {
        Base.Log("--------" + cmd);
        base.NClick(cmd);
        if (cmd == "btnExit")
        {
            Hide();
            DataMng.s_instance.mUI["UI_Main"].Show();
        }
        else if (cmd == "btnLv")
        {
            // Clicking the current tab again returns early instead of rebuilding the same grid.
            if (nowType == SortType.e_lv) return;
            nowType = SortType.e_lv;
            SetBtnBg();
            SetItem();
        }
        else if (cmd == "btnAtk")
        {
            if (nowType == SortType.e_atk) return;
            nowType = SortType.e_atk;
            SetBtnBg();
            SetItem();
        }
        else if (cmd == "btnActi")
        {
            if (nowType == SortType.e_acti) return;
            nowType = SortType.e_acti;
            SetBtnBg();
            SetItem();
        }
        else if (cmd == "btnGeneral")
        {
            if (nowType == SortType.e_general) return;
            nowType = SortType.e_general;
            SetBtnBg();
            SetItem();
        }
        else if (cmd == "btnReceive")
        {
            Base.Log("now type==" + nowType);
            // The number sent names the board and comes back as msg.state in the take reply: 1
            // level, 2 fight, 3 general, 4 activity. Nothing is sent for e_none.
            if (nowType == SortType.e_lv)
            {
                NetSocket.mSender.Send_Msg_Int2(MsgType.ID_GetLB_Take, 1, 0);
            }
            else if (nowType == SortType.e_atk)
            {
                NetSocket.mSender.Send_Msg_Int2(MsgType.ID_GetLB_Take, 2, 0);
            }
            else if (nowType == SortType.e_general)
            {
                NetSocket.mSender.Send_Msg_Int2(MsgType.ID_GetLB_Take, 3, 0);
            }
            else if (nowType == SortType.e_acti)
            {
                NetSocket.mSender.Send_Msg_Int2(MsgType.ID_GetLB_Take, 4, 0);
            }
        }
    }

    public override void CallBackNList(Transform tr)
    {
        // Item clicks are passed straight to the base class; rows have no handling of their own.
        base.CallBackNList(tr);
    }
}
