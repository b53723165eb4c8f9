/*
 * Drives two counting label effects. Show makes a label that counts HP down: every 0.3 seconds it
 * takes a GetHitNum chunk off the hit amount and pulses its first child, and it destroys itself
 * once the hit is used up. ShowPower keeps one bouncing label per key. The label jumps 60 units
 * and lands, adding its amount to a running total with a rolling count, and amounts that arrive
 * mid-jump wait in hpLs. When isJumpOver is set and every key is resting in e_waitDead, Update
 * destroys them all and calls CollectPointOK on the fight screen. Over destroys them without that
 * call.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Hit2 : BaseUI 
{
	public static UI_Hit2 s_instance;	
	
	/// <summary>
	/// Shared by both effects. height is the resting y of a bouncing label, heightTime times its
	/// pause after landing, and hpLs queues amounts that arrive while it is moving.
	/// </summary>
	class HitList
	{
		public Vector3 scale;
		public int allHP;
		public int nowHit;
		public float passTime;
		public Transform tr;
		public float height;
		public float heightTime;
		public JumpType myType;
		public List<int> hpLs;
	}
	
	enum JumpType
	{
		e_none,
		e_up,
		e_wait,
		e_down,
		e_downWait,
		e_waitDead,
	}
	
	List<HitList> mHitList = new List<HitList>();
	
	/// <summary>
	/// One bouncing label per caller key, removed only all at once.
	/// </summary>
	Dictionary<int,HitList> mJumps = new Dictionary<int, HitList>();
	
	/// <summary>
	/// Bounce height in local units above a label's resting y.
	/// </summary>
	int height = 60;
	
	public float speed = 1;
	
	public float upSpeed = 10;

	public bool isJumpOver = false;
	
	// Use this for initialization
	void Start () 
	{
		s_instance = this.GetComponent<UI_Hit2>();
	}
	
	public void Show(int hit,int allHP, Vector3 pos)
	{
		mTrans = null;
		base.Show();
		HitList temp = new HitList();
		temp.allHP = allHP;
		temp.nowHit = hit;
		temp.passTime = 0;
		temp.tr = mTrans; 
		temp.tr.localPosition = pos;
		temp.scale = temp.tr.GetChild(0).localScale;
		// The first child starts at 1.5 times its size and shrinks back in Update.
		temp.tr.GetChild(0).localScale = temp.scale*1.5f;
		mHitList.Add(temp);	
		
		mTrans.FindChild("Label").GetComponent<UILabel>().text = ""+allHP;
	}
	
	public void ShowPower(int key,int num, Vector3 pos)
	{
		isJumpOver = false;
		// A key that is already showing queues the new amount. If it has finished its bounce, it
		// jumps again right away with that amount instead.
		if (mJumps.ContainsKey(key)) 
		{
			if (mJumps[key].myType == JumpType.e_downWait || mJumps[key].myType == JumpType.e_waitDead) 
			{
				mJumps[key].allHP = num;
				mJumps[key].myType = JumpType.e_up;
			}
			else
			{
				mJumps[key].hpLs.Add(num);
			}
		}
		else
		{
			mTrans = null;
			base.Show();
			HitList temp = new HitList();
			temp.allHP = num;
			temp.nowHit = 0;
			temp.passTime = 0;
			// The label's text starts empty, and it shows a number only once counting begins.
			temp.scale = mTrans.FindChild("Label").localScale;
			temp.tr = mTrans; 
			temp.tr.localPosition = pos;
			temp.height = temp.tr.localPosition.y;
			temp.heightTime = 0;
			temp.myType = JumpType.e_up;
			temp.hpLs = new List<int>();
			mTrans.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
			mJumps.Add(key,temp);	
		}
	}
	
	public void Over()
	{
		foreach (int key in mJumps.Keys) 
		{
			GameObject.Destroy(mJumps[key].tr.gameObject);
		}
		mJumps.Clear();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (mJumps.Count > 0) 
		{
			int over = 0;
			foreach (int key in mJumps.Keys) 
			{
				if (mJumps[key].myType == JumpType.e_up) 
				{
					Vector3 pos = mJumps[key].tr.localPosition;
					pos += new Vector3(0,Time.deltaTime*upSpeed,0);
					
					// Height is measured from the position before this frame's step.
					float high = mJumps[key].tr.localPosition.y - mJumps[key].height;
					
					UILabel label = mJumps[key].tr.FindChild("Label").GetComponent<UILabel>();
					
					if (mJumps[key].tr.FindChild("Label").localScale.x < 3.0f) 
						mJumps[key].tr.FindChild("Label").localScale += Vector3.one*Time.deltaTime*speed;
					
					// Past 60 units the label is pinned at exactly its resting y plus 60 and
					// starts down.
					if (high > height) 
					{
						mJumps[key].myType = JumpType.e_down;
						mJumps[key].heightTime = 0;
						pos.y = mJumps[key].height+height;
					}
					mJumps[key].tr.localPosition = pos;
				}
				else if (mJumps[key].myType == JumpType.e_down) 
				{
					mJumps[key].tr.localPosition -= new Vector3(0,Time.deltaTime*upSpeed,0);
					
					float high = mJumps[key].tr.localPosition.y - mJumps[key].height;
					
					// The label shrinks during the fall until it reaches a scale of 2, then stays
					// at 2.
					if (mJumps[key].tr.FindChild("Label").localScale.x > 2.0f) 
						mJumps[key].tr.FindChild("Label").localScale -= Vector3.one*Time.deltaTime*speed;
					else
						mJumps[key].tr.FindChild("Label").localScale = new Vector3(2,2,1);
					
					// On landing, any amount not yet counted is added to nowHit at once, so the
					// shown total is exact. The next queued amount then starts another jump, or
					// the label rests.
					if (high < 0) 
					{
						mJumps[key].heightTime = 0;
						mJumps[key].nowHit += mJumps[key].allHP;
						mJumps[key].allHP = 0;
						mJumps[key].tr.FindChild("Label").GetComponent<UILabel>().text = string.Empty+mJumps[key].nowHit;
						if (mJumps[key].hpLs.Count > 0) 
						{
							Base.Log("再跳动。。。。"+key);
							mJumps[key].myType = JumpType.e_up;
							mJumps[key].allHP = mJumps[key].hpLs[0];
							mJumps[key].hpLs.RemoveAt(0);
						}
						else
						{
							mJumps[key].myType = JumpType.e_downWait;
						}
					}
				}
				else if (mJumps[key].myType == JumpType.e_downWait) 
				{
					// After 0.2 seconds of rest the label becomes e_waitDead, a state ShowPower
					// can restart with a new amount.
					mJumps[key].heightTime += Time.deltaTime;
					
					if (mJumps[key].heightTime > 0.2f) 
					{
						mJumps[key].myType = JumpType.e_waitDead;
						mJumps[key].heightTime = 0;
					}
					
				}
				else if (mJumps[key].myType == JumpType.e_waitDead && isJumpOver) 
				{
					over++;
				}
				
				// Rolling count: each time passTime passes 0.01 seconds, it moves a random
				// fifth-to-third of the remaining amount, or 1 when 10 or less remains. For
				// example, 90 remaining moves 18 to 29.
				if (mJumps[key].allHP > 0) 
				{
					mJumps[key].passTime += Time.deltaTime;
					if (mJumps[key].passTime > 0.01f) 
					{
						mJumps[key].passTime = 0;
						if(mJumps[key].allHP > 10)
						{
							int temp = Random.Range(mJumps[key].allHP/5,mJumps[key].allHP/3);
							mJumps[key].allHP -= temp;
							mJumps[key].nowHit += temp;
						}
						else
						{
							mJumps[key].allHP --;
							mJumps[key].nowHit ++;
						}
						mJumps[key].tr.FindChild("Label").GetComponent<UILabel>().text = string.Empty+mJumps[key].nowHit;
					}
				}
			}
			// over counts only e_waitDead keys while isJumpOver is set, so every label is cleared
			// only when all of them rest. The Count check above keeps an empty table from
			// matching.
			if (over == mJumps.Count) 
			{
				foreach (int key in mJumps.Keys) 
				{
					GameObject.Destroy(mJumps[key].tr.gameObject);
				}
				UI_FightGame fight = (UI_FightGame)DataMng.s_instance.mUI["UI_FightGame"];
				fight.CollectPointOK();
				mJumps.Clear();
			}
		}
		
		if (mHitList.Count > 0) 
		{
			for (int i = 0; i < mHitList.Count; i ++) 
			{
				mHitList[i].passTime += Time.deltaTime;
				if (mHitList[i].tr.GetChild(0).localScale.x > mHitList[i].scale.x) 
					mHitList[i].tr.GetChild(0).localScale -= Vector3.one*Time.deltaTime*speed;
				
				// Every 0.3 seconds the label drops by one GetHitNum chunk and the first child
				// pulses to 1.5 times its size.
				if (mHitList[i].passTime > 0.3f) 
				{
					mHitList[i].passTime = 0;
					// The label is destroyed on the tick after nowHit reaches zero or below, and
					// the loop then stops for this frame.
					if (mHitList[i].nowHit <= 0) 
					{
						GameObject.Destroy(mHitList[i].tr.gameObject);
						mHitList.RemoveAt(i);
						break;
					}
					int nNum = UI_Hit.GetHitNum(mHitList[i].nowHit);
					mHitList[i].nowHit = mHitList[i].nowHit - nNum;
					mHitList[i].allHP -= nNum;
					mHitList[i].tr.GetChild(0).localScale = mHitList[i].scale*1.5f;	
					mHitList[i].tr.FindChild("Label").GetComponent<UILabel>().text = string.Empty+mHitList[i].allHP;
				}
			}
		}
	}
}
