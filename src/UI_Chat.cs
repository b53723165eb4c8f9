/*
 * Keeps two capped chat histories, world and private, and draws whichever one is active into a
 * text list. Start subscribes NetData to the socket, so incoming talk messages arrive even while
 * this UI is hidden. Each one becomes a ChatData with a rising msgId, goes into mWorldChat or
 * mSelfChat, and triggers SetItem once mTrans exists. NClick handles tab switching, sending, quick
 * phrases, the friend picker and the shield toggle. Showing cards takes several steps: btnshow
 * hands control to UI_CardLook, CallBackCardSelect fills mCardId, the next world send packs those
 * ids into a "card#" message, and clicking such a line opens UI_ShowCardList.
 */
using UnityEngine;
using System.Collections.Generic;
using protoNet;

public class UI_Chat : BaseUI
{
    /// <summary>
    /// Holds world talk and broadcast entries; SetItem removes the oldest ones from the front.
    /// </summary>
    List<ChatData> mWorldChat = new List<ChatData>();
    List<ChatData> mSelfChat = new List<ChatData>();

    /// <summary>
    /// Cap on each history: with 53 entries, the next SetItem removes the 3 oldest, leaving 50.
    /// </summary>
    int maxCount = 50;
    /// <summary>
    /// One counter shared by both lists, so every msgId is unique; CallText finds a clicked line by
    /// this value.
    /// </summary>
    int msgCount = 0;
    ChatType nowType = ChatType.e_world;

    /// <summary>
    /// Set by btnshow; cleared after the card send or by an empty card selection.
    /// </summary>
    bool isShowCard = false;
    //--展示类型卡片时用到--//
    List<int> mCardId = new List<int>();

    /// <summary>
    /// Assigned in Show, so SetFriendsItem relies on Show having run first.
    /// </summary>
    NList mFriendList;
    bool isShowFriend = false;

    /// <summary>
    /// Target of private sends; 0 means no target, and SendSelfMessage then sends nothing. Clicking
    /// a world line also overwrites it with that sender's id.
    /// </summary>
    int tarID = 0;
    string tarName;

    bool isShowQuick;

    /// <summary>
    /// 内部类，定义聊天室的聊天数据
    /// </summary>
    class ChatData
    {
        /// <summary>
        /// Sender id from the server message; CallText copies it into tarID.
        /// </summary>
        public int id;
        public int msgId;
        public string msgTag;  // "world"  或 "card"..
        public string name;
        /// <summary>
        /// Message body with any leading "tag#" removed for world talk.
        /// </summary>
        public string state;
    }

    /// <summary>
    /// 定义聊天类型
    /// </summary>
    enum ChatType
    {
        e_none,
        e_world,
        e_self,
    }

