/*
 * Drives the recruit screen: it shows currency counts, runs a two-step new-player guide, lists
 * cards streamed from the server, and requests gifts. NetData, subscribed in Start, handles gift
 * results and errors, card additions and removals, point updates, and the card list stream.
 * ID_GetLB_Card messages pile up in mLBmsg until ID_GetLB_Card_Over schedules SetItem to build the
 * NList rows. Paid draws go through a UI_Msg2 confirmation whose answer comes back in CallBackMsg
 * as id 1, 2 or 3; the points draw is sent without confirmation. Update lets the player drag the
 * "pos" panel vertically and eases it back into the range y 730 to -130.
 */
using System.Collections.Generic;
using UnityEngine;
using protoNet;

public class UI_Recruiter : BaseUI {

    public enum NewPlayerStep {
        e_none,
        e_step1,
        e_step2
    }

    /// <summary>
    /// Static, so it keeps its value across Hide and Show. Show moves e_none to e_step1 on the
    /// first guided open. This class reads e_step2 but only ever sets e_step1.
    /// </summary>
    public static NewPlayerStep nowStep = NewPlayerStep.e_none;

    public enum RecvType {
        e_none,
        e_rmb,
        e_rmb11,
        e_frame,
        e_point
    }
    /// <summary>
    /// Records which draw was last requested. It is set by CallBackMsg and by btn4.
    /// </summary>
    public static RecvType mGiftType = RecvType.e_none;

    /// <summary>
    /// mItem and mTemp are filled with the same ids in the same order on ID_Gift. Show clears only
    /// mItem.
    /// </summary>
    public static List<int> mItem = new List<int>();
    public static List<int> mTemp = new List<int>();

    private NList mList;
    private bool isOpen;
    private bool isMove = false;
    private bool isMoveCheck = false;
    private Vector2 nowPos;
    public float speed = 100;
    private Transform mMovePos;
    private Transform temMove;
    private List<Msg_Friend> mLBmsg = new List<Msg_Friend>();
    // Use this for initialization
    void Start() {
        // Subscribed once, in Start, so NetData also runs while the panel is hidden. That is why
        // the card-add branch consults isShow.
        NetSocket.s_Instance.NetMsg += this.NetData;
    }
    private void NetData(MsgType id, byte[] body)
    {
        if (id == MsgType.ID_Gift) {
            // Both lists are emptied before refilling, so they hold exactly the ids of the latest
            // gift message. UI_NewCardList is then shown in place of this panel.
            UI_Recruiter.mItem.Clear();
            UI_Recruiter.mTemp.Clear();
            Base.Log("得到物品列表");

            Msg_ReInt2 msg = NetSocket.mSender.DeCode_Msg_ReInt2(body);
            for (int i = 0; i < msg.msg.Count; i++) {
                int itemId = msg.msg[i].id;
                UI_Recruiter.mItem.Add(itemId);
                UI_Recruiter.mTemp.Add(itemId);

            }

            DataMng.s_instance.mUI["UI_NewCardList"].Show();
            this.Hide();
        }
        else if (id == MsgType.ID_Gift_Error) {
            Msg_Int2 msg = NetSocket.mSender.DeCode_Msg_Int2(body);
            // Error ids 1 to 4 map to localized messages. Any other id is ignored without
            // feedback.
            if (msg.id == 1)
            {
                Base.Log("友情点不够");
                UI_Msg1.s_instance.ShowMsgID("UI_Recruiter_Err1");
            }
            else if (msg.id == 2)
            {
                Base.Log("碎片不够");
                UI_Msg1.s_instance.ShowMsgID("UI_Recruiter_Err2");
            }
            else if (msg.id == 3)
            {
                Base.Log("rmb点不够");
                UI_Msg1.s_instance.ShowMsgID("UI_Recruiter_Err3");
            }
            else if (msg.id == 4)
            {
                UI_Msg1.s_instance.ShowMsgID("bag_full");
            }
        }
        else if (id == MsgType.ID_Card_Add) {
            Msg_Card msg = NetSocket.mSender .DeCode_Msg_Card (body);
            Base.Log("item id===" + msg.itemid);
            // The red-dot tip is raised only for a card id not yet in mCardList. This test must
            // come before the assignment below, which would otherwise make every id look known.
            if (!UI_Bag.mCardList.ContainsKey(msg.id)) {
                //红点提示
                UI_Main ui = (UI_Main)DataMng.s_instance.mUI["UI_Main"];
                ui.SetTip(UI_Main.EType.eCard, true);
            }
            Base.Log("得到一张卡片：" + msg.id + ", 卡片名:" + DataMng.mCardDic[msg.itemid].name );
            UI_Bag.mCardList[msg.id] = msg;
            UI_Bag ui1 = (UI_Bag)DataMng .s_instance .mUI ["UI_Bag"];
            ui1.Create (msg.id );
            // The warning fires only after the game has started, while this panel is hidden, and
            // at more than 59 cards, i.e. 60 or more. This matches the 60-card limit in NClick.
            if (UI_Main.isGameStart == true)
                if (!isShow)
                    if (UI_Bag.mCardList.Count > 59)
                        UI_Msg1.s_instance.ShowMsgID("UI_BagFull");
        }
        else if (id == MsgType.ID_Gift_Point) {
            Msg_Int2 msg = NetSocket.mSender.DeCode_Msg_Int2(body);
            Base.Log("友情点改变 " + msg.id);
            // Overwrites the stored point total with the server's value. Show reads it into
            // lbPointNum on the next open.
            UI_Bag.myPoint = msg.id;
        }
        else if (id == MsgType.ID_Card_Del) {
            Msg_Int2 msg = NetSocket.mSender.DeCode_Msg_Int2(body);
            if (UI_Bag.mCardList.ContainsKey(msg.id)) {
                UI_Bag.mCardList.Remove(msg.id);
            }
            Base.Log("移除卡片：" + msg.id);
        }
        else if (id == MsgType.ID_GetLB_Card) {
            Msg_Friend msg = NetSocket.mSender.DeCode_Msg_Friend(body);
            // Replaces the received id with a 1-based position: the first message after Show
            // clears the list gets 1, the second gets 2.
            msg.id = mLBmsg.Count + 1;
            this.mLBmsg.Add(msg);
        }
        else if (id == MsgType.ID_GetLB_Card_Over) {
            // The 0.3 s delay means SetItem builds the rows from whatever mLBmsg holds at that
            // moment.
            this.Invoke("SetItem", 0.3f);
        }
    }

