/*
 * Shows an entry screen without a spin. btnFight checks the current game's free tries, then bought
 * ones, and either opens UI_ChooseFriend with fight type e_calraVik6 or asks to buy a try; a
 * confirmed purchase (message id 1) takes the same route in CallBackMsg.
 */
using UnityEngine;

public class UI_CalraVik6:CalraVik
{
    public UI_CalraVik6()
	{
        
	}

    private void Start()
    {
    }

    public override void Show()
	{
        base.Show();
        UI_ChooseFriend.nowType = UI_FightGame.FightType.e_calraVik6;
        SetInfo();
        SetNumber();
	}

    public override void NClick(string cmd)
	{
        base.NClick(cmd);
        if (cmd == "btnFight")
        {
            if (UI_CalraVikMain.mGame[UI_CalraVikMain.nowGameID].free > 0)
            {
                UI_ChooseFriend.nowType = UI_FightGame.FightType.e_calraVik6;
                DataMng.s_instance.mUI["UI_ChooseFriend"].Show();
                Hide();
            }
            else if(UI_CalraVikMain.mGame[UI_CalraVikMain.nowGameID].buy > 0)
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
        else if (cmd == "btnExit")
        {
            // This screen keeps no spin state, so exit is always allowed.
            DataMng.s_instance.mUI["UI_CalraVikMain"].Show();
            Hide();

        }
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
            // Mirrors the free branch of NClick, so a bought try reaches friend selection the same
            // way.
            UI_ChooseFriend.nowType = UI_FightGame.FightType.e_calraVik6;
            DataMng.s_instance.mUI["UI_ChooseFriend"].Show();
            Hide();
        }
    }
}
