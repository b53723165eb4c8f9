/*
 * Runs the first Calravik mode as a series of rounds counted by nowIndex. Show resets the
 * counters, sets the fight type and opens UI_FightGame with 5, and SetGameSlot paints the 5 by 6
 * board. GameOver reports each win. It ends the run when nowIndex reaches the game's count;
 * otherwise it moves the view off screen until ReSetPos moves it back and creates the next
 * enemies. CheckType chooses the mCalraVik1 stage through changeIndex and places random monsters
 * in UI_PreFight.tarList. GetOtherAtk and GetOtherHp scale enemy stats from that stage by
 * nowIndex.
 */
using UnityEngine;
using System.Collections.Generic;

//RunGame character
public class UI_FightFun1 : FightFun
{
	protected int nowIndex = 1;
	/// <summary>
	/// Key into DataMng.mCalraVik1; it advances by one when nowIndex passes the current stage's
	/// end.
	/// </summary>
	private int changeIndex = 1;

	public override void Show ()
	{
		nowIndex = 1;
		changeIndex = 1;
		UI_MapGo.isBossTurn = false;
		base.Show ();
		Base.Log ("now game----1111");
		UI_FightGame.mUIType = UI_FightGame.FightType.e_calraVik1;
		UI_FightGame mFight = (UI_FightGame)DataMng.s_instance.mUI ["UI_FightGame"];
		mFight.Show (this,5);
		mTrans.FindChild ("pos").gameObject.SetActive (false);
	}

	protected override void SetGameSlot ()
	{
		base.SetGameSlot ();
		for (int x = 0; x < 5; x++)
		{		
			for (int y = 0; y < 6; y++)
			{
				// Slot ids are tens for the row and units for the column: x 0..4 and y 0..5 give
				// 11..16 up to 51..56, e.g. x=2, y=3 gives 34.
				int pos = (x+1)*10+y+1;
				SetOneSlot(pos);
			}		
		}	
	}

	//when make win,the function is done
	protected override void GameOver ()
	{
		//now game count
		int count = DataMng.mGameDic[UI_CalraVikMain.nowGameID].count;
		Base.Log ("now count=" + nowIndex + "===all count=" + count);
		// Ends on the last counted round, or when the type was already switched to e_gameOver.
		if (nowIndex == count || UI_FightGame.mUIType == UI_FightGame.FightType.e_gameOver)
		{
			Base.Log ("副本结束了");
			UI_FightGame.mUIType = UI_FightGame.FightType.e_gameOver;
			Hide ();
			mGame.Hide ();
		}
		else
		{
			// Moved to x -1000 rather than hidden; ReSetPos puts both transforms back at x 0.
			mTrans.localPosition = new Vector3 (-1000, 0, mTrans.localPosition.z);
			mGameTrans.localPosition = new Vector3 (-1000, 0, mGameTrans.localPosition.z);
		}
		// Incremented before sending, so winning round 1 sends 2 to the server.
		nowIndex++;
		DataMng.s_instance.mUI ["UI_Loading"].Show ();
		if (UI_FightGame.isHard)
			NetSocket.mSender.Send_Msg_Int2 (MsgType.ID_Win_Game1, nowIndex, 1);
		else
			NetSocket.mSender.Send_Msg_Int2 (MsgType.ID_Win_Game1, nowIndex, 0);
		//添加伤害值
		NetSocket.mSender.Send_Msg_Int2 (MsgType.ID_CalravikPower, allHit, 0);
		//网络请求后会隐藏自己打开Victory
		DataMng.s_instance.mUI ["UI_Victory"].Show ();
	}

	//reset boss and player
	public override void ReSetPos ()
	{
		base.ReSetPos ();
		mTrans.localPosition = new Vector3 (0, 0, mTrans.localPosition.z);
		mGameTrans.localPosition = new Vector3 (0, 0, mGameTrans.localPosition.z);
		CreateOther ();
		mGame.mType = UI_FightGame.GameType.e_myTurn;
	}

	//add more feature done
	public override void SetOneSlot (int slot)
	{
		base.SetOneSlot (slot);
		string sp = string.Empty;
		// Types other than 1 to 5 leave the sprite name empty.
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
		mGameTrans.Find (slot + "/group/bg").GetComponent<UISprite> ().spriteName = sp;
	}

