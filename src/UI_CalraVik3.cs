/*
 * Runs a bonus fight screen. Show records the fight type in UI_ChooseFriend's static field and
 * refreshes the displayed numbers. The fight button checks the current game's free count first,
 * then its buy count. It opens friend selection, offers a purchase dialog, or shows a no-purchase
 * message. A confirmed purchase returns through CallBackMsg, which opens friend selection the same
 * way.
 */
using UnityEngine;

/// <summary>
/// Bonus mode with no spin: the fight button itself checks free or paid attempts before team
/// selection.
/// </summary>
public class UI_CalraVik3:CalraVik
{
    private const int MSG_BUY_TIMES_ID = 1;
    private const int MSG_RECHAGE_ID = 2;

    public UI_CalraVik3()
	{
	}

    private void Start()
    {
    }

    public override void Show()
	{
        base.Show();

        UI_ChooseFriend.nowType = UI_FightGame.FightType.e_calraVik3;
        SetNumber();
        SetInfo();
	}

    public override void NClick(string cmd)
	{
        base.NClick(cmd);

        if (cmd == "btnFight")
        {
            // Free attempts take priority; for example, free = 0 and buy = 2 leads to the purchase
            // offer rather than friend selection.
            if (UI_CalraVikMain.mGame[UI_CalraVikMain.nowGameID].free > 0)
            {
                UI_ChooseFriend.nowType = UI_FightGame.FightType.e_calraVik3;
                DataMng.s_instance.mUI["UI_ChooseFriend"].Show();
                Hide();

            }
            else if(UI_CalraVikMain.mGame[UI_CalraVikMain.nowGameID].buy > 0)
            {
                UI_Msg2 pUI = (UI_Msg2)DataMng.s_instance.mUI["UI_Msg2"];
                // Passing this with id 1 makes the dialog's answer return to CallBackMsg below.
                pUI.ShowMsg(this,MSG_BUY_TIMES_ID,Base.GetLocMsg("UI_CalraVik_BuyMsg"));
            }
            else
            {
                UI_Msg1 pUI = (UI_Msg1)DataMng.s_instance.mUI["UI_Msg1"];
                pUI.ShowMsgID("UI_CalraVik_NoBuyMsg");
            }
        }
        else if (cmd == "btnExit")
        {
            DataMng.s_instance.mUI["UI_CalraVikMain"].Show();
            Hide();
        }
    }

    public override void CallBackMsg(int id,bool isYes)
    {
        base.CallBackMsg(id, isYes);
        // Declined dialogs do nothing, leaving this screen open.
        if (!isYes)
        {
            return;
        }
        // Only dialog id 1 (the purchase offer) is acted on here; MSG_RECHAGE_ID is not handled.
        if (id == MSG_BUY_TIMES_ID)
        {
            UI_ChooseFriend.nowType = UI_FightGame.FightType.e_calraVik3;
            DataMng.s_instance.mUI["UI_ChooseFriend"].Show();
            Hide();
        }
    }
}
