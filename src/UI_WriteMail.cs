/*
 * Composes a mail and sends it to a friend or to the author of a mail. Each Show overload resets
 * the recipient state and hides the friend picker: the plain one clears both ids, the friend
 * overload sets friendID, and the mail overload puts the mail's fromid in nowIndex. Picking a
 * friend from the list fills friendID. btnSend checks the text, then sends to nowIndex if it is
 * set and to friendID otherwise.
 */
using UnityEngine;
using protoNet;

public class UI_WriteMail : BaseUI {
	private NList mList;
	private int nowIndex;
	private int friendID;
	void Start () {
	
	}
	public override void Show() {
		base.Show ();
		nowIndex = 0;
		friendID = 0;
		mList = mTrans.Find("pos/NList").GetComponent<NList>();
		mTrans.FindChild ("pos").gameObject.SetActive (false);
	}
	void SetList() {
		mList.Clear();
		foreach (int id in UI_Friends.mFriends.Keys) {
			Transform tr = mList.CreateItem(id);
			tr.FindChild("Label").GetComponent<UILabel>().text = UI_Friends.mFriends[id].name;			
		}
		mList.UpdateGrid();
	}
	public void Show(Msg_Friend msg) {
		base.Show ();
		nowIndex = 0;
		friendID = msg.id;
		SetText("inputName/Label",msg.name);
		mList = mTrans.Find("pos/NList").GetComponent<NList>();
		mTrans.FindChild ("pos").gameObject.SetActive (false);
	}
	public void Show(int fID) {
		base.Show ();
		// fID is a key into UI_MailList.mMails, and a reply is sent to that mail's fromid.
		nowIndex = UI_MailList.mMails[fID].fromid;
		friendID = 0;
		SetText("inputName/Label",UI_MailList.mMails[fID].from);
		mList = mTrans.Find("pos/NList").GetComponent<NList>();
		mTrans.FindChild ("pos").gameObject.SetActive (false);
	}
	public override void CallBackNList (Transform tr)
	{
		base.CallBackNList (tr);
		friendID = tr.GetComponent<NListItem> ().msgID;
		mTrans.FindChild ("pos").gameObject.SetActive (false);
		// A non-positive msgID keeps the previous recipient. A friend pick clears nowIndex, so the
		// pick takes priority over a reply target.
		if (friendID > 0) {
			nowIndex = 0;
			SetText("inputName/Label",UI_Friends.mFriends[friendID].name);
		}
	}
	public override void NClick (string cmd)
	{
		base.NClick (cmd);
		if (cmd == "btnExit") {
			Hide();
			if (!DataMng.s_instance.mUI["UI_MapGo"].isShow) {
				DataMng.s_instance.mUI["UI_MailList"].Show();
			}
		} else if (cmd == "btnSend") {
			string name = GetText("inputTitle/Label");
			string content = GetText("inputContent/Label");
			// The title must be 1–20 characters and the content 1–100; each failure shows its own
			// tip and leaves the panel open.
			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(content)) {
				UI_Tip.AddTip(Base.GetLocMsg("UI_mail_error"));
				return;
			}
			if (name.Length > 20) {
				UI_Tip.AddTip(Base.GetLocMsg("UI_mail_title"));
				return;
			}
			if (content.Length > 100) {
				UI_Tip.AddTip(Base.GetLocMsg("UI_mail_context"));
				return;
			}
			// If neither id is positive, nothing is sent and a not-found message is shown instead.
			bool isSend = false;
			if (nowIndex > 0) {
				NetSocket.mSender.Send_Msg_Mail(MsgType.ID_Mail,nowIndex,name,content);
				isSend = true;
			} else if (friendID > 0) {
				NetSocket.mSender.Send_Msg_Mail(MsgType.ID_Mail,friendID,name,content);
				isSend = true;
			}
			if (isSend) {
				if (!DataMng.s_instance.mUI["UI_MapGo"].isShow) {
					DataMng.s_instance.mUI["UI_MailList"].Show();
				}
				UI_Tip.AddTip(Base.GetLocMsg("UI_main_send"));
				Hide();
			} else {
				UI_Msg1.s_instance.ShowMsgID("UI_Mail_notFind");
			}
		} else if (cmd == "btnCancel") {
			if (!DataMng.s_instance.mUI["UI_MapGo"].isShow) {
				DataMng.s_instance.mUI["UI_MailList"].Show();
			}
			Hide();
		} else if (cmd == "btnFriend") {
			mTrans.FindChild("pos").gameObject.SetActive(true);
			Invoke("SetList",0.5f);
		} else if (cmd == "btnBack") {
			mTrans.FindChild("pos").gameObject.SetActive(false);
		}
	}
}
