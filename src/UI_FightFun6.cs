/*
 * Runs the sixth Calravik mode as a timed fight. Show and ReGame start a 60-step countdown; Tick
 * lowers it once per elapsed second, shows it in lbNum and sets isOver at zero. GameOver reports
 * the total damage allHit as the result and again as power. Every enemy's hit points are
 * DataMng.mCalraVik6.
 */
using UnityEngine;

public class UI_FightFun6 : FightFun
{
	private float mPass;
	private bool isPass;
	private int passCount;
	/// <summary>
	/// Set only by Tick when the countdown reaches zero, and cleared in Show but not in ReGame.
	/// </summary>
	public bool isOver;

	public override void Show ()
	{
		base.Show ();
		UI_FightGame.mUIType = UI_FightGame.FightType.e_calraVik6;
		UI_FightGame mFight = (UI_FightGame)DataMng.s_instance.mUI ["UI_FightGame"];
		mFight.Show (this,6);
		mTrans.FindChild ("pos").gameObject.SetActive (false);
		passCount = 60;
		mPass = 0;
		isPass = true;
		isOver = false;
	}
	
	protected override void SetGameSlot ()
	{
		base.SetGameSlot ();
		for (int x = 0; x < 5; x++)
		{		
			for (int y = 0; y < 6; y++)
			{
				int pos = (x+1)*10+y+1;
				SetOneSlot(pos);
			}
		}
	}
	
	public override void ReGame ()
	{
		base.ReGame ();
		// Restarts the countdown without touching isOver.
		passCount = 60;
		mPass = 0;
		isPass = true;
	}
	
	protected override void GameOver ()
	{
		Base.Log ("副本结束了");
		Hide ();
		mGame.Hide ();
		//change server 
		DataMng.s_instance.mUI ["UI_Loading"].Show ();
		if (UI_FightGame.isHard)
			NetSocket.mSender.Send_Msg_Int2 (MsgType.ID_Win_Game6, allHit, 1);
		else
			NetSocket.mSender.Send_Msg_Int2 (MsgType.ID_Win_Game6, allHit, 0);
		//添加伤害值
		NetSocket.mSender.Send_Msg_Int2 (MsgType.ID_CalravikPower, allHit, 0);
		//网络请求后会隐藏自己打开Victory
		DataMng.s_instance.mUI ["UI_Victory"].Show ();
	}
	
	public override void SetOneSlot (int slot)
	{
		base.SetOneSlot (slot);
		string sp = string.Empty;
		if (mGame.mSlots[slot].type == 5)
		{
			sp = "btn026";
		}
		else if (mGame.mSlots[slot].type == 2)
		{
			sp = "btn025";
		}
		else if (mGame.mSlots[slot].type == 4)
		{
			sp = "btn027";
		}
		else if (mGame.mSlots[slot].type == 3)
		{
			sp = "btn024";
		}
		else if (mGame.mSlots[slot].type == 1)
		{
			sp = "btn023";
		}
		else if (mGame.mSlots[slot].type == 6)
		{
			sp = "btn022";
		}
		mGameTrans.Find (slot + "/group/bg").GetComponent<UISprite> ().spriteName = sp;
	}

	protected override int GetOtherHp (int pos)
	{
		return DataMng.mCalraVik6;
	}

	protected override void Tick ()
	{
		if (!isPass)
			return;
		// Leftover time past one second is dropped when mPass resets, so each step lasts at least
		// a second.
		mPass += Time.deltaTime;
		if (mPass > 1)
		{
			mPass = 0;
			passCount --;
			if (isShow)
			{
				Base.Log ("总伤害=" + allHit);
				SetText ("lbNum", Base.GetLocMsg ("UI_CalraVik6") + passCount);
			}
			// Stops the countdown at zero; later Tick calls return early until Show or ReGame sets
			// isPass again.
			if (passCount <= 0)
			{
				isPass = false;
				isOver = true;
			}
		}
	}
}
