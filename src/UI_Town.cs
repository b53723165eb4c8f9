/*
 * A town window shows the player's own town, or a town being attacked, and is driven by server
 * messages. NetData, subscribed in Start, stores shared static state (nowAttack, nowCard,
 * mOccupys) and the collect state in mGet, then redraws through SetData, SetMyState or SetUpCity
 * when the window is showing. Show resets the guide arrows, starts the new-player guide on its
 * first showing and calls SetMyState; during the guide, NClick only advances its steps on btnHide.
 * Update counts mGet.needTime down once a second and keeps the collect button label in step. A
 * collect that needs confirming goes through a dialog whose yes answer arrives in CallBackMsg.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Town : BaseUI
{
    public enum OccupyType
    {
        e_none,
        e_self_null,
        e_self_occupy,
        e_self_be_occupy,
        e_other_null,
        e_other_my_occupy,
        e_other_be_occupy,
    }

    /// <summary>
    /// Stages of the new-player guide. Each btnHide click moves one step forward, and e_step3 hands
    /// control back to UI_Begin.
    /// </summary>
    enum NewPlayerStep
    {
        e_none,
        e_step1,
        e_step2,
        e_step3,
        e_step4,
    }

    /// <summary>
    /// One occupation record. For entries in mOccupys, time holds the seconds left of a 7200-second
    /// span, clamped at zero.
    /// </summary>
    public class OccData
    {
        public int occID;
        public int cardID;
        public int time;
        public string name;
    }

    /// <summary>
    /// Collect state for the player's own town: free is the free collections left, needRmb the paid
    /// price and needTime the seconds until the next collect.
    /// </summary>
    class GetData
    {
        public int free;
        public int needRmb;
        public int getMoney;
        public float now;
        public int needTime;

    }
    /// <summary>
    /// Static so that other windows can read the current target, card and occupation list.
    /// </summary>
    public static OccupyType nowOccupy = OccupyType.e_none;
    public static int nowTown = 0;
    public static List<OccData> mOccupys = new List<OccData>();


    /// <summary>
    /// Accumulator for the one-second tick in Update.
    /// </summary>
    float passTime;
    GetData mGet;
    NewPlayerStep nowStep;

    public static OccData nowAttack;
    public static protoNet.Msg_Card nowCard;

    void Start()
    {
        NetSocket.s_Instance.NetMsg += NetData;
    }

    void NetData(MsgType id, byte[] body)
    {
        if (id == MsgType.ID_Occupy_Get)
        {
            protoNet.Msg_Int4 msg = NetSocket.mSender.DeCode_Msg_Int4(body);
            // Replaces nowAttack with a new object, so earlier references keep the old data.
            nowAttack = new OccData { occID = msg.a, cardID = msg.b, time = msg.c, name = msg.name };
            if (isShow)
            {
                DataMng.s_instance.mUI["UI_Loading"].Hide();
                SetData();
            }
        }
        else if (id == MsgType.ID_Occupy_Card)
        {
            // The card reply only schedules a redraw 0.3 seconds later. Invoke calls the method by
            // name: SetMyState when the viewed town is the player's own, SetData otherwise.
            nowCard = NetSocket.mSender.DeCode_Msg_Card(body);
            if (nowTown == UI_MyInfo.selfInfo.id)
            {
                Invoke("SetMyState", 0.3f);
            }
            else
            {
                Invoke("SetData", 0.3f);
            }
        }
        else if (id == MsgType.ID_Occupy_GetNull)
        {
            protoNet.Msg_Int_Str msg = NetSocket.mSender.DeCode_Msg_Int_Str(body);
            // Updates the existing nowAttack in place, so an ID_Occupy_Get must have set it before
            // this message arrives.
            nowAttack.occID = msg.id;
            nowAttack.name = msg.name;
            if (isShow)
            {
                DataMng.s_instance.mUI["UI_Loading"].Hide();
                SetData();
            }

        }
        else if (id == MsgType.ID_Occupy_Error)
        {
            // Every error first hides the loading panel. Ids 1 and 2 show localized text, 4 and 5
            // pass keys straight to ShowMsgID, and id 3 shows nothing.
            protoNet.Msg_Int2 msg = NetSocket.mSender.DeCode_Msg_Int2(body);
            Base.Log("error id====" + msg.id);
            DataMng.s_instance.mUI["UI_Loading"].Hide();
            if (msg.id == 1)//已经达到占领的最大值
            {
                Base.Log("已经达到占领的最大值");
                UI_Msg1.s_instance.ShowMsgID(Base.GetLocMsg("UI_Town_max"));
            }
            else if (msg.id == 2)//没有这个玩家
            {
                Base.Log("没有这个玩家");
                UI_Msg1.s_instance.ShowMsgID(Base.GetLocMsg("UI_Town_null"));
            }
            else if (msg.id == 3)
            {
             
            }
            else if (msg.id == 4)//主城已经被其他人占领
            {
                Base.Log("主城已经被其他人占领");
                UI_Msg1.s_instance.ShowMsgID("UI_Town_error2");
            }
            else if (msg.id == 5)
            {
                Base.Log("卡错了");
                UI_Msg1.s_instance.ShowMsgID("UI_Town_error3");
            }
        }
        else if (id == MsgType.ID_Occupy_Add)
        {
            protoNet.Msg_Int4 msg = NetSocket.mSender.DeCode_Msg_Int4(body);
            OccData info = new OccData();
            info.occID = msg.a;
            info.cardID = msg.b;
            // msg.c is subtracted from 7200 seconds: 1800 leaves 5400, and 8000 gives -800, which
            // is clamped to 0.
            info.time = 7200 - msg.c;
            info.time=info.time<0?0:info.time; 
            info.name = msg.name;
            mOccupys.Add(info);
            Base.Log("-------------ID_Occupy_Add----" + info.occID);

        }
        else if (id == MsgType.ID_Occupy_Release)
        {
            protoNet.Msg_Int2 msg = NetSocket.mSender.DeCode_Msg_Int2(body);
            Base.Log("释放一张卡");
            // Removes only the first record that matches both the town and the card; here
            // msg.state carries the card id.
            for (int i = 0; i < mOccupys.Count; i++)
            {
                if (mOccupys[i].occID == msg.id && mOccupys[i].cardID == msg.state)
                {
                    mOccupys.RemoveAt(i);
                    break;
                }
            }

            // Refreshes the friends list only while that window is visible on its occupy tab. The
            // entry must be a UI_Friends, or the cast throws.
            UI_Friends mf = (UI_Friends)DataMng.s_instance.mUI["UI_Friends"];
            if (mf.isShow && UI_Friends.nowType == UI_Friends.FriendType.e_occupy)
            {
                mf.SetItem();
            }
        }
        else if (id == MsgType.ID_Town_Get)
        {
            protoNet.Msg_Int3 msg = NetSocket.mSender.DeCode_Msg_Int3(body);
            if (mGet == null)
            {
                mGet = new GetData();
            }
            // free is the configured count minus msg.x, the collections already used; for example,
            // getCount 10 and x 3 leave 7.
            mGet.free = DataMng.mConTown.getCount - msg.x;
            Base.Log("get count=" + DataMng.mConTown.getCount + "===" + msg.x);
            mGet.needRmb = msg.y;
            mGet.getMoney = msg.z;
        }
        else if (id == MsgType.ID_Town_Time)
        {
            protoNet.Msg_Int2 msg = NetSocket.mSender.DeCode_Msg_Int2(body);
            if (mGet == null)
            {
                mGet = new GetData();
            }
            // Times above 600 seconds are treated as zero, making the collect available at once:
            // 900 becomes 0, while 300 stays 300.
            if (msg.id > 600) msg.id = 0;
            mGet.needTime = msg.id;
            // now records when the countdown started. Update decrements needTime by itself and
            // does not read now.
            mGet.now = Time.time;
            if (isShow)
            {
                Base.Log("dir get=");
                string str = Base.GetLocMsg("UI_Town_time");
                string str1 = UI_Main.GetTimeInt(mGet.needTime);
                SetText("posMy/lbGetTime", str + " " + str1);
                if (mGet.needTime == 0)
                {
                    // At zero, this replaces the text just set with "00:00".
                    SetText("posMy/lbGetTime", "00:00");
                }
            }
        }
        else if (id == MsgType.ID_Town_Error)
        {
            protoNet.Msg_Int2 msg = NetSocket.mSender.DeCode_Msg_Int2(body);
            if (msg.id == 1)
            {
                Base.Log("主城等级不能大于玩家等级");
                UI_Msg1.s_instance.ShowMsgID("UI_Town_Up1");//"主城等级不能大于玩家等级"
            }
            else if (msg.id == 2)
            {
                Base.Log("金币不够");
                UI_Tip.AddTip(Base.GetLocMsg("UI_Town_Up2"));//"金币不够"
            }
            else if (msg.id == 3)
            {
                Base.Log("今天征收已经达到最大数");
                UI_Msg1.s_instance.ShowMsgID("UI_Town_Up3");//"今天征收已经达到最大数"

            }
        }
        else if (id == MsgType.ID_Town_Up)
        {
            Base.Log("-----------------ID_Town_Up");
            protoNet.Msg_Int2 msg = NetSocket.mSender.DeCode_Msg_Int2(body);
            // Stored on the shared player info first so that SetUpCity, which reads townlv, sees
            // the new level.
            UI_MyInfo.selfInfo.townlv = msg.id;
            if (isShow)
            {
                SetText("lbLv", Base.GetLocMsg("UI_TownLv") + msg.id);
                UI_Tip.AddTip(Base.GetLocMsg("UI_Town_Up4"));
                SetUpCity();
            }
        }
    }
    public override void CallBackMsg(int id, bool isYes)
    {
        // Only dialog id 1, the collect confirmation opened by btn3, sends a request; a "no"
        // answer or any other id does nothing here.
        base.CallBackMsg(id, isYes);
        if (!isYes)
        {
            return;
        }
        if (id == 1)
        {
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Town_Get, 0, 0);
        }
    }
    public override void NClick(string cmd)
    {
        base.NClick(cmd);


        // While the guide is in the town stage, every click except btnHide at the current step is
        // ignored, and the return keeps the normal buttons from acting.
        if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_town)
        {
            if (nowStep == NewPlayerStep.e_step1)
            {
                if (cmd == "btnHide")
                {
                    mTrans.Find("pos/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Town_Info2");
                    // Depth 16/17 lifts a button above the guide overlay and 4/5 puts it back.
                    // Each step lowers the previous button and lifts the next: btn2, then btn1,
                    // then btn3.
                    mTrans.Find("btn2/Background").GetComponent<UISprite>().depth = 4;
                    mTrans.Find("btn2/Label").GetComponent<UILabel>().depth = 5;
                    mTrans.FindChild("arrow2").gameObject.SetActive(false);
                    mTrans.FindChild("arrow1").gameObject.SetActive(true);
                    mTrans.Find("btn1/Background").GetComponent<UISprite>().depth = 16;
                    mTrans.Find("btn1/Label").GetComponent<UILabel>().depth = 17;
                    nowStep = NewPlayerStep.e_step2;
                }
            }
            else if (nowStep == NewPlayerStep.e_step2)
            {
                if (cmd == "btnHide")
                {
                    mTrans.Find("pos/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Town_Info3");
                    mTrans.FindChild("arrow1").gameObject.SetActive(false);
                    mTrans.Find("btn1/Background").GetComponent<UISprite>().depth = 4;
                    mTrans.Find("btn1/Label").GetComponent<UILabel>().depth = 5;
                    mTrans.FindChild("arrow3").gameObject.SetActive(true);
                    mTrans.Find("btn3/Background").GetComponent<UISprite>().depth = 16;
                    mTrans.Find("btn3/Label").GetComponent<UILabel>().depth = 17;
                    nowStep = NewPlayerStep.e_step3;
                }
            }
            else if (nowStep == NewPlayerStep.e_step3 )
            {
                if (cmd == "btnHide")
                {
                    mTrans.FindChild("pos").gameObject.SetActive(false);
                    mTrans.FindChild("arrow3").gameObject.SetActive(false);
                    mTrans.Find("btn3/Background").GetComponent<UISprite>().depth = 4;
                    mTrans.Find("btn3/Label").GetComponent<UILabel>().depth = 5;
                    // The last step hides the guide panel and hands over to UI_Begin's next state.
                    UI_Begin.ChangeState(true, this, UI_Begin.NewPlayerState.e_main_f);
                }
            }
           
            return;

        }


        if (cmd == "btnClose")
        {
            Hide();
            DataMng.s_instance.mUI["UI_Main"].Show();
        }
        else if (cmd == "btn1")
        {
            Base.Log("UP Button is clicked");
            //点击升级按钮
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Town_Up, 0, 0);
        }
        else if (cmd == "btn2")
        {
            Hide();
            DataMng.s_instance.mUI["UI_TownGo"].Show();
        }
        else if (cmd == "btn3")//征收
        {
            // A running countdown offers a speed-up first, and the free count matters only at
            // zero. Both prompts use dialog id 1, so "yes" sends the same ID_Town_Get request.
            // mGet must exist here. Example: needTime 0 with free 0 shows the paid prompt, with
            // needRmb in place of %s.
            if (mGet.needTime > 0)
            {
                Base.Log("加速征收");
                string str = Base.GetLocMsg("UI_Town_speed");
                UI_Msg2.s_instance.ShowMsg(this, 1, str);
            }
            else if (mGet.free == 0)
            {
                Base.Log("收费征收");
                //消耗金币，征收
                string str = Base.GetLocMsg("UI_Town_tip");
                str = str.Replace("%s", "" + mGet.needRmb);
                UI_Msg2.s_instance.ShowMsg(this, 1, str);
            }
            else
            {
                Base.Log("免费征收");
                NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Town_Get, 0, 0);
            }
        }
    }

    void SetData()
    {
        // Both redraw methods return while hidden, since they can run from Invoke after the window
        // has closed.
        if (!isShow) return;
        DataMng.s_instance.mUI["UI_Loading"].Hide();
      
        SetText("lbTitle", nowAttack.name + Base.GetLocMsg("UI_Town_name"));
        // The level and count labels are hidden for someone else's town.
        mTrans.FindChild("lbLv").gameObject.SetActive(false);
        mTrans.FindChild("lbCount").gameObject.SetActive(false);
    }
    void SetMyState()
    {
        if (!isShow) return;
        DataMng.s_instance.mUI["UI_Loading"].Hide();
        SetText("btn1/Label", Base.GetLocMsg("UI_Town_1"));
        SetText("btn3/Label", Base.GetLocMsg("UI_Town_2"));
        SetText("lbLv", Base.GetLocMsg("UI_TownLv") + UI_MyInfo.selfInfo.townlv);
        SetText("lbTitle", UI_MyInfo.selfInfo.nick + Base.GetLocMsg("UI_Town_name"));
        string str = Base.GetLocMsg("UI_Town_count");
        // mGet must already exist here. The counts are shown against fixed limits of 10 and 20,
        // not DataMng.mConTown.getCount.
        SetText("lbCount", str + ":" + mGet.free + "/10");
        SetText("lbOccNum", Base.GetLocMsg("UI_TownNum") + UI_TownGo.OccNum + "/20");
        str = Base.GetLocMsg("UI_Town_time");
        if (mGet.needTime == 0)
        {
            SetText("posMy/lbGetTime", string.Empty);
        }
        else
        {
            SetText("posMy/lbGetTime", str + " " + UI_Main.GetTimeInt(mGet.needTime));
        }
       
        SetUpCity();
    }
    void SetUpCity()
    {
        int nowLv = UI_MyInfo.selfInfo.townlv;

        // Income at level L is getBase + L*L*getC. With getBase 100, getC 5 and L 3, the current
        // value is 145 and the next (L 4) is 180, both cast to int for display.
        float get = DataMng.mConTown.getBase + nowLv * nowLv * DataMng.mConTown.getC;
        float next = DataMng.mConTown.getBase + (nowLv + 1) * (nowLv + 1) * DataMng.mConTown.getC;
        string zf = Base.GetLocMsg("UI_Town_zfMsg");
        zf = zf.Replace("%s", "" + (int)get);
        zf = zf.Replace("%k", "" + (int)next);
        SetText("posMy/lbmsg", zf);
  
        // nowLv / 5 is integer division done before the float store, so levels 0-4 give 0 and 5-9
        // give 1. The cost is useBase*(1+that): useBase 200 at level 7 costs 400.
        get = nowLv / 5;
        next = DataMng.mConTown.useBase + DataMng.mConTown.useBase * get;
     
        // Unmet requirements are wrapped in [f00000]...[-], colour markup that shows them in red.
        if (UI_MyInfo.selfInfo.lv >= nowLv + 1)
        {
            SetText("posMy/lbPlayer", Base.GetLocMsg("UI_Town_zfLv") + (nowLv + 1));
        }
        else
        {
            SetText("posMy/lbPlayer", Base.GetLocMsg("UI_Town_zfLv") + "[f00000]" + (nowLv + 1) + "[-]");
        }

        if (UI_MyInfo.selfInfo.money >= next)
        {
            SetText("posMy/lbup", Base.GetLocMsg("UI_Town_zfMoney") + (int)next);
        }
        else
        {
            SetText("posMy/lbup", Base.GetLocMsg("UI_Town_zfMoney") + "[f00000]" + (int)next + "[-]");
        }
    }
    public override void Show()
    {
        base.Show();
        // Resetting passTime restarts the one-second tick.
        passTime = 0;
        mTrans.FindChild("pos").gameObject.SetActive(false);
        mTrans.FindChild("arrow1").gameObject.SetActive(false);
        mTrans.FindChild("arrow2").gameObject.SetActive(false);
        mTrans.FindChild("arrow3").gameObject.SetActive(false);

        // The guide starts only once per instance, because nowStep stays past e_none after the
        // first showing.
        if (UI_Begin.isNewPlayer && nowStep == NewPlayerStep.e_none)
        {
            mTrans.FindChild("pos").gameObject.SetActive(true);
            mTrans.Find("pos/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Town_Info1");
            mTrans.Find("btn2/Background").GetComponent<UISprite>().depth = 16;
            mTrans.Find("btn2/Label").GetComponent<UILabel>().depth = 17;
            mTrans.FindChild("arrow2").gameObject.SetActive(true); 
            nowStep = NewPlayerStep.e_step1;
        }

        Base.Log("is my");
        // Runs on every Show, whichever town is being viewed.
        SetMyState();


        Base.Log("nowOccupy=="+nowOccupy);
 
    }
    void Update()
    {
        // Nothing counts down until a town message has created mGet.
        if (mGet != null)
        {
            if (mGet.needTime > 0)
            {
                passTime += Time.deltaTime;
                // The tick checks > 1 and resets to 0, dropping the remainder, so each step takes
                // slightly more than a second.
                if (passTime > 1)
                {
                    passTime = 0;
                    mGet.needTime--;
                    if (isShow)
                    {
                        string str = Base.GetLocMsg("UI_Town_time");
                        string str1 = UI_Main.GetTimeInt(mGet.needTime);
                        SetText("posMy/lbGetTime", str + " " + str1);
                        SetText("btn3/Label", Base.GetLocMsg("UI_Town_up"));
                    }
                }           
            }  else  if (isShow) 
            {
                // Once needTime reaches zero, the button label is set back to the collect text on
                // every frame while the window is showing.
                SetText("btn3/Label", Base.GetLocMsg("UI_Town_2"));
            }
             
        }
    }
}