    public override void Show() {
        base.Show();
        // Guide elements and btnA are hidden on every open. The guide check below re-enables only
        // the ones for the current step.
        mTrans.FindChild("pos/btnA").gameObject.SetActive(false);
        mTrans.FindChild("arrow").gameObject.SetActive(false);
        mTrans.FindChild("posNewPlayer").gameObject.SetActive(false);
        mTrans.FindChild("posNewPlayer2").gameObject.SetActive(false);

        this.SetText("lbYBNum", "" + UI_MyInfo.selfInfo.rmb);
        this.SetText("lbPointNum", "" + UI_Bag.myPoint);
        //计算碎片
        if (UI_Bag.mBagList.ContainsKey(106)) {
            this.SetText("lbPieceNum", "" + UI_Bag.mBagList[106]);
        }
        else {
            this.SetText("lbPieceNum", "0");
        }

        //检查是否为新手引导
        if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_rec) {
            if (nowStep == NewPlayerStep.e_none) {
                this.mTrans.FindChild("posNewPlayer").gameObject.SetActive(true);
                this.mTrans.Find("posNewPlayer/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Recruiter_Info11");
                UI_Recruiter.nowStep = NewPlayerStep.e_step1;
            }
            else if (nowStep == NewPlayerStep.e_step2) {
                this.mTrans.FindChild("posNewPlayer2").gameObject.SetActive(true);
                this.mTrans.Find("posNewPlayer2/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Recruiter_Info2");
            }
        }
        this.mList = this.mTrans.Find("pos/NList").GetComponent<NList>();
        this.isOpen = true;
        this.mMovePos = this.mTrans.FindChild("pos");

        // Clearing before the request makes the incoming stream start from an empty list.
        // Otherwise rows from the previous open would stay and the numbering in NetData would
        // continue from them.
        mItem.Clear();
        mLBmsg.Clear();

        NetSocket.mSender.Send_Msg_Int2(MsgType.ID_GetLB_Card, 0, 0);

