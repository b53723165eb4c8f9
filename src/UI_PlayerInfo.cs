/*
 * Fills a profile panel from the static nowTar, which must be set before Show(ui) is called. Show
 * remembers the calling panel for btnExit. SetDate then loads the card model, stars and labels,
 * and GetCostAdd picks a level-banded bonus from DataMng.mPlayerData. UI_Friends state decides
 * whether the action buttons are relabelled, kept or hidden, and NClick answers them only in the
 * e_friend friend-list case.
 */
using UnityEngine;
using protoNet;

public class UI_PlayerInfo : BaseUI {
    private BaseUI who;
    public static Msg_Friend nowTar = null;

    void Start() {

    }

    public void Show(BaseUI ui) {
        base.Show();
        who = ui;

        // Base.Show has already run at this point, so a missing target leaves the panel visible
        // with its previous text.
        if (nowTar == null) {
            Base.LogError("error===not tar");
            return;
        }

        this.SetDate();
    }

    void SetDate() {
        Base.Log("tar===" + nowTar.id + "====my=" + UI_MyInfo.selfInfo.id);
        // The card shown here is the target's own card.
        ModelCard modelCard = mTrans.FindChild("ModelCard/bg").GetComponent<ModelCard>();
        Base.Log("modelCard = " + modelCard);
        modelCard.SetItem(nowTar.card);
        ModelStar modelStar = mTrans.Find("ModelCard/ModelStar").GetComponent<ModelStar>();
        modelStar.SetStart(nowTar.card);

        SetText("lbAchieve", "0");
        SetText("lbFriends", Base.GetLocMsg("UI_Friend_count").Replace("%s", "" + nowTar.nowfriend));
        SetText("lbHonour", Base.GetLocMsg("UI_Honour"));
        SetText("lbHonourName", "none");
        SetText("lbId", "ID:" + nowTar.id);
        SetText("lbLevel", "Lv:" + nowTar.lv);
        SetText("lbName", Base.GetLocMsg("UI_name") + nowTar.name);
        SetText("lbPrestige", Base.GetLocMsg("UI_HonourNeed") + "none");
        SetText("lbSignature", Base.GetLocMsg("UI_mySign") + nowTar.sign);
        SetText("lbCost", "[fff000]"+Base.GetLocMsg("UI_Friend_CostAdd")+"[-]"+GetCostAdd(nowTar.lv));

        // For other friend types the buttons keep their current labels and state, and nothing here
        // reactivates them once the else branch hides them.
        if (UI_Friends.isFriendOperation) {
            if (UI_Friends.nowType == UI_Friends.FriendType.e_friend) {
                SetText("btnAsk/Label", Base.GetLocMsg("UI_Friend_11"));
                SetText("btnAdd/Label", Base.GetLocMsg("UI_Friend_32"));
                SetText("btnMail/Label", Base.GetLocMsg("mail"));
            }
        } else {
            mTrans.FindChild("btnAsk").gameObject.SetActive(false);
            mTrans.FindChild("btnAdd").gameObject.SetActive(false);
            mTrans.FindChild("btnMail").gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Appends the addCost from the row for the band's lowest level: lv 30 lies in 25..39 and gives
    /// "+" plus entry 25's addCost, and any lv under 10, negatives included, gives "+0".
    /// </summary>
    string GetCostAdd(int lv) {
        string str = "+";
        if (lv < 10) {
            str += "0";
        } else if (10 <= lv && lv < 25) {
            str += DataMng.mPlayerData[10].addCost;
        } else if (25 <= lv && lv < 40) {
            str += DataMng.mPlayerData[25].addCost;
        } else if (40 <= lv && lv < 55) {
            str += DataMng.mPlayerData[40].addCost;
        } else if (55 <= lv && lv < 70) {
            str += DataMng.mPlayerData[55].addCost;
        } else if (70 <= lv) {
            str += DataMng.mPlayerData[70].addCost;
        }

        return str;
    }

    public override void NClick(string cmd) {
        base.NClick(cmd);

        if (cmd == "btnExit") {
            who.Show();
            Hide();
        }


        // This is not chained to the exit check; the action buttons work only under the same
        // condition in which SetDate labels them.
        if (UI_Friends.isFriendOperation && UI_Friends.nowType == UI_Friends.FriendType.e_friend) {
            if (cmd == "btnAsk") {
                UI_Friends.SayHello(nowTar.id);
            } else if (cmd == "btnAdd") {
                // Sends nothing and shows no tip for the player's own id or for id 0.
                if (nowTar.id == UI_MyInfo.selfInfo.id || nowTar.id == 0) {
                    return;
                }

                NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Want, nowTar.id, 0);
                UI_Tip.AddTip(Base.GetLocMsg("PlayerInfo_tip"));
            }else if (cmd == "btnMail") {
                UI_WriteMail ui = (UI_WriteMail)DataMng.s_instance.mUI["UI_WriteMail"];
                ui.Show(nowTar);
                Hide();
            }
        }
    }
}