    // Use this for initialization
    void Start()
    {
        // Subscribing here rather than in Show keeps history growing while the window is closed.
        NetSocket.s_Instance.NetMsg += NetData;
    }
    void NetData(MsgType id, byte[] body)
    {
        // World talk arrives as "tag#text", e.g. "card#3|7", which splits into tag "card" and
        // state "3|7".
        if (id == MsgType.ID_Talk_World)
        {
            Msg_Int_Str2 data = NetSocket.mSender.DeCode_Msg_Int_Str2(body);
            Base.Log("-->>" + id + ":" +  data.name + ";" + data.state);
            ChatData tempData = new ChatData();
            tempData.id = data.id;
            // Pre-increment, so the first message gets msgId 1.
            tempData.msgId = ++msgCount;
            tempData.msgTag = GetMessageTag(data.state);
            tempData.name = data.name;
            tempData.state = GetMessageText(data.state);
            mWorldChat.Add(tempData);
            // The entry is stored either way; the view is redrawn only once the UI has been built.
            if (mTrans != null)
            {
                SetItem();
            }

            // 界面提示
            UI_Main ui = (UI_Main)DataMng.s_instance.mUI["UI_Main"];
            ui.SetTip(UI_Main.EType.eTalk, true);
        }
        else if (id == MsgType.ID_Talk_Target)
        {
            Msg_Int_Str2 data = NetSocket.mSender.DeCode_Msg_Int_Str2(body);
            Base.Log("-->>" + id + ":" + data.name + ";" + data.state);
            ChatData tempData = new ChatData();
            tempData.id = data.id;
            tempData.msgId = ++msgCount;
            // Private messages keep their state whole and always get the tag "self".
            tempData.msgTag = "self";
            tempData.name = data.name;
            tempData.state = data.state;
            mSelfChat.Add(tempData);

            if (mTrans != null)
            {
                SetItem();
            }
            UI_Main ui = (UI_Main)DataMng.s_instance.mUI["UI_Main"];
            // The main screen shows the latest private line only while it is visible.
            if (ui.isShow)
            {
                ui.SetChat(tempData.name + ":" + data.state);
            }
            // 界面提示
            UI_Main ui2 = (UI_Main)DataMng.s_instance.mUI["UI_Main"];
            ui2.SetTip(UI_Main.EType.eTalk, true);
        }
        else if (id == MsgType.ID_Talk_Broadcast)
        {
            Msg_Int_Str2 data = NetSocket.mSender.DeCode_Msg_Int_Str2(body);
            ChatData tempData = new ChatData();
            tempData.id = data.id;
            tempData.msgId = ++msgCount;
            tempData.msgTag = GetMessageTag(data.state);
            tempData.name = Base.GetLocMsg("system");
            Base.Log("TalkBroadCast:msgId = " + data.id + ", msgTag = " + data.state + ", msgName = " + data.name);
            if (tempData.id == 1)
                tempData.name = Base.GetLocMsg("system");
            // A state such as "card5|12" is read as card id 12, looked up in DataMng.mCardDic, and
            // written into the localized "gongxi" template, with %s replaced by the sender name
            // and %x by the card name.
            if (!string.IsNullOrEmpty(data.state) && data.state.IndexOf("card5|") == 0)
            {
                string name = data.name;
                int mCid = int.Parse(data.state.Split(new char[] { '|' })[1]);
                string mCName = DataMng.mCardDic[mCid].name;
                string message = Base.GetLocMsg("gongxi");
                message = message.Replace("%s", name);
                message = message.Replace("%x", mCName);
                tempData.state = message;
            }
            else
            {
                tempData.state = data.state;
            }
            mWorldChat.Add(tempData);
            if (mTrans != null)
            {
                SetItem();
            }
            // Broadcasts also feed the scrolling banner, along with the world history.
            UI_Broadcast.s_instance.AddMsg(tempData.name + ":" + tempData.state);
        }
        else if (id == MsgType.ID_Talk_Error)
        {
            Base.Log("-->>>对方不在线");
            Msg_Int_Str data = NetSocket.mSender.DeCode_Msg_Int_Str(body);
            // Error id 0 shows the chat error tip and 1 the no-horn tip; any other id is only
            // logged.
            if (data.id == 0)
            {
                UI_Tip.AddTip(Base.GetLocMsg("UI_Chat_err"));
            }
            else if (data.id == 1)
            {
                Base.Log("没有喇叭，不能广播");
                UI_Tip.AddTip(Base.GetLocMsg("Tip_no_broadcast"));
            }
        }
    }

    string GetMessageTag(string message)
    {
        // Text before the first '#'; a message without '#' comes back whole.
        return message.Split(new char[] { '#' })[0];
    }

    string GetMessageText(string message)
    {
        // Text after the first '#', e.g. "world#hi" gives "hi"; with no '#', IndexOf returns -1,
        // the start is 0, and the whole string is kept.
        return message.Substring(message.IndexOf('#') + 1);
    }

