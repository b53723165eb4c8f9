/*
 * Shows falling damage numbers. Show only queues a total and a position. Update spawns one number
 * per queued entry every 0.1 seconds through Born, taking a random chunk from GetHitNum and
 * subtracting it until the total is used up. Each number rises, then falls on a simple curve, and
 * is destroyed once it drops 50 below where it started.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Hit : BaseUI 
{
	/// <summary>
	/// Set in Start so other code can reach this panel statically.
	/// </summary>
	public static UI_Hit s_instance;	
	
	class HitData
	{
		public Transform tr;
		public float time;
		public float xflat;
		public float at;
		public float maxDown;
	}
	
	class HitList
	{
		public Vector3 pos;
		public int allHit;
		public float passTime;
	}
	
	List<HitData> mHits = new List<HitData>();
	
	List<HitList> mHitList = new List<HitList>();
	
	public float height = 1;
	public float speed = 10;
	
	// Use this for initialization
	void Start () 
	{
		s_instance = this.GetComponent<UI_Hit>();
	}
	
	public void Show(int hit,Vector3 pos)
	{
		HitList temp = new HitList();
		temp.pos = pos;
		temp.allHit = hit;
		temp.passTime = 0;
		mHitList.Add(temp);
	}
	
	/// <summary>
	/// Picks one chunk of a total from a range with a floor set by the total's bracket. Unity's
	/// integer Random.Range leaves out the maximum. For example, 800 gives 100 to 799. A total
	/// above 50 always yields less than itself, and any total of 50 or less, including zero or
	/// negative, is returned whole. Repeated subtraction therefore ends at exactly zero.
	/// </summary>
	public static int GetHitNum(int allHit)
	{
		int nNum = 0;
		if (allHit > 10000) 
		{
			nNum = Random.Range(4000,allHit);
		}
		else if (allHit > 5000) 
		{
			nNum = Random.Range(1000,allHit);
		}
		else if (allHit > 3000) 
		{
			nNum = Random.Range(2000,allHit);
		}
		else if (allHit > 1000) 
		{
			nNum = Random.Range(500,allHit);
		}
		else if (allHit > 500) 
		{
			nNum = Random.Range(100,allHit);
		}
		else if (allHit > 300) 
		{
			nNum = Random.Range(200,allHit);
		}
		else if (allHit > 100) 
		{
			nNum = Random.Range(80,allHit);
		}
		else if (allHit > 50) 
		{
			nNum = Random.Range(20,allHit);
		}
		else
		{
			nNum = allHit;
		}
		return nNum;
	}
	
	private int Born(int allHit,Vector3 pos)
	{
		// mTrans is cleared before base.Show, and each number then keeps its own transform in
		// HitData. This lets Update move and destroy each number on its own.
		mTrans = null;
		base.Show();
		int nNum = GetHitNum(allHit);
		SetText("Label","-"+nNum);
		
		mTrans.localPosition = pos-new Vector3(0,0,10);
		HitData hit = new HitData();
		hit.tr = mTrans;
		hit.tr.localPosition += new Vector3(0,150,0);
		hit.time = 0;
		hit.xflat = Random.Range(-10,10);
		hit.at = Random.Range(7.0f,15.0f);
		// The number starts 150 above pos, so it is destroyed once it falls below pos.y+100, 50
		// under its start.
		hit.maxDown = pos.y+100;
		mHits.Add(hit);
		return nNum;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (mHitList.Count > 0) 
		{
			for (int i = 0; i < mHitList.Count; i ++) 
			{
				mHitList[i].passTime += Time.deltaTime;
				if (mHitList[i].passTime > 0.1f) 
				{
					mHitList[i].passTime = 0;
					int nNum = Born(mHitList[i].allHit,mHitList[i].pos);
					mHitList[i].allHit -= nNum;
					if (mHitList[i].allHit == 0) 
					{
						mHitList.RemoveAt(i);
						// Leaving the loop after a removal keeps the index valid. Entries after it
						// wait until the next frame.
						break;
					}
				}
			}
		}
		if (mHits.Count == 0) 
			return;
		for (int i = 0; i < mHits.Count; i ++) 
		{
			// The vertical step (height - at*time)*deltaTime*speed is positive at first and turns
			// negative once time exceeds height/at. With height 1 and at 10, the number starts
			// falling after 0.1 seconds.
			float y = (height - mHits[i].at*mHits[i].time)*Time.deltaTime*speed;
			mHits[i].tr.localPosition += new Vector3(mHits[i].xflat*Time.deltaTime*15,y,0);
			mHits[i].time += Time.deltaTime;
			if (mHits[i].tr.localPosition.y < mHits[i].maxDown) 
			{
				GameObject.Destroy(mHits[i].tr.gameObject);
				mHits.RemoveAt(i);
				break;
			}
		}
	}
}
