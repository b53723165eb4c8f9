/*
 * Runs a slot-style picker over five "monster" markers. A spin moves the pngRun marker from slot
 * to slot with growing delays until a random stop count, then stores the result in
 * FightFun.nowType and in PlayerPrefs under "gameff2". Show restores a saved result; when there is
 * none it hides the marker and disables btnFight, so a fight cannot start before a pick. btnChoose
 * spends a free try, or asks through UI_Msg2 to buy one, before EnterGame. ReChoose starts the
 * spin, and Update drives it frame by frame while isRun is true.
 */
using UnityEngine;

public class UI_CalraVik2:CalraVik
{
    /// <summary>
    /// Marker that hops between the monster slots during a spin and rests on the chosen one.
    /// </summary>
    private Transform mRunTrans;

    /// <summary>
    /// True while a spin is running; Update only animates then, and btnExit is ignored.
    /// </summary>
    private bool isRun;
    private float passTime;
    /// <summary>
    /// Time the marker waits on the current slot before the next hop; it grows with nowCount.
    /// </summary>
    private float delateTime;
    private int count;
    private int nowCount;
    private int nowSlot;

    public UI_CalraVik2()
    {
    }

    public override void Show()
	{
        base.Show();
        mRunTrans = mTrans.FindChild("pngRun");
        isRun = false;
        SetInfo();

        UI_ChooseFriend.nowType = UI_FightGame.FightType.e_calraVik2;
        // PlayerPrefs.GetInt returns 0 for a missing key, so a positive value means a slot saved
        // by an earlier spin; this local shadows the count field.
        int count = GetCount();
        if (count > 0)
        {
            SetText("btnChoose/Label",Base.GetLocMsg("UI_CalraVik_ReChoose"));
            mRunTrans.localPosition = mTrans.FindChild("monster"+count).localPosition;
            FightFun.nowType = (FightFun.SlotType)count;
        }
        else
        {
            mRunTrans.gameObject.SetActive(false);
            mTrans.FindChild("btnFight").GetComponent<BoxCollider>().enabled = false;
            mTrans.Find("btnFight/Background").GetComponent<UISprite>().spriteName = "btn02_1";
        }
	}

    public void SaveCount(int id)
    {
        PlayerPrefs.SetInt("gameff2", id);
    }

    private int GetCount()
    {
        return PlayerPrefs.GetInt("gameff2");
    }

    public override void NClick(string cmd)
	{
        base.NClick(cmd);
        if (cmd == "btnFight")
        {
            UI_ChooseFriend.nowType = UI_FightGame.FightType.e_calraVik2;
            DataMng.s_instance.mUI["UI_ChooseFriend"].Show();
            Hide();
        }
        else if (cmd == "btnChoose")
        {
            // Free tries are used before bought ones; with neither, only a notice is shown.
            if (UI_CalraVikMain.mGame[UI_CalraVikMain.nowGameID].free > 0)
            {
                EnterGame();
            }
            else if (UI_CalraVikMain.mGame[UI_CalraVikMain.nowGameID].buy > 0)
            {
                UI_Msg2 pUI = (UI_Msg2)DataMng.s_instance.mUI["UI_Msg2"];
                // Id 1 comes back through CallBackMsg, which calls EnterGame when the player
                // answers yes.
                pUI.ShowMsg(this, 1, Base.GetLocMsg("UI_CalraVik_BuyMsg"));
            }
            else
            {
                UI_Msg1 pUI = (UI_Msg1)DataMng.s_instance.mUI["UI_Msg1"];
                pUI.ShowMsgID("UI_CalraVik_NoBuyMsg");
            }
        }
        else if (cmd == "btnExit")
        {
            if (isRun)
            {
                return;
            }
            DataMng.s_instance.mUI["UI_CalraVikMain"].Show();
            Hide();
        }
	}

    public void ReChoose()
    {
        RandomAttribute();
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

    private void RandomAttribute()
    {
        // Every control that could start a fight, restart the spin or change difficulty is locked
        // until Update reaches the stop count and re-enables it.
        mTrans.FindChild("btnFight").GetComponent<BoxCollider>().enabled = false;
        mTrans.FindChild("btnFight/Background").GetComponent<UISprite>().spriteName = "btn02_1";

        mTrans.FindChild("btnChoose").GetComponent<BoxCollider>().enabled = false;
        mTrans.FindChild("btnChoose/Background").GetComponent<UISprite>().spriteName = "btn02_1";

        mTrans.FindChild("cbEasy").GetComponent<BoxCollider>().enabled = false;
        mTrans.FindChild("cbHard").GetComponent<BoxCollider>().enabled = false;

        mRunTrans.gameObject.SetActive(true);
        isRun = true;
        delateTime = 0.0f;
        passTime = 0.0f;
        // Random.Range with ints excludes its upper bound, so count is 36 to 40; with nowCount % 5
        // + 1 these stop on slots 2, 3, 4, 5 and 1, one count each.
        count = 35 + Random.Range(1, 6);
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
            // nowCount * 5 is integer math before the float division, giving a wait of 5/1500 s
            // after hop 1 and 200/1500 s (about 0.13 s) after hop 40, so the spin slows down.
            delateTime = nowCount * 5 / 1500.0f;
            // Cycles 2, 3, 4, 5, 1 and repeats; the children monster1 to monster5 must exist.
            nowSlot = nowCount % 5 + 1;
            mRunTrans.localPosition = mTrans.FindChild("monster" + nowSlot).localPosition;
            // At the stop the landed slot becomes the fight type, the controls are unlocked, and
            // the slot is saved so Show can restore it next time.
            if (nowCount == count)
            {
                FightFun.nowType = (FightFun.SlotType)nowSlot;
                isRun = false;
                Base.Log("over==now=" +FightFun.nowType);
                mTrans.FindChild("btnFight").GetComponent<BoxCollider>().enabled = true;
                mTrans.Find("btnFight/Background").GetComponent<UISprite>().spriteName = "btn02";

                mTrans.FindChild("btnChoose").GetComponent<BoxCollider>().enabled = true;
                mTrans.Find("btnChoose/Background").GetComponent<UISprite>().spriteName = "btn02";
                mTrans.Find("btnChoose/Label").GetComponent<UILabel>().text = Base.GetLocMsg("UI_CalraVik_ReChoose");

                mTrans.FindChild("cbEasy").GetComponent<BoxCollider>().enabled = true;
                mTrans.FindChild("cbHard").GetComponent<BoxCollider>().enabled = true;
                SaveCount(nowSlot);
            }
        }
    }
}