    public override void NClick(string cmd)
    {
        base.NClick(cmd);
        if (cmd == "btnExit")
        {
            this.Hide();
            DataMng.s_instance.mUI["UI_Main"].Show();
        }
        else if (cmd == "btnExit2")
        {
            mTrans.FindChild("posFriends").gameObject.SetActive(false);
        }
        else if (cmd == "btnquick")
        {
            if (isShowFriend)
            {
                // The friend panel is hidden by moving it to x -1000 rather than deactivating it;
                // btnWho toggles it the same way.
                mTrans.FindChild("posFriends").localPosition = new Vector3(-1000, 0, 0);
                isShowFriend = false;
            }
            if (isShowQuick)
            {
                mTrans.FindChild("posQuick").gameObject.SetActive(false);
                isShowQuick = false;
            }
            else
            {
                mTrans.FindChild("posQuick").gameObject.SetActive(true);
                isShowQuick = true;
            }
        }
        else if (cmd == "btnworld")
        {
            // Returns early so reselecting the current tab does not rebuild the list.
            if (nowType == ChatType.e_world)
                return;

            if (isShowFriend)
            {
                mTrans.FindChild("posFriends").localPosition = new Vector3(-1000, 0, 0);
                isShowFriend = false;
            }

            nowType = ChatType.e_world;
            mTrans.Find("btnworld/bg").gameObject.SetActive(true);
            mTrans.Find("btnself/bg").gameObject.SetActive(false);
            SetItem();
        }
        else if (cmd == "btnself")
        {
            if (nowType == ChatType.e_self)
                return;

            nowType = ChatType.e_self;
            mTrans.Find("btnworld/bg").gameObject.SetActive(false);
            mTrans.Find("btnself/bg").gameObject.SetActive(true);
            // The target button shows the friend prompt text until a target is picked.
            SetText("btnWho/Label", Base.GetLocMsg("UI_ChatF"));
            SetItem();
        }
        else if (cmd == "btnshow")
        {
            // Card mode disables the input collider so typing is blocked; this UI hides while
            // UI_CardLook is open, and that screen reports back through CallBackCardSelect.
            isShowCard = true;
            mTrans.FindChild("Input").GetComponent<BoxCollider>().enabled = false;
            SetText("Input/Label", string.Empty);

            UI_CardLook ui = (UI_CardLook)DataMng.s_instance.mUI["UI_CardLook"];
            ui.Show(true, this, UI_CardLook.BagType.e_chat);
            this.Hide();
        }
        else if (cmd == "btnSend")
        {
            string text = GetText("Input/Label");  //取输入框的值
            string sendText = string.Empty;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            // "@add:a,b" sends ID_TestAdd with two ints, e.g. "@add:1001,5" gives 1001 and 5, and
            // nothing else is sent.
            if (text.IndexOf("@add:") == 0)
            {
                string name = text.Substring(5, text.Length - 5);
                string[] nameArray = name.Split(new char[] { ',' });
                Base.Log("添加物品" + name);
                NetSocket.mSender.Send_Msg_Int2(MsgType.ID_TestAdd, int.Parse(nameArray[0]), int.Parse(nameArray[1]));
                return;
            }

            if (nowType == ChatType.e_world)
            {
                Base.Log("talk to world");
                sendText = "world#";
                // In card mode the typed text is discarded and the ids are joined instead, e.g.
                // [3,7] gives "card#3|7"; input is re-enabled and the card state reset.
                if (isShowCard)    //如果有需要展示的卡片类型的，将打头的关键字做个调整。
                {
                    sendText = "card#";
                    mTrans.FindChild("Input").GetComponent<BoxCollider>().enabled = true;
                    //拼接展示的卡片信息
                    text = string.Empty;
                    for (int i = 0; i < mCardId.Count; i++)
                    {
                        text += mCardId[i];
                        if (i < mCardId.Count - 1)
                        {
                            text += "|";
                        }
                    }
                    isShowCard = false;
                    mCardId.Clear();
                }
                Base.Log("Input Text is : " + text); 
                Base.Log("Send Text is : " + sendText + text);
                SetText("Input/Label", string.Empty);

                // When the horn checkbox is ticked, the untagged text is also sent as a broadcast,
                // before the tagged world message.
                GameObject objCheckbox = mTrans.Find("Checkbox").gameObject;
                bool s = objCheckbox.GetComponent<UIToggle>().isChecked;
                if (s)
                {
                    NetSocket.mSender.Send_Msg_Int_Str(MsgType.ID_Talk_Broadcast, 0, text);
                }
                NetSocket.mSender.Send_Msg_Int_Str(MsgType.ID_Talk_World, 0, sendText + text);

            }
            else if (nowType == ChatType.e_self)
            {
                Base.Log("talk to self");
                Base.Log("Input Text is : " + text);
                Base.Log("Send Text is : " + sendText + text);
                SetText("Input/Label", string.Empty);
                sendText = "self#";

                // SendSelfMessage sends nothing while no target is set.
                SendSelfMessage(text);
            }
        }
        else if (cmd.IndexOf("say") == 0)
        {
            string text = GetText("posQuick/" + cmd + "/Label");  //取输入框的值
            SetText("Input/Label", text);
            mTrans.FindChild("posQuick").gameObject.SetActive(false);
        }
        else if (cmd == "bgHide")
        {
            mTrans.FindChild("posQuick").gameObject.SetActive(false);
        }
        else if (cmd == "btnShield")
        {
            // The shield state lives in the PlayerPrefs key "shieldo", where 1 means on and a
            // missing key reads as 0; the label, the stored value and the server flag change
            // together.
            int s = PlayerPrefs.GetInt("shieldo");
            if (s == 1)
            {
                SetText("btnShield/Label", Base.GetLocMsg("UI_Chat_no"));
                PlayerPrefs.SetInt("shieldo", 0);
                NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Shield, 0, 0);
            }
            else
            {
                SetText("btnShield/Label", Base.GetLocMsg("UI_Chat_yes"));
                PlayerPrefs.SetInt("shieldo", 1);

                NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Shield, 1, 0);
            }
        }
        else if (cmd == "btnWho")
        {
            // Only works on the private tab; the friend list is rebuilt each time the panel opens.
            if (nowType == ChatType.e_self)
            {
                if (!isShowFriend)
                {
                    mTrans.Find("posFriends").localPosition = new Vector3(0, 0, 0);
                    SetFriendsItem();
                    isShowFriend = true;
                }
                else
                {
                    mTrans.Find("posFriends").localPosition = new Vector3(-1000, 0, 0);
                    isShowFriend = false;
                }
            }
        }
    }

    void SetFriendsItem()
    {
        // Resets the NList and makes one item per friend key; CallBackNList later reads msgID from
        // the clicked item and looks it up in the same dictionary.
        mTrans.FindChild("posFriends").gameObject.SetActive(true);
        Base.Log("ChildCount = " + mFriendList);
        mFriendList.Init();
        mFriendList.Clear(true);
        foreach (int key in UI_Friends.mFriends.Keys)
        {
            Transform item = mFriendList.CreateItem(key);
            item.FindChild("lbName").GetComponent<UILabel>().text = UI_Friends.mFriends[key].name;
        }
        mFriendList.UpdateGrid();
    }

    void SendSelfMessage(string message)
    {
        // No target means the message is dropped silently.
        if (tarID == 0)
            return;

        Base.Log("Target Name is:" + tarName + ", Target Id is:" + tarID);
        NetSocket.mSender.Send_Msg_Int_str2(MsgType.ID_Talk_Target, tarID, tarName, message);

    }

    /// <summary>
    /// Every opening resets to the world tab with both panels closed, sets the shield label from
    /// the stored pref, and fills the quick phrase labels. The list is drawn after a 0.5 s delay.
    /// </summary>
    public override void Show()
    {
        base.Show();
        SetText("posFriends/Label", Base.GetLocMsg("UI_ChatF"));
        int s = PlayerPrefs.GetInt("shieldo");
        if (s == 1)
        {
            SetText("btnShield/Label", Base.GetLocMsg("UI_Chat_yes"));
        }
        else
        {
            SetText("btnShield/Label", Base.GetLocMsg("UI_Chat_no"));
        }

        mFriendList = mTrans.Find("posFriends/NList1").GetComponent<NList>();
        mTrans.FindChild("posFriends").gameObject.SetActive(false);
        mTrans.FindChild("posQuick").gameObject.SetActive(false);
        mTrans.FindChild("posFriends").localPosition = new Vector3(-1000, 0, 0);
        isShowFriend = false;
        isShowQuick = false;
        nowType = ChatType.e_world;
        mTrans.Find("btnworld/bg").gameObject.SetActive(true);
        mTrans.Find("btnself/bg").gameObject.SetActive(false);
        SetText("posQuick/say1/Label", Base.GetLocMsg("UI_Chat1"));
        SetText("posQuick/say2/Label", Base.GetLocMsg("UI_Chat2"));
        SetText("posQuick/say3/Label", Base.GetLocMsg("UI_Chat3"));
        SetText("posQuick/say4/Label", Base.GetLocMsg("UI_Chat4"));
        SetText("posQuick/say5/Label", Base.GetLocMsg("UI_Chat5"));
        Invoke("SetItem", 0.5f);
    }

    /// <summary>
    /// Entry point for other screens: sets the private target, switches to the private tab and
    /// hides the friend panel. It needs mTrans, so the UI must already be built.
    /// </summary>
    public void TalkToOne(int id, string other)
    {
        tarID = id;
        tarName = other;

        nowType = ChatType.e_self;
        mTrans.Find("btnworld/bg").gameObject.SetActive(false);
        mTrans.Find("btnself/bg").gameObject.SetActive(true);
        Base.Log("other name===" + other);
        SetItem();
        SetText("btnWho/Label", other);
        mTrans.FindChild("posFriends").gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置按钮上的喇叭显示，仅作世界聊天才显示。
    /// </summary>
    /// <param name="show"></param>
    void SetSuona(bool show)
    {
        // The horn checkbox, icon and label appear only on the world tab.
        mTrans.FindChild("Checkbox").gameObject.SetActive(show);
        mTrans.FindChild("iconHorn").gameObject.SetActive(show);
        mTrans.FindChild("Label").gameObject.SetActive(show);
    }

    /// <summary>
    /// Clears the text list and rebuilds it from the active history, trimming that history to
    /// maxCount first. CallText is attached as the click callback each time.
    /// </summary>
    void SetItem()
    {
        if (mTrans == null)
            return;
        NTextList mList = mTrans.Find("ChatWindow").GetComponent<NTextList>();
        mList.mCallBack = CallText;
        mList.Clear();

        if (nowType == ChatType.e_self)
        {
            SetSuona(false);

            //先裁剪数量
            int deleteNum = mSelfChat.Count > maxCount ? mSelfChat.Count - maxCount : 0;
            for (int i = 0; i < deleteNum; i++)
            {
                mSelfChat.RemoveAt(0);
            }

            for (int i = 0; i < mSelfChat.Count; i++)
            {
                ChatData data = mSelfChat[i];
                // Private lines are the name, then the localized "talk_to" text, then the message.
                string text = data.name + Base.GetLocMsg("talk_to") + data.state;
                mList.Add(data.msgId, text);
            }

            mList.Rebuild();
        }
        else if (nowType == ChatType.e_world)
        {
            SetSuona(true);
            // Switching to world resets the target button to the localized "word" label.
            SetText("btnWho/Label", Base.GetLocMsg("word"));
            //先裁剪数量
            int deleteNum = mWorldChat.Count > maxCount ? mWorldChat.Count - maxCount : 0;
            for (int i = 0; i < deleteNum; i++)
            {
                mWorldChat.RemoveAt(0);
            }

            for(int i = 0; i < mWorldChat.Count; i++)
            {
                ChatData data = mWorldChat[i];
                string text = string.Empty;
                // Names use NGUI colour markup [FFF000]…[-]; card lines turn their id list into
                // card names through JointCardText.
                if (data.msgTag == "world")
                {
                    text += "[FFF000]" + data.name + "[-]" + ":";
                    text += data.state;
                }
                else if (data.msgTag == "card")
                {
                    text += "[FFF000]" + data.name + "[-]" + ":" + JointCardText(data.state);
                }
                else
                {
                    text += "[FFF000]" + data.name + "[-]" + ":";
                    text += data.state;
                }

                mList.Add(data.msgId, text);
            }

            mList.Rebuild();
        }
    }

    /// <summary>
    /// Only acts on the world tab. It finds the clicked entry by msgId and makes its sender the
    /// temporary target; a card line opens UI_ShowCardList with the id string and hides this UI.
    /// </summary>
    void CallText(int id)
    {
        Base.Log("click===" + id);

        //添加对卡片类消息的点击处理监听。
        ChatData data = null;
        if (nowType == ChatType.e_world)
        {
            foreach (ChatData tdata in mWorldChat)
            {
                if (tdata.msgId == id)
                {
                    data = tdata;
                    tarID = data.id;  //设置点击消息栏后临时目标为对方的id.
                    if (data.msgTag == "card")
                    {
                        Base.Log("你点击了一个卡牌展示的消息。");
                        Base.Log("====>>>" + data.id + "===" + data.name + "===" + data.state);
                        UI_ShowCardList ui = (UI_ShowCardList)DataMng.s_instance.mUI["UI_ShowCardList"];
                        ui.Show(this,data.state);
                        Hide();
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 在私聊时点击聊天者名称的回调
    /// </summary>
    public override void CallBackNList(Transform parent)
    {
        base.CallBackNList(parent);
        // The item's msgID is the friend key that SetFriendsItem passed to CreateItem.
        int id = parent.GetComponent<NListItem>().msgID;

        Base.Log("Name Clicked:" + nowType);
        tarName = UI_Friends.mFriends[id].name;
        tarID = id;
        SetText("btnWho/Label", tarName);

        UI_MsgChatInfo ui = (UI_MsgChatInfo)DataMng.s_instance.mUI["UI_MsgChatInfo"];
        ui.Show(id,tarName);
    }
    /// <summary>
    /// 从CardLook 返回的被选中的卡片
    /// </summary>
    /// <param name="selects"></param>
    public override void CallBackCardSelect(int[] selects)
    {
        // The selections are indexes into UI_Bag.mCardList and are mapped to item ids. The input
        // preview is written after 0.2 s and the list redrawn after 0.5 s. An empty selection
        // leaves card mode.
        base.CallBackCardSelect(selects);
        if (selects.Length > 0)
        {
            Base.Log("+++++");
            mCardId.Clear();
            for (int i = 0; i < selects.Length; i++)
            {
                int cardID = UI_Bag.mCardList[selects[i]].itemid;
                mCardId.Add(cardID);
            }

            Invoke("ParserCardText", 0.2f);
            Invoke("SetItem", 0.5f);
        }
        else
        {
            isShowCard = false;
        }
    }

    /// <summary>
    /// 从UI_MsgInfo 返回的选择的结果。
    /// </summary>
    /// <param name="id"></param>
    /// <param name="isYes"></param>
    public override void CallBackMsg(int id, bool isYes)
    {
        // Switches to the private tab 0.5 s after a yes answer.
        base.CallBackMsg(id, isYes);
        Base.Log("id = " + id + ", isYes = " + isYes);
        if ( isYes )
        {
            Invoke("SetSelf", 0.5f);
        }
    }
    private void SetSelf()
    {
        nowType = ChatType.e_self;
        mTrans.Find("btnworld/bg").gameObject.SetActive(false);
        mTrans.Find("btnself/bg").gameObject.SetActive(true);
        SetItem();
    }
    /// <summary>
    /// 拼接展示请求中的卡片字符消息。 
    /// </summary>
    /// <param name="idArray">跟服务器约定：1|2|3|4 这样的格式.</param>
    /// <returns></returns>
    string JointCardText(string idArray)
    {
        // Expands "3|7" into two names, each wrapped as [ff50b4]<name>[-], between the fixed
        // opening and closing text.
        string text = "展示了";
        //解析转换成卡片id数组
        string[] array = idArray.Split(new char[] {'|'});
        for (int i = 0; i < array.Length; i++ )
        {
            text += "[ff50b4]<";
            text += DataMng.mCardDic[int.Parse(array[i])].name;
            text += ">[-]";
        }
        text += ",大家赶快来膜拜吧！";
        return text;
    }

    string JointRecCardText(string idArray)
    {
        string text = string.Empty;
        return text;
    }

    /// <summary>
    /// 解析卡片id组成的消息文本,将其在返回前转换成可视化文本.
    /// </summary>
    void ParserCardText()
    {
        // Same text without colour tags, written into the input box as a preview; a card send
        // ignores the box and uses mCardId.
        string text = "展示了";
        for (int i = 0; i < mCardId.Count; i++)
        {
            text += "<";
            text += DataMng.mCardDic[mCardId[i]].name;
            text += ">";
        }
        text += ",大家赶快来膜拜吧！";
        SetText("Input/Label", text);
    }

    
    string ParserMessage(string message)
    {
        string text = string.Empty;

        return text;
    }

    /// <summary>
    /// 往网格列表里添加卡片的时候，需要根据不同名字长度计算图片的宽度
    /// </summary>
    /// <param name="nowScaleX"></param>
    /// <param name="nowScaleY"></param>
    /// <param name="label"></param>
    /// <param name="TextWidth"></param>
    /// <param name="TextHeight"></param>
    void GetNameWidth(int nowScaleX, int nowScaleY, UILabel label, ref int TextWidth, ref int TextHeight)
    {
        // Adds up glyph advances scaled by nowScaleX over the font's charSize, e.g. 20/40 gives
        // 0.5, so an advance of 30 adds 15. Missing glyphs add nothing, and the height comes from
        // the first character's glyph only.
        int nameTotalWidth = 0;

        //计算每一个字符的长度 - 新版
        string str_lable = label.text;
        int len_lable = str_lable.Length;
        float factor = (float)nowScaleX / label.font.bmFont.charSize;
        for (int i = 0; i < len_lable; i++)
        {
            char word_lable = str_lable[i];
            BMGlyph mGly_lable = label.font.bmFont.GetGlyph(word_lable);

            if (mGly_lable != null)
            {
                nameTotalWidth += (int)(mGly_lable.advance * factor);
            }

            if (i == 0 && mGly_lable != null)
            {
                TextHeight = mGly_lable.height;
            }
        }

        TextWidth = nameTotalWidth;
    }
}
