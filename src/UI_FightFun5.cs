/*
 * Runs the fifth Calravik mode as a single boss fight at the level in UI_CalraVik5.nowSelect.
 * GameOver always ends the run and reports that level and allHit. Enemy attack and hit points come
 * unchanged from mCalraVik5[nowSelect], with the boss values used at position 3.
 */
using UnityEngine;

public class UI_FightFun5 : FightFun
{
	public override void Show ()
	{
		// Set before the base Show so every fight here treats position 3 as the boss.
		UI_MapGo.isBossTurn = true;
		base.Show ();
		UI_FightGame.mUIType = UI_FightGame.FightType.e_calraVik5;
		UI_FightGame mFight = (UI_FightGame)DataMng.s_instance.mUI ["UI_FightGame"];
		mFight.Show (this,6);
		mTrans.FindChild ("pos").gameObject.SetActive (false);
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
	
	protected override void GameOver ()
	{
		// count is only logged; one win always ends this mode.
		int count = DataMng.mGameDic[UI_CalraVikMain.nowGameID].count;
		Base.Log ("############now count====all count=" + count);
		Base.Log ("副本结束了");
		UI_FightGame.mUIType = UI_FightGame.FightType.e_gameOver;
		Hide ();
		mGame.Hide ();
		// The chosen level is sent as the win id in place of a round number.
		int cache = UI_CalraVik5.nowSelect;
		//change server 
		DataMng.s_instance.mUI ["UI_Loading"].Show ();
		if (UI_FightGame.isHard)
			NetSocket.mSender.Send_Msg_Int2 (MsgType.ID_Win_Game5, cache, 1);
		else
			NetSocket.mSender.Send_Msg_Int2 (MsgType.ID_Win_Game5, cache, 0);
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

	/// <summary>
	/// No scaling: the table entry holds the final values for this level.
	/// </summary>
	protected override int GetOtherAtk (int pos)
	{
		int index = UI_CalraVik5.nowSelect;
		CalraVik5 fun5 = DataMng.mCalraVik5 [index];
		if (UI_MapGo.isBossTurn && pos == 3)
		{
			return fun5.bossAttack;
		}
		return fun5.attack;
	}
	
	protected override int GetOtherHp (int pos)
	{
		int index = UI_CalraVik5.nowSelect;
		CalraVik5 fun5 = DataMng.mCalraVik5 [index];
		if (UI_MapGo.isBossTurn && pos == 3)
		{
			return fun5.bossHp;
		}
		return fun5.hp;
	}
}
