/*
 * Runs a three-way picker. A spin moves two markers together, pngRun1 over the btnN boss buttons
 * and pngRun2 over the matching buffN icons, slowing down until a random stop count. It then
 * stores the slot in the static nowSelect and in PlayerPrefs under "gameff4". Show fills the boss
 * portraits and buff icons from DataMng.mCalraVik4 and restores a saved pick; when there is none
 * it hides both markers and disables btnFight. btnChoose spends a free or bought try before
 * EnterGame. ReChoose starts the spin, and Update animates it while isRun is true.
 */
using UnityEngine;

public class UI_CalraVik4:CalraVik
{
    private Transform mRunTrans1;
    private Transform mRunTrans2;

    private bool isRun;
    private float passTime;
    private float delateTime;
    private int count;
    private int nowCount;
    private int nowSlot;

    public UI_CalraVik4()
	{
	}

    /// <summary>
    /// Slot picked by the last spin (1 to 3), or -1 before any pick. It is static, so it is read
    /// without an instance and keeps its value across Show calls unless a saved pick replaces it.
    /// </summary>
    public static int nowSelect = -1;

    private void Start()
    {
    }

    public override void Show()
	{
        base.Show();
        UI_ChooseFriend.nowType = UI_FightGame.FightType.e_calraVik4;
        mRunTrans1 = mTrans.FindChild("pngRun1");
        mRunTrans2 = mTrans.FindChild("pngRun2");
        isRun = false;
        SetInfo();
        SetNumber();
        // A missing key reads as 0, so only a positive value restores a pick.
        int count = GetCount();
        if (count > 0)
        {
            mRunTrans1.localPosition = mTrans.FindChild("btn"+count).localPosition;
            mRunTrans2.localPosition = mTrans.FindChild("buff" + count).localPosition;
            nowSelect = count;
            SetText("btnChoose/Label",Base.GetLocMsg("UI_CalraVik_ReChoose"));
        }
        else
        {
            mRunTrans1.gameObject.SetActive(false);
            mRunTrans2.gameObject.SetActive(false);
            mTrans.FindChild("btnFight").GetComponent<BoxCollider>().enabled = false;
            mTrans.Find("btnFight/Background").GetComponent<UISprite>().spriteName = "btn02_1";
        }

        // Slots are filled in the order Keys yields, starting at 1; btnN and buffN children must
        // exist for as many entries as the table holds.
        int index = 1;
        foreach (int id in DataMng.mCalraVik4.Keys)
        {
            int bid = DataMng.mCalraVik4[id].bossId;
            mTrans.Find("btn" + index + "/Background").GetComponent<UISprite>().spriteName = "h" + bid;
            string spt = string.Empty;
            // upType 1, 2 and 3 select the buff icon; any other value leaves spt as string.Empty.
            if (DataMng.mCalraVik4[id].upType == 1)
	        {
                spt = "fime34_10";
	        }
	        else if (DataMng.mCalraVik4[id].upType == 2)
	        {
                spt = "fime34_16";
	        }
	        else if (DataMng.mCalraVik4[id].upType == 3)
	        {
                spt = "fime34_2";
	        }
            mTrans.FindChild("buff"+index).GetComponent<UISprite>().spriteName = spt;
            index++;
        }
	}
    public void SaveCount(int id)
    {
        PlayerPrefs.SetInt("gameff4", id);
    }

    private int GetCount()
    {
        return PlayerPrefs.GetInt("gameff4");
    }

