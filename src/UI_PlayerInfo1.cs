/*
 * Shows a friend's profile from the static nowTar, which must be set before Show(ui). Show keeps
 * the calling panel for btnExit and fills the card model, stars and labels through SetDate. There,
 * GetHonourName and GetCostAdd map the level onto the same bands (under 10, 10-24, 25-39, 40-54,
 * 55-69, 70 and up) and read the DataMng.mPlayerData row keyed by each band's lower bound. NClick
 * handles exit, greeting, friend request, mail and delete without checking UI_Friends state.
 */
using UnityEngine;
using protoNet;

//好友资料界面
public class UI_PlayerInfo1 : BaseUI {
    private BaseUI who;
    /// <summary>
    /// Static, so it must be assigned before Show and keeps its last value between openings.
    /// </summary>
    public static Msg_Friend nowTar = null;

    void Start() {

    }

    public void Show(BaseUI ui) {
        base.Show();
        who = ui;

        // Base.Show has already run, so a null target leaves the panel open with stale labels.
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
        // Fills the %s slot of the localized template with the friend count; a template without %s
        // is shown unchanged.
        textFriendsCount = textFriendsCount.Replace("%s", ""+nowTar.nowfriend);
        SetText("lbFriends", textFriendsCount);
        //荣誉(荣誉称号)
        SetText("lbHonour", Base.GetLocMsg("UI_Honour"));
        SetText("lbHonourName", GetHonourName(nowTar.lv));
        //好友分配
        SetText("lbCost", "[fff000]"+Base.GetLocMsg("UI_Friend_CostAdd")+"[-]"+GetCostAdd(nowTar.lv));
        //ID
        SetText("lbId", "[fff000]ID:[-]"+nowTar.id);
        //等级
        SetText("lbLevel", "[fff000]Lv:[-]"+nowTar.lv);
        //姓名
        SetText("lbName", "[fff000]"+Base.GetLocMsg("UI_name")+"[-]"+ nowTar.name);
        //声望
        SetText("lbPrestige", Base.GetLocMsg("UI_HonourNeed") + "none");
        //个性签名
        SetText("lbSignature", Base.GetLocMsg("UI_mySign") + nowTar.sign);
    }

    //荣誉称号
    string GetHonourName(int lv) {
        // Example: lv 42 gives entry 40's name, and any lv under 10 gives the localized "none".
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
        // lv 12 gives "+" plus entry 10's addCost; levels under 10 give "+0" without touching the
        // table.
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
        }else if (cmd == "btnAsk") {
            UI_Friends.SayHello(nowTar.id);
        } else if (cmd == "btnAdd") {
            // The player's own id and id 0 return here, before any request or tip.
            if (nowTar.id == UI_MyInfo.selfInfo.id || nowTar.id == 0) {
                return;
            }

            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Want, nowTar.id, 0);
            UI_Tip.AddTip(Base.GetLocMsg("PlayerInfo_tip"));
        }else if (cmd == "btnMail") {
            UI_WriteMail ui = (UI_WriteMail)DataMng.s_instance.mUI["UI_WriteMail"];
            ui.Show(nowTar);
            Hide();
        } else if (cmd == "btnDel") {
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Delete, nowTar.id, 0);
            UI_Tip.AddTip(Base.GetLocMsg("Delete_Friend"));
        }
    }
}
