/*
 * Runs an eight-slot wheel. A spin moves and rotates pngRun onto the iconN children, slowing until
 * a random stop count, then stores the slot in the static nowSelect and in PlayerPrefs under
 * "gameff5". Show resets nowSelect and restores a saved pick with the marker's position and
 * rotation; when there is none it hides the marker and disables btnFight. btnScale spends a free
 * or bought try before EnterGame. ReChoose starts the spin, which Update animates while isRun is
 * true, and btnScale is nudged down during the spin and back up when it stops.
 */
using UnityEngine;

public class UI_CalraVik5:CalraVik
{
    private Transform mRunTrans;

    private int nowSlot;
    private int count;
    private int nowCount;
    private float passTime;
    private float delateTime;
    private bool isRun;

    public UI_CalraVik5()
    {
    }

    /// <summary>
    /// Slot from the last spin (1 to 8), or -1. Show sets it to -1 first, so a stale value is not
    /// kept when no pick is saved.
    /// </summary>
    public static int nowSelect = -1;

    private void Start()
    {
    }

    public override void Show()
	{
        base.Show();
        UI_ChooseFriend.nowType = UI_FightGame.FightType.e_calraVik5;
        nowSelect = -1;
        SetInfo();

        SetNumber();

        mRunTrans = mTrans.FindChild("pngRun");

        int count = GetCount();
        if (count > 0)
        {
            SetText("btnScale/Label", Base.GetLocMsg("UI_CalraVik_ReChoose"));
            // Rotation is copied as well as position, so the marker faces the same way as the icon
            // it sits on.
            mRunTrans.localPosition = mTrans.FindChild("icon"+count).localPosition;
            mRunTrans.localRotation = mTrans.FindChild("icon" + count).localRotation;
            nowSelect = count;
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
        PlayerPrefs.SetInt("gameff5", id);
    }

    private int GetCount()
    {
        return PlayerPrefs.GetInt("gameff5");
    }

    public override void NClick(string cmd)
	{
        base.NClick(cmd);
        if (cmd == "btnFight")
        {
            UI_ChooseFriend.nowType = UI_FightGame.FightType.e_calraVik5;
            DataMng.s_instance.mUI["UI_ChooseFriend"].Show();
            Hide();
        }
        else if (cmd == "btnExit")
        {
            // No exit while the wheel turns.
            if (isRun)
            {
                return;
            }
            DataMng.s_instance.mUI["UI_CalraVikMain"].Show();
            Hide();

        }
        else if (cmd == "btnScale")
        {
            if (UI_CalraVikMain.mGame[UI_CalraVikMain.nowGameID].free > 0)
            {
                EnterGame();
            }
            else if (UI_CalraVikMain.mGame[UI_CalraVikMain.nowGameID].buy > 0)
            {
                UI_Msg2 pUI = (UI_Msg2)DataMng.s_instance.mUI["UI_Msg2"];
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
        mTrans.FindChild("btnFight").GetComponent<BoxCollider>().enabled = false;
        mTrans.FindChild("btnFight/Background").GetComponent<UISprite>().spriteName = "btn02_1";

        mTrans.FindChild("btnScale").GetComponent<BoxCollider>().enabled = false;
        // During the spin btnScale is disabled and shows btn035_10; Update switches it back to
        // btn035_9.
        mTrans.FindChild("btnScale/Background").GetComponent<UISprite>().spriteName = "btn035_10";

        mTrans.FindChild("cbEasy").GetComponent<BoxCollider>().enabled = false;
        mTrans.FindChild("cbHard").GetComponent<BoxCollider>().enabled = false;

        // Moved down 5 units here and up 5 when Update stops; both moves must stay paired or the
        // button drifts with each spin.
        mTrans.FindChild("btnScale").localPosition += new Vector3(0, -5, 0);

        mRunTrans.gameObject.SetActive(true);
        isRun = true;
        delateTime = 0.0f;
        passTime = 0.0f;
        // Int Random.Range excludes 8, so count is 49 to 55; with nowCount % 8 + 1 the stop lands
        // on slots 2 through 8, one count each.
        count = 48 + Random.Range(1, 8);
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
            // Waits grow as nowCount*5/1500 s, e.g. about 0.18 s after hop 55.
            delateTime = nowCount * 5 / 1500.0f;
            // Cycles 2 through 8, then 1, and repeats; icon1 to icon8 must exist.
            nowSlot = nowCount % 8 + 1;
            mRunTrans.localPosition = mTrans.FindChild("icon" + nowSlot).localPosition;
            mRunTrans.localRotation = mTrans.FindChild("icon" + nowSlot).localRotation;
            // On the last hop the slot is published, the controls and button position are
            // restored, and the slot is saved for the next Show.
            if (nowCount == count)
            {
                nowSelect = nowSlot;
                isRun = false;
                Base.Log("over");
                mTrans.FindChild("btnFight").GetComponent<BoxCollider>().enabled = true;
                mTrans.FindChild("btnFight/Background").GetComponent<UISprite>().spriteName = "btn02";

                mTrans.FindChild("btnScale").GetComponent<BoxCollider>().enabled = true;
                mTrans.FindChild("btnScale/Background").GetComponent<UISprite>().spriteName = "btn035_9";
                mTrans.FindChild("btnScale").localPosition += new Vector3(0, 5, 0);
                mTrans.FindChild("cbEasy").GetComponent<BoxCollider>().enabled = true;
                mTrans.FindChild("cbHard").GetComponent<BoxCollider>().enabled = true;
                mTrans.Find("btnScale/Label").GetComponent<UILabel>().text = Base.GetLocMsg("UI_CalraVik_ReChoose");
                SaveCount(nowSlot);
            }
        }
    }

}
