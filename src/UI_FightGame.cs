/*
 * Runs a 5-row by 6-column match-three board for a fight screen, driven each frame by Update
 * through the FType phase in nowType. The player presses a cell and drags a marker whose trigger
 * swaps gems with each cell it enters. On release or timeout, CheckX and CheckY collect runs of
 * three or more into numbered groups in mCheckRes, UpdateDelete removes one group per tick and
 * reports it to the FightFun callback, Fill drops and spawns gems, UpdateFill animates the fall,
 * and Check runs again until no run remains. mSlots, keyed row*10+column, is the state all of
 * these share. Show must be called first, and the Delete90x methods push fixed line patterns
 * through the same delete and fill path as group 100.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Slot objects are named by their key and their detached cubes carry the same name, so names
/// passed to NPress and MyTriggerEnter parse straight back to mSlots keys.
/// </summary>
public class UI_FightGame : BaseUI
{

    /// <summary>
    /// Kind of fight, held in the static mUIType; in this class only e_pve is tested, to allow
    /// BornOne markers on refilled gems.
    /// </summary>
    public enum FightType
    {
        e_none,
        e_pve,
        e_calraVik1,
        e_calraVik2,
        e_calraVik3,
        e_calraVik4,
        e_calraVik5,
        e_calraVik6,
        e_gameOver,
    }
    /// <summary>
    /// Turn phase in mType. Here it goes from e_init (set by Show) to e_myTurn once the first board
    /// settles, and to e_myEffect after a player move resolves. NPress accepts input only in
    /// e_myTurn, and e_init shortens delete ticks, snaps falls and suppresses FightOne.
    /// </summary>
    public enum GameType
    {
        e_none,
        e_init,
        e_reset,
        e_myTurn,
        e_myEffect,
        e_otherBeHit,
        e_otherTurn,
        e_otherEffect,
        e_myBeHit,
        e_over,
    }

    public GameType mType;
    FightFun mFun=null;
    /// <summary>
    /// Delete Move Fill
    /// </summary>	
    public enum FType
    {
        e_none,
        e_create,
        e_waitMove,
        e_move,
        e_reset,
        e_overMove,
        e_delete,
        e_fill,
        e_wait,
    }
    /// <summary>
    /// Board phase dispatched by Update: e_wait is idle, e_waitMove is pressed without a swap,
    /// e_move follows the first swap, and e_reset and e_overMove wait for swap animations after
    /// release. e_delete and e_fill then alternate with Check until no match remains; e_create is
    /// set only while Create builds the board.
    /// </summary>
    public FType nowType;
    
    /// <summary>
    /// Key string of the cell the drag currently sits on; Change updates it, so each new cell
    /// entered swaps with the last one and one drag can push a gem along a path.
    /// </summary>
    string oldName = string.Empty;
    /// <summary>
    /// Keys of slots whose gem is still offset and being moved back to centre by UpdateMoveChild;
    /// e_reset and e_overMove wait for this to empty, and MyTriggerEnter ignores cells listed here.
    /// </summary>
    List<int> mMoveTrans = new List<int>();
    /// <summary>
    /// The hit marker that follows the pointer during a drag; it carries the Enter trigger
    /// component and the timeout Progress slider, and is parked at x -500 when no drag is active.
    /// </summary>
    Transform mNowSlot;
    /// <summary>
    /// Name of the cell under the finger; its gem keeps the highlighted sprite and gets a faster
    /// return step in UpdateMoveChild.
    /// </summary>
    string mNowSlotID = string.Empty;
    /// <summary>
    /// Number of gem types; new gems get a random type from 1 to this value inclusive.
    /// </summary>
    int maxType=0;
    /// <summary>
    /// Speed scale shared by the fall in UpdateFill and the swap return in UpdateMoveChild.
    /// </summary>
    public float mDropSpeed = 60.0f;

    /// <summary>
    /// Per-cell state. trans is the fixed slot object, and its first child is the gem. h and isUp
    /// drive the swap arc. group1 holds the cell's first match group, or -1 while its gem falls
    /// after Fill, and group2 holds a second group when a vertical run crosses a horizontal one.
    /// </summary>
    public class SlotData
    {
        public int key;
        public int type;
        public Transform trans;
        public float h;
        public bool isUp;
        public int group1;
        public int group2;
    }
    /// <summary>
    /// Cells keyed row*10+column with rows 1-5 and columns 1-6, e.g. row 3 column 4 is 34; many
    /// loops rebuild keys with that formula.
    /// </summary>
    public Dictionary<int, SlotData> mSlots = new Dictionary<int, SlotData>();
    /// <summary>
    /// Template: btn0 while Create builds the slots, then btn0/group, the gem template that Fill
    /// instantiates.
    /// </summary>
    Transform mClone;
    /// <summary>
    /// Collider cubes taken out of each slot; SetNotMove toggles them and Hide destroys them.
    /// </summary>
    List<Transform> outLs = new List<Transform>();
    /// <summary>
    /// Groups cleared since the current drag began (reset on the first swap), passed to FightOver;
    /// a group-100 pass overwrites it with that group's size.
    /// </summary>
    int combo = 0;

    /// <summary>
    /// Passing true shows bg1 and disables every cell cube collider, so the marker can no longer
    /// trigger swaps; false hides bg1 and re-enables them. Does nothing before the UI has a
    /// transform.
    /// </summary>
    public void SetNotMove(bool isMove)
    {
        if (mTrans == null)
        {
            return;
        }
        Base.Log("set not move=="+isMove);
        mTrans.FindChild("bg1").gameObject.SetActive(isMove);
        for (int i = 0; i < outLs.Count; i++)
        {
            outLs[i].GetComponent<BoxCollider>().enabled = !isMove;
        }
    }

    public static bool synolinTest=false;
    public static FightType mUIType=FightType.e_none;
    /// <summary>
    /// When the static synolinTest flag is set, opens the UI_FightPVE screen two seconds after this
    /// component starts.
    /// </summary>
    IEnumerator Start()
    {
        if (synolinTest)
        {
            yield return new WaitForSeconds(2);
            DataMng.s_instance.mUI["UI_FightPVE"].Show();
        }
    }

    public static bool isHard = false;
    /// <summary>
    /// Clears slot data so the next Create allocates it again, and destroys the cubes explicitly
    /// because Create unparented them from this panel.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        if (mSlots.Count > 0)
        {
            mSlots.Clear();
        }
        if (outLs.Count > 0)
        {
            foreach (Transform one in outLs)
            {
                if (one != null)
                {
                    Destroy(one.gameObject);
                }
            }
            outLs.Clear();
        }
    }

    /// <summary>
    /// Entry point: stores the FightFun callback that receives all board results, takes the number
    /// of gem types from count and puts mType in e_init. Create is delayed 0.3 seconds through
    /// Invoke. The btn0 template is hidden here, and Create activates each copy it makes.
    /// </summary>
    public void Show(FightFun fun,int count)
    {
        Show();
        mFun = fun;
        mType = GameType.e_init;
        wantCount = count;
        mNowSlot = mTrans.FindChild("hit");
        mNowSlot.FindChild("Progress").gameObject.SetActive(false);
        mTrans.FindChild("bg1").gameObject.SetActive(false);
        Invoke("Create", 0.3f);
        mTrans.FindChild("btn0").gameObject.SetActive(false);
    }
    /// <summary>
    /// Builds the grid from the btn0 template, one copy per cell, placed 103 units right per column
    /// and 96 down per row, so key 11 sits on the template and key 56 at (515, -384) from it.
    /// SlotData entries are allocated only when mSlots is empty. Ends with Check, which in e_init
    /// keeps clearing and refilling the random board until no run is left.
    /// </summary>
    void Create()
    {

        int maxType = wantCount;
        this.maxType = maxType;
        if (mSlots.Count == 0)
        {
            //create all
            for (int i = 1; i <= 5; i++)
            {
                for (int j = 1; j <= 6; j++)
                {
                    SlotData temp = new SlotData();
                    temp.type = 0;
                    temp.trans = null;
                    temp.h = 0;
                    mSlots.Add(i * 10 + j, temp);
                }
            }
        }
        nowType = FType.e_create;
	
        mClone = mTrans.FindChild("btn0");
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                // Random.Range with int arguments excludes the upper bound, so this yields
                // 1..maxType.
                int type = Random.Range(1, maxType + 1);
                Transform now = Instantiate(mClone) as Transform;
                now.parent = mClone.parent;
                now.localPosition = mClone.localPosition;
                now.eulerAngles = mClone.eulerAngles;
                now.localScale = mClone.localScale;
                now.gameObject.SetActive(true);
                now.localPosition = mClone.localPosition + new Vector3(j * 103, -i * 96, 0);
                int key = (i + 1) * 10 + (j + 1);
                mSlots[key].key = key;
                mSlots[key].type = type;
                mSlots[key].trans = now;
                mSlots[key].group1 = 0;
                mSlots[key].group2 = 0;
                now.name = string.Empty+key;
                mFun.SetOneSlot(key);

                Transform tempCube = now.FindChild("Cube");
                // The cube is detached from its slot, keeping its world position, and moved to the
                // Move layer; outLs keeps track of it.
                tempCube.parent=null;
                tempCube.gameObject.layer =LayerMask.NameToLayer("Move");
                tempCube.name = string.Empty + key;
                outLs.Add(tempCube);
            }
        }
        mClone.gameObject.SetActive(false);
        // From here on mClone is the gem template used by Fill.
        mClone = mTrans.FindChild("btn0/group");
        Check();
    }

    /// <summary>
    /// Pending match groups: group id to cell keys. Ids from CheckX and CheckY start at 1,
    /// DeleteReset uses 100, and UpdateDelete handles ids of 100 or more differently.
    /// </summary>
    Dictionary<int, List<int>> mCheckRes = new Dictionary<int, List<int>>();
    int checkIndex;
    float deleteTime;
    /// <summary>
    /// Clears all groups and group marks, then scans each row for runs of three or more equal
    /// types, recording each run as a new group and setting group1 on its cells. Must run before
    /// CheckY, which appends to the same dictionary and continues the same index.
    /// </summary>
    void CheckX()
    {
        mCheckRes.Clear();
        checkIndex = 1;
        for (int i = 1; i <= 5; i++)
        {
            for (int j = 1; j <= 6; j++)
            {
                mSlots[i * 10 + j].group1 = 0;
                mSlots[i * 10 + j].group2 = 0;
            }
        }
        for (int i = 1; i <= 5; i++)
        {
            // Only columns 1-4 can start a run of three in a six-wide row.
            for (int j = 1; j <= (6 - 2); j++)
            {   
                int one = mSlots[i * 10 + j].type;
                int total = 0;
                for (int k = j; k <= 6; k++)
                {
                    if (one == mSlots[i * 10 + k].type)
                    {
                        total++;
                    }
                    else
                    {
                        break;
                    }
                }
                if (total >= 3)
                {
                    one = mSlots[i * 10 + j].type;
                    mCheckRes[checkIndex] = new List<int>();
                    for (int k = j; k <= 6; k++)
                    {
                        int key = i * 10 + k;
                        if (one == mSlots[key].type)
                        {
                            mCheckRes[checkIndex].Add(key);
                            mSlots[key].group1 = checkIndex;
                            // Advancing j inside the run moves the outer scan past the matched
                            // cells so the run is not recorded again from its second cell; the
                            // loop's own increment then moves one further.
                            j++;
                            // Cells carrying a BornOne marker extend the current group to all
                            // cells of the same type.
                            CheckLightEffect(key);
                        }
                        else
                        {
                            break;
                        }
                    }
                    checkIndex++;
                }
            }
        }
    }
    /// <summary>
    /// Column pass with the same rules, with rows 1-3 as run starts. A cell already in a horizontal
    /// group keeps it in group1 and gets this vertical group in group2; UpdateDelete uses that link
    /// to merge crossing runs into one strike.
    /// </summary>
    void CheckY()
    {

        for (int i = 1; i <= 6; i++)
        {
            for (int j = 1; j <= (5 - 2); j++)
            {
                int one = mSlots[j * 10 + i].type;
                int total = 0;
                for (int k = j; k <= 5; k++)
                {
                    if (one == mSlots[k * 10 + i].type)
                    {
                        total++;
                    }
                    else
                    {
                        break;
                    }
                }
                if (total >= 3)
                {
                    one = mSlots[j * 10 + i].type;
                    mCheckRes[checkIndex] = new List<int>();
                    for (int k = j; k <= 5; k++)
                    {
                        int key = k * 10 + i;
                        if (one == mSlots[key].type)
                        {
                            mCheckRes[checkIndex].Add(key);
                            if (mSlots[key].group1 > 0)
                            {
                                mSlots[key].group2 = checkIndex;
                            }
                            else
                            {
                                mSlots[key].group1 = checkIndex;
                            }
                            j++;
                            CheckLightEffect(key);
                        }
                        else
                        {
                            break;
                        }
                    }
                    checkIndex++;
                }
            }
        }
    }
    /// <summary>
    /// Finds all runs. With none the board is settled: during e_init it hands over to the player
    /// through InitOver, otherwise it reports combo through FightOver and moves to e_myEffect. With
    /// any group it enters e_delete and restarts the delete timer.
    /// </summary>
    void Check()
    {
        CheckX();
        CheckY();
        if (mCheckRes.Count == 0)
        {
            Base.Log("res over");
            nowType = FType.e_wait;

            if (mType == GameType.e_init)
            {
                Base.Log("create over==="+mUIType);
                mType = GameType.e_myTurn;
                mFun.InitOver();
            }
            else
            {
                mFun.FightOver(combo);
                mType = GameType.e_myEffect;
                timePass = 0;
            }
            Base.Log("none===max combo" + combo);
        }
        else
        {
            Base.Log("FType.e_delete==");
            nowType = FType.e_delete;
            deleteTime = 0;
        }
    }
    /// <summary>
    /// Clears one group per tick, every 0.25 seconds or every 0.1 during e_init. Once mCheckRes is
    /// empty it switches to e_fill and calls Fill on that tick; Destroy takes effect at the end of
    /// a frame, so gems removed on earlier ticks are gone by then.
    /// </summary>
    void UpdateDelete()
    {
        deleteTime += Time.deltaTime;
        float needTime = 0.25f;
        if (mType == GameType.e_init)
        {
            needTime = 0.1f;
        }
        if (deleteTime > needTime)
        {
            deleteTime = 0;
            if (mCheckRes.Count == 0)
            {
                nowType = FType.e_fill;
                Base.Log("fill change==" + nowType);
                Fill();
            }
            else
            {
                int keyCount = 0;
                int type = 0;
                List<Vector3> outPos = new List<Vector3>();
                Base.Log("111--->>" + mCheckRes.Count);
                // Only the first key is handled: the body ends with break, so each tick strikes
                // one group.
                foreach (int key in mCheckRes.Keys)
                {
                    keyCount = mCheckRes[key].Count;
                    Base.Log("222==="+keyCount+"==="+key);
                    foreach (int one in mCheckRes[key])
                    {
                        // A cell shared with a vertical group pulls that whole group into this
                        // strike. E.g. row group 1 = 11,12,13 and column group 2 = 13,23,33:
                        // reaching 13 adds 3 to keyCount, making 6, destroys group 2's gems and
                        // removes it so it is not struck again alone.
                        int other = mSlots[one].group2;
                        //link delete
                        if (other > 0 && mCheckRes.ContainsKey(other))
                        {
                            Base.Log("other==="+other);
                            keyCount += mCheckRes[other].Count;
                            foreach (int oth in mCheckRes[other])
                            {
                                outPos.Add(mSlots[oth].trans.position);
                                Destroy(mSlots[oth].trans.GetChild(0).gameObject);
                            }
                            mCheckRes.Remove(other);
                        }
                        type = mSlots[one].type;
                        // Groups from DeleteReset (id 100 and up) report each cell as its own
                        // strike of count 3 with only that cell's position, and set combo to the
                        // group size.
                        if (key >= 100)
                        {
                            combo = keyCount;
                            outPos.Clear();
                            if (mSlots[one].trans.childCount > 0)
                            {
                                outPos.Add(mSlots[one].trans.position);
                                Destroy(mSlots[one].trans.GetChild(0).gameObject);
                            }
                            
                            mFun.FightOne(type, 3, outPos);
                        }
                        else
                        {
                            if (mSlots[one].trans.childCount > 0)
                            {
                                outPos.Add(mSlots[one].trans.position);
                                Destroy(mSlots[one].trans.GetChild(0).gameObject);
                            }
                        }
                    }
                    mCheckRes.Remove(key);
                    // A normal group counts one combo and is reported once with its size; type is
                    // that of the last cell read. Nothing is reported while the initial board
                    // settles.
                    if (key < 100)
                    {
                        combo++;
                        if (mType != GameType.e_init)
                        {
                            mFun.FightOne(type, keyCount, outPos);
                        }      
                    }
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Closes gaps column by column, walking from the bottom row 5 upward. An empty slot takes the
    /// nearest gem above it by reparenting, which empties that upper slot so it is filled later in
    /// the same walk; when nothing is above, a new gem is created. Every filled slot gets group1 -1
    /// so UpdateFill animates its gem into place.
    /// </summary>
    void Fill()
    {
        Base.Log("Fill="+mClone);
        int width = mClone.FindChild("bg").GetComponent<UISprite>().width;
        for (int i = 1; i <= 6; i++)
        {
            int posNum = 0;
            for (int j = 5; j > 0; j--)
            {
                int key = j * 10 + i;
                if (mSlots[key].trans.childCount == 0)
                {
                    bool hasHit = false;
                    for (int n = j; n > 0; n--)
                    {
                        int other = n * 10 + i;
                        if (mSlots[other].trans.childCount > 0)
                        {
                            // Setting parent keeps the gem's world position, so it starts above
                            // the new slot and falls in UpdateFill.
                            mSlots[other].trans.GetChild(0).parent = mSlots[key].trans;
                            mSlots[key].type = mSlots[other].type;
                            hasHit = true;
                            break;
                        }
                    }
                    if (!hasHit)
                    {
                        // posNum counts new gems in this column, so each spawns one gem width
                        // higher than the previous one.
                        posNum++;
                        int type = Random.Range(1, maxType + 1);
                        Transform now = Instantiate(mClone) as Transform;
                        // Placed under the panel first to set a panel-space position, then moved
                        // under the slot keeping that world position, which gives the drop's
                        // starting height.
                        now.parent = mTrans;
                        now.FindChild("bg").GetComponent<UISprite>().depth = 2;
                        now.name = mClone.name;
                        now.localPosition = mClone.parent.localPosition + new Vector3((i - 1) * width, posNum * width, 0);
                        now.parent = mSlots[key].trans;
                        now.eulerAngles = mClone.eulerAngles;
                        now.localScale = mClone.localScale;
                        now.gameObject.SetActive(true);
                        mSlots[key].type = type;
                        mSlots[key].group1 = 0;
                        mSlots[key].group2 = 0;

                        // Outside the initial fill, in PvE fights on maps with id above 300, a new
                        // gem may get a marker from BornOne.
                        if (mType != GameType.e_init && mUIType == FightType.e_pve && UI_RaidList.mapID>300)
                        {
                            Base.Log("born one==="+UI_MapGo.nowMap.evilId);
                            BornOne(mSlots[key].trans);
                        }
                        mFun.SetOneSlot(key);
                    }
                    mSlots[key].group1 = -1;
                }
            }
        }
    }
    /// <summary>
    /// Moves each marked gem toward its slot centre by mDropSpeed*deltaTime*10 per frame and snaps
    /// it once within two steps: at speed 60 and 60 frames per second that is 10 units a frame,
    /// with a snap at 20 or below. In e_init gems snap at once. When no gem is still moving, Check
    /// runs again, so cascades repeat the delete and fill cycle.
    /// </summary>
    void UpdateFill()
    {
        bool oks = true;
        for (int i = 1; i <= 6; i++)
        {
            for (int j = 1; j <= 5; j++)
            {
                int key = j * 10 + i;
                if (mSlots[key].group1 == -1)
                {
                    Transform child = mSlots[key].trans.GetChild(0);
                    if (mType == GameType.e_init)
                    {
                        child.localPosition = new Vector3(0, 0, 0);
                        mSlots[key].group1 = 0;
                    }
                    else
                    {
                        float move = mDropSpeed * Time.deltaTime * 10;
                        if (child.localPosition.y > (move * 2))
                        {
                            child.localPosition -= new Vector3(0, move, 0);
                            oks = false;
                        }
                        else
                        {
                            child.localPosition = new Vector3(0, 0, 0);
                            mSlots[key].group1 = 0;
                        }
                    }
                }
            }
        }
        if (oks)
        {
            Check();
            Base.Log("fill over");
        }
    }
    
    float timePass;
    bool isTimeStart = false;
    int wantCount;
    /// <summary>
    /// During a drag the marker follows the pointer, clamped to x between -270 and 270 and y
    /// between -420 and -20, and is pushed 5 units forward in z.
    /// </summary>
    void UpdateDrag()
    {
        if (nowType == FType.e_waitMove || nowType == FType.e_move)
        {
            Vector3 pos = Input_GetMousePos();
            if (pos.y > -20)
            {
                pos.y = -20;
            }
            if (pos.x > 270)
            {
                pos.x = 270;
            }
            if (pos.x < -270)
            {
                pos.x = -270;
            }
            if (pos.y < -420)
            {
                pos.y = -420;
            }
            mNowSlot.localPosition = pos + new Vector3(0, 0,-5);
        }
    }
    /// <summary>
    /// Receives the name of a cell cube the marker touched. Non-numeric names, the cell already
    /// under the drag and cells still animating are ignored. The first accepted swap turns
    /// e_waitMove into e_move, resets combo and starts the drag timer with a full progress bar.
    /// </summary>
    public void MyTriggerEnter(string other)
    {
        if (nowType == FType.e_waitMove || nowType == FType.e_move)
        {
            int hits;
            if (oldName != other && int.TryParse(other, out hits))
            {
                if (mMoveTrans.Contains(hits))
                {
                    return;
                }
                if (nowType == FType.e_waitMove)
                {
                    nowType = FType.e_move;
                    combo = 0;
                    isTimeStart = true;
                    timePass = 0;
                    mNowSlot.FindChild("Progress").GetComponent<UISlider>().sliderValue = 1.0f;
                }
                MusicMng.s_instance.PlayEffect("yidongfangkuai");
                Change(oldName, other);
            }
        }
    }
    /// <summary>
    /// Swaps the two cells' gems by exchanging the slots' first children, swaps their types and
    /// queues both for the return animation. The cell left behind gets isUp, so its new gem rises
    /// before settling, and the new cell becomes oldName for the next swap.
    /// </summary>
    void Change(string old, string now)
    {
        oldName = now;
        int oldKey = int.Parse(old);
        int newKey = int.Parse(now);
        Transform bf = mSlots[oldKey].trans.GetChild(0);
        Transform now2 = mSlots[newKey].trans.GetChild(0);
        bf.parent = mSlots[newKey].trans;
        now2.parent = mSlots[oldKey].trans;
        mNowSlotID = now;

        int types = mSlots[oldKey].type;
        mSlots[oldKey].type = mSlots[newKey].type;
        mSlots[newKey].type = types;
        mSlots[oldKey].isUp=true;
        if (!mMoveTrans.Contains(newKey))
        {
            mMoveTrans.Add(newKey);
        }
        if(!mMoveTrans.Contains(oldKey))
        {
            mMoveTrans.Add(oldKey);
        }
    }
    /// <summary>
    /// Press and release on a cell named by its key; names starting with other or self are ignored,
    /// and only e_myTurn accepts input. A press in e_wait starts a drag: the marker jumps to the
    /// cell, both take the highlighted sprite (_1 appended unless already found past the first
    /// character), the trigger check starts and mFun.StopTime is called.
    /// </summary>
    public override void NPress(string cmd,bool isPress)
    {
        base.NPress(cmd, isPress);
        if (cmd.IndexOf("other")==0) {
         return; }
        if (cmd.IndexOf("self") == 0) { return; }

        if (mType != GameType.e_myTurn)
        {
            return;
        }
        if (isPress)
        {
            if (nowType == FType.e_wait)
            {
                nowType = FType.e_waitMove;
                oldName = cmd;
                mNowSlot.localPosition = mTrans.FindChild(cmd).localPosition;
                Transform nowsObj = mTrans.Find(cmd);
                mNowSlotID = cmd;
                string idName3 = nowsObj.Find("group/bg").GetComponent<UISprite>().spriteName;
                if (idName3.IndexOf("_1") < 1)
                {
                    idName3 = idName3 + "_1";
                }
                mNowSlot.Find("group/bg").GetComponent<UISprite>().spriteName = idName3;

                nowsObj.Find("group/bg").GetComponent<UISprite>().spriteName = idName3;
                mNowSlot.GetComponent<Enter>().StartCheck();
                mFun.StopTime();
            }
        }
        else
        {
            Base.Log("00now state=" + nowType);
            // Release without any swap just returns to e_wait through e_reset; after a swap it
            // enters e_overMove, which runs Check when animations end, and the cell colliders are
            // disabled.
            if (nowType == FType.e_waitMove)
            {
                nowType = FType.e_reset;
            }
            else if (nowType == FType.e_move)
            {
                nowType = FType.e_overMove;
                SetNotMove(true);
            }
            else
            {
                return;
            }
            // Parks the marker off the board and strips the _1 highlight, the last two characters,
            // from the cell under the finger and from the released cell.
            mNowSlot.localPosition = new Vector3(-500, 0, 0);
            mNowSlot.GetComponent<Enter>().StopCheck();
            mNowSlot.FindChild("Progress").gameObject.SetActive(false);
            Base.Log("show now id==" + mNowSlotID);
            Transform now = mTrans.Find(mNowSlotID);
            string idName = now.Find("group/bg").GetComponent<UISprite>().spriteName;
            if (idName.IndexOf("_1") > 1)
            {
                idName = idName.Substring(0, idName.Length - 2);
            }
            now.Find("group/bg").GetComponent<UISprite>().spriteName = idName;

            Transform old = mTrans.Find(cmd);
            string idName2 = old.Find("group/bg").GetComponent<UISprite>().spriteName;
            if (idName2.IndexOf("_1") > 1)
            {
                idName2 = idName2.Substring(0, idName2.Length - 2);
            }
            old.Find("group/bg").GetComponent<UISprite>().spriteName = idName2;
            isTimeStart = false;
            // Queues the released cell so its gem is recentred before e_reset or e_overMove can
            // proceed.
            int key = int.Parse(cmd);
            if (!mMoveTrans.Contains(key))
            {
                mMoveTrans.Add(key);
            }
        }
    }

    public void CollectPointOK()
    {
        mFun.CollectOK();
    }

    /// <summary>
    /// Seconds a drag may last after its first swap; SetWaitTime can change it, and it is set back
    /// to 5 only when a drag times out.
    /// </summary>
    float waitTime = 5;
    public void SetWaitTime(float tt)
    {
        waitTime = tt;
    }
    /// <summary>
    /// Per-frame driver: marker follow, drag timer, then the handler for the current FType phase.
    /// </summary>
    void Update()
    {
        UpdateDrag();
        if (isTimeStart)
        {
            timePass += Time.deltaTime;
            // The bar appears for the last 3 seconds and loses deltaTime/3 per frame, emptying
            // from 1 to 0 over them; with waitTime 5 it shows at 2 seconds. On expiry a release on
            // the current cell is simulated through NPress.
            if (timePass > (waitTime - 3))
            {
                Transform progress = mNowSlot.FindChild("Progress");
                if (!progress.gameObject.activeSelf)
                {
                    progress.gameObject.SetActive(true);
                }
                progress.GetComponent<UISlider>().sliderValue -= Time.deltaTime / 3;
                if (timePass > waitTime)
                {
                    isTimeStart = false;
                    timePass = 0;
                    waitTime=5;
                    NPress(oldName,false);
                    progress.gameObject.SetActive(false);
                }
            }
        }

        if (nowType == FType.e_waitMove || nowType == FType.e_move)
        {
            UpdateMoveChild();
        }
        else if (nowType == FType.e_reset)
        {
            if (mMoveTrans.Count == 0)
            {
                nowType = FType.e_wait;
            }
            UpdateMoveChild();
        }
        else if (nowType == FType.e_overMove)
        {
            // Check changes nowType, so it runs only once after the last animation ends.
            if (mMoveTrans.Count == 0)
            {
                Base.Log("set to over");
                Check();
            }
            UpdateMoveChild();
        }
        else if (nowType == FType.e_delete)
        {
            UpdateDelete();
        }
        else if (nowType == FType.e_fill)
        {
            UpdateFill();
        }
    }

    /// <summary>
    /// Steps each queued gem back toward its slot centre by h = 22*deltaTime*mDropSpeed, i.e. 22
    /// units at speed 60 and 60 frames per second. The gem under the finger gets 2 more per whole
    /// 100 units between it and the marker. A gem with isUp first rises until its accumulated
    /// travel passes 50, then heads for the centre.
    /// </summary>
    void UpdateMoveChild()
    {
        if (mMoveTrans.Count > 0)
        {
            for (int i = 0; i < mMoveTrans.Count; i++)
            {
                int key = mMoveTrans[i];
                Transform child = mSlots[key].trans.GetChild(0);
                float to = Mathf.Abs(child.localPosition.x);
                float to2 = Mathf.Abs(child.localPosition.y);
                float h = 22 * Time.deltaTime * mDropSpeed;
                if (mSlots[key].trans.name == mNowSlotID)
                {
                    float dis = Vector3.Distance(mNowSlot.localPosition, child.localPosition);
                    float dis2 = dis / 100f;
                    h += (int)dis2 * 2;
                }
                // Within two steps on both axes the gem snaps home, loses its highlight unless
                // under the finger and leaves the queue; the break means at most one gem finishes
                // per frame and entries after it skip this frame's step.
                if (to > (h * 2) || to2 > (h * 2))
                {
                    mSlots[key].h += h;
                    if (mSlots[key].isUp)
                    {
                        child.localPosition += Vector3.up * h;
                        if (mSlots[key].h > 50)
                        {
                            mSlots[key].isUp = false;
                        }
                    }
                    else
                    {
                        Vector3 dir = new Vector3(0, 0, 0) - child.localPosition;
                        child.localPosition += (dir.normalized * h);
                    }
                }
                else
                {
                    child.localPosition = new Vector3(0, 0, 0);
                    mSlots[key].h = 0;
                    mSlots[key].isUp = false;
                    if (mSlots[key].trans.name != mNowSlotID)
                    {
                        string idName = child.Find("bg").GetComponent<UISprite>().spriteName;
                        if (idName.IndexOf("_1") > 1)
                        {
                            idName = idName.Substring(0, idName.Length - 2);
                        }
                        child.Find("bg").GetComponent<UISprite>().spriteName = idName;
                    }
                    mMoveTrans.RemoveAt(i);
                    break;
                }
            }
        }
    }
    GameObject GetEffect(Vector3 pos)
    {
        return EffectMng.s_instance.Create(EffectMng.EffType.iceBallBase, pos);
    }
    /// <summary>
    /// Prepares a single forced group with id 100: clears pending groups and all group marks so no
    /// cell links to another group, and creates the empty list the Wait90x coroutines fill.
    /// </summary>
    void DeleteReset()
    {
        mCheckRes.Clear();
        checkIndex = 100;
        for (int i = 1; i <= 5; i++)
        {
            for (int j = 1; j <= 6; j++)
            {
                mSlots[i * 10 + j].group1 = 0;
                mSlots[i * 10 + j].group2 = 0;
            }
        }
        mCheckRes[checkIndex] = new List<int>();
    }
    /// <summary>
    /// Skill clear: disables the cell colliders, sends one ice ball along row 3 and one down column
    /// 4, then 0.05 seconds later queues those cells as group 100 and enters e_delete. Delete902 to
    /// Delete907 follow the same sequence with other lines.
    /// </summary>
    public void Delete901()
    {
        SetNotMove(true);
        GameObject effect =GetEffect(mSlots[31].trans.localPosition+new Vector3(-100,0,0));
        EffectMyMove move = effect.AddComponent<EffectMyMove>();
        move.isAddHit = false;
        move.speed = 2000;
        move.to = mSlots[36].trans.localPosition +new Vector3(200,0,0);

        GameObject effect2 = GetEffect(mSlots[14].trans.localPosition + new Vector3(0, 100, 0));
        EffectMyMove move2 = effect2.AddComponent<EffectMyMove>();
        move2.isAddHit = false;
        move2.speed = 2000;
        move2.to = mSlots[54].trans.localPosition + new Vector3(0, -200, 0);
        StartCoroutine(Wait901());
    }
    IEnumerator Wait901()
    {
        yield return new WaitForSeconds(0.05f);
        DeleteReset();
        for (int i = 1; i <= 5; i++)
        {
            int id = i * 10 + 4;
            mCheckRes[checkIndex].Add(id);
            mSlots[id].group1 = checkIndex;
        }
        for (int i = 1; i <= 6; i++)
        {
            int id = 30 + i;
            // 34 is already in the column 4 list; skipping it keeps each cell in the group once.
            if (id == 34)
            {
                continue;
            }
            mCheckRes[checkIndex].Add(id);
            mSlots[id].group1 = checkIndex;
        }
        nowType = FType.e_delete;
        deleteTime = 0;
    }

    /// <summary>
    /// Same sequence for rows 2 and 4, twelve cells with no overlap.
    /// </summary>
    public void Delete902()
    {
        SetNotMove(true);
        GameObject effect = GetEffect(mSlots[21].trans.localPosition + new Vector3(-100, 0, 0));
        EffectMyMove move = effect.AddComponent<EffectMyMove>();
        move.isAddHit = false;
        move.speed = 2000;
        move.to = mSlots[26].trans.localPosition + new Vector3(200, 0, 0);

        GameObject effect2 = GetEffect(mSlots[41].trans.localPosition + new Vector3(-100, 0, 0));
        EffectMyMove move2 = effect2.AddComponent<EffectMyMove>();
        move2.isAddHit = false;
        move2.speed = 2000;
        move2.to = mSlots[46].trans.localPosition + new Vector3(200, 0, 0);
        StartCoroutine(Wait902());
    }
    IEnumerator Wait902()
    {
        yield return new WaitForSeconds(0.05f);
        DeleteReset();
        for (int i = 1; i <= 6; i++)
        {
            int id = 20 + i;
            mCheckRes[checkIndex].Add(id);
            mSlots[id].group1 = checkIndex;
        }
        for (int i = 1; i <= 6; i++)
        {
            int id = 40 + i;
            mCheckRes[checkIndex].Add(id);
            mSlots[id].group1 = checkIndex;
        }
        nowType = FType.e_delete;
        deleteTime = 0;
    }

    /// <summary>
    /// Same sequence for column 2 plus row 5, skipping 52 where they cross.
    /// </summary>
    public void Delete903()
    {
        SetNotMove(true);
        GameObject effect = GetEffect(mSlots[51].trans.localPosition + new Vector3(-100, 0, 0));
        EffectMyMove move = effect.AddComponent<EffectMyMove>();
        move.isAddHit = false;
        move.speed = 2000;
        move.to = mSlots[56].trans.localPosition + new Vector3(200, 0, 0);

        GameObject effect2 = GetEffect(mSlots[22].trans.localPosition + new Vector3(0, 100, 0));
        EffectMyMove move2 = effect2.AddComponent<EffectMyMove>();
        move2.isAddHit = false;
        move2.speed = 2000;
        move2.to = mSlots[52].trans.localPosition + new Vector3(0, -200, 0);
        StartCoroutine(Wait903());
    }
    IEnumerator Wait903()
    {
        yield return new WaitForSeconds(0.05f);
        Base.Log("add wait=" + checkIndex);
        DeleteReset();
        for (int i = 1; i <= 5; i++)
        {
            int id = i * 10 + 2;
            mCheckRes[checkIndex].Add(id);
            mSlots[id].group1 = checkIndex;
        }
        for (int i = 1; i <= 6; i++)
        {
            int id = 50 + i;
            if (id == 52)
            {
                continue;
            }
            mCheckRes[checkIndex].Add(id);
            mSlots[id].group1 = checkIndex;
        }
        Base.Log("count====" + mCheckRes.Count);
        nowType = FType.e_delete;
        deleteTime = 0;
    }

    /// <summary>
    /// Same sequence for columns 2 and 5.
    /// </summary>
    public void Delete904()
    {
        SetNotMove(true);
        GameObject effect = GetEffect(mSlots[22].trans.localPosition + new Vector3(0, 100, 0));
        EffectMyMove move = effect.AddComponent<EffectMyMove>();
        move.isAddHit = false;
        move.speed = 2000;
        move.to = mSlots[52].trans.localPosition + new Vector3(0, -200, 0);

        GameObject effect2 = GetEffect(mSlots[25].trans.localPosition + new Vector3(0, 100, 0));
        EffectMyMove move2 = effect2.AddComponent<EffectMyMove>();
        move2.isAddHit = false;
        move2.speed = 2000;
        move2.to = mSlots[55].trans.localPosition + new Vector3(0, -200, 0);
        StartCoroutine(Wait904());
    }
    IEnumerator Wait904()
    {
        yield return new WaitForSeconds(0.05f);
        DeleteReset();
        for (int i = 1; i <= 5; i++)
        {
            int id = i * 10 + 2;
            mCheckRes[checkIndex].Add(id);
            mSlots[id].group1 = checkIndex;
        }
        for (int i = 1; i <= 5; i++)
        {
            int id = i * 10 + 5;
            mCheckRes[checkIndex].Add(id);
            mSlots[id].group1 = checkIndex;
        }
        nowType = FType.e_delete;
        deleteTime = 0;
    }


    /// <summary>
    /// Same sequence for the two diagonals over columns 1-5: 11,22,33,44,55 and 15,24,42,51, with
    /// the shared 33 listed once.
    /// </summary>
    public void Delete905()
    {
        SetNotMove(true);
        GameObject effect = GetEffect(mSlots[11].trans.localPosition + new Vector3(-100, 100, 0));
        EffectMyMove move = effect.AddComponent<EffectMyMove>();
        move.isAddHit = false;
        move.speed = 2200;
        move.to = mSlots[55].trans.localPosition + new Vector3(200, -200, 0);

        GameObject effect2 = GetEffect(mSlots[15].trans.localPosition + new Vector3(100, 100, 0));
        EffectMyMove move2 = effect2.AddComponent<EffectMyMove>();
        move2.isAddHit = false;
        move2.speed = 2200;
        move2.to = mSlots[51].trans.localPosition + new Vector3(-200, -200, 0);
        StartCoroutine(Wait905());
    }
    IEnumerator Wait905()
    {
        yield return new WaitForSeconds(0.05f);
        DeleteReset();
        for (int i = 1; i <= 5; i++)
        {
            int id = i * 10 + i;
            mCheckRes[checkIndex].Add(id);
            mSlots[id].group1 = checkIndex;
        }
        for (int i = 1; i <= 5; i++)
        {
            // i*10+6-i gives 15, 24, 33, 42, 51.
            int id = i * 10 + 6 - i;
            if (id == 33)
            {
                continue;
            }
            mCheckRes[checkIndex].Add(id);
            mSlots[id].group1 = checkIndex;
        }
        nowType = FType.e_delete;
        deleteTime = 0;
    }


    /// <summary>
    /// Same sequence for column 1 plus the diagonal 12, 23, 34, 45, 56 (i*10+1+i).
    /// </summary>
    public void Delete906()
    {
        SetNotMove(true);
        GameObject effect = GetEffect(mSlots[11].trans.localPosition + new Vector3(0, 100, 0));
        EffectMyMove move = effect.AddComponent<EffectMyMove>();
        move.isAddHit = false;
        move.speed = 2000;
        move.to = mSlots[51].trans.localPosition + new Vector3(0, -200, 0);

        GameObject effect2 = GetEffect(mSlots[12].trans.localPosition + new Vector3(-100, 100, 0));
        EffectMyMove move2 = effect2.AddComponent<EffectMyMove>();
        move2.isAddHit = false;
        move2.speed = 2200;
        move2.to = mSlots[56].trans.localPosition + new Vector3(200, -200, 0);
        StartCoroutine(Wait906());
    }
    IEnumerator Wait906()
    {
        yield return new WaitForSeconds(0.05f);
        DeleteReset();
        for (int i = 1; i <= 5; i++)
        {
            int id = i * 10 + 1;
            mCheckRes[checkIndex].Add(id);
            mSlots[id].group1 = checkIndex;
        }
        for (int i = 1; i <= 5; i++)
        {
            int id = i * 10 + 1 + i;
            mCheckRes[checkIndex].Add(id);
            mSlots[id].group1 = checkIndex;
        }
        nowType = FType.e_delete;
        deleteTime = 0;
    }

    /// <summary>
    /// Same sequence for column 6 plus the diagonal 15, 24, 33, 42, 51.
    /// </summary>
    public void Delete907()
    {
        SetNotMove(true);
        GameObject effect = GetEffect(mSlots[16].trans.localPosition + new Vector3(0, 100, 0));
        EffectMyMove move = effect.AddComponent<EffectMyMove>();
        move.isAddHit = false;
        move.speed = 2000;
        move.to = mSlots[56].trans.localPosition + new Vector3(0, -200, 0);

        GameObject effect2 = GetEffect(mSlots[15].trans.localPosition + new Vector3(100, 100, 0));
        EffectMyMove move2 = effect2.AddComponent<EffectMyMove>();
        move2.isAddHit = false;
        move2.speed = 2200;
        move2.to = mSlots[51].trans.localPosition + new Vector3(-200, -200, 0);
        StartCoroutine(Wait907());
    }
    IEnumerator Wait907()
    {
        yield return new WaitForSeconds(0.05f);
        DeleteReset();
        for (int i = 1; i <= 5; i++)
        {
            int id = i * 10 + 6;
            mCheckRes[checkIndex].Add(id);
            mSlots[id].group1 = checkIndex;
        }
        for (int i = 1; i <= 5; i++)
        {
            int id = i * 10 +6-i;
            mCheckRes[checkIndex].Add(id);
            mSlots[id].group1 = checkIndex;
        }
        nowType = FType.e_delete;
        deleteTime = 0;
    }

    /// <summary>
    /// Spawns the state effect under the first slot's parent with its body at from and its head at
    /// to, drawing a link between two cells.
    /// </summary>
    public void SetLight(Transform from,Transform to)
    {
        GameObject effect = Instantiate(Resources.Load("2d effect/slote/state")) as GameObject;
        effect.transform.parent = from.parent;
        effect.transform.eulerAngles = new Vector3(0,0,0);
        effect.transform.localPosition = new Vector3(0, 0, 0);
        effect.transform.localScale = new Vector3(1,1,1);

        effect.transform.FindChild("body").localPosition = from.localPosition;
        effect.transform.FindChild("head").localPosition = to.localPosition;
    }

    /// <summary>
    /// Gives the slot's gem a zt marker with a 14 in 100 chance: Random.Range(0,100) returns 0..99
    /// and only 0..13 continue. CheckLightEffect finds the marker through group/zt, since new gems
    /// take the template's name group.
    /// </summary>
    public void BornOne(Transform tr)
    {
        int ramID=Random.Range(0, 100);
        Base.Log("===ram==="+ramID);
        if (ramID > 13)
        {
            return;
        }
        GameObject effect = Instantiate(Resources.Load("2d effect/slote/zt0")) as GameObject;
        effect.transform.parent = tr.GetChild(0);
        effect.transform.localScale = new Vector3(70,70,1);
        effect.transform.eulerAngles = new Vector3(0, 0, 315);
        effect.transform.localPosition = new Vector3(0, 0, 0);
        effect.name = "zt";
    }

    /// <summary>
    /// Last cell examined by CheckLightEffect; a repeated call for the same cell returns at once.
    /// It starts at 0, which is no board key.
    /// </summary>
    private int nowTarID;
    /// <summary>
    /// When the matched cell's gem has a zt marker, every other cell of the same type joins the
    /// current group with group1 set to it, and a link effect is drawn to each, so the marker
    /// clears all gems of its type.
    /// </summary>
    void CheckLightEffect(int tarID)
    {
        if (nowTarID == tarID)
        {
            return;
        }
        nowTarID = tarID;
        Transform tempZC = null;
        tempZC = mSlots[tarID].trans.Find("group/zt");
        if (tempZC == null)
        {
            return;
        }
        for (int i = 1; i <= 6; i++)
        {
            for (int j = 1; j <=5; j++)
            {
                int kk = j * 10 + i;
                if (tarID == kk)
                {
                    continue;
                }
                
                if (mSlots[kk].type == mSlots[tarID].type)
                {
                    mCheckRes[checkIndex].Add(kk);
                    mSlots[kk].group1 = checkIndex;
                    SetLight(mSlots[tarID].trans, mSlots[kk].trans);
                }
            }
        }
    }
}
