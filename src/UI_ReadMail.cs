/*
 * Displays the mail that UI_MailList.target points to and picks a layout from the title:
 * "#hello#", "#help#", "#sys#", or any other title as a player mail. Show stores the chosen
 * MailType in nowType, and NClick reads that field to decide what btn1 and btn2 do, so Show must
 * run before clicks are handled. Delete sends the target index to the server, and reply opens
 * UI_WriteMail. A system mail's pipe-separated body is parsed again on click to send ID_BuChang.
 */
using System;
using UnityEngine;
using protoNet;


public class UI_ReadMail : BaseUI {
    public enum MailType {
        e_none,
        e_hello,//打招呼邮件
        e_player,//玩家邮件
        e_system,//系统邮件
    }
    /// <summary>
    /// Set by each branch of Show. "#help#" mails get e_none, so NClick ignores btn1 and btn2 for
    /// them even though their labels are filled in.
    /// </summary>
    private MailType nowType;

    // Use this for initialization
    void Start() {

    }
    public override void Show()
    {
        base.Show();
        int key = UI_MailList.target;
        Base.Log("Title = " + UI_MailList.mMails[key].title);
        //设置内容
        if (UI_MailList.mMails[key].title == "#hello#")
        {
            this.nowType = MailType.e_hello;
            this.SetText("lbMailTitle", Base.GetLocMsg("UI_Mail_hello"));
            this.SetText("lbContent", Base.GetLocMsg("UI_Mail_msg"));
            this.SetText("btn1/Label", Base.GetLocMsg("delete"));
            this.SetText("btn2/Label", Base.GetLocMsg("reply"));
        }
        else if (UI_MailList.mMails[key].title == "#help#")
        {
            this.nowType = MailType.e_none;
            this.SetText("lbMailTitle", Base.GetLocMsg("UI_Town_M1"));
            this.SetText("lbContent", Base.GetLocMsg("UI_Town_MM"));
            this.SetText("btn1/Label", Base.GetLocMsg("UI_Town_look"));
            this.SetText("btn2/Label", Base.GetLocMsg("UI_Town_release"));
        }
        else if (UI_MailList.mMails[key].title == "#sys#")
        {
            this.nowType = MailType.e_system;
            this.SetText("lbMailTitle", Base.GetLocMsg("UI_Mail_sys0"));
            //解析消息体
            string str = UI_MailList.mMails[key].msg;
            // The body needs at least three '|' fields, or indexing throws. int.Parse throws if
            // field 2 is not numeric. For "A|3|1001", %a becomes "A", %b becomes "3", and %c
            // becomes the name of item 1001 in DataMng.mMallDic.
            string[] str2 = str.Split('|');
            int itemID = int.Parse(str2[2]);
            string cont = Base.GetLocMsg("UI_Mail_sys1");
            cont = cont.Replace("%a", str2[0]);
            cont = cont.Replace("%b", str2[1]);
            cont = cont.Replace("%c", DataMng.mMallDic[itemID].name);
            this.SetText("lbContent", cont);

            this.mTrans.FindChild("btn1").gameObject.SetActive(false);
            this.SetText("btn2/Label", Base.GetLocMsg("UI_Mail_sys3"));
        }
        else
        {
            this.nowType = MailType.e_player;
            this.SetText("lbMailTitle", UI_MailList.mMails[key].title);
            this.SetText("lbContent", UI_MailList.mMails[key].msg);
            this.SetText("btn1/Label", Base.GetLocMsg("delete"));
            this.SetText("btn2/Label", Base.GetLocMsg("reply"));
        }
        // The sender line is filled for every mail type, after the branch-specific fields.
        this.SetText("lbFrom", UI_MailList.mMails[key].from);

    }
    public override void NClick(string cmd)
    {
        base.NClick(cmd);
        if (cmd == "btnExit") {
            this.Hide();
            UI_MailList ui = (UI_MailList)DataMng.s_instance.mUI["UI_MailList"];
            ui.Show();
        }
        else if (cmd == "btn1") {
            // Hello and player mails send the same delete request: the mail index and 0. The panel
            // stays open afterward.
            if (this.nowType == MailType.e_hello) {
                NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Mail_Delete, UI_MailList.target, 0);
            }
            else if (this.nowType == MailType.e_player) {
                 NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Mail_Delete, UI_MailList.target, 0);
            }
        }
        else if (cmd == "btn2") {
            if (this.nowType == MailType.e_hello) {
                this.Hide();
                UI_WriteMail ui = (UI_WriteMail)DataMng.s_instance.mUI["UI_WriteMail"];
                ui.Show(UI_MailList.target);
            }
            else if (this.nowType == MailType.e_player) {
                this.Hide();
                UI_WriteMail ui = (UI_WriteMail)DataMng.s_instance.mUI["UI_WriteMail"];
                ui.Show(UI_MailList.target);
            }
            else if (this.nowType == MailType.e_system) {
                // Re-parses the same body layout Show used. Field 1 is sent as the count, field 2
                // as the item id, and the mail index goes last.
                string str = UI_MailList.mMails[UI_MailList.target].msg;
                string[] str2 = str.Split('|');
                int itemID = int.Parse(str2[2]);
                int itemNum = int.Parse(str2[1]);
                NetSocket.mSender.Send_Msg_Int3(
                    MsgType.ID_BuChang, itemID, itemNum, UI_MailList.target);
            }
        }
    }
}
