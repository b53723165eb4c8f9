/*
 * Purchase-quantity dialog for a mall item. Show stores the item and purchase type and resets the
 * quantity text to 1. The add and subtract buttons edit that text, and SetPayLabel rebuilds the
 * cost line from it. Update rechecks the text once a second, so typed edits also refresh the cost.
 * Buy sends the request and closes.
 */
using UnityEngine;

public class UI_MsgBuy : BaseUI {

	BaseUI who;
	int mItemId = 0;
	/// <summary>
	/// 1 sends the typed quantity; 2 always sends quantity 1.
	/// </summary>
	int mType = 0;
	/// <summary>
	/// Only Show and Update change this field; the click handler declares locals of the same name.
	/// </summary>
	int nowNum = 0;
	float passTime = 0;
	// Use this for initialization
	void Start () {
	
	}

	public void Show(BaseUI ui,int itemId,int type){
		base.Show ();
		who = ui;
		mItemId = itemId;
		mType = type;

		mTrans.FindChild ("lbName").GetComponent<UILabel> ().text = DataMng.mMallDic [itemId].name;

		mTrans.Find ("Input/Label").GetComponent<UILabel> ().text = "1";
		mTrans.FindChild ("lbPay").GetComponent<UILabel> ().text = "1";
		SetPayLabel ();
		nowNum = 1;
	}

	public override void NClick(string cmd){
		base.NClick (cmd);
		if (cmd == "btnAdd") {
			int nowNum = 0;
			string strNum = GetText("Input/Label");

			if(int.TryParse(strNum,out nowNum)){
				// 98 becomes 99 and 99 stays, capping the count at 99; unparsable text resets to
				// 1.
				if(nowNum>98){
					return;
				}
				nowNum++;

			}else{
				nowNum = 1;
			}
			SetText ("Input/Label", "" + nowNum);
			SetPayLabel();

		}else if(cmd == "btnDec"){
			int nowNum = 0;
			string strNum = GetText("Input/Label");
			
			if(int.TryParse(strNum,out nowNum)){
				// 1 drops to 0; values below 1 are left unchanged.
				if(nowNum<1){
					return;
				}
				nowNum--;
			}else{
				nowNum = 1;
			}
			SetText ("Input/Label", "" + nowNum);
			SetPayLabel();
		}else if(cmd == "btnBuy"){
			int dNum = 0;
			string strNum = GetText("Input/Label");
			if(int.TryParse(strNum,out dNum)){
				if(mType==1){
					NetSocket.mSender.Send_Msg_Int3(MsgType.ID_Item_Buy,mItemId,1,dNum);
				}else if(mType == 2){
					NetSocket.mSender.Send_Msg_Int3(MsgType.ID_Item_Buy,mItemId,2,1);
				}
				
			}else{
				UI_Tip.AddTip(Base.GetLocMsg("UI_Shop_Count_Error"));
			}
			
			Hide();
		}else if(cmd=="btnCancel"){
			Hide();
		}else if(cmd == "btnMax"){
			Base.Log ("max===");
			SetPayLabel();
		}
	}

	void SetPayLabel(){
		int price = 0;
		int num = 0;
		if(!int.TryParse(GetText("Input/Label"),out num)){

			return;
		}

		string label = string.Empty;
		// Gold price is checked before rmb. Cost is unit price times count, so price 20 and count
		// 3 gives 60, shown in red when above the balance. If both prices are 0 the label is not
		// rewritten.
		if(DataMng.mMallDic[mItemId].price > 0){
			price = DataMng.mMallDic[mItemId].price*num;
			label = Base.GetLocMsg("UI_Shop_Need_Gold").Replace("s%",""+price);

			if(price>UI_MyInfo.selfInfo.money){
				SetText ("lbPay", "[ff0000]" + label + " " + Base.GetLocMsg("money") + "[-]");
			}else{
				SetText ("lbPay",label);
			}

		}else if(DataMng.mMallDic[mItemId].rmb > 0){
			price = DataMng.mMallDic[mItemId].rmb*num;
			label = Base.GetLocMsg("UI_Shop_Need_Rmb").Replace("s%",""+price);
			if(price>UI_MyInfo.selfInfo.rmb){
				SetText ("lbPay", "[ff0000]" + label + " " + Base.GetLocMsg("rmb") + "[-]");

			}else{
				SetText ("lbPay",label);
			}
		}

	}

	void Update(){
		if (!isShow)
			return;
		passTime += Time.deltaTime;
		if (passTime > 1) {
			passTime = 0;
			string str=GetText ("Input/Label");
			int iNow = 0;
			if(int.TryParse(str,out iNow)){
				if(iNow!=nowNum){
					nowNum = iNow;
					SetPayLabel();
				}
			}
		}
	}
}
