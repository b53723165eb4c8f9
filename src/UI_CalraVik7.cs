/*
 * Holds two panels of the new-player flow. UI_GameInfo moves on to the set-name state on btnNext,
 * unless isUpdate is set; in that case the click first resets mPos to the origin and clears the
 * flag. UI_Help is a swipe carousel that cycles five help images through three page objects, p1,
 * p2 and p3. Dragging shifts all three together, and releasing picks a snap-back, next or previous
 * move from how far the centre page has moved. Update animates that move until it ends, then
 * rotates the page order and loads the image for the page that wrapped around.
 */
using UnityEngine;
using System.Collections.Generic;

//////介绍页面///////////////
public class UI_GameInfo : BaseUI 
{
	public Transform mPos;
	public int speed = 100;
	/// <summary>
	/// When true, the next btnNext click only resets mPos instead of moving on.
	/// </summary>
	public bool isUpdate;

	// Use this for initialization
	void Start () 
	{
	
	}

	public override void NClick ( string cmd )
	{
		base.NClick ( cmd );
		if (cmd == "btnNext") 
		{
			if (isUpdate) 
			{
				mPos.localPosition = new Vector3(0,0,0);
				isUpdate = false;
			}
			else
			{
				UI_Begin.ChangeState(true,this,UI_Begin.NewPlayerState.e_setName);
			}
		}
	}
}

//////新手引导的帮助///////
public class UI_Help : BaseUI 
{
	/// <summary>
	/// e_none means idle. While any other value is set, presses and drags are ignored until Update
	/// ends the move.
	/// </summary>
	private enum MoveType
	{
		e_none,
		e_back,
		e_pre,
		e_next,
	}
	
	/// <summary>
	/// The page in the centre slot. Every move reads its x offset.
	/// </summary>
	Transform nowTrans;
	
	MoveType nowType = MoveType.e_none;
	
	/// <summary>
	/// 1-based number of the image in the centre, kept between 1 and max and wrapping at both ends.
	/// </summary>
	int nowPage = 1;
	
	int max = 5;
	
	public float speed = 100;
	
	/// <summary>
	/// Page names ordered left, centre, right. ReSet places them at -640, 0 and 640.
	/// </summary>
	List<string> nowList = new List<string>();

	// Use this for initialization
	void Start () 
	{
		
	}
	
	public override void Show()
	{
		base.Show();
		
		// p2 starts as the centre page and the page count restarts at 1.
		nowTrans = mTrans.FindChild("p2");
		nowPage = 1;
		
		nowType = MoveType.e_none;

		nowList.Clear();
		nowList.Add("p1");
		nowList.Add("p2");
		nowList.Add("p3");
		
	}
	
	public override void NPress(string cmd, bool isPress)
	{
		base.NPress(cmd,isPress);
			
		if (nowType != MoveType.e_none) 
			return;
		Base.Log("press cmd=="+cmd);
		if (!isPress) 
		{
			// On release, a centre page moved more than 100 to the right goes to the previous
			// image, and more than 100 to the left goes to the next one. Anything nearer springs
			// back. For example, a release at -150 starts e_next.
			if (nowTrans.localPosition.x >100) 
			{
				Base.Log("向后移动");
				nowType = MoveType.e_pre;
			}
			else if (nowTrans.localPosition.x < -100)
			{
				Base.Log("向前移动");
				nowType = MoveType.e_next;
			}
			else
			{
				Base.Log("返回");
				nowType = MoveType.e_back;
			}
		}
	}
	
	public override void NDrag(Vector2 delta) 
	{
		if (nowType != MoveType.e_none) 
			return;
		
		base.NDrag(delta);
		Base.Log("drag==="+delta);
		// All three pages move by the same x delta, so their 640 spacing holds during a drag.
		mTrans.FindChild("p1").localPosition += new Vector3(delta.x,0,0);
		mTrans.FindChild("p2").localPosition += new Vector3(delta.x,0,0);
		mTrans.FindChild("p3").localPosition += new Vector3(delta.x,0,0);
	}
	
