/*
 * Runs a tabbed card screen whose four tabs (team, card list, upgrade, combine) are separate
 * panels held in DataMng's mUI table. Show and NClick choose a tab by setting nowType. ShowChild
 * then hides the panel named by the static lastType, copies nowType into lastType, and shows the
 * new panel with its highlight. During the new-player tutorial, clicks are gated by UI_Begin's
 * state and the step counters of UI_CardTeam and UI_CardUp. Other panels can set lastType through
 * ChangeState so the next ShowChild hides the panel they opened.
 */
using UnityEngine;

public class UI_CardTop : BaseUI {

    /// <summary>
    /// e_none means no tab; when lastType holds it, ShowChild hides all four child panels instead
    /// of one.
    /// </summary>
    public enum CardType
    {
        e_none,
        e_team,
        e_card,
        e_up,
        e_com,
    }
    /// <summary>
    /// Static, so it survives between Show calls and is shared with other panels; it names the
    /// child panel currently open, which ShowChild hides before opening the next.
    /// </summary>
    public static CardType lastType = CardType.e_none;
    /// <summary>
    /// The tab ShowChild opens next; btnClose sets it to e_none so ShowChild opens nothing.
    /// </summary>
    public CardType nowType;
    void Start()
    {
    }

    public override void Show()
    {
        base.Show();
        // The first open, and the first open after a close, default to the team tab.
        if (nowType == CardType.e_none)
        {
            nowType = CardType.e_team;
        }
        // Clear all four tab highlights and the tutorial arrow; the right highlight is set again
        // by the tutorial branch below or by ShowChild.
        mTrans.Find("pos/btnTeam/bg").gameObject.SetActive(false);
        mTrans.Find("pos/btnCard/bg").gameObject.SetActive(false);
        mTrans.Find("pos/btnUp/bg").gameObject.SetActive(false);
        mTrans.Find("pos/btnCom/bg").gameObject.SetActive(false);
        mTrans.FindChild("arrow").gameObject.SetActive(false);

        // Tutorial overrides: the team step highlights only the team tab, and the upgrade step
        // (once UI_CardUp has reached e_step5) highlights the upgrade tab and shows the arrow.
        if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_card_team)
        {
            mTrans.Find("pos/btnTeam/bg").gameObject.SetActive(true);
            mTrans.Find("pos/btnCard/bg").gameObject.SetActive(false);
            mTrans.Find("pos/btnUp/bg").gameObject.SetActive(false);
            mTrans.Find("pos/btnCom/bg").gameObject.SetActive(false);
            
        }
        else if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_card_up
                    && UI_CardUp.nowStep == UI_CardUp.NewPlayerStep.e_step5)
        {
            mTrans.Find("pos/btnTeam/bg").gameObject.SetActive(false);
            mTrans.Find("pos/btnCard/bg").gameObject.SetActive(false);
            mTrans.Find("pos/btnUp/bg").gameObject.SetActive(true);
            mTrans.Find("pos/btnCom/bg").gameObject.SetActive(false);
            mTrans.FindChild("arrow").gameObject.SetActive(true);
        }

        ShowChild();
        MusicMng.s_instance.PlayBg("jiemianbeijing");
    }

    /// <summary>
    /// Only records the type; nothing is hidden until ShowChild runs. UI_CardUp passes e_card
    /// before opening the card list, so the next tab switch hides UI_CardLook.
    /// </summary>
    public static void ChangeState(CardType type)
    {
        lastType = type;
    }

    /// <summary>
    /// Sets the Background, bg and Label sprites of a tab button to depths 31, 32 and 33, so bg
    /// draws over Background and Label over both.
    /// </summary>
    public void SetButtonOut(string btnName)
    {
        mTrans.Find("pos" + btnName + "/Background").GetComponent<UISprite>().depth = 31;
        mTrans.Find("pos" + btnName + "/bg").GetComponent<UISprite>().depth = 32;
        mTrans.Find("pos" + btnName + "/Label").GetComponent<UISprite>().depth = 33;
    }

    /// <summary>
    /// Hides the panel named by lastType, or all four when it is e_none, then makes nowType current
    /// and shows its panel and highlight. With nowType e_none nothing is shown, which is how
    /// btnClose leaves every tab closed.
    /// </summary>
    void ShowChild()
    {
        if (lastType == CardType.e_card)
        {
            DataMng.s_instance.mUI["UI_CardLook"].Hide();
        }
        else if (lastType == CardType.e_com)
        {
            DataMng.s_instance.mUI["UI_CardCom"].Hide();
        }
        else if (lastType == CardType.e_team)
        {
            DataMng.s_instance.mUI["UI_CardTeam"].Hide();
        }
        else if (lastType == CardType.e_up)
        {
            DataMng.s_instance.mUI["UI_CardUp"].Hide();
        }
        else if (lastType == CardType.e_none)
        {
            DataMng.s_instance.mUI["UI_CardTeam"].Hide();
            DataMng.s_instance.mUI["UI_CardLook"].Hide();
            DataMng.s_instance.mUI["UI_CardCom"].Hide();
            DataMng.s_instance.mUI["UI_CardUp"].Hide();
        }

        lastType = nowType;
        if (lastType == CardType.e_card)
        {
            mTrans.Find("pos/btnCard/bg").gameObject.SetActive(true);
            UI_CardLook look = (UI_CardLook)DataMng.s_instance.mUI["UI_CardLook"];
            look.Show(this, UI_CardLook.BagType.e_none);
            
        }
        else if (lastType == CardType.e_com)
        {
            mTrans.Find("pos/btnCom/bg").gameObject.SetActive(true);
            DataMng.s_instance.mUI["UI_CardCom"].Show();
        }
        else if (lastType == CardType.e_team)
        {
            mTrans.Find("pos/btnTeam/bg").gameObject.SetActive(true);
            DataMng.s_instance.mUI["UI_CardTeam"].Show();
        }
        else if (lastType == CardType.e_up)
        {
            Base.Log("++++++++++++++++");
            mTrans.Find("pos/btnUp/bg").gameObject.SetActive(true);
            DataMng.s_instance.mUI["UI_CardUp"].Show();
        }
    }

    public override void NClick(string cmd)
    {
        base.NClick(cmd);
        // In the team tutorial step every click is swallowed except btnUp at UI_CardTeam step 4,
        // which highlights the upgrade tab and moves UI_Begin to e_card_up.
        if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_card_team)
        {
            Base.Log("--------------------------------");
            if (UI_CardTeam.nowStep == UI_CardTeam.NewPlayerStep.e_step4 && cmd == "btnUp")
            {
                mTrans.Find("pos/btnTeam/bg").gameObject.SetActive(false);
                mTrans.Find("pos/btnCard/bg").gameObject.SetActive(false);
                mTrans.Find("pos/btnUp/bg").gameObject.SetActive(true);
                mTrans.Find("pos/btnCom/bg").gameObject.SetActive(false);
                UI_Begin.ChangeState(false, this, UI_Begin.NewPlayerState.e_card_up);
            }
            return;
        }
        else if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_card_up)
        {
            // In the upgrade tutorial only btnClose after UI_CardUp's step 5 acts: it hides every
            // card panel and this screen and moves UI_Begin to e_main_d.
            if (UI_CardUp.nowStep == UI_CardUp.NewPlayerStep.e_step5 && cmd == "btnClose")
            {
                DataMng.s_instance.mUI["UI_CardLook"].Hide();
                DataMng.s_instance.mUI["UI_CardCom"].Hide();
                DataMng.s_instance.mUI["UI_CardUp"].Hide();
                DataMng.s_instance.mUI["UI_CardTeam"].Hide();
                DataMng.s_instance.mUI["UI_CardTop"].Hide();

                UI_Begin.ChangeState(true, this, UI_Begin.NewPlayerState.e_main_d);
            }
            return;
        }
        else
        {
            // Outside the tutorial, every click hides all child tabs and clears the highlights
            // before the command is handled. Clicking the current tab shows it again.
            if (DataMng.s_instance.mUI["UI_CardLook"].isShow)
            {
                DataMng.s_instance.mUI["UI_CardLook"].Hide();
            }
            DataMng.s_instance.mUI["UI_CardCom"].Hide();
            DataMng.s_instance.mUI["UI_CardUp"].Hide();
            DataMng.s_instance.mUI["UI_CardTeam"].Hide();
            mTrans.Find("pos/btnTeam/bg").gameObject.SetActive(false);
            mTrans.Find("pos/btnCard/bg").gameObject.SetActive(false);
            mTrans.Find("pos/btnUp/bg").gameObject.SetActive(false);
            mTrans.Find("pos/btnCom/bg").gameObject.SetActive(false);
        }

        // Close hides this screen and runs ShowChild with e_none, so the last child is hidden and
        // none reopens. It then clears the chosen main card in UI_CardUp and UI_CardCom and
        // returns to UI_Main.
        if (cmd == "btnClose")
        {
            Hide();
            nowType = CardType.e_none;
            ShowChild();
            UI_CardUp up = (UI_CardUp)DataMng.s_instance.mUI["UI_CardUp"];
            up.ResetMainCard();
            UI_CardCom com = (UI_CardCom)DataMng.s_instance.mUI["UI_CardCom"];
            com.ResetMainId();
            DataMng.s_instance.mUI["UI_Main"].Show();
        }
        else if (cmd == "btnCard")
        {
            // Re-clicking the open tab: the branch above has already hidden it, so ShowChild hides
            // lastType (the same tab) and shows it again. The other three tab buttons follow this
            // same pattern.
            if (nowType == CardType.e_card)
            {
                ShowChild();
                return;
            }
            mTrans.Find("pos/btnCard/bg").gameObject.SetActive(true);
            nowType = CardType.e_card;
            ShowChild();

        }
        else if (cmd == "btnCom")
        {
            if (nowType == CardType.e_com)
            {
                ShowChild();
                return;
            }
            mTrans.Find("pos/btnCom/bg").gameObject.SetActive(true);
            nowType = CardType.e_com;
            ShowChild();
        }
        else if (cmd == "btnTeam")
        {
            if (nowType == CardType.e_team)
            {
                ShowChild();
                return;
            }
            mTrans.Find("pos/btnTeam/bg").gameObject.SetActive(true);
            nowType = CardType.e_team;
            ShowChild();
        }
        else if (cmd == "btnUp")
        {
            if (nowType == CardType.e_up)
            {
                ShowChild();
                return;
            }
            mTrans.Find("pos/btnUp/bg").gameObject.SetActive(true);
            nowType = CardType.e_up;
            ShowChild();
        }
    }
}
