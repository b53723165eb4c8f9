/*
 * Collects a nickname on btnOk. An empty input is silently ignored, and more than 6 characters
 * shows a tip. Otherwise it sends ID_MyNick with the player id and advances UI_Begin to
 * e_choiceForces without waiting for a reply. btnNext hides the intro elements.
 */
using UnityEngine;

public class UI_SetName : BaseUI {

    private string mName;

    // Use this for initialization
    void Start() {

    }

    /// <summary>
    /// 当激活UI时调用
    /// </summary>
    public override void Show() {
        base.Show();
    }

	public override void NClick(string cmd)
	{
		base.NClick(cmd);

		if (cmd == "btnOk") {
			mName = this.GetText ("Input/Label");

            if (string.IsNullOrEmpty(mName)) {
                return;
            }
            if (this.mName.Length > 6) {
                UI_Tip.AddTip(Base.GetLocMsg("user_name_long"));
                return;
            }

			NetSocket.mSender.Send_Msg_Int_Str(MsgType.ID_MyNick, UI_MyInfo.selfInfo.id, this.mName);

            UI_Begin.ChangeState(true, this, UI_Begin.NewPlayerState.e_choiceForces);
		}
        else if (cmd == "btnNext") {
            this.mTrans.FindChild("bgInfo").gameObject.SetActive(false);
            this.mTrans.FindChild("lbInfo2").gameObject.SetActive(false);
            this.mTrans.FindChild("btnNext").gameObject.SetActive(false);
        }
		
		
	}
}
