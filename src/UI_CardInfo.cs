/*
 * Shows a detail panel for one card: model, stars, stats from VGet, level cap, description, and
 * the text of its skill and leader skill from DataMng. When it is opened through the two-argument
 * Show, it remembers the calling screen and shows that screen again when btnExit closes the panel.
 * During the new-player recruiting step it also shows a hint and moves UI_Recruiter to step 2.
 */
using UnityEngine;
using protoNet;

public class UI_CardInfo : BaseUI {

    /// <summary>
    /// Screen to show again on exit. Only the two-argument Show sets it, and it is cleared once
    /// used, so a later one-argument Show does not return to an old caller.
    /// </summary>
    BaseUI mUI;

    void Start()
    {

    }

    public void Show(BaseUI ui, Msg_Card card)
    {
        mUI = ui;
        Show(card);
    }

    public void Show(Msg_Card card)
    {
        base.Show();
        // The guide arrow and hint stay hidden unless the recruiting tutorial turns the hint on
        // below.
        mTrans.FindChild("arrow").gameObject.SetActive(false);
        mTrans.FindChild("pos").gameObject.SetActive(false);
        
        if (UI_Begin.isNewPlayer)
        {
            if (UI_Begin.nowState == UI_Begin.NewPlayerState.e_rec)
            {
                UI_Recruiter.nowStep = UI_Recruiter.NewPlayerStep.e_step2;
                mTrans.FindChild("pos").gameObject.SetActive(true);
                mTrans.Find("pos/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Recruiter_Info3");
            }
        }

        // The panel's local position is reset on every Show.
        mTrans.localPosition = new Vector3(0, 0, -50);
        ModelCard modelCard = mTrans.Find("ModelCard/bg").GetComponent<ModelCard>();
        modelCard.SetItem(card);
        ModelStar modelStar = mTrans.Find("ModelCard/ModelStar").GetComponent<ModelStar>();
        modelStar.SetStart(card);

        mTrans.FindChild("lbHp").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Team_hp") + VGet.Card_Hp(card);
        mTrans.FindChild("lbAtk").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Team_atk") + VGet.Card_Atk(card);
        mTrans.FindChild("lbRe").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Team_re") + VGet.Card_Re(card);
        mTrans.FindChild("lbCost").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Team_cost") + VGet.Card_Cost(card);
        mTrans.FindChild("lbLv").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Team_lv") + card.lv;
        mTrans.FindChild("lbMaxLv").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Team_maxLv") + VGet.Card_Now_Star_Max_Level(card);
        mTrans.FindChild("lbCardInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Team_info");

        //技能信息
        string temp = DataMng.mCardDic[card.itemid].selfInfo;
        // The description text stores line breaks as an escaped "\n": each becomes a newline, then
        // any other backslash is removed.
        temp = temp.Replace("\\n", "\n");
        temp = temp.Replace("\\",string.Empty);

        mTrans.FindChild("lbCardInfo2").GetComponent<UILabel>().text = temp;
        // The skill and leader skill ids come from the card's mCardDic entry.
        int skillId = DataMng.mCardDic[card.itemid].skillID;
        int teamSkillId = DataMng.mCardDic[card.itemid].leaderID;
        SetText("lbSkilTitle", Base.GetLocMsg("UI_SkillInfo1"));
        SetText("lbTeamSkillTitle", Base.GetLocMsg("UI_SkillInfo2"));
        // An id with no entry in DataMng.mSkill shows the localized "none" text instead of failing
        // on lookup.
        if (DataMng.mSkill.ContainsKey(skillId))
        {   
            mTrans.FindChild("lbSkill").GetComponent<UILabel>().text = DataMng.mSkill[skillId].name +"\n"+DataMng.mSkill[skillId].cmd ;
        }
        else
        {
            mTrans.FindChild("lbSkill").GetComponent<UILabel>().text = Base.GetLocMsg("none") ;
        }

        if (DataMng.mSkill.ContainsKey(teamSkillId))
        {
            mTrans.FindChild("lbTeamSkill").GetComponent<UILabel>().text = DataMng.mSkill[teamSkillId].name +"\n"+DataMng.mSkill[teamSkillId].cmd;
        }
        else
        {
            mTrans.FindChild("lbTeamSkill").GetComponent<UILabel>().text = Base.GetLocMsg("none");
        }
    }

    public override void NClick(string cmd)
    {
        base.NClick(cmd);

        // In the recruiting tutorial, btnHide swaps the hint for the arrow, and btnExit only
        // returns to the caller.
        if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_rec)
        {
            if (cmd == "btnExit")
            {
                Hide();
                if (mUI != null)
                {
                    mUI.Show();
                    mUI = null;
                }
            }
            else if(cmd == "btnHide")
            {
                mTrans.FindChild("arrow").gameObject.SetActive(true);
                mTrans.FindChild("pos").gameObject.SetActive(false);
            }
        }
        else
        {
            // Outside the tutorial, closing also moves UI_ChooseFriend's mSubData back to the
            // origin when that screen is showing.
            if (cmd == "btnExit")
            {
                Hide();
                BaseUI ui = DataMng.s_instance.mUI["UI_ChooseFriend"];
                if (ui.isShow)
                {
                    ui.mSubData.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
                }
                if (mUI != null)
                {
                    mUI.Show();
                    mUI = null;
                }
            }
        }
    }
}
