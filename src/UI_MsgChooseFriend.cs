/*
 * Popup for picking a helper card. For a new player it shows a tip and disables the Info and
 * Cancel colliders, leaving only Choose. Info opens the card details, moves the chooser's sub
 * panel off screen and sets isWait. The next parameterless Show then recenters both instead of the
 * normal show. Choose and Cancel report the card's item id to the caller with true or false.
 */
using UnityEngine;

public class UI_MsgChooseFriend : BaseUI {


	protoNet.Msg_Card mCard;
	BaseUI mUI;
	/// <summary>
	/// True while card details opened from Info are showing.
	/// </summary>
	bool isWait = false;
	public UI_MsgChooseFriend(){

	}

	public void Show(BaseUI ui,protoNet.Msg_Card card){
		base.Show ();
		mUI = ui;
		mCard = card;

		mTrans.FindChild ("icon").GetComponent<UISprite> ().spriteName = "h" + card.itemid;
		mTrans.FindChild ("ModelStar").GetComponent<ModelStar> ().SetStart (card);
		mTrans.FindChild ("tip").gameObject.SetActive (false);
		if (UI_Begin.isNewPlayer) {
			mTrans.FindChild ("tip").gameObject.SetActive (true);
			mTrans.FindChild ("btnInfo").GetComponent<BoxCollider> ().enabled = false;
			mTrans.FindChild ("btnCancel").GetComponent<BoxCollider> ().enabled = false;
		}
	}

	public override void Show(){
		if (isWait) {
			mTrans.localPosition = new Vector3 (0, 0, mTrans.localPosition.z);
			UI_ChooseFriend mUI = (UI_ChooseFriend)DataMng.s_instance.mUI ["UI_ChooseFriend"];
			mUI.mSubData.transform.localPosition = new Vector3 (0, 0, 0);

		} else {
			base.Show ();
		}

	}

	// Use this for initialization
	void Start () {
	
	}

	public override void NClick(string cmd){
		base.NClick (cmd);
		if (UI_Begin.isNewPlayer) {
			if(cmd == "btnChoose"){
				mUI.CallBackMsg (mCard.itemid, true);
				isWait = false;
				Hide ();
				return;
			}

		}
		foreach(int id in UI_CardTeam.mNowTeam.Keys){
			Base.Log("p00000000111---"+id+"iii==="+UI_CardTeam.mNowTeam[id]);
		}
		Hide ();
		if (cmd == "btnChoose") {
			mUI.CallBackMsg (mCard.itemid, true);
			Hide ();
			isWait = false;
		} else if (cmd == "btnInfo") {
			UI_CardInfo ui = (UI_CardInfo)DataMng.s_instance.mUI ["UI_CardInfo"];
			ui.Show (mCard);
			isWait = true;
			UI_ChooseFriend uiteam = (UI_ChooseFriend)DataMng.s_instance.mUI ["UI_ChooseFriend"];
			uiteam.mSubData.transform.localPosition = new Vector3 (-1000, 0, 0);

		}else if(cmd == "btnCancel"){
			mUI.CallBackMsg(mCard.itemid,false);
			isWait = false;
		}
	}
}
