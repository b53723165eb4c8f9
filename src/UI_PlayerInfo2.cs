/*
 * Shows a player's profile from the static nowTar, which must be set before Show(ui). Show keeps
 * the calling panel so btnExit can return to it. SetDate fills the card model, stars and labels,
 * with GetHonourName and GetCostAdd choosing values from DataMng.mPlayerData by level band. NClick
 * sends ID_Friend_Add for btnAsk and ID_Friend_Reject for btnAdd, and hands the target to the mail
 * panel for btnMail.
 */
using UnityEngine;
using protoNet;

public class UI_PlayerInfo2 : BaseUI {
    private BaseUI who;
    public static Msg_Friend nowTar = null;

    void Start() {

    }

    public void Show(BaseUI ui) {
        base.Show();
        who = ui;

        // The panel is already visible here, so a null target leaves its labels unchanged.
        if (nowTar == null) {
            Base.LogError("error===not tar");
            return;
        }

        this.SetDate();
    }

    void SetDate() {
        Base.Log("tar===" + nowTar.id + "====my=" + UI_MyInfo.selfInfo.id);
        ModelCard modelCard = mTrans.FindChild("ModelCard/bg").GetComponent<ModelCard>();
        Base.Log("modelCard = " + modelCard);
        modelCard.SetItem(nowTar.card);
        ModelStar modelStar = mTrans.Find("ModelCard/ModelStar").GetComponent<ModelStar>();
        modelStar.SetStart(nowTar.card);

        //成就
        SetText("lbAchieve", "0");
        //好友数量
        string textFriendsCount = Base.GetLocMsg("UI_Friend_count");
        // Replaces the %s placeholder in the localized template with the count; if the template
        // has no %s, its text stands alone.
        textFriendsCount = textFriendsCount.Replace("%s", "" + nowTar.nowfriend);
        SetText("lbFriends", textFriendsCount);
        //荣誉(荣誉称号)
        SetText("lbHonour", Base.GetLocMsg("UI_Honour"));
        // Bands: lv 10..24 reads entry 10, 25..39 reads entry 25, and so on up to 70 and above;
        // below 10 yields the localized "none".
        SetText("lbHonourName", GetHonourName(nowTar.lv));
        //好友分配
        SetText("lbCost", "[fff000]" + Base.GetLocMsg("UI_Friend_CostAdd") + "[-]" + GetCostAdd(nowTar.lv));
        //ID
        SetText("lbId", "[fff000]ID:[-]" + nowTar.id);
        //等级
        SetText("lbLevel", "[fff000]Lv:[-]" + nowTar.lv);
        //姓名
        SetText("lbName", "[fff000]" + Base.GetLocMsg("UI_name") + "[-]" + nowTar.name);
        //声望
        SetText("lbPrestige", Base.GetLocMsg("UI_HonourNeed") + "none");
        //个性签名
        SetText("lbSignature", Base.GetLocMsg("UI_mySign") + nowTar.sign);
    }

    //荣誉称号
    string GetHonourName(int lv) {
        string str = string.Empty;
        if (lv < 10) {
            str += Base.GetLocMsg("none");
        } else if (10 <= lv && lv < 25) {
            str += DataMng.mPlayerData[10].name;
        } else if (25 <= lv && lv < 40) {
            str += DataMng.mPlayerData[25].name;
        } else if (40 <= lv && lv < 55) {
            str += DataMng.mPlayerData[40].name;
        } else if (55 <= lv && lv < 70) {
            str += DataMng.mPlayerData[55].name;
        } else if (70 <= lv) {
            str += DataMng.mPlayerData[70].name;
        }

        return str;
    }

    //好友分配
    string GetCostAdd(int lv) {
        // The value always starts with "+": lv 60 gives "+" plus entry 55's addCost, and lv 5
        // gives "+0".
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

        // who comes from Show, so this needs Show to have run.
        if (cmd == "btnExit") {
            who.Show();
            Hide();
        } else if (cmd == "btnAsk") {
            // Neither btnAsk nor btnAdd checks for the player's own id or id 0, and both show the
            // same PlayerInfo_tip message.
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Add, nowTar.id, 0);
            UI_Tip.AddTip(Base.GetLocMsg("PlayerInfo_tip"));
        } else if (cmd == "btnAdd") {
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Reject, nowTar.id, 0);
            UI_Tip.AddTip(Base.GetLocMsg("PlayerInfo_tip"));
        } else if (cmd == "btnMail") {
            // Opens the mail panel for nowTar and hides this one without re-showing who.
            UI_WriteMail ui = (UI_WriteMail)DataMng.s_instance.mUI["UI_WriteMail"];
            ui.Show(nowTar);
            Hide();
        }
    }
}
