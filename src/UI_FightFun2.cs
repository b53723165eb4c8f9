/*
 * Runs the second Calravik mode. Each round's mCalraVik2 entry key is an element base from
 * GetFightType plus the round number nowIndex. Show resets to round 1 and opens UI_FightGame with
 * 6, and SetGameSlot paints the 5 by 6 board with six tile sprites. CheckType copies the round's
 * monsters into UI_PreFight.tarList in listed order, with a boss at position 3 on round 5.
 * GetOtherAtk and GetOtherHp read fixed stats from the same entry. GameOver reports the win with
 * that key and only then advances nowIndex.
 */
using UnityEngine;

public class UI_FightFun2 : FightFun
{
	//具体横板数
	private int nowIndex;
	
	public override void Show ()
	{
		nowIndex = 1;
		UI_MapGo.isBossTurn = false;
		base.Show ();
		Base.Log ("now game----2222");
		UI_FightGame.mUIType = UI_FightGame.FightType.e_calraVik2;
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
		base.GameOver ();
		//now game count
		int count = DataMng.mGameDic[UI_CalraVikMain.nowGameID].count;
		Base.Log ("############now count=" + nowIndex + "===all count=" + count);
		// Ends on the last counted round, or when the type is already e_gameOver.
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
		int cacheIndex = GetFightType ();
		// Fire in round 3 sends key 100+3=103; nowIndex is raised only after the send, at the end
		// of the method.
		int index = cacheIndex + nowIndex;
		//change server 
		DataMng.s_instance.mUI ["UI_Loading"].Show ();
		if (UI_FightGame.isHard){
			NetSocket.mSender.Send_Msg_Int2 (MsgType.ID_Win_Game2,index, 1);
        }
		else{
			NetSocket.mSender.Send_Msg_Int2 (MsgType.ID_Win_Game2,index, 0);
        }
		//添加伤害值
		NetSocket.mSender.Send_Msg_Int2 (MsgType.ID_CalravikPower, allHit, 0);
		//网络请求后会隐藏自己打开Victory
		DataMng.s_instance.mUI ["UI_Victory"].Show ();
		nowIndex ++;
	}

	//add more feature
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
	/// Each element has its own block of 100 keys in mCalraVik2; any other type gives 0.
	/// </summary>
	public static int GetFightType ()
	{
		int index = 0;
		if (FightFun.nowType == FightFun.SlotType.e_Dark)
		{
			index = 500;
		}
		else if (FightFun.nowType == FightFun.SlotType.e_Fire)
		{
			index = 100;
		}
		else if (FightFun.nowType == FightFun.SlotType.e_Light)
        {
			index = 400;
		}
		else if (FightFun.nowType == FightFun.SlotType.e_Thunder)
		{
			index = 300;
		}
		else if (FightFun.nowType == FightFun.SlotType.e_Water)
		{
			index = 200;
		}
		return index;
	}
	
	protected override void CheckType ()
	{
		base.CheckType ();
		// base.CheckType runs even in round 1, before the early return.
		if (nowIndex == 1)
			return;

		// Round 5 is always the boss round for every element.
		if (nowIndex == 5)
			UI_MapGo.isBossTurn = true;
		else
			UI_MapGo.isBossTurn = false;

		UI_PreFight.tarList.Clear ();
		int typeBase = GetFightType ();
		int index = typeBase + nowIndex;
		Base.Log ("ram fight====" + nowIndex + "===key=" + index);

		string monstersS = DataMng.mCalraVik2 [index].monsters;
		// RemoveEmptyEntries keeps a trailing comma from producing an empty monster id.
		string[] sp = monstersS.Split (new char[] {','}, System.StringSplitOptions.RemoveEmptyEntries);
        
		int count = sp.Length;
		if (UI_MapGo.isBossTurn)
		{	
			UI_PreFight.tarList [3] = "#"+DataMng.mCalraVik2 [index].bossId;
			Base.Log ("boss 关");
			// One slot is added for the boss once the monsters reach position 3, so every listed
			// monster still gets placed around it.
			if (count >= 3)
				count++;
		}
		Base.Log ("count==="+count);
		int scount = 1;
		// With four monsters on the boss round count is 5: i=1 and 2 take sp[0] and sp[1], i=3 is
		// skipped, and i=4 and 5 take sp[2] and sp[3]. With two monsters count stays 2.
		for (int i = 1; i <= count; i++)
		{
			if (UI_MapGo.isBossTurn && i == 3)
			{
				continue;
			}
			// scount moves separately from i, so skipping position 3 doesn't skip a monster.
			string idTem = sp [scount - 1];
			UI_PreFight.tarList.Add (i, idTem);
			scount++;
		}
	}

	protected override int GetOtherAtk (int pos)
	{
		int typeBase = GetFightType();
		int index = typeBase + nowIndex;
		CalraVik2 fun2 = DataMng.mCalraVik2 [index];
		// Stats come unscaled from the table entry; only position 3 on the boss round uses the
		// boss values.
		if (UI_MapGo.isBossTurn && pos == 3)
		{
			return fun2.bossAttack;
		}
		return fun2.attack;
	}
	
	protected override int GetOtherHp (int pos)
	{
		int typeBase = GetFightType();
		int index = typeBase + nowIndex;
		CalraVik2 fun2 = DataMng.mCalraVik2 [index];
		if (UI_MapGo.isBossTurn && pos == 3)
		{
			return fun2.bossHp;
		}
		return fun2.hp;
	}
}
