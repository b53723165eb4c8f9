/*
 * Task panel with a main list and a bounty list, both driven by server messages. NetData,
 * subscribed in Start, decodes task messages into the mTask dictionary or into PlayerPrefs
 * strings, then schedules SetItem. SetItem rebuilds the visible list for curType from
 * DataMng.mTaskDic, mTask and the stored bounty and finished strings. The bounty board is five
 * type-1 task ids saved as a comma-terminated string under "stask"; FlashTask and SetItem refill
 * it at random. Update counts down a server-given refresh timer, and clicks and dialog answers go
 * back to the server through NetSocket.mSender.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

// 任务系统处理
public class UI_Task : BaseUI {
    /// <summary>
    /// List widget, assigned only in Show; SetItem clears and refills it on each rebuild.
    /// </summary>
    private NList mList;

    /// <summary>
    /// Selects which branch of SetItem builds the list; Show resets it to main, and the btnMain and
    /// btnBounty clicks switch it.
    /// </summary>
    private TaskType curType = TaskType.e_main;
    /// <summary>
    /// Tasks the server has reported as taken, keyed by task id. ID_Task adds or overwrites an
    /// entry and ID_Task_Remove deletes it. Membership here is what marks a task as taken in both
    /// lists.
    /// </summary>
    private Dictionary<int, TaskData> mTask = new Dictionary<int, TaskData>();

    /// <summary>
    /// Refresh countdown in whole steps, set to state minus id by an ID_Task_Flash message and
    /// lowered by one per Update step. While it is above zero, btnRefresh asks for confirmation
    /// first.
    /// </summary>
    private int flashTime;

    /// <summary>
    /// Frame time accumulated since the last countdown step.
    /// </summary>
    private float tickTime;

    /// <summary>
    /// True while the countdown runs; set by ID_Task_Flash, cleared once flashTime drops below
    /// zero.
    /// </summary>
    private bool isFlash;

    /// <summary>
    /// Count shown in lbCount on the bounty list, taken from the id field of an ID_Task_Num
    /// message.
    /// </summary>
    private int mMax_Task_num;

    /// <summary>
    /// Set by the first Show and not reset here. Until then ID_Task_Num only stores the count, and
    /// ID_Task_Flash leaves the finished list alone.
    /// </summary>
    private bool isInitOver;

    void Start() {
        NetSocket.s_Instance.NetMsg += NetData;
    }

    void OnDestroy() {
        // Unsubscribing keeps the socket event from calling NetData on a destroyed panel.
        NetSocket.s_Instance.NetMsg -= NetData;
    }

    /// <summary>
    /// Handler for the socket's NetMsg event; only task message ids are acted on, each decoded as a
    /// Msg_Int2 pair whose two fields mean different things per id.
    /// </summary>
    private void NetData(MsgType id, byte[] body) {
        if (id == MsgType.ID_Task) {
            protoNet.Msg_Int2 data = NetSocket.mSender.DeCode_Msg_Int2(body);
            TaskData task = new TaskData();
            task.id = data.id;
            task.state = (TaskState)data.state;
            // Indexer assignment, so a repeated report for the same id replaces the earlier state
            // instead of throwing.
            mTask[data.id] = task;
            Base.Log("get task=="+task.id+"==="+task.state);
            // SetItem runs two seconds later. Each message schedules its own call, and SetItem
            // does nothing unless the panel is shown.
            Invoke("SetItem", 2);
        }else if(id == MsgType.ID_Task_Finish){
            protoNet.Msg_Int2 data = NetSocket.mSender.DeCode_Msg_Int2(body);
            // Appends the id to the locally stored finished list; mTask is left as it is.
            FinishOne(data.id);
            Invoke("SetItem", 2);
        }else if (id == MsgType.ID_Task_Remove) {
            protoNet.Msg_Int2 data = NetSocket.mSender.DeCode_Msg_Int2(body);
            if(mTask.ContainsKey(data.id)){
                mTask.Remove(data.id);
            }
            Invoke("SetItem", 2);
        }else if (id == MsgType.ID_Task_Num) {
            protoNet.Msg_Int2 data = NetSocket.mSender.DeCode_Msg_Int2(body);
            mMax_Task_num = data.id;
            // Before the first Show the count is stored, but the bounty board is not refilled.
            if (!isInitOver) {
                return;
            }
            //如果当前正在显示赏金列表。更新数量
            if (isShow) {
                string msg = Base.GetLocMsg("UI_Task_left");
                msg = msg.Replace("%s", "" + mMax_Task_num);
                SetText("lbCount",msg);
            }
            // Refills the stored bounty board to five entries, keeping the ones already taken.
            FlashTask();
        }else if (id == MsgType.ID_Task_Flash) {
            //刷新时间到
            protoNet.Msg_Int2 data = NetSocket.mSender.DeCode_Msg_Int2(body);
            // Remaining time is the difference of the two fields; for example, state 3600 and id
            // 3000 give 600 countdown steps.
            flashTime = data.state-data.id;
            isFlash = true;
            if (isInitOver) {
                // A refresh wipes the finished marks, so the new board starts without any.
                ClearFinish();
            }
        }else if (id == MsgType.ID_Task_Error) {
            protoNet.Msg_Int2 data = NetSocket.mSender.DeCode_Msg_Int2(body);
            // Error code 1 opens a message box and code 2 adds a tip; other codes are ignored.
            if (data.id == 1) {
                Base.Log("没有刷新次数了");
                UI_Msg1.s_instance.ShowMsgID("Fail_flash_empty");
            }else if (data.id == 2) {
                Base.Log("元宝不足");
                 
                UI_Tip.AddTip(Base.GetLocMsg("Fail_empty"));
            }
        }
    }

    /// <summary>
    /// Rebuilds the stored bounty board. Saved ids that are also in mTask are kept, and the rest
    /// are replaced by random type-1 tasks until five remain.
    /// </summary>
    private void FlashTask() {
        Base.Log("开始刷新任务");
        //获取当前的.刷新为空的
        string task=GetTask();
        string[] strs = task.Split(',');
        List<int> allTask = new List<int>();
        List<int> curTask = new List<int>();
        //获取所有的悬赏任务
        foreach (int id in DataMng.mTaskDic.Keys) {
            if (DataMng.mTaskDic[id].type == 1) {
                allTask.Add(id);
            } 
        }
        //保留当前已接的任务
        foreach(string n in strs){
            int nn;
            // TryParse skips the empty piece after the trailing comma and any non-numeric text.
            if (int.TryParse(n, out nn)) {
                if (mTask.ContainsKey(nn)) {
                    curTask.Add(nn);
                    // Kept ids leave the pool, so a random pick cannot duplicate them.
                    allTask.Remove(nn);
                }
            }
        }
        // Example: saved "12,15,20,31,40," with 15 and 40 in mTask keeps [15,40], so cha is 3 and
        // three new ids are drawn.
        int cha = 5 - curTask.Count;
        // With five or more taken, nothing is drawn or saved and the stored string stays as it
        // was.
        if (cha > 0) {
            for (int i = 0; i < cha; i++) {
                // Random.Range with int arguments excludes the upper bound, so a non-empty pool
                // always yields a valid index.
                int index = Random.Range(0, allTask.Count);
                int add = allTask[index];
                allTask.Remove(add);
                curTask.Add(add);
            }
            //保存 
            //构造一个 任务字符 
            task = "";
            foreach (int id in curTask) {
                task += id + ",";
            }
            SaveTask(task);
            Base.Log("set task==========" + task);
        }
        if (isShow) {
            Invoke("SetItem", 0.3f);
        }
    }

    /// <summary>
    /// Marks initialisation done and shows the tutorial hint if the new-player flow is at the task
    /// step. It starts on the main list, whose build is scheduled half a second later, with the
    /// bounty-only widgets hidden.
    /// </summary>
    public override void Show() {
        base.Show();
        isInitOver = true;
        mTrans.FindChild("btnA").gameObject.SetActive(false);
        mTrans.FindChild("lbInfo").gameObject.SetActive(false);
        if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_task) {
            mTrans.FindChild("btnA").gameObject.SetActive(true);
            mTrans.FindChild("lbInfo").gameObject.SetActive(true);
            mTrans.FindChild("lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Task_Info1");
        }
        mList = mTrans.FindChild("NList").GetComponent<NList>();
        curType = TaskType.e_main;
        Invoke("SetItem",0.5f);
        MusicMng.s_instance.PlayBg("jiemianbeijing");
        mTrans.Find("btnBounty/bg").gameObject.SetActive(false);
        mTrans.FindChild("btnRefresh").gameObject.SetActive(false);
        mTrans.FindChild("Cube2").gameObject.SetActive(false);
        mTrans.FindChild("bgBottom").gameObject.SetActive(false);
        SetText("lbCount", "");
        SetText("lbTime", "");
    }

    /// <summary>
    /// Rebuilds mList for curType while the loading panel is up. Both branches read names,
    /// descriptions and rewards from DataMng.mTaskDic and use mTask to tell taken tasks apart.
    /// </summary>
    private void SetItem() {
        if (!isShow) {
            return;
        }
        DataMng.s_instance.mUI["UI_Loading"].Show();
        if (curType == TaskType.e_main) {
            mTrans.Find("btnMain/bg").gameObject.SetActive(true);
            mTrans.Find("btnBounty/bg").gameObject.SetActive(false);
            mTrans.FindChild("btnRefresh").gameObject.SetActive(false);
            mTrans.FindChild("Cube2").gameObject.SetActive(false);
            mTrans.FindChild("bgBottom").gameObject.SetActive(false);
            //主任务列表 也是从 任务数据获取
            //通过判断开始一个任务达成连锁的日常任务
            mList.Clear();
            if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_task) {
                // During the tutorial the main list holds a single item with id 0, which the
                // button handler recognises to advance the tutorial.
                Transform tr = mList.CreateItem(0);
            } else {
                bool isAllOver = true;
                //开始判断哪些是完成的。
                bool hasPass = false;
                // Main list: every non-type-1 task in the dictionary's enumeration order, starting
                // from the first one found in mTask. Earlier ones are skipped because hasPass
                // stays false until then.
                foreach (int id in DataMng.mTaskDic.Keys) {
                    if (DataMng.mTaskDic[id].type == 1) {
                        continue;
                    }
                    //检查是否已经采用,只有采用以后的才继续显示
                    if (mTask.ContainsKey(id)) {
                        hasPass = true;
                    }
                    if (!hasPass) {
                        //跳过后面未到的
                        continue;
                    }
                    Transform tr = mList.CreateItem(id);
                    tr.FindChild("lbName").GetComponent<UILabel>().text = DataMng.mTaskDic[id].name;
                    tr.FindChild("lbTaskInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Task_need") + ":" + DataMng.mTaskDic[id].taskInfo;
                    tr.FindChild("lbGift").GetComponent<UILabel>().text = GetGift(id);
                    //默认都关闭
                    tr.FindChild("btnGiveup").gameObject.SetActive(false);
                    tr.FindChild("btnAccept").gameObject.SetActive(false);
                    tr.FindChild("btnFinish").gameObject.SetActive(false);
                    tr.FindChild("lbFinish").GetComponent<UILabel>().text = "";
                    if (!mTask.ContainsKey(id)) {
                        // An untaken entry reads as finished only while no earlier shown entry was
                        // getting or finished. Example: keys 1, 2 and 3 with only 2 taken and
                        // getting: 1 is skipped, 2 gets a greyed receive button, and 3 gets an
                        // empty label.
                        if (isAllOver) {
                            tr.FindChild("lbFinish").GetComponent<UILabel>().text = Base.GetLocMsg("finish");
                        } else {
                            tr.FindChild("lbFinish").GetComponent<UILabel>().text = "";
                        }
                        tr.FindChild("btnReceive").gameObject.SetActive(false);
                    } else {
                        if (mTask[id].state == TaskState.e_getting) {
                            isAllOver = false;
                            // The disabled collider is also the flag CallBackNList(tr) checks
                            // before showing the not-ready tip.
                            tr.FindChild("btnReceive").GetComponent<BoxCollider>().enabled = false;
                            tr.Find("btnReceive/Background").GetComponent<UISprite>().spriteName = "fime12";
                        } else if (mTask[id].state == TaskState.e_finish) {
                            isAllOver = false;
                            tr.FindChild("lbFinish").GetComponent<UILabel>().text = Base.GetLocMsg("finish");
                        }
                    }
                }
            }
            mList.UpdateGrid();

            SetText("lbCount", "");
            SetText("lbTime", "" );
            UIPanel panel = mTrans.FindChild("NList").GetComponent<UIPanel>();
            panel.baseClipRegion = new Vector4(0, -8, 618, 840);
        } else if (curType == TaskType.e_bounty) {
            mTrans.Find("btnMain/bg").gameObject.SetActive(false);
            mTrans.Find("btnBounty/bg").gameObject.SetActive(true);
            mTrans.FindChild("btnRefresh").gameObject.SetActive(true);
            mTrans.FindChild("Cube2").gameObject.SetActive(true);
            mTrans.FindChild("bgBottom").gameObject.SetActive(true);
            mList.Clear();
            // Ids finished since the last refresh. FinishOne stores them without a trailing comma,
            // and TryParse accepts either form.
            string finishString = GetFinish();
            List<int> doneFinish = new List<int>();
            if (!string.IsNullOrEmpty(finishString)) {
                string[] over = finishString.Split(',');
                foreach (string n in over) {
                    int nn;
                    if (int.TryParse(n, out nn)) {
                        doneFinish.Add(nn);
                    }
                }
            }
            //获得悬赏任务
            string task = GetTask();
            Base.Log("++++++++++++" + task);
            //如果没有任务
            if (string.IsNullOrEmpty(task)) {
                //重新分配 随机
                List<int> another = new List<int>();
                foreach (int n in DataMng.mTaskDic.Keys) {
                    if (DataMng.mTaskDic[n].type == 1) {
                        Base.Log("任务=" + n);
                        another.Add(n);
                    }
                }
                task = "";
                for (int i = 0; i < 5; i++) {
                    int index = UnityEngine.Random.Range(0, another.Count);
                    int add = another[index];
                    another.RemoveAt(index);
                    task += add + ",";
                }
                SaveTask(task);
                Base.Log("新的赏金任务" + task);
            }
            string[] strs = task.Split(',');
            Base.Log("当前的任务==="+task);
            Base.Log("完成的任务==="+finishString);
            for (int i = 0; i < strs.Length; i++) {
                //最后一个是空的
                if (i == strs.Length - 1) {
                    break;
                }
                int id = int.Parse(strs[i]);
                Transform tr = mList.CreateItem(id);
                tr.FindChild("lbName").GetComponent<UILabel>().text = DataMng.mTaskDic[id].name;
                tr.FindChild("lbTaskInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Task_need") + ":" + DataMng.mTaskDic[id].taskInfo;
                tr.FindChild("lbGift").GetComponent<UILabel>().text = GetGift(id);
                //如果已经接任务。显示
                if (mTask.ContainsKey(id)) {
                    Base.Log("已接的任务，显示放弃,提交，完成。"+id);
                    tr.FindChild("btnAccept").gameObject.SetActive(false);
                    // A taken task in the finish state keeps its receive button and loses
                    // btnFinish; any other state keeps btnFinish and loses receive.
                    if (mTask[id].state == TaskState.e_finish) {
                        tr.FindChild("btnFinish").gameObject.SetActive(false);
                    } else {
                        tr.FindChild("btnReceive").gameObject.SetActive(false);
                    }
                    tr.FindChild("lbFinish").GetComponent<UILabel>().text = "";
                } else {
                    Base.Log("未接的显示接受" + id);
                    // An untaken id already finished since the refresh is labelled finished, and
                    // its accept button is hidden.
                    if (doneFinish.Contains(id)) {
                        Base.Log("over have="+id);
                        tr.FindChild("lbFinish").GetComponent<UILabel>().text = Base.GetLocMsg("finish");
                        tr.FindChild("btnAccept").gameObject.SetActive(false);
                    } else {
                        tr.FindChild("lbFinish").GetComponent<UILabel>().text = "";
                    }
                    tr.FindChild("btnGiveup").gameObject.SetActive(false);
                    tr.FindChild("btnReceive").gameObject.SetActive(false);
                    tr.FindChild("btnFinish").gameObject.SetActive(false);
                }

            }
            mList.UpdateGrid();
            string msg = Base.GetLocMsg("UI_Task_left");
            // The %s placeholder in the localised text is replaced by mMax_Task_num.
            msg = msg.Replace("%s","" + mMax_Task_num);
            SetText("lbCount", msg);
            SetText("lbTime", "");
            UIPanel panel = mTrans.FindChild("NList").GetComponent<UIPanel>();
            // The bounty clip region starts 55 higher and is 118 shorter than the main one (y 47,
            // height 722), leaving room for the bottom widgets enabled above.
            panel.baseClipRegion = new Vector4(0, -8+55, 618, 840-118);
        }
        DataMng.s_instance.mUI["UI_Loading"].Hide();
    }

    /// <summary>
    /// Builds the reward text: money, plus the rmb amount only when it is above zero, then a second
    /// line with experience cast to int and the friend value.
    /// </summary>
    private string GetGift(int taskID) {
        string str = Base.GetLocMsg("money") + " " + DataMng.mTaskDic[taskID].minMoney;
        if (DataMng.mTaskDic[taskID].rmb > 0) {
            str += "  " + Base.GetLocMsg("rmb") + " " + DataMng.mTaskDic[taskID].rmb;
        }
        str += "\n"+Base.GetLocMsg("Drop_exp")+" " + (int)DataMng.mTaskDic[taskID].minExp;
        str += "  " + Base.GetLocMsg("UI_Recruiter_Lb2")+" " + DataMng.mTaskDic[taskID].friend;
        return str;
    }

    /// <summary>
    /// The bounty board is kept in PlayerPrefs under "stask", so it persists between runs until
    /// FlashTask or SetItem rewrites it.
    /// </summary>
    private void SaveTask(string data) {
        PlayerPrefs.SetString("stask", data);
    }
    //返回当前的
    private string GetTask() {
        return PlayerPrefs.GetString("stask");
    }
    //完成的
    private string GetFinish() {
        return PlayerPrefs.GetString("finishT");
    }
    //保存完成的
    private void SaveFinish(string data) {
        PlayerPrefs.SetString("finishT", data);
    }
    //清除完成
    private void ClearFinish() {
        Base.Log("----------- clear ----------");
        PlayerPrefs.DeleteKey("finishT");
    }
    //完成一个
    private void FinishOne(int id) {
        string finish = GetFinish();
        if (!string.IsNullOrEmpty(finish)) {
            finish = finish + "," + id;
            SaveFinish(finish);
        } else {
            SaveFinish("" + id);
        }
    }

    /// <summary>
    /// Counts the refresh timer down one step each time accumulated frame time passes one second.
    /// The remainder above one second is dropped, so steps can lag slightly behind real time. Text
    /// changes only while the bounty list is visible, and 00:00 is written once flashTime goes
    /// below zero.
    /// </summary>
    void Update() {
        if (isFlash) {
            tickTime += Time.deltaTime;
            if (tickTime > 1) {
                tickTime = 0;
                flashTime--;
                if (isShow && curType == TaskType.e_bounty) {
                    string time = UI_Main.GetTimeInt(flashTime);
                    SetText("lbTime", Base.GetLocMsg("UI_Task_time") + time);
                }
                if (flashTime < 0) {
                    isFlash = false;
                    if (isShow) {
                        SetText("lbTime", Base.GetLocMsg("UI_Task_time") + "00:00");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every button is ignored during the tutorial task step. Switching lists rebuilds at once
    /// rather than through Invoke.
    /// </summary>
    public override void NClick(string cmd) {
        base.NClick(cmd);
        //新手引导中这个界面的按钮失效
        if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_task) {
            return;
        }
        if (cmd == "btnExit") {
            DataMng.s_instance.mUI["UI_Main"].Show();
            Hide();
        } else if (cmd == "btnMain") {
            Base.Log("show main task list.");
            curType = TaskType.e_main;
            SetItem();
        } else if (cmd == "btnBounty") {
            Base.Log("show bounty task list.");
            curType = TaskType.e_bounty;
            SetItem();
        } else if (cmd == "btnRefresh") {
            //刷新任务  等待时间显示
            Base.Log("refresh the bounty task.");
            // While the countdown is running, a confirmation dialog with id -1 is shown; a yes
            // answer reaches FindNext through CallBackMsg.
            if (flashTime > 0) {
                UI_Msg2.s_instance.ShowMsg(this, -1, Base.GetLocMsg("UI_task_1"));
            } else {
                FindNext();
            } 
        }
    }

    /// <summary>
    /// Asks the server for a new bounty board unless all five stored ids are taken. NetData handles
    /// the ID_Task_Flash message, starting the countdown and clearing finished marks.
    /// </summary>
    private void FindNext() {
        //先判断是否可以被刷新
        string task = GetTask();
        string[] curTask = task.Split(',');
        int acceptedCount = 0;
        foreach (string n in curTask) {
            int nn;
            if (int.TryParse(n, out nn) && mTask.ContainsKey(nn)) {
                acceptedCount++;
            }
        }
        if (acceptedCount == 5) {
            UI_Msg1.s_instance.ShowMsgID("UI_task_2");
        } else {
            Base.Log("可以刷新");
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Task_Flash, 0, 0);
        }
    }

    public override void CallBackMsg(int id,bool isYes) {
        base.CallBackMsg(id, isYes);
        if (!isYes) {
            return;
        }
        // Id -1 is reserved for the refresh confirmation, which no task id can be. Any other id is
        // a task id from the finish dialog.
        if (id == -1) {
            //刷新确认
            Base.Log("====update=="+isYes);
            FindNext();
        } else {
            //完成任务
            //交任务
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Task_Finish, id,2);
        }
    }

    /// <summary>
    /// Row click: a row whose receive collider SetItem disabled (a main task still in the getting
    /// state) shows a not-ready tip.
    /// </summary>
    public override void CallBackNList(Transform tr) {
        base.CallBackNList(tr);
        int id = tr.GetComponent<NListItem>().msgID;
        Base.Log("click task=="+id);
        //做可以交换的判断
        //可接的时候按钮灰色
        if (!tr.FindChild("btnReceive").GetComponent<BoxCollider>().enabled) {
            UI_Tip.AddTip(Base.GetLocMsg("UI_Task_no"));
        }
    }

    /// <summary>
    /// Row button handler. During the tutorial, only btnReceive1 on item 0 advances to the next
    /// tutorial state and every other press is swallowed. Otherwise each button sends its request
    /// with the row's task id.
    /// </summary>
    public override void CallBackNList(Transform parent,string btnName) {
        base.CallBackNList(parent, btnName);
        if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_task) {
            if (parent.GetComponent<NListItem>().msgID == 0 && btnName == "btnReceive1") {
                mTrans.FindChild("lbInfo").gameObject.SetActive(false);
                mTrans.FindChild("btnA").gameObject.SetActive(false);
                UI_Begin.ChangeState(true, this, UI_Begin.NewPlayerState.e_main_c);
            }
            return;
        }
        int taskID = parent.GetComponent<NListItem>().msgID;
        if (btnName == "btnAccept") {
            //接受任务
            Base.Log("accept bounty task: " + parent.GetComponent<NListItem>().msgID);
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Task, taskID, 0);
        } else if (btnName == "btnGiveup") {
            //放弃任务
            Base.Log("give up bounty task: " + parent.GetComponent<NListItem>().msgID);
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Task_Remove, taskID, 0);
        } else if (btnName == "btnReceive") {
            //提交任务 
            Base.Log("提交 task: " + parent.GetComponent<NListItem>().msgID);
            if (curType == TaskType.e_bounty) {
                NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Task_Finish, taskID, 1);
            } else if (curType == TaskType.e_main) {
                //要做检查是否可以完成
                if (mTask[taskID].state == TaskState.e_finish) {
                    NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Task_Finish, taskID, 1);
                }
            }
        } else if (btnName == "btnFinish") {
            //完成任务
            Base.Log("receive bounty task: " + parent.GetComponent<NListItem>().msgID);
            // Opens a yes/no dialog keyed by the task id; CallBackMsg sends the finish request on
            // yes.
            UI_Msg2.s_instance.ShowMsg(this,taskID, Base.GetLocMsg("UI_Task_fini"));
        }
    }
    //null=0 ing=1  finish=2
    public enum TaskState {
        e_getting=1,
        e_finish=2
    }

    /// <summary>
    /// One mTask entry: the task id and the state the server last reported for it.
    /// </summary>
    public class TaskData {
        public int id;
        public TaskState state;
    }

    #region task type
    /// <summary>
    /// Unnumbered members continue the count, so e_flashtime is 2 and e_main is 3.
    /// </summary>
    private enum TaskType {
        e_bounty = 1,
        e_flashtime,
        e_main,
        
    }
    #endregion
}