    public override void NClick(string cmd)
	{
        base.NClick(cmd);
        if (cmd == "btnFight")
        {
            UI_ChooseFriend.nowType = UI_FightGame.FightType.e_calraVik4;
            DataMng.s_instance.mUI["UI_ChooseFriend"].Show();
            Hide();
        }
        else if (cmd == "btnExit")
        {
            // Leaving is blocked mid-spin, so the window is not closed while Update is still
            // moving the markers.
            if (isRun)
            {
                return;
            }
            DataMng.s_instance.mUI["UI_CalraVikMain"].Show();
            Hide();
        }
        else if (cmd == "btnChoose")
        {
            if (UI_CalraVikMain.mGame[UI_CalraVikMain.nowGameID].free > 0)
            {
                EnterGame();
            }
            else if (UI_CalraVikMain.mGame[UI_CalraVikMain.nowGameID].buy > 0)
            {
                UI_Msg2 pUI = (UI_Msg2)DataMng.s_instance.mUI["UI_Msg2"];
                // Answer id 1 returns through CallBackMsg, which enters the game on yes.
                pUI.ShowMsg(this, 1, Base.GetLocMsg("UI_CalraVik_BuyMsg"));
            }
            else
            {
                UI_Msg1 pUI = (UI_Msg1)DataMng.s_instance.mUI["UI_Msg1"];
                pUI.ShowMsgID("UI_CalraVik_NoBuyMsg");
            }
        }
	}

    public void ReChoose()
    {
        RandomMonster();
        SetNumber();
    }

    public override void CallBackMsg(int id, bool isYes)
    {
        base.CallBackMsg(id, isYes);
        if (!isYes)
        {
            return;
        }

        if (id == 1)
        {
            EnterGame();
        }
    }

    private void RandomMonster()
    {
        // Locks the fight, rechoose and difficulty controls; Update unlocks them at the stop.
        mTrans.FindChild("btnFight").GetComponent<BoxCollider>().enabled = false;
        mTrans.FindChild("btnFight/Background").GetComponent<UISprite>().spriteName = "btn02_1";

        mTrans.FindChild("btnChoose").GetComponent<BoxCollider>().enabled = false;
        mTrans.FindChild("btnChoose/Background").GetComponent<UISprite>().spriteName = "btn02_1";

        mTrans.FindChild("cbEasy").GetComponent<BoxCollider>().enabled = false;
        mTrans.FindChild("cbHard").GetComponent<BoxCollider>().enabled = false;

        mRunTrans1.gameObject.SetActive(true);
        mRunTrans2.gameObject.SetActive(true);
        isRun = true;
        delateTime = 0.0f;
        passTime = 0.0f;
        // Random.Range over ints excludes 6, so count is 31 to 35; nowCount % 3 + 1 then stops on
        // slot 2, 3, 1, 2 or 3. Slots 2 and 3 get two counts each and slot 1 gets one.
        count = 30 + Random.Range(1, 6);
        nowCount = 0;

        nowSlot = 0;
    }

    private void Update()
    {
        if (!isRun)
        {
            return;
        }
        passTime += Time.deltaTime;
        if (passTime > delateTime)
        {
            nowCount++;
            passTime = 0.0f;
            // The wait after hop n is n*5/1500 s, e.g. 0.1 s after hop 30, so each hop lingers a
            // little longer.
            delateTime = nowCount * 5 / 1500.0f;
            nowSlot = nowCount % 3 + 1;
            // Both markers move in the same step, so the boss and its buff stay aligned.
            mRunTrans1.localPosition = mTrans.FindChild("btn" + nowSlot).localPosition;
            mRunTrans2.localPosition = mTrans.FindChild("buff" + nowSlot).localPosition;
            // On the last hop the slot becomes nowSelect and is saved to "gameff4" for the next
            // Show.
            if (nowCount == count)
            {
                nowSelect = nowSlot;
                isRun = false;
                Base.Log("over");
                mTrans.FindChild("btnFight").GetComponent<BoxCollider>().enabled = true;
                mTrans.FindChild("btnFight/Background").GetComponent<UISprite>().spriteName = "btn02";

                mTrans.FindChild("btnChoose").GetComponent<BoxCollider>().enabled = true;
                mTrans.FindChild("btnChoose/Background").GetComponent<UISprite>().spriteName = "btn02";

                mTrans.FindChild("cbEasy").GetComponent<BoxCollider>().enabled = true;
                mTrans.FindChild("cbHard").GetComponent<BoxCollider>().enabled = true;
                mTrans.FindChild("btnChoose/Label").GetComponent<UILabel>().text = Base.GetLocMsg("UI_CalraVik_ReChoose");
                SaveCount(nowSlot);
            }
        }
    }
}
