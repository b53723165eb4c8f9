/*
 * Sale confirmation: Show stores the caller, selected card ids and message, then displays the
 * summed sale money of those bag cards. OK reports 1 with true to the caller only when one was
 * given.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_MsgSell : BaseUI {

	BaseUI mUI;
	string msg;

	public UI_MsgSell(){
	
	}

	List<int> mCards = new List<int>();
	public void Show(BaseUI who ,List<int> cards,string tem){
		mUI = who;
		mCards = cards;
		msg = tem;
		Show ();
	}

	public override void Show(){
		base.Show ();
		mTrans.FindChild ("lbMsg").GetComponent<UILabel> ().text = msg;
		int num = 0;
		for (int i = 0; i < mCards.Count; i++) {
			num += VGet.Sale_Card_Get_Money(UI_Bag.mCardList[mCards[i]]);
		}
		mTrans.FindChild ("lbPriceNum").GetComponent<UILabel> ().text = "" + num;
	}

	public override void NClick(string cmd){
		base.NClick (cmd);
		if (cmd == "btnOk") {
			if(mUI!=null){
				mUI.CallBackMsg(1,true);
				Hide();
			}
		}else if(cmd == "btnCancel"){
			Hide();
		}


	}
}