	void Update () 
	{
		if (!isShow)
			return;
		
		if (nowType == MoveType.e_back) 
		{
			// Snap-back moves every page toward 0 by speed times deltaTime each frame. It ends
			// once the remaining offset is within one step.
			if (nowTrans.localPosition.x > 0) 
			{
				float move = Time.deltaTime *speed;
				if (nowTrans.localPosition.x > move) 
				{
					mTrans.FindChild("p1").localPosition -= new Vector3(move,0,0);
					mTrans.FindChild("p2").localPosition -= new Vector3(move,0,0);
					mTrans.FindChild("p3").localPosition -= new Vector3(move,0,0);
				}
				else
				{
					nowType = MoveType.e_none;
				}
				
			}
			else
			{
				float move = Time.deltaTime *speed;
				if (nowTrans.localPosition.x < -move) 
				{
					mTrans.FindChild("p1").localPosition += new Vector3(move,0,0);
					mTrans.FindChild("p2").localPosition += new Vector3(move,0,0);
					mTrans.FindChild("p3").localPosition += new Vector3(move,0,0);
				}
				else
				{
					nowType = MoveType.e_none;
				}
			}
		}
		else if (nowType == MoveType.e_next) 
		{
			Base.Log("11111");
			float move = Time.deltaTime *speed;
			// Slides left until the centre page reaches -640. With speed 100 at 60 frames a
			// second, that is about 1.7 units per frame.
			if (nowTrans.localPosition.x > -640) 
			{
				mTrans.FindChild("p1").localPosition -= new Vector3(move,0,0);
				mTrans.FindChild("p2").localPosition -= new Vector3(move,0,0);
				mTrans.FindChild("p3").localPosition -= new Vector3(move,0,0);
			}
			else
			{
				nowType = MoveType.e_none;
				// The leftmost page name moves to the end, so after ReSet it sits in the right
				// slot. nowPage wraps from 5 to 1, and that page gets image nowPage+1. For
				// example, nowPage 5 becomes 1 and loads bg18_2.
				string name = nowList[0];
				nowList.RemoveAt(0);
				nowList.Add(name);
				nowPage ++;
				nowPage = nowPage > max?1:nowPage;
				int nIndex = nowPage+1;
				nIndex = nIndex > max?1:nIndex;
				Texture2D bg = Resources.Load("bg/bg18_"+nIndex) as Texture2D;
				mTrans.FindChild(name).GetComponent<UITexture>().mainTexture = bg;
				ReSet();
			}
		}
		else if (nowType == MoveType.e_pre) 
		{
			Base.Log("2222");
			float move = Time.deltaTime *speed;
			if (nowTrans.localPosition.x < 640) 
			{
				mTrans.FindChild("p1").localPosition += new Vector3(move,0,0);
				mTrans.FindChild("p2").localPosition += new Vector3(move,0,0);
				mTrans.FindChild("p3").localPosition += new Vector3(move,0,0);
			}
			else
			{
				
				nowType = MoveType.e_none;
				// The mirror of the next move: the rightmost name goes to the front and gets image
				// nowPage-1. For example, nowPage 1 becomes 5 and loads bg18_4.
				string name = nowList[nowList.Count-1];
				nowList.RemoveAt(nowList.Count-1);
				nowList.Insert(0,name);
				nowPage --;
				nowPage = nowPage < 1?max:nowPage;
				int nIndex = nowPage - 1;
				nIndex = nIndex < 1?max:nIndex;
				Texture2D bg = Resources.Load("bg/bg18_"+nIndex) as Texture2D;
				mTrans.FindChild(name).GetComponent<UITexture>().mainTexture = bg;
				
				
				ReSet();
			}
		}
		
		
	}
	
	/// <summary>
	/// Puts the pages exactly on their slots after a move and makes the middle name the new centre.
	/// </summary>
	void ReSet()
	{
		mTrans.FindChild(nowList[0]).localPosition = new Vector3(-640,0,0);
		mTrans.FindChild(nowList[1]).localPosition = new Vector3(0,0,0);
		mTrans.FindChild(nowList[2]).localPosition = new Vector3(640,0,0);
		nowTrans = mTrans.FindChild(nowList[1]);
	}

	public override void NClick ( string cmd )
	{
		base.NClick ( cmd );
		if (cmd == "btnExit") 
		{
			Hide();
			DataMng.s_instance.mUI["UI_Main"].Show();  
		}
	}
}