        //销毁上次的
        Transform tem = this.mTrans.Find("pos/Cube1");
        if (tem != null) {
            tem.parent = null;
            tem.gameObject.layer = LayerMask.NameToLayer("Move");//设置拖动层
            if (this.temMove != null) {
                UnityEngine.GameObject.Destroy(this.temMove.gameObject);
            }
            this.temMove = tem;
        }
    }
    public override void Hide() {
        // Clearing isOpen stops Update from handling drags while hidden.
        this.isOpen = false;
        if (this.temMove != null) {
            UnityEngine.GameObject.Destroy(this.temMove.gameObject);
        }
        Base.Log("hhhhhhhhhhhhhhhhhhhh" + this.temMove);
        base.Hide();
    }
    private void SetItem() {
        // SetItem runs after an Invoke delay, so the transform is checked before the rows are
        // built.
        if (this.mTrans == null) {
            return;
        }
        this.mList.Clear();
        for (int i = 0; i < this.mLBmsg.Count; i++) {
            Transform tem = this.mList.CreateItem(i);
            int id = this.mLBmsg[i].card.itemid;
            tem.FindChild("Date").GetComponent<UILabel>().text = this.mLBmsg[i].sign;
            tem.FindChild("HeroName").GetComponent<UILabel>().text = DataMng.mCardDic[id].name;
            // The sprite name is "h" plus the card's item id; item 1001 gives "h1001".
            tem.FindChild("icon").GetComponent<UISprite>().spriteName = "h" + id;
            tem.FindChild("PlayerName").GetComponent<UILabel>().text = this.mLBmsg[i].name;
            tem.FindChild("bgHead").GetComponent<UISprite>().spriteName = UI_CardTeam.GetProPng(DataMng.mCardDic[id].pro);
            tem.FindChild("ModelStar").GetComponent<ModelStar>().SetStart(this.mLBmsg[i].card);
        }
        this.mList.UpdateGrid();
    }
    public override void NClick(string cmd) {
        base.NClick(cmd);
        // During the guide, only guide commands are handled, and the return skips the normal
        // buttons. Here btn1 sends ID_Gift_Rmb directly, with no bag check or confirmation.
        if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_rec) {
            if (nowStep == NewPlayerStep.e_step1) {
                if (cmd == "btn1") {
                    this.mTrans.FindChild("pos/btnA").gameObject.SetActive(false);
                    NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Gift_Rmb, 0, 0);
                }
                else if (cmd == "btnHide") {
                    this.mTrans.FindChild("pos/btnA").gameObject.SetActive(true);
                    this.mTrans.FindChild("posNewPlayer").gameObject.SetActive(false);
                }
            }
            else if (nowStep == NewPlayerStep.e_step2) {
                if (cmd == "btnHide2") {
                    this.mTrans.FindChild("posNewPlayer2").gameObject.SetActive(false);
                    this.mTrans.FindChild("arrow").gameObject.SetActive(true);
                }
                else if (cmd == "btnExit") {
                    // Leaving in step 2 hands control to UI_Begin with state e_main_e instead of
                    // showing UI_Main.
                    this.Hide();
                    UI_Begin.ChangeState(true, this, UI_Begin.NewPlayerState.e_main_e);
                }
            }

            return;
        }
        if (cmd == "btn1") {
            // btn1, btn2 and btn4 refuse at 60 or more cards, but btn3 refuses at 50 or more. With
            // 55 cards, only btn3 is blocked.
            if (UI_Bag.mCardList.Count >= 60) {
                UI_Msg1.s_instance.ShowMsgID("UI_BagFull");
                return;
            }
            // Opens a yes/no dialog tagged with id 1. The answer returns through CallBackMsg with
            // that id.
            UI_Msg2.s_instance.ShowMsg(this, 1, Base.GetLocMsg("UI_Recruiter_rmb"));
        }
        else if (cmd == "btn2") {
            if (UI_Bag.mCardList.Count >= 60) {
                UI_Msg1.s_instance.ShowMsgID("UI_BagFull");
                return;
            }
            UI_Msg2.s_instance.ShowMsg(this, 2, Base.GetLocMsg("UI_Recruiter_frame"));
        }
        else if (cmd == "btn3") {
            if (UI_Bag.mCardList.Count >= 50) {
                UI_Msg1.s_instance.ShowMsgID("UI_BagFull");
                return;
            }
            UI_Msg2.s_instance.ShowMsg(this, 3, Base.GetLocMsg("UI_Recruiter_rmb11"));
        }
        else if (cmd == "btn4") {
            if (UI_Bag.mCardList.Count >= 60) {
                UI_Msg1.s_instance.ShowMsgID("UI_BagFull");
                return;
            }
            // The points draw sends ID_Gift_Point straight away, with no confirmation dialog.
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Gift_Point, 0, 0);
            UI_Recruiter.mGiftType = RecvType.e_point;
        }
        else if (cmd == "btnExit") {
            this.Hide();
            DataMng.s_instance.mUI["UI_Main"].Show();
        }
    }
    public override void CallBackMsg(int id, bool isYes) {
        base.CallBackMsg(id, isYes);
        // A declined dialog does nothing, and ids other than 1 to 3 are ignored.
        if (isYes == false) {
            return;
        }
        if (id == 1) {
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Gift_Rmb, 0, 0);
            mGiftType = RecvType.e_rmb;
        }
        else if (id == 2) {
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Gift_Frame, 0, 0);
            mGiftType = RecvType.e_frame;
        }
        else if(id ==3)
        {
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Gift_Rmb11, 0, 0);
            mGiftType = RecvType.e_rmb11;
        }
    }
    public override void CallBackNList(Transform parent, string btnName) {
        base.CallBackNList(parent, btnName);
        // msgID from the clicked row is used directly as an index into mLBmsg, so it must be a
        // valid 0-based position in that list.
        int index = parent.GetComponent<NListItem>().msgID;
        Base.Log("card id===" + index);
        if (btnName == "btnInfo") {
            UI_CardInfo ui = (UI_CardInfo)DataMng.s_instance.mUI["UI_CardInfo"];
            ui.Show(this, this.mLBmsg[index].card);
        }

    }
    // Update is called once per frame
    void Update() {
        if (isOpen == false) {
            return;
        }
        // A press starts a drag only if a ray from the UI camera hits, within 100 units, an object
        // on the "Move" layer that is also tagged "Move".
        if (Input_CheckPressDown()) {//按下
            Base.Log("click==");
            //射线检查
            RaycastHit hit;
            // One bit per layer: if "Move" were layer 8, the mask would be 256.
            int mask = (1 << LayerMask.NameToLayer("Move"));
            Camera camera = DataMng .s_instance .mUITrans .GetComponent <Camera >() ;
            Ray ray = camera.ScreenPointToRay(Input_GetPressPos());
            if (Physics.Raycast(ray, out hit, 100, mask)) {
                if (hit.transform.tag == "Move") {
                    Base.Log("click true");
                    isMove = true;
                    nowPos = Input_GetPressPos();
                }
            }
        }
        if (Input_CheckPressUp()) {//抬起
            isMove = false;
        }
        // Each frame moves the panel by the pointer's vertical change times speed times deltaTime.
        // For example, 10 px at speed 100 and 0.02 s gives 20 units.
        if (isMove) {
            Vector2 pos2 = Input_GetPressPos();
            var distance = pos2.y - nowPos.y;
            mMovePos.localPosition += new Vector3(0, distance * speed * Time.deltaTime, 0);
            nowPos = pos2;
            isMoveCheck = true;
        }
        // After release, a panel above 730 moves down by speed*deltaTime*200 per frame
        // (100*0.02*200 = 400) until it passes 730, then snaps to it. Below -130 the same happens
        // upward. Between the bounds nothing moves, and isMoveCheck stays set.
        if (isMove == false && isMoveCheck == true) {
            if (mMovePos.localPosition.y > 730) {
                mMovePos.localPosition += new Vector3(0, -speed * Time.deltaTime * 200, 0);
                if (mMovePos.localPosition.y < 730) {
                    mMovePos.localPosition = new Vector3(0, 730, 0);
                    isMoveCheck = false;
                }
            }
            else if (mMovePos.localPosition.y < -130) {
                mMovePos.localPosition += new Vector3(0, speed * Time.deltaTime * 200, 0);
                if (mMovePos.localPosition.y > -130) {
                    mMovePos.localPosition = new Vector3(0, -130, 0);
                    isMoveCheck = false;
                }
            }
        }
    }
}