	protected override void CheckType ()
	{
		// The first round returns before base.CheckType and before tarList is rebuilt.
		if (nowIndex == 1)
			return;
		// With end=5, round 5 is the boss round and round 6 moves changeIndex to the next stage;
		// only one stage step is taken per call.
		if (nowIndex == DataMng.mCalraVik1[changeIndex].end)
		{
			UI_MapGo.isBossTurn = true;
			Base.Log ("boss 关卡");
		}
		else
		{
			UI_MapGo.isBossTurn = false;
		}
		if (nowIndex > DataMng.mCalraVik1 [changeIndex].end)
		{
			changeIndex++;
			Base.Log ("增加");
		}
		Base.Log ("更改设置" + nowIndex + "===change=" + changeIndex);
		base.CheckType ();
		//add more enemy
		UI_PreFight.tarList.Clear ();
		int count = DataMng.mCalraVik1[changeIndex].monsterCount;
		string monsterS = DataMng.mCalraVik1 [changeIndex].monsters;
		string[] sp = monsterS.Split (',');
		List<string> strList = new List<string> ();
		for (int i = 0; i < sp.Length; i++)
		{
			strList.Add (sp [i]);
		}
		List<int> index = new List<int> ();
		// On a boss round position 3 holds "#" plus bossId, and monsters go only to positions 1,
		// 2, 4 and 5.
		if (UI_MapGo.isBossTurn)
		{
			for (int j = 1; j <= 5; j++)
			{
				if (j == 3)
					continue;
				index.Add (j);
			}
			UI_PreFight.tarList [3] = "#" + DataMng.mCalraVik1 [changeIndex].bossId;			
			// Skipping i==3 means count=5 places four monsters. Each draw removes a position and a
			// monster id, so count must not exceed either list.
			for (int i = 1; i <= count; i++)
			{
				if (i == 3)
					continue;
				Base.Log ("SetMonster1 " + i);
				int rPos = Random.Range (0,index.Count);
				int pos = index [rPos];
				index.RemoveAt (rPos);
				int rId = Random.Range (0,strList.Count);
				string idTem = strList [rId];
				UI_PreFight.tarList.Add (pos, idTem);
				strList.RemoveAt (rId);
			}
		}
		else
		{
			for (int j = 1; j <= 5; j++)
			{
				index.Add (j);
			}			
			for (int i = 1; i <= count; i++)
			{
				Base.Log ("SetMonster1 " + i);
				int rPos = Random.Range (0,index.Count);
				int pos = index [rPos];
				index.RemoveAt (rPos);
				int rId = Random.Range (0,strList.Count);
				string idTem = strList [rId];
				UI_PreFight.tarList.Add (pos, idTem);
				strList.RemoveAt (rId);
			}
		}
	}

	protected override int GetOtherAtk (int pos)
	{
		CalraVik1 fun1 = DataMng.mCalraVik1 [changeIndex];
		// The (int) cast floors the tens: nowIndex 25 gives pre 2.5, then 2. With addAtk 10 and
		// growAtk 3, atk = 250 + 25*3*2 = 400.
		float pre = nowIndex / 10f;
		float atk = fun1.addAtk * nowIndex + nowIndex * fun1.growAtk * (int)pre;
		Base.Log ("敌人攻击+++++++++++" + nowIndex+",atk="+atk);
		// Only the boss at position 3 gets the addBoss multiplier; the result is truncated to int.
		if (UI_MapGo.isBossTurn && pos == 3)
		{
			float atkBoss = fun1.addBoss * atk;
			return (int)atkBoss;
		}
		return (int)atk;
	}

	protected override int GetOtherHp (int pos)
	{
		CalraVik1 fun1 = DataMng.mCalraVik1 [changeIndex];
		float pre = nowIndex / 10f;
		// Same formula as attack, using addHp and growHp.
		float hp = fun1.addHp * nowIndex + nowIndex * fun1.growHp * (int)pre;
		if (UI_MapGo.isBossTurn && pos == 3)
		{
			float hpBoss = fun1.addBoss * hp;
			return (int)hpBoss;
		}
		return (int)hp;
	}
}
