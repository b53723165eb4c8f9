/*
 * Animates a card picture that flies to a target spot while spinning, grows to full size, and on a
 * second click shrinks and flies back to where it started. Start stores the parent transform and
 * its resting scale and position, since the parent is what moves. SetItem calls Start itself so
 * those values exist before it shows the card picture and an optional effect. OnClick only starts
 * a phase from rest or from fully enlarged, and Update then steps through the phases frame by
 * frame. SetClick turns click handling on or off.
 */
using UnityEngine;
using protoNet;


//实例化一个卡牌实体
public class ModelCard : Base
{
	/// <summary>
	/// Update moves e_toBig1 to e_toBig2 to e_big when growing, and e_toSmall1 to e_toSmall2 to
	/// e_none when shrinking.
	/// </summary>
	enum MType
	{
		e_none,
		e_toBig1,//变大1 上移
		e_toBig2,//变大2 变大
		e_big,
		e_toSmall1,//恢复1 缩小
		e_toSmall2,//恢复2 下移
	}
	
	/// <summary>
	/// 开始的时候v3位置
	/// </summary>
	Vector3 oldScale;
	Vector3 oldPos;
	Transform myTrans;

	MType nowType = MType.e_none;

	/// <summary>
	/// Target local position of the fly-out move; being within 10 units of it counts as arrival.
	/// </summary>
	Vector3 want;

	bool mCanClick = true;

	/// <summary>
	/// speed is local units per second, angle is degrees of Z spin per unit moved, and bigSp is
	/// scale per second; at 60 fps a frame moves about 16.7 units and spins about 13.3 degrees.
	/// </summary>
	float speed = 1000;
	float bigSp = 2.4f;
	float angle = 0.8f;

	bool isShowItem = false;

	GameObject nowEff;

	void Start ()
	{
		// The guard keeps a second call, from SetItem and then Unity, from overwriting the resting
		// pose.
		if (myTrans == null) 
		{
			myTrans = transform.parent;
			oldScale = myTrans.localScale;
			oldPos = myTrans.localPosition;
		}
		if (!isShowItem) 
		{
			myTrans.FindChild ("pngItem").gameObject.SetActive(false);
		}
	}

	public void SetClick(bool canClick)
	{
		mCanClick = canClick;
	}


	/// <summary>
	/// 设置物品数据
	/// </summary>
	/// <param name="card">Card.</param>
	public void SetItem(Msg_Card card)
	{
		isShowItem = true;
		// Called directly so myTrans is set before the children below are looked up.
		Start ();
		
		BoxCollider bc = myTrans.FindChild ("bg").GetComponent<BoxCollider> ();
		if (bc != null) 
		{
			bc.enabled = true;	
		}

		ConCard nowCard = DataMng.mCardDic[card.itemid];
		Log ("model card set item id="+card.itemid);
		Texture tt = Resources.Load ("Card/" + card.itemid) as Texture;

		myTrans.FindChild ("pngItem").GetComponent<UITexture> ().mainTexture = tt;
		myTrans.FindChild ("pngItem").gameObject.SetActive (true);
		
		// Item ids above 3000 also get the prefab "2d effect/<id>" if it exists; any earlier
		// effect is destroyed first, so only one stays attached.
		if (card.itemid > 3000) 
		{
			Object obj = Resources.Load ("2d effect/" + card.itemid);
			if (obj != null) 
			{
				if(nowEff != null)
				{
					Destroy(nowEff);
				}
				nowEff = Instantiate (obj) as GameObject;
				nowEff.transform.parent = this.transform.parent;
				nowEff.transform.localPosition = new Vector3 (0, 0, 0);
				nowEff.transform.localScale = new Vector3 (1, 1, 1);
				nowEff.transform.eulerAngles = new Vector3 (0, 0, 0);
			}
		}

	}

	
	void OnClick()
	{
		if (!mCanClick) 
		{
			return;	
		}
		// Clicks made during a transition change nothing.
		if (nowType == MType.e_none) 
		{
			nowType = MType.e_toBig1;
		}
		else if(nowType == MType.e_big)
		{
			nowType = MType.e_toSmall1;
		}
	}

	void Update ()
	{
		if (nowType == MType.e_toBig1) 
		{
			float l = Vector3.Distance (myTrans.localPosition, want);
			if (l > 10) 
			{
				float f = (speed)*Time.deltaTime;
				Vector3 dir = want - myTrans.localPosition;
				myTrans.localPosition+=dir.normalized*f;
				myTrans.eulerAngles += new Vector3(0,0,angle*f );
			}
			else
			{
				nowType = MType.e_toBig2;
				// Snapping to the target and clearing the rotation drops the spin gathered on the
				// way.
				myTrans.localPosition = want;
				myTrans.eulerAngles = Vector3.zero;
			}
		}
		else if (nowType == MType.e_toBig2) 
		{
			// From a scale of 0.4 at bigSp 2.4, growing to 1 takes 0.25 seconds.
			if(myTrans.localScale.x < 1)
			{
				float f = (bigSp)*Time.deltaTime;
				myTrans.localScale += new Vector3(f,f,0);
			}
			else
			{
				myTrans.localScale = new Vector3(1,1,1);
				nowType = MType.e_big;
			}
		}
		else if (nowType == MType.e_toSmall1) 
		{
			if (myTrans.localScale.x > oldScale.x) 
			{
				float f = (bigSp)*Time.deltaTime;
				myTrans.localScale -= new Vector3 (f, f, 0);
			} 
			else
			{
				myTrans.localScale = oldScale; 
				nowType = MType.e_toSmall2;
			}
		}
		else if (nowType == MType.e_toSmall2) 
		{
			// Mirrors the fly-out, heading back to oldPos.
			float l = Vector3.Distance (myTrans.localPosition, oldPos);
			if (l > 10) 
			{
				float f = (speed)*Time.deltaTime;
				Vector3 dir = oldPos - myTrans.localPosition;
				
				myTrans.localPosition+=dir.normalized*f;
				myTrans.eulerAngles += new Vector3(0,0,angle*f );
			}
			else
			{
				nowType = MType.e_none;
				myTrans.localPosition = oldPos;
				myTrans.eulerAngles = Vector3.zero;
			}
		}
	}
}
