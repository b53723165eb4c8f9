/*
 * Runs the screen shown before a fight. It fills five enemy slots (pngCard1 to pngCard5) from the
 * static tarList, which is built from a DataMng table chosen by the current fight type. It fills
 * five own-team slots (card1 to card5) from UI_CardTeam.mNowTeam. The player can drag a head onto
 * another slot to swap the two cards. On fight it writes the slots back into mNowTeam and starts
 * the fight in the way that type needs. A drag moves through three calls: NPress on press starts
 * e_move, Update follows the pointer, and NPress on release swaps and starts e_over, after which
 * Update glides both heads home and resets.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_PreFight : BaseUI
{
    enum NewPlayerStep
    {
        e_none,
        e_step1,
        e_step2
    }

    /// <summary>
    /// Sets the glide speed in Update, where each frame moves Time.deltaTime * speed * 10 local
    /// units; for example speed 10 at a 0.02 s frame gives 2 units.
    /// </summary>
    public float speed = 10;
    /// <summary>
    /// Assigned only for a PVE boss turn, as "boss#" followed by the map's bossID.
    /// </summary>
    public static string tarID = string.Empty;
    /// <summary>
    /// Maps an enemy slot (1 to 5) to an id string holding a '#', whose part after the '#'
    /// SetOtherPng turns into a head sprite. It is static, so it survives a Hide and Show pair.
    /// </summary>
    public static Dictionary<int, string> tarList = new Dictionary<int, string>();
    /// <summary>
    /// Set by btnChoose before UI_CardTeam opens. The next Show then redraws tarList instead of
    /// rolling new enemies, and clears this flag.
    /// </summary>
    public static bool isPreFight = false;

    /// <summary>
    /// Keyed by slot 1 to 5 and rebuilt by SetTeam on every Show.
    /// </summary>
    private Dictionary<int, CardData> mCards = new Dictionary<int, CardData>();

    /// <summary>
    /// Holds the tutorial step. Show sets e_step1 when UI_Begin.isNewPlayer is set, and only
    /// e_step1 together with btnFight moves the tutorial on.
    /// </summary>
    private NewPlayerStep nowStep;

    private void Start()
    {
        nowStep = NewPlayerStep.e_none;
    }

    private enum DrapType
    {
        e_none,
        e_move,
        e_over
    }

    /// <summary>
    /// Holds the drag state that NPress sets and Update acts on; Hide and any non-card press return
    /// it to e_none.
    /// </summary>
    private DrapType nowDrap;
    /// <summary>
    /// Holds the slot being dragged, or 0 for none. target is the slot it lands on; the two are
    /// equal when the card returns to its own slot.
    /// </summary>
    private int nowIndex;
    private int target;

    /// <summary>
    /// Describes one own-team slot. parent is the slot's fixed transform, and nowMove is the "png"
    /// object currently shown there, which moves to another slot on a swap. netID is the card in
    /// the slot, with 0 meaning empty. isDrag stays true while nowMove glides back to the slot
    /// centre.
    /// </summary>
    private class CardData
    {
        public int index;
        public int netID;
        public Transform parent;
        public Transform nowMove;
        public bool isDrag;
    }

    /// <summary>
    /// Starts the fight according to UI_ChooseFriend.nowType. PVE hands over to
    /// UI_CalraVikMain.SetStart. calraVik2, 4 and 5 reset a count to 0 on their own screen and show
    /// the matching UI_FightFun. Every other type, including calraVik1, 3 and 6, sends
    /// ID_Game_Enter with UI_CalraVikMain.nowGameID.
    /// </summary>
    public void SetTeamOK()
    {
        if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_pve)
        {
            UI_CalraVikMain uif = (UI_CalraVikMain)DataMng.s_instance.mUI["UI_CalraVikMain"];
            uif.SetStart();
            return;
        }
        else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik2)
        {
            UI_CalraVik2 uif = (UI_CalraVik2)DataMng.s_instance.mUI["UI_CalraVik2"];
            uif.SaveCount(0);
            DataMng.s_instance.mUI["UI_FightFun2"].Show();
            return;
        }
        else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik4)
        {
            UI_CalraVik4 uif = (UI_CalraVik4)DataMng.s_instance.mUI["UI_CalraVik4"];
            uif.SaveCount(0);
            DataMng.s_instance.mUI["UI_FightFun4"].Show();
        }
        else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik5)
        {
            UI_CalraVik5 uif = (UI_CalraVik5)DataMng.s_instance.mUI["UI_CalraVik5"];
            uif.SaveCount(0);
            DataMng.s_instance.mUI["UI_FightFun5"].Show();
        }
        else
        {
            Base.Log("send ID_Game_Enter");
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Game_Enter, UI_CalraVikMain.nowGameID, 0);
        }
    }

    public override void NClick(string cmd)
    {
        base.NClick(cmd);

        Base.Log("click cmd=" + cmd);
        // In tutorial mode every command is swallowed here; only btnFight at e_step1 has an
        // effect, which is to move the tutorial state on.
        if (UI_Begin.isNewPlayer)
        {
            if (nowStep == NewPlayerStep.e_step1 && cmd == "btnFight")
            {
                UI_Begin.ChangeState(true, this, UI_Begin.NewPlayerState.e_fightUIInfo);
            }
            return;
        }

        if (cmd == "btnExit")
        {
            Back();
        }
        else if (cmd == "btnFight")
        {
            // Rebuilds the team from the slots as they stand after any swaps. A slot whose head
            // sprite is "fime05" counts as empty and gets no key, so mNowTeam holds only filled
            // slots.
            UI_CardTeam.mNowTeam.Clear();
            for (int i = 1; i <= 5; i++)
            {
                string strIcon = mCards[i].nowMove.FindChild("pngHead").GetComponent<UISprite>().spriteName;
                if (strIcon != "fime05")
                {
                    UI_CardTeam.mNowTeam[i] = mCards[i].netID;
                }
            }
            SetTeamOK();
            // Hides the fight button once the start has been dispatched, so it can't be pressed
            // again from this screen.
            mTrans.FindChild(cmd).gameObject.SetActive(false);
        }
        else if (cmd == "btnAutoCom")
        {
        }
        else if (cmd == "btnChoose")
        {
            Hide();
            // Setting the flag keeps the current enemies when this screen is shown again after the
            // team screen.
            isPreFight = true;
            DataMng.s_instance.mUI["UI_CardTeam"].Show();
        }
        else if (cmd == "btnClose")
        {
            Back();
        }
    }

    /// <summary>
    /// Returns to UI_MapGo for PVE and to UI_CalraVikMain for every other fight type.
    /// </summary>
    private void Back()
    {
        Hide();
        if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_pve)
        {
            DataMng.s_instance.mUI["UI_MapGo"].Show();
        }
        else
        {
            DataMng.s_instance.mUI["UI_CalraVikMain"].Show();
        }
    }

    //设置怪物
    private void SetMonster()
    {
        // Clears the list first, since each helper only adds keys. A fight type not listed below
        // leaves tarList empty and the enemy sprites untouched.
        tarList.Clear();
        if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_pve)
        {
            SetMonsterPve();
        }
        else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik1)
        {
            SetMonster1();
        }
        else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik2)
        {
            SetMonster2();
        }
        else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik3 ||
                UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik4 ||
                UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik5)
        {
            SetMonster345();
        }
        else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik6)
        {
            SetMonster6();
        }
    }

    private void SetMonsterPve()
    {
        int min = DataMng.mMapDic[UI_MapGo.walkMap.id].minMon;
        int max = DataMng.mMapDic[UI_MapGo.walkMap.id].maxMon;
        // Random.Range with int arguments excludes the upper bound, hence the + 1; for example min
        // 2 and max 4 give a count of 2, 3 or 4.
        int copy = Random.Range(min, max + 1);
        string ls = DataMng.mMapDic[UI_MapGo.walkMap.id].monsterList;
        // A boss turn replaces the roll with the single entry "boss#bossID", and hides btnExit so
        // the fight can't be left from here.
        if (UI_MapGo.isBossTurn)
        {
            tarID = "boss#" + DataMng.mMapDic[UI_MapGo.walkMap.id].bossID;
            copy = 1;
            ls = tarID;
            mTrans.FindChild("btnExit").gameObject.SetActive(false);
        }
        Base.Log("pve ls==" + ls);
        string[] idList = ls.Split(',');
        List<string> tmp = new List<string>();
        for (int j = 0; j < idList.Length; j++)
        {
            Base.Log("add str===" + idList[j]);
            tmp.Add(idList[j]);
        }
        List<int> listPos = new List<int>();
        for (int i = 1; i < 6; i++)
        {
            listPos.Add(i);
        }

        // Each pass removes its id from tmp and its slot from listPos, so no id or slot repeats.
        // The count must not exceed the number of listed ids or 5.
        for (int i = 1; i <= copy; i++)
        {
            int index = Random.Range(0, tmp.Count);
            Base.Log("index=---" + index);
            string id = tmp[index];
            tmp.RemoveAt(index);
            int posIndex = Random.Range(0, listPos.Count);
            int pos = listPos[posIndex];
            if (UI_MapGo.isBossTurn)
            {
                // The boss always sits in the middle slot; the random slot drawn above is
                // discarded.
                pos = 3;
            }
            listPos.RemoveAt(posIndex);
            Base.Log("add pos==" + pos + "=-===str=" + id);
            tarList.Add(pos, id);
            SetOtherPng(pos, id);
        }

        for (int i = 1; i < 6; i++)
        {
            if (tarList.ContainsKey(i))
            {
                continue;
            }
            // Marks enemy slots that stay empty with the "fime06" sprite; every SetMonster helper
            // ends with this same pass.
            mTrans.FindChild("pngCard" + i).GetComponent<UISprite>().spriteName = "fime06";
        }
    }

    /// <summary>
    /// Always reads row 1 of mCalraVik1. It places monsterCount distinct ids from its list into
    /// distinct random slots.
    /// </summary>
    private void SetMonster1()
    {
        int count = DataMng.mCalraVik1[1].monsterCount;
        string strMons = DataMng.mCalraVik1[1].monsters;
        string[] idList = strMons.Split(',');
        List<string> tmp = new List<string>();
        for (int i = 0; i < idList.Length; i++)
        {
            tmp.Add(idList[i]);
        }
       
        List<int> listPos = new List<int>();
        for (int i = 1; i <= 5; i++)
        {
            listPos.Add(i);
        }

        for (int i = 1; i <= count; i++)
        {

            int posIndex = Random.Range(0, listPos.Count);
            int pos = listPos[posIndex];
            listPos.RemoveAt(posIndex);

            int mIndex = Random.Range(0, tmp.Count);
            string mid = tmp[mIndex];
            tmp.RemoveAt(mIndex);
            tarList.Add(pos, mid);
            SetOtherPng(pos, mid);
            Base.Log("SetMonster1 "+pos);
            Base.Log("=mon1=======" + pos + ",id===" + mid);
        }

        for (int i = 1; i < 6; i++)
        {
            if (tarList.ContainsKey(i))
            {
                continue;
            }
            mTrans.FindChild("pngCard" + i).GetComponent<UISprite>().spriteName = "fime06";
        }
    }

    private void SetMonster2()
    {
        
        // GetFightType is zero-based and the mCalraVik2 keys start at 1.
        int firstKey = UI_FightFun2.GetFightType() + 1;
        Base.Log("tem===" + firstKey);
        string strMons = DataMng.mCalraVik2[firstKey].monsters;
        string[] idList = strMons.Split(',');

        int count = idList.Length;
        // Places the ids in list order without randomness, so the first id goes to slot 1, the
        // second to slot 2, and so on.
        for (int i = 1; i <= count; i++)
        {
            string mid = idList[i - 1];
            tarList.Add(i, mid);
            SetOtherPng(i, mid);
        }
        for (int i = 1; i < 6; i++)
        {
            if (tarList.ContainsKey(i))
            {
                continue;
            }
            mTrans.FindChild("pngCard" + i).GetComponent<UISprite>().spriteName = "fime06";
        }
    }

    private void SetMonster345()
    {
        string idList = string.Empty;
        if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik3)
        {
            string bossID = "" + DataMng.mCalraVik3[1].bossId;
            // The boss entry goes into tarList before the loop, so the loop draws slot 3 from
            // tarList rather than from arrMons. calraVik3 and calraVik5 always use row 1, and
            // calraVik4 uses the row picked in UI_CalraVik4.nowSelect.
            tarList.Add(3, "#" + bossID);
            idList = DataMng.mCalraVik3[1].monsters;
        }
        if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik4)
        {
            string bossID = "" + DataMng.mCalraVik4[UI_CalraVik4.nowSelect].bossId;
            tarList.Add(3, "#" + bossID);
            idList = DataMng.mCalraVik4[UI_CalraVik4.nowSelect].monsters;
        }
        if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik5)
        {
            string bossID = "" + DataMng.mCalraVik5[1].bossId;
            tarList.Add(3, "#" + bossID);
            idList = DataMng.mCalraVik5[1].monsters;
        }
        // RemoveEmptyEntries means an empty monster string yields no ids. count is then 3, and
        // only the boss is drawn.
        string[] arrMons = idList.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        // One extra step for the boss slot, and always as far as slot 3; for example four monsters
        // fill slots 1, 2, 4 and 5, with index moving past slot 3, and a single one fills slot 1.
        int count = Mathf.Max(arrMons.Length + 1, 3);
        int index = 1;
        for (int i = 1; i <= count; i++)
        {
            if (i == 3)
            {
                SetOtherPng(i, tarList[3]);
            }
            else if (index <= arrMons.Length)
            {
                string mid = arrMons[index - 1];
                Base.Log("i====" + i + "===" + mid);
                tarList.Add(i, mid);
                SetOtherPng(i, mid);
                index++;
            }
        }

        for (int i = 1; i < 6; i++)
        {
            if (tarList.ContainsKey(i))
            {
                continue;
            }
            mTrans.FindChild("pngCard" + i).GetComponent<UISprite>().spriteName = "fime06";
        }
    }

    private void SetMonster6()
    {
        // calraVik6 always shows one fixed entry in slot 3 and leaves the other four slots empty.
        string mid = "#1007";       
        tarList.Add(3, mid);
        SetOtherPng(3, mid);

        for (int i = 1; i < 6; i++)
        {
            if (tarList.ContainsKey(i))
            {
                continue;
            }
            mTrans.FindChild("pngCard" + i).GetComponent<UISprite>().spriteName = "fime06";
        }
    }

    //显示其他类型怪物的头像
    private void SetOtherPng(int pos, string str)
    {
        // Uses the part after the first '#' as a number and shows sprite "h" plus that number, so
        // "boss#12" and "#12" both show "h12". A string without a '#' or without a number after it
        // throws here.
        string[] arrMon = str.Split('#');
        int head = int.Parse(arrMon[1]);
        Base.Log("SetOtherPng==" + head + "===pos=" + pos);
        mTrans.FindChild("pngCard" + pos).GetComponent<UISprite>().spriteName = "h" + head;
    }

    //设置己方队伍
    private void SetTeam()
    {
        // Recreates all five CardData entries. Each slot's nowMove becomes whatever "png" child
        // currently sits under that slot, and every netID is reset to 0 before the team is
        // applied.
        mCards.Clear();
        Base.Log("++++++++" + mTrans);
        for (int j = 1; j < 6; j++)
        {
            CardData cardData = new CardData();
            cardData.index = j;
            cardData.netID = 0;
            cardData.parent = mTrans.Find("card" + j);
            cardData.nowMove = mTrans.Find("card" + j + "/png");
            cardData.isDrag = false;
            mCards.Add(j, cardData);
        }

        // Keys of mNowTeam are taken as slot numbers 1 to 5. A slot with netID 0 is skipped and
        // keeps the head sprite it already had.
        foreach (int i in UI_CardTeam.mNowTeam.Keys)
        {
            int netID = UI_CardTeam.mNowTeam[i];
            if (netID == 0)
            {
                continue;
            }
            Base.Log("index===" + netID + "==pos==" + i);
            // Looks the card up in UI_Bag.mCardList and shows its itemid as the "h" head sprite.
            int head = UI_Bag.mCardList[netID].itemid;
            mCards[i].netID = netID;

            Base.Log("load===" + i + "===id=" + head);
            string nCard = "card" + i + "/png/pngHead";
            mTrans.FindChild(nCard).GetComponent<UISprite>().spriteName = "h" + head;
        }
    }

    public override void Show()
    {
        base.Show();
        mTrans.FindChild("pos").gameObject.SetActive(false);
        mTrans.FindChild("tip").gameObject.SetActive(false);
        if (UI_Begin.isNewPlayer)
        {
            mTrans.FindChild("pos").gameObject.SetActive(true);
            mTrans.Find("pos/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_PreFight_Info2");
            mTrans.FindChild("tip").gameObject.SetActive(true);
            nowStep = NewPlayerStep.e_step1;
        }
        // After a return from the team screen, redraws the enemies already in tarList. Otherwise a
        // fresh set is rolled for the current fight type.
        if (isPreFight)
        {
            foreach (int pos in tarList.Keys)
            {
                SetOtherPng(pos, tarList[pos]);
            }
            for (int i = 1; i < 6; i++)
            {
                if (tarList.ContainsKey(i))
                {
                    continue;
                }
                mTrans.FindChild("pngCard" + i).GetComponent<UISprite>().spriteName = "fime06";
            }
        }
        else
        {
            SetMonster();
        }
        SetTeam();
        // Cleared after use, so a later open from anywhere else rolls new enemies.
        isPreFight = false;


        // Drops any half-finished drag state from before the screen was hidden.
        nowIndex = 0;
        target = 0;

    }

    public override void NPress(string cmd, bool isPress)
    {
        Base.Log("cmd===" + cmd + "==" + nowDrap);
        if (cmd.IndexOf("card") == 0)
        {
            if (isPress)
            {
                // Reads the single digit after "card", which works only for slots 1 to 9. A press
                // on an empty slot leaves nowIndex to a swap that is still gliding back.
                int index = int.Parse(cmd.Substring(4, 1));
                string strIcon = mCards[index].nowMove.FindChild("pngHead").GetComponent<UISprite>().spriteName;
                if (strIcon != "fime05")
                {
                    nowIndex = index;
                    nowDrap = DrapType.e_move;
                    // Moves the png under the screen root so Update can place it at the pointer.
                    // Depth 15 draws it above the other heads until Update sets it back to 13.
                    mCards[nowIndex].nowMove.parent = mTrans;
                    mCards[nowIndex].nowMove.FindChild("pngHead").GetComponent<UISprite>().depth = 15;
                }

            }
            else
            {
                // A release only counts after a press that started a move.
                if (nowDrap != DrapType.e_move)
                {
                    return;
                }
                if (nowIndex > 0)
                {
                    //移动到最近的位置
                    target = nowIndex;
                    // Finds the slot whose fixed parent is closest in world space to the dropped
                    // png. The dragged card's own slot is one of the candidates, so a short drag
                    // returns it home.
                    float maxDis = 99999;
                    List<int> cardList = new List<int>(mCards.Keys);
                    foreach (int iKey in cardList)
                    {
                        float curDis = Vector3.Distance(mCards[nowIndex].nowMove.position, mCards[iKey].parent.position);
                        if (curDis < maxDis)
                        {
                            target = iKey;
                            maxDis = curDis;
                        }
                    }
                    if (nowIndex != target)
                    {
                        // Swaps which png each slot shows and reparents both. Unity's parent
                        // setter keeps world position, so each png keeps an offset from its new
                        // slot that Update then glides to zero.
                        Transform tempMove = mCards[nowIndex].nowMove;
                        mCards[nowIndex].nowMove = mCards[target].nowMove;
                        mCards[target].nowMove = tempMove;

                        mCards[nowIndex].nowMove.parent = mCards[nowIndex].parent;
                        mCards[target].nowMove.parent = mCards[target].parent;

                        mCards[nowIndex].isDrag = true;
                        mCards[target].isDrag = true;

                        // Swaps netID along with the pngs, so btnFight reads the card that now
                        // shows in each slot.
                        int tem = mCards[nowIndex].index;
                        int temNID = mCards[nowIndex].netID;
                        mCards[nowIndex].index = mCards[target].index;
                        mCards[nowIndex].netID = mCards[target].netID;
                        mCards[target].index = tem;
                        mCards[target].netID = temNID;
                        nowDrap = DrapType.e_over;
                    }
                    else
                    {
                        Base.Log("回归原位000");
                        mCards[nowIndex].isDrag = true;
                        mCards[nowIndex].nowMove.parent = mCards[nowIndex].parent;
                        nowDrap = DrapType.e_over;
                    }
                }
                else
                {
                    Base.Log("回归原位");
                }
            }
        }
        else
        {
            // Any press that is not on a card cancels the drag state.
            nowDrap = DrapType.e_none;
        }
    }

    public override void Hide()
    {
        // Resetting the drag state stops Update from moving heads while the screen is hidden.
        nowDrap = DrapType.e_none;
        base.Hide();
    }

    void Update()
    {

        if (nowDrap == DrapType.e_move)
        {
            // Follows the pointer through the BaseUI helper every frame while the drag is active.
            Vector3 v3Mouse = Input_GetMousePos();
            mCards[nowIndex].nowMove.localPosition = v3Mouse;
        }
        if (nowDrap == DrapType.e_over)
        {
            if (mCards[nowIndex].isDrag)
            {
                // Steps the png toward its slot centre at local zero. Only the x distance decides
                // the snap, which happens once |x| is below two steps; for example with 2-unit
                // steps it snaps when |x| drops below 4.
                Vector3 dir = new Vector3(0, 0, 0) - mCards[nowIndex].nowMove.localPosition;
                float dis = Time.deltaTime * speed * 10;
                mCards[nowIndex].nowMove.localPosition += dir.normalized * dis;
                float tarDis = Mathf.Abs(mCards[nowIndex].nowMove.localPosition.x);

                if (tarDis < dis * 2)
                {
                    Base.Log("over 111");
                    mCards[nowIndex].isDrag = false;
                    mCards[nowIndex].nowMove.localPosition = new Vector3(0, 0, 0);
                    mCards[nowIndex].nowMove.FindChild("pngHead").GetComponent<UISprite>().depth = 13;
                }
            }
            // When the card returned to its own slot, target equals nowIndex, so this block acts
            // on the same png again and it can move twice in one frame.
            if (mCards[target].isDrag)
            {
                Vector3 dir = new Vector3(0, 0, 0) - mCards[target].nowMove.localPosition;
                float dis = Time.deltaTime * speed * 10;
                mCards[target].nowMove.localPosition += dir.normalized * dis;
                float tarDis = Mathf.Abs(mCards[target].nowMove.localPosition.x);
                if (tarDis < dis * 2)
                {
                    mCards[target].isDrag = false;
                    mCards[target].nowMove.localPosition = new Vector3(0, 0, 0);
                    mCards[target].nowMove.FindChild("pngHead").GetComponent<UISprite>().depth = 13;
                }
            }

            // The drag ends only when both pngs have snapped. nowIndex and target then return to
            // 0.
            if (!mCards[target].isDrag && !mCards[nowIndex].isDrag)
            {
                nowDrap = DrapType.e_none;
                nowIndex = 0;
                target = 0;
                Base.Log("move over");
            }
        }
    }
}
