/*
 * Runs the PvE fight screen on top of FightFun. Show sets up the screen and picks a random helper
 * id, stored in UI_PveFlash.helpID, with its button sprite. NClick steps through the new-player
 * prompts or, on the help button, opens UI_PveFlash and hides the button for eight rounds, which
 * OneRound counts down. Enemy attack and HP come from the current map's entry in DataMng.mMapDic,
 * grow with the pass number and are multiplied on boss turns. GameOver hides the screen, may show
 * an after-boss story, sends the win message with a mode value and shows the loading and victory
 * screens.
 */
using UnityEngine;

public class UI_FightPVE : FightFun{

	public override void Show ()
	{
		base.Show ();
		mTrans.FindChild ("tip").gameObject.SetActive (false);
		Base.Log ("pve show");
		UI_FightGame.mUIType = UI_FightGame.FightType.e_pve;
		mGame.Show (this,6);
		mTrans.FindChild ("pos").gameObject.SetActive (false);
		mTrans.FindChild ("posNewPlayer").gameObject.SetActive (false);
		if(false == UI_FightGame.synolinTest)
		{
			Texture t = Resources.Load ("bg/bg05_"+UI_MapGo.bgId+"_1") as Texture;
			mTrans.FindChild ("bg").GetComponent<UITexture>().mainTexture = t;
			mTrans.FindChild ("lbTitle").GetComponent<UILabel>().text = DataMng.mMapDic[UI_MapGo.walkMap.id].name;
		}


		mTrans.FindChild ("btnHelp").gameObject.SetActive (true);
		// The int overload of Random.Range excludes the maximum, so id is 1001 to 1007; the sprite
		// adds 2000, e.g. 1003 gives "xz_3003".
		int id = Random.Range (1001,1008);
		UI_PveFlash.helpID = id;
		int png = id+2000;
		mTrans.Find ("btnHelp/Sprite").GetComponent<UISprite>().spriteName = "xz_"+png;
		// Test runs after base.Show and mGame.Show, so its fixed data replaces whatever the two
		// sides' dictionaries held.
		if(true == UI_FightGame.synolinTest)
		{
			Test ();
		}
		if(UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_fightUIInfo)
		{
			mTrans.FindChild ("posNewPlayer").gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Rounds left until the help button returns. It starts at 0, so rounds before any help use go
	/// to -1 and further down, and only a count reaching exactly 0 shows the button.
	/// </summary>
	int myRound = 0;
	protected override void OneRound()
	{

		base.OneRound ();
		myRound --;
		if(0 == myRound)
		{
			mTrans.FindChild ("btnHelp").gameObject.SetActive (true);
		}
	}

	public override void NClick (string cmd)
	{
		base.NClick (cmd);
		Base.Log ("-----------------****cmd = "+cmd+", nowStep = "+nowStep);

		// In step 1 every command returns here; only btnHide hides the prompt and moves on to step
		// 2.
		if(UI_Begin.isNewPlayer && nowStep == NewPlayerStep.e_step1)
		{
			if("btnHide" == cmd)
			{
				mTrans.FindChild ("posNewPlayer").gameObject.SetActive (false);
				nowStep = NewPlayerStep.e_step2;
			}
			return;
		}

		// While the new player is in step 2, the help branch below is unreachable because it is an
		// else-if.
		if(UI_Begin.isNewPlayer && nowStep == NewPlayerStep.e_step2)
		{
			if("btnHide" == cmd)
			{
				mTrans.FindChild ("posNewPlayer").gameObject.SetActive (false);
				mTrans.FindChild ("tip").gameObject.SetActive (true);
			}
		}
		else if("btnHelp" == cmd)
		{
			// Help is ignored once the game is over, so UI_PveFlash never opens after the fight
			// ends.
			if(UI_FightGame.GameType.e_over == mGame.mType)
			{
				return;
			}
			(DataMng.s_instance.mUI ["UI_PveFlash"]).Show ();
			mTrans.FindChild ("btnHelp").gameObject.SetActive (false);
			myRound = 8;
		}
	}
	public void ShowDelete()
	{
		// Uses the helper id picked in Show, so it matches the sprite on the help button.
		int id = UI_PveFlash.helpID;
		Base.Log ("协助攻击"+id);
		UseSkill9 (id);
	}

	private void Test()
	{
		mSelf.Clear ();
		for(int i = 1; i <= 6; i++)
		{
			Base.Log ("create test=="+i);
			FightFun.FightData data = new FightFun.FightData();
			data.slot = i;
			data.cardID = 1001;
			// My HP runs from 210 to 260 by slot, except slot 3, which gets 1; slot 6 is given
			// type 5 instead of 6.
			data.hp = 200 + i *10;
			if(3 == i)
			{
				data.hp = 1;
			}
			data.atk = 55;
			data.maxHP = data.hp;
			data.re = 10;
			data.isDead = false;

			data.slider = mTrans.Find ("my"+i+"/hpProgress").GetComponent<UISlider>();
			data.slider.sliderValue = 1;
			data.lbHP = mTrans.Find ("my"+i+"/Label").GetComponent<UILabel>();
			data.lbHP.text = data.hp+"";
			data.type = i;
			if(6 == i)
			{
				data.type = 5;
			}
			mTrans.Find ("my"+i+"/Background").GetComponent<UISprite>().spriteName = "h"+data.cardID;
			data.pos = mTrans.FindChild ("my"+i);
			mSelf.Add (i,data);
		}
		UI_ChooseFriend.nowFriend = new protoNet.Msg_Friend ();
		UI_ChooseFriend.nowFriend.lv = 1;
		UI_ChooseFriend.nowFriend.card = new protoNet.Msg_Card();
		UI_ChooseFriend.nowFriend.card.itemid = 1002;
		UI_ChooseFriend.nowFriend.card.lv = 1;
		UI_ChooseFriend.nowFriend.card.star = 2;

		mOther.Clear ();

		for(int i = 1; i <= 5; i++)
		{
			FightFun.FightData data = new FightFun.FightData();
			data.slot = i;
			data.cardID = 2001;
			data.hp = 5555;
			data.atk = 5;
			data.maxHP = data.hp;
			data.isDead = false;
			
			data.slider = mTrans.Find ("card"+i+"/hpProgress").GetComponent<UISlider>();
			data.slider.sliderValue = 1;
			data.lbHP = mTrans.Find ("card"+i+"/Label").GetComponent<UILabel>();
			data.lbHP.text = data.hp+"";
			data.type = 1;
			data.pos = mTrans.FindChild ("card"+i);
			mOther.Add (i,data);
			Base.Log ("other hp=="+data.hp);
			mTrans.Find ("card"+i+"/png").GetComponent<UISprite>().spriteName = "s"+data.cardID;
			mTrans.Find ("card"+i+"/hpProgress/Background").GetComponent<UISprite>().spriteName = GetHpProName(data.cardID)+"_1";
			mTrans.Find ("card"+i+"/hpProgress/Foreground").GetComponent<UISprite>().spriteName = GetHpProName(data.cardID)+"_2";
		}
	}
	private string GetHpProName(int cardId)
	{
		// Maps the card's pro value 1 to 5 to a progress-bar sprite prefix; 1 and 2 are swapped
		// against their suffixes, and any other value returns "", giving sprite names "_1" and
		// "_2".
		ConCard card = DataMng.mCardDic [cardId];
		int pro = card.pro;
		if(1 == pro)
		{
			return "fime35_2";
		}
		else if(2 == pro)
		{
			return "fime35_1";
		}
		else if(3 == pro)
		{
			return "fime35_3";
		}
		else if(4 == pro)
		{
			return "fime35_4";
		}
		if(5 == pro)
		{
			return "fime35_5";
		}
		return "";
	}
	public int otherIndex = 1;
	public int myIndex = 1;
	protected override void Tick () 
	{
		// Does not call base.Tick, so this screen skips any per-tick work in the base class.
		if(false == UI_FightGame.synolinTest)
		{
			return ;
		}
	}

	protected override void SetGameSlot()
	{
		base.SetGameSlot ();
		for(int i = 0; i < 5; i++)
		{
			for(int n = 0; n < 6; n++)
			{
				// The tens digit is the row and the units digit the column, giving 30 slots: 11 to
				// 16, 21 to 26, up to 51 to 56.
				int slot = (i+1)*10+n+1;
				SetOneSlot(slot);
			}
		}
	}

	protected override void GameOver()
	{
		base.GameOver ();
		Hide ();
		mGame.Hide ();

		if(UI_MapGo.isBossTurn)
		{
			Base.Log ("Before Fight:");
			foreach(Story story in DataMng.mStoryDic.Values)
			{
				// Only the first story for this raid with afterBoss 1 is shown.
				if(story.raidId == UI_MapGo.walkMap.id && 1 == story.afterBoss)
				{
					UI_Mission boss = (UI_Mission)DataMng.s_instance.mUI["UI_Mission"];
					boss.Show(this,story.id);
					break;
				}
			}
		}


		// The last argument sends 2 for a new player, 1 for hard mode and 0 otherwise.
		if(true == UI_Begin.isNewPlayer)
		{
			UI_Begin.ChangeState (true,this,UI_Begin.NewPlayerState.e_victory);
			NetSocket.mSender.Send_Msg_Int2 (MsgType.ID_Win_Pve,0,2);
		}
		else if(UI_FightGame.isHard)
		{
			NetSocket.mSender.Send_Msg_Int2 (MsgType.ID_Win_Pve,0,1);
		}
		else
		{
			NetSocket.mSender.Send_Msg_Int2 (MsgType.ID_Win_Pve,0,0);
		}
		DataMng.s_instance.mUI["UI_Loading"].Show();
		DataMng.s_instance.mUI["UI_Victory"].Show();
	}
	public override void SetOneSlot (int slot)
	{
		base.SetOneSlot (slot);
		string png = "";
		// Each slot type 1 to 6 picks a button sprite; any other type leaves the name empty.
		if(5 == mGame.mSlots[slot].type)
		{
			png = "btn026";
		}
		else if(2 == mGame.mSlots[slot].type)
		{
			png = "btn025";
		}
		else if(4 == mGame.mSlots[slot].type)
		{
			png = "btn027";
		}
		else if(3 == mGame.mSlots[slot].type)
		{
			png = "btn024";
		}
		else if(1 == mGame.mSlots[slot].type)
		{
			png = "btn023";
		}
		else if(6 == mGame.mSlots[slot].type)
		{
			png = "btn022";
		}
		mGameTrans.Find (slot+"/group/bg").GetComponent<UISprite>().spriteName = png;
	}

	private int Monster_atk()
	{
		Map map = DataMng.mMapDic [UI_MapGo.walkMap.id];
		// Linear in pass: baseAtt 10, pass 3 and addAtt 2 give 16; the cast drops any fraction.
		float atk = map.baseAtt + UI_MapGo.walkMap.pass*map.addAtt;//(baseatt +pass*addatt)
		return (int)atk;
	}
	private int Monster_hp()
	{
		Map map = DataMng.mMapDic [UI_MapGo.walkMap.id];
		// Quadratic in pass: baseHp 100, pass 3 and addHp 5 give 100 + 9*5 = 145.
		float hp = map.baseHp + UI_MapGo.walkMap.pass * UI_MapGo.walkMap.pass *map.addHp;//(baseHp + pass^2 *addHp)
		return (int)hp;
	}
	private int Boss_hp()
	{
		Map map = DataMng.mMapDic [UI_MapGo.walkMap.id];
		// Multiplies the already truncated monster HP, then truncates again.
		float hp = Monster_hp () * map.addHpBoss;
		return (int)hp;
	}
	private int Boss_att()
	{
		Map map = DataMng.mMapDic [UI_MapGo.walkMap.id];
		float atk = Monster_atk () * map.addFightBoss;
		return (int)atk;
	}
	protected override int GetOtherAtk (int pos)
	{
		if(UI_MapGo.isBossTurn)
		{
			return Boss_att();
		}
		return Monster_atk ();
	}
	protected override int GetOtherHp (int pos)
	{
		if(UI_MapGo.isBossTurn)
		{
			return Boss_hp ();
		}
		return Monster_hp ();
	}
}
