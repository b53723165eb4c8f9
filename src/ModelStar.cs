/*
 * Shows a card's stars in one of two ways: as a label string of tokens, or by turning on up to
 * five child star objects. Both take the maximum star count from DataMng.mCardDic by item id and
 * the current count from the message.
 */
using UnityEngine;
using protoNet;

public class ModelStar : Base
{
	Transform mTrans;

	public void InitStar()
	{
		for(int i = 1;i <= 5;i++)
		{
			mTrans.FindChild("starNone"+i).gameObject.SetActive(false);
			mTrans.FindChild("starOn"+i).gameObject.SetActive(false);
		}
	}



	/// <summary>
	/// Sets the start.
	/// </summary>
	/// <param name="card">Card.</param>
	public void SetStart(Msg_Card card)
	{
		int maxStar = DataMng.mCardDic[card.itemid].star;
		int nowStar = card.star;
		
		UILabel lb = this.GetComponent<UILabel>();

		lb.text = string.Empty;
		for(int i = 1;i <= 5;i++)
		{
			if(i <= nowStar)
			{
				// For nowStar 2 and maxStar 4 the text is ":s:s:h:h"; slots above maxStar add
				// nothing.
				lb.text += ":s";
			}
			else if(i <= maxStar)
			{
				lb.text += ":h";
			}
		}
	}

	public void SetStart2(Msg_Card card)
	{
		// Set here because InitStar depends on it.
		if (mTrans == null) 
			mTrans = this.transform;
		
		InitStar ();

		int maxStar = DataMng.mCardDic[card.itemid].star;
		int nowStar = card.star;

		Log("maxStar = "+maxStar+", nowStar = "+nowStar);
		// Empty outlines mark the maximum, and filled stars cover the current count.
		for (int i = 1; i <= maxStar; i++) 
		{
			mTrans.FindChild("starNone"+i).gameObject.SetActive(true);
		}
		for (int i = 1; i <= nowStar; i++) 
		{
			mTrans.FindChild("starOn"+i).gameObject.SetActive(true);
		}
	}
}
