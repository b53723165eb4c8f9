/*
 * Runs a stage mode where every stage has a boss. Show resets the stage counter and hands this
 * object to the shared fight screen. For each stage after the first, CheckType builds the enemy
 * line-up from the mCalraVik3 row at nowIndex. GetOtherAtk and GetOtherHp read their stats from
 * that same row. GameOver either ends the run or moves both screens off to x=-1000, then reports
 * the win and the damage total. It then advances nowIndex, so later calls read the next row.
 */
using UnityEngine;

public class UI_FightFun3 : FightFun
{
	/// <summary>
	/// Stage number from 1 and the key into mCalraVik3.
	/// </summary>
	private int nowIndex;

	public override void Show ()
	{
		nowIndex = 1;
		// Every stage in this mode has a boss at position 3.
		UI_MapGo.isBossTurn = true;
		base.Show ();
		UI_FightGame.mUIType = UI_FightGame.FightType.e_calraVik3;
		UI_FightGame mFight = (UI_FightGame)DataMng.s_instance.mUI ["UI_FightGame"];
		mFight.Show (this,6);
		mTrans.FindChild ("pos").gameObject.SetActive (false);
	}
	
	protected override void SetGameSlot ()
	{
		base.SetGameSlot ();
		// Visits all 30 slots, keyed row*10+column from 11 to 56.
		for (int x = 0; x < 5; x++)
		{		
			for (int y = 0; y < 6; y++)
			{
				int pos = (x+1)*10+y+1;
				SetOneSlot(pos);
			}
		}
	}

	protected override void GameOver ()
	{
		int count = DataMng.mGameDic[UI_CalraVikMain.nowGameID].count;
		Base.Log ("############now count=" + nowIndex + "===all count=" + count);
		// The run ends when the stage just won equals the game's stage count, or when the fight is
		// already marked over.
		if (nowIndex == count || UI_FightGame.mUIType == UI_FightGame.FightType.e_gameOver)
		{
			Base.Log ("副本结束了");
			UI_FightGame.mUIType = UI_FightGame.FightType.e_gameOver;
			Hide ();
			mGame.Hide ();
		}
		else
		{
			mTrans.localPosition = new Vector3 (-1000, 0, mTrans.localPosition.z);
			mGameTrans.localPosition = new Vector3 (-1000, 0, mGameTrans.localPosition.z);
		}
		//change server 
		DataMng.s_instance.mUI ["UI_Loading"].Show ();
		// The second value is 1 in hard mode and 0 otherwise.
		if (UI_FightGame.isHard)
			NetSocket.mSender.Send_Msg_Int2 (MsgType.ID_Win_Game3,nowIndex, 1);
		else
			NetSocket.mSender.Send_Msg_Int2 (MsgType.ID_Win_Game3,nowIndex, 0);
		//添加伤害值
		NetSocket.mSender.Send_Msg_Int2 (MsgType.ID_CalravikPower, allHit, 0);
		//网络请求后会隐藏自己打开Victory
		DataMng.s_instance.mUI ["UI_Victory"].Show ();
		// Raised after sending, so the server gets the stage just won.
		nowIndex ++;
	}
	
	public override void SetOneSlot (int slot)
	{
		base.SetOneSlot (slot);
		string sp = string.Empty;
		// Slot types 1 to 6 each pick a background sprite; any other type sets an empty sprite
		// name.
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
	
	protected override void CheckType ()
	{
		base.CheckType ();
		// Stage 1 returns after the base call, so its line-up is not rebuilt here.
		if (nowIndex == 1)
			return;
		Base.Log ("ram fight====" + nowIndex);
		UI_PreFight.tarList.Clear ();
		string monstersS = DataMng.mCalraVik3 [nowIndex].monsters;
		// The boss goes in first, and the loop below skips key 3, so this entry stays the boss.
		UI_PreFight.tarList [3] = "#" + DataMng.mCalraVik3 [nowIndex].bossId;
		string[] sp = monstersS.Split (new char[] {','}, System.StringSplitOptions.RemoveEmptyEntries);
		// One extra slot for the boss at 3 once the monsters reach it, so all listed monsters fit,
		// e.g. 4 ids fill 1,2,4,5 and a single id fills 1.
		int count = sp.Length < 3 ? sp.Length : sp.Length+1;
		int scount = 1;
		for (int i = 1; i <= count; i++)
		{
			if (i == 3)
				continue;
			string idTem = sp [scount - 1];
			UI_PreFight.tarList.Add (i, idTem);
			scount++;
		}
	}

	protected override int GetOtherAtk (int pos)
	{
		// Only the boss at position 3 uses bossAttack; every other position uses attack from the
		// same row.
		CalraVik3 fun3 = DataMng.mCalraVik3 [nowIndex];
		if (UI_MapGo.isBossTurn && pos == 3)
		{
			return fun3.bossAttack;
		}
		return fun3.attack;
	}
	
	protected override int GetOtherHp (int pos)
	{
		CalraVik3 fun3 = DataMng.mCalraVik3 [nowIndex];
		if (UI_MapGo.isBossTurn && pos == 3)
		{
			return fun3.bossHp;
		}
		return fun3.hp;
	}
}
