/*
 * Runs a marching battle against one opponent and shows the result. The player's team (pos1) walks
 * while the backgrounds scroll. The opponent (pos2) is built from ID_Walk_* server replies handled
 * in NetData, or, when isWithOther is set, from UI_MapGo.dropFriend. Update is a per-frame state
 * machine on mType that plays the clash, the light flash and the win or lost screens, and the
 * outcome is decided by myPower against otherPower. Pressing btnGo in e_none starts a run. After a
 * win, btnOK opens card selection, and CallBackCardSelect reports the choice with ID_Walk_Win.
 */
using UnityEngine;

public class UI_TownGo : BaseUI
{
	UnityEngine.Transform mTransMy;
	
	int mCount=0;
	/// <summary>
	/// Seconds counted during e_walk, reset at each 2 second check, and reused for the 0.8 second
	/// pause in e_wait.
	/// </summary>
	float walkTime;
	/// <summary>
	/// Index of the posRes/lb label being animated. It runs 1 to 4, and reaching 5 ends the win
	/// animation.
	/// </summary>
	float nowWinIndex;
	
	enum MoveType
	{
		e_none=0,
		e_walk,
		e_otherWalk,
		e_fight1,
		e_fight2,
		e_wait,
		e_walkTo,
		e_lightShow,
		e_win,
		e_lost,
		e_downShow,
		e_downHide,
	}
	/// <summary>
	/// Only e_none lets btnGo start a run.
	/// </summary>
	MoveType mType;
	
	/// <summary>
	/// Multiplier on every per-frame movement. At 300 and a 0.02 s frame, the backgrounds move
	/// 0.02*300*3 = 18 units.
	/// </summary>
	public int speed=300;
	
	/// <summary>
	/// NetData also uses this as the pos2 slot for the next arriving card. Update reads 0 to
	/// re-request and -1 to stop walking.
	/// </summary>
	int otherPos;//-1:待命 0：找玩家 1~5
	int otherID;
	int otherLv;
	int otherHeadID;
	string otherName;
	/// <summary>
	/// Sum of VGet.CardFight over every opponent card received since the last reset by error 2.
	/// </summary>
	int otherPower;
	
	int myPower;
	
	/// <summary>
	/// Set by FightWithOther and cleared by btnReturn. It replaces the team with the single
	/// dropFriend card and skips the server search.
	/// </summary>
	bool isWithOther;
	/// <summary>
	/// Filled from ID_Walk_Num. btnGo refuses to start unless it is above zero.
	/// </summary>
	public static int OccNum = 0;

	public UI_TownGo()
	{
		
	}
	void Start()
	{
		// Every socket packet reaches NetData, but only the Walk message IDs are acted on.
		NetSocket.s_Instance.NetMsg += new NetSocket.GamePacketProc(NetData);
	}
	
	void NetData(MsgType id, byte[] body)
	{
		if (id == MsgType.ID_Walk_New)
		{
			// Each reply carries one opponent card, shown in the slot that a preceding error 4 put
			// in otherPos.
			protoNet.Msg_Card c = NetSocket.mSender.DeCode_Msg_Card(body);

			if(mTrans!=null)
			{
				UnityEngine.Transform tranCur = mTrans.Find("pos2/card"+otherPos);
				tranCur.gameObject.SetActive(true);
				
				tranCur.FindChild("card").GetComponent<UISprite>().spriteName = "h"+c.itemid;
				tranCur.FindChild("ModelStar").GetComponent<ModelStar>().SetStart(c);
			}
			// The card in slot 1 supplies the head sprite later shown in posDown.
			if(otherPos==1)
			{
				otherHeadID=c.itemid;
			}
			otherPower+=VGet.CardFight(c);
		}
		else if (id == MsgType.ID_Walk_Get)
		{
			// Opponent identity: a is the id, b the level, plus the name.
			protoNet.Msg_Int4 msg = NetSocket.mSender.DeCode_Msg_Int4(body);
			otherID = msg.a;
			otherLv=msg.b;
			otherName=msg.name;
		}
		else if(id == MsgType.ID_Walk_Error)
		{
			protoNet.Msg_Int2 msg = NetSocket.mSender.DeCode_Msg_Int2(body);
			Base.Log("walk type=="+msg.id);
			// 1 retries the search, 2 starts a new opponent, 3 ends its card list, and 4 gives the
			// slot for the next card.
			if(msg.id==1)
			{
				//没有找到玩家，再找一次
				Base.Log("找不到玩家，再找过");
				NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Walk_New,0,0);
			}
			else if(msg.id==2)
			{
				otherPos=0;
				otherPower=0;
				if(mTrans!=null)
				{
					// Parks pos2 at y 632 with all five slots hidden, so that only cards that
					// arrive become visible.
					mTrans.FindChild("pos2").localPosition=new Vector3(0,632,0);
					mTrans.FindChild("pos2").gameObject.SetActive(true);
					for(int i=1;i<6;i++)
						mTrans.Find("pos2/card"+i).gameObject.SetActive(false);
				}
			}
			else if(msg.id==3)
			{
				// With -1, the next 2 second check in Update stops walking, then either starts
				// e_otherWalk or returns to idle if otherPower is 0.
				otherPos=-1;
				SetOtherWalkAction(true);
				if(mTrans!=null){
					SetText("pos2/Label",otherName+Base.GetLocMsg("UI_TownName")+otherPower);
				}
			}
			else if(msg.id==4)
			{
				otherPos=msg.state;
			}
		}
		else if (id == MsgType.ID_Walk_Num)
		{
			//占领城池的数量
			protoNet.Msg_Int2 msg = NetSocket.mSender.DeCode_Msg_Int2(body);
			OccNum = msg.id;
		}
	}
	public override void Show ()
	{
		base.Show();
		// Each showing starts with only the player's team visible. btnGo is hidden for friend
		// fights because FightWithOther presses it itself.
		mTrans.FindChild("pos2").gameObject.SetActive(false);
		mTrans.FindChild("fight").gameObject.SetActive(false);
		mTrans.FindChild("light").gameObject.SetActive(false);
		mTrans.FindChild("posRes").gameObject.SetActive(false);
		
		mTrans.FindChild("posDown").gameObject.SetActive(false);
		if(isWithOther)
		{
			mTrans.FindChild("btnGo").gameObject.SetActive(false);
		}
		SetTeam();
	}
	/// <summary>
	/// Shows only slot 1 of pos2. It takes name, level and head from msg, but power from
	/// UI_MapGo.dropFriend.card, and returns that power so Update can decide whether to fight.
	/// </summary>
	int SetOther(protoNet.Msg_Friend msg)
	{
		mTrans.FindChild("pos2").gameObject.SetActive(true);
		for(int i=2;i<6;i++)
			mTrans.Find("pos2/card"+i).gameObject.SetActive(false);
		
		SetOtherWalkAction(true);
		
		otherName=msg.name;
		otherPower=VGet.CardFight(UI_MapGo.dropFriend.card);
		otherHeadID=msg.card.itemid;
		otherLv=msg.lv;
		
		SetText("pos2/Label",otherName+Base.GetLocMsg("UI_TownName")+otherPower);
		return otherPower;
	}
	/// <summary>
	/// Team slots 1 to 5 map through UI_CardTeam.mCardTeam into UI_Bag.mCardList, and empty slots
	/// are hidden. myPower comes from VGet.MyAtk in both branches, not from the cards shown.
	/// </summary>
	void SetTeam()
	{
		Base.Log("set team"+isWithOther);
		myPower=0;
		if(!isWithOther)
		{
			for(int i=1;i<6;i++)
			{
				if(UI_CardTeam.mCardTeam.ContainsKey(i))
				{
					UnityEngine.Transform trans= mTrans.Find("pos1/card"+i);
					protoNet.Msg_Card c = UI_Bag.mCardList[UI_CardTeam.mCardTeam[i]];
					trans.FindChild("card").GetComponent<UISprite>().spriteName = "h"+c.itemid;
					trans.FindChild("ModelStar").GetComponent<ModelStar>().SetStart(c);
				}
				else
				{
					mTrans.Find("pos1/card"+i).gameObject.SetActive(false);
				}
			}
		}
		else
		{
			for (int i=1;i<6;i++)
			{
				if(i==1)
				{
					UnityEngine.Transform trans= mTrans.Find("pos1/card"+i);
					protoNet.Msg_Card c = UI_MapGo.dropFriend.card;
					trans.FindChild("card").GetComponent<UISprite>().spriteName = "h"+c.itemid;
					trans.FindChild("ModelStar").GetComponent<ModelStar>().SetStart(c);
				}
				else
				{
					mTrans.Find("pos1/card"+i).gameObject.SetActive(false);
				}
			}
		}
		myPower=VGet.MyAtk();
		SetText("pos1/Label",Base.GetLocMsg("UI_TownName2")+myPower);
	}
	
	void StartGo()
	{
		mType=MoveType.e_walk;
		walkTime=0;
		SetWalkAction(true);
	}
	
	/// <summary>
	/// Every one of the five pos1 slots must carry an Eff_Shake, hidden ones included.
	/// </summary>
	void SetWalkAction(bool isMove)
	{
		for(int i=1;i<6;i++)
		{
			UnityEngine.Transform trans= mTrans.Find("pos1/card"+i);
			if(isMove)
			{
				trans.GetComponent<Eff_Shake>().StartWalk();
			}
			else
			{
				trans.GetComponent<Eff_Shake>().StopWalk();
			}
		}
	}
	
	public void FightWithOther()
	{
		// Must be set before Show so that SetTeam uses the friend card. otherID is set before
		// NClick so btnAdd has a target.
		isWithOther=true;
		Show();
		otherID=UI_MapGo.dropFriend.id;
		
		NClick("btnGo");
	}
	
	void SetOtherWalkAction(bool isMove)
	{
		for(int i=1;i<6;i++)
		{
			UnityEngine.Transform trans= mTrans.Find("pos2/card"+i);
			if(isMove)
			{
				trans.GetComponent<Eff_Shake>().StartWalk();
			}
			else
			{
				trans.GetComponent<Eff_Shake>().StopWalk();
			}
		}
	}
	
	void SetFriend()
	{
		
		SetText("posDown/lbName",otherName);
		SetText("posDown/lbLv",Base.GetLocMsg("level")+" "+otherLv);
		
		mTrans.Find("posDown/head").GetComponent<UISprite>().spriteName = "h"+otherHeadID;
	}
	
	public override void NClick (string cmd)
	{
		base.NClick (cmd);
		if(cmd=="btnAdd")
		{
			// 0 means no opponent was ever identified.
			if(otherID==0)
			{
				return;
			}
			NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Want,otherID,0);
			UI_Tip.AddTip(Base.GetLocMsg("UI_Friend_add"));
			mTrans.Find("posDown/btnAdd").gameObject.SetActive(false);
		}
		else if(cmd=="btnOK")
		{
			// The Label is active only after SetLost. So after a loss the panel slides away, and
			// after a win card selection opens instead.
			if(mTrans.Find("posRes/Label").gameObject.activeSelf)
			{
				mTrans.FindChild("posRes").gameObject.SetActive(false);
				mType=MoveType.e_downHide;
			}
			else
			{
				UI_CardLook ui = (UI_CardLook)DataMng.s_instance.mUI["UI_CardLook"];
				ui.Show(this,UI_CardLook.BagType.e_occupy);
				Hide();
			}
		}
		else if(cmd=="btnGo")
		{
			if(mType==MoveType.e_none)
			{
				// Counts bag keys not above 4000 whose state is neither 2 nor 3. A run needs at
				// least one such card and OccNum above 0.
				int ints=0;
				foreach(int i in UI_Bag.mCardList.Keys)
				{
					if(i>4000)
					{
						continue;
					}
					if(UI_Bag.mCardList[i].state==2||UI_Bag.mCardList[i].state==3)
					{
						continue;
					}
					ints++;
					Base.Log("find card="+i+"=="+UI_Bag.mCardList[i].itemid);
				}
				
				Base.Log("count==="+ints);
				if(ints>0)
				{
					if(OccNum>0)
					{
						mTrans.FindChild("btnGo").gameObject.SetActive(false);
						mTrans.FindChild("btnReturn").gameObject.SetActive(false);
						// With 0, Update re-sends ID_Walk_New every 2 seconds until the server
						// changes otherPos. Friend fights send nothing and take dropFriend after 2
						// seconds instead.
						otherPos=0;
						if(!isWithOther)
						{
							NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Walk_New,0,0);
						}
					
						StartGo();
					}
					else
					{
						UI_Msg1.s_instance.ShowMsgID("UI_TownFalse2");
					}
				}
				else
				{
					UI_Msg1.s_instance.ShowMsgID("UI_TownFalse");
				}
				
			}
		}
		else if(cmd=="btnReturn")
		{
			Hide();
			if(isWithOther)
			{
				DataMng.s_instance.mUI["UI_MapGo"].Show();
			}
			else
			{
				DataMng.s_instance.mUI["UI_Main"].Show();
			}
			// Cleared only after it has chosen which screen to return to.
			isWithOther=false;
		}
	}
	
	//战斗胜利
	void SetWin()
	{
		mType=MoveType.e_win;
		nowWinIndex=1;
		mTrans.FindChild("posRes").gameObject.SetActive(true);
		mTrans.FindChild("posRes/Label").gameObject.SetActive(false);
		mTrans.FindChild("posRes/lb1").gameObject.SetActive(true);
		mTrans.FindChild("posRes/lb2").gameObject.SetActive(false);
		mTrans.FindChild("posRes/lb3").gameObject.SetActive(false);
		mTrans.FindChild("posRes/lb4").gameObject.SetActive(false);
		// Labels lb1 to lb4 each start at scale 5, and Update shrinks them to 3 one after another.
		mTrans.FindChild("posRes/lb1").localScale=new Vector3(5,5,0);
	}
	void SetLost()
	{
		mType=MoveType.e_lost;
		mTrans.FindChild("posRes").gameObject.SetActive(true);
		mTrans.Find("posRes/Label").gameObject.SetActive(true);
		for(int i=1;i<=4;i++)
		{
			mTrans.Find("posRes/lb"+i).gameObject.SetActive(false);
		}
		// Starts the loss Label high, and Update drops it into place.
		mTrans.Find("posRes/Label").localPosition=new Vector3(0,575,0);
	}
	public override void CallBackCardSelect(int[] selects)
	{
		base.CallBackCardSelect(selects);
		// Only the first selected card is reported. A friend fight then returns to the map.
		if (selects.Length == 0)
			return;
		Base.Log("send....");
		
		NetSocket.mSender.Send_Msg_Int4(MsgType.ID_Walk_Win,otherID,selects[0],0,0,otherName);
		if(isWithOther)
		{
			NClick("btnReturn");
		}
	}
	
	void Update()
	{
		if(mType==MoveType.e_walk)
		{
			walkTime+=Time.deltaTime;
			
			// Example: otherPos 0 re-sends and restarts the timer. -1 ends the walk. 1 to 5 means
			// cards are still arriving, so it waits another 2 seconds.
			if(walkTime>2)
			{
				if(!isWithOther)
				{
					if(otherPos==0)
					{
						walkTime=0;
						NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Walk_New,0,0);
					}
					else if(otherPos==-1)
					{
						// No cards arrived, so it returns to idle with the buttons restored.
						if(otherPower==0)
						{
							mTrans.FindChild("pos2").gameObject.SetActive(false);
							mType=MoveType.e_none;
							mTrans.FindChild("btnGo").gameObject.SetActive(true);
							mTrans.FindChild("btnReturn").gameObject.SetActive(true);
						}
						else
							mType=MoveType.e_otherWalk;
						SetWalkAction(false);
						return;
					}
					else
					{
						walkTime=0;
					}
				}
				else
				{
					SetWalkAction(false);
					mTrans.FindChild("pos2").gameObject.SetActive(false);
					// Power 0 from the friend card also ends the run without a fight.
					int fightPower=SetOther(UI_MapGo.dropFriend);
					if(fightPower>0)
					{
						SetOtherWalkAction(true);
						mType=MoveType.e_otherWalk;
					}
					else
					{
						mType=MoveType.e_none;
						mTrans.FindChild("btnGo").gameObject.SetActive(true);
						mTrans.FindChild("btnReturn").gameObject.SetActive(true);
					}
				}
			}
			// Three backgrounds scroll down, and one passing -1450 jumps up 2880 to loop. For
			// example, -1460 becomes 1420.
			for(int i=1;i<4;i++)
			{
				UnityEngine.Transform trans = mTrans.FindChild("bg"+i);
				trans.localPosition-=new Vector3(0,Time.deltaTime*speed*3,0);
				if(trans.localPosition.y<-1450)
				{
					trans.localPosition+=new Vector3(0,2880,0);
				}
			}
		}
		else if(mType==MoveType.e_otherWalk)
		{
			UnityEngine.Transform pos2 = mTrans.FindChild("pos2");
			pos2.localPosition-=new Vector3(0,Time.deltaTime*speed*4,0);
			// pos2 descends at speed*4 until it is below y 178, then the fight icon appears at
			// scale 2.
			if(pos2.localPosition.y<178)
			{
				mType=MoveType.e_fight1;
				SetOtherWalkAction(false);
				mTrans.FindChild("fight").gameObject.SetActive(true);
				mTrans.FindChild("fight").localScale=new Vector3(2.0f,2.0f,0);
			}
		}
		else if(mType==MoveType.e_fight1)
		{
			UnityEngine.Transform fight = mTrans.FindChild("fight");
			float num = Time.deltaTime*speed*0.1f;
			// Y shrinks by 276/407 of the x step. When x falls from 2 below 0.5, y ends near 0.98,
			// and e_fight2 then grows both axes equally until x passes 1.
			float num2 = 276f* num/407;
			fight.localScale-=new Vector3(num,num2,0);
			if(fight.localScale.x<0.5f)
			{
				mType=MoveType.e_fight2;
			}
		}
		else if(mType==MoveType.e_fight2)
		{
			UnityEngine.Transform fight = mTrans.FindChild("fight");
			float num = Time.deltaTime*speed*0.1f;

			fight.localScale+=new Vector3(num,num,0);
			if(fight.localScale.x>1.0f)
			{
				mType=MoveType.e_wait;
				// Resetting the timer makes e_wait hold for 0.8 seconds.
				walkTime=0;
			}
		}
		else if(mType==MoveType.e_wait)
		{
			walkTime+=Time.deltaTime;
			if(walkTime>0.8f)
			{
				mType=MoveType.e_walkTo;
				SetOtherWalkAction(true);
				SetWalkAction(true);
				mTrans.FindChild("fight").gameObject.SetActive(false);
			}
		}
		else if(mType==MoveType.e_walkTo)
		{
			UnityEngine.Transform pos1 = mTrans.FindChild("pos1");
			UnityEngine.Transform pos2 = mTrans.FindChild("pos2");
			
			// The teams move toward each other at speed*7 until pos1 rises above y 0.
			float fs = Time.deltaTime*speed*7;
			pos1.localPosition+=new Vector3(0,fs,0);
			pos2.localPosition-=new Vector3(0,fs,0);
			if(pos1.localPosition.y>0)
			{
				mType=MoveType.e_lightShow;
				mTrans.FindChild("light").gameObject.SetActive(true);
				mTrans.FindChild("light").localScale = new Vector3(10,10,0);
				SetWalkAction(false);
				SetOtherWalkAction(false);
			}
		}
		else if(mType==MoveType.e_lightShow)
		{
			UnityEngine.Transform light = mTrans.FindChild("light");
			// The scale grows by speed*100 per second, 30000 at speed 300, so going from 10 past
			// 4000 takes about 0.13 s.
			float fs = Time.deltaTime*speed*100;
			light.localScale+=new Vector3(fs,fs,0);
			
			UnityEngine.Transform pos1 = mTrans.FindChild("pos1");
			UnityEngine.Transform pos2 = mTrans.FindChild("pos2");
			// While pos1 is above -20, both teams back off at a fifth of the light's rate.
			if(pos1.localPosition.y>-20)
			{
				pos1.localPosition-=new Vector3(0,fs/5,0);
				pos2.localPosition+=new Vector3(0,fs/5,0);
			}
			
			if(light.localScale.x>4000)
			{
				mTrans.FindChild("pos2").gameObject.SetActive(false);
				mTrans.FindChild("light").gameObject.SetActive(false);
				// The comparison is strict, so a tie counts as a loss.
				if(myPower>otherPower)
				{
					SetWin();
				}
				else
				{
					SetLost();
				}
			}
			
			
		}
		else if(mType==MoveType.e_lost)
		{
			UnityEngine.Transform lostLabel = mTrans.Find("posRes/Label");
			lostLabel.localPosition-=new Vector3(0,Time.deltaTime*speed*20,0);
			// Once the Label falls below 3, it is set at 118 and posDown starts sliding up from
			// -650.
			if(lostLabel.localPosition.y<3)
			{
				lostLabel.localPosition=new Vector3(0,118,0);
				mType=MoveType.e_downShow;
				mTrans.FindChild("posDown").gameObject.SetActive(true);
				mTrans.Find("posDown/btnAdd").gameObject.SetActive(true);
				mTrans.FindChild("posDown").localPosition=new Vector3(0,-650,0);
				SetText("posDown/btnOK/Label",Base.GetLocMsg("UI_Go_return"));
				SetFriend();
			}
		}
		else if(mType==MoveType.e_win)
		{
			// The float index concatenates as 1 to 4, matching the lb names.
			UnityEngine.Transform tran = mTrans.FindChild("posRes/lb"+nowWinIndex);
			float num=Time.deltaTime*speed*100;
			tran.localScale-=new Vector3(num,num,0);
			// Clamping to 3 keeps every label the same size before the next one starts.
			if(tran.localScale.x<3)
			{
				tran.localScale=new Vector3(3,3,0);
				nowWinIndex++;
				if(nowWinIndex==5)
				{
					mType=MoveType.e_downShow;
					mTrans.FindChild("posDown").gameObject.SetActive(true);
					mTrans.Find("posDown/btnAdd").gameObject.SetActive(true);
					mTrans.FindChild("posDown").localPosition=new Vector3(0,-650,0);
					SetText("posDown/btnOK/Label",Base.GetLocMsg("UI_Town_zhu"));
					SetFriend();
				}
				else
				{
					mTrans.FindChild("posRes/lb"+nowWinIndex).gameObject.SetActive(true);
					mTrans.FindChild("posRes/lb"+nowWinIndex).localScale=new Vector3(5,5,0);
				}
			}
		}
		else if(mType==MoveType.e_downShow)
		{
			UnityEngine.Transform down = mTrans.FindChild("posDown");
			down.localPosition+=new Vector3(0,Time.deltaTime*speed*50,0);
			// posDown stops at -382 and pos1 returns to the origin. btnGo stays hidden until btnOK
			// leads to e_downHide.
			if(down.localPosition.y>-382)
			{
				down.localPosition=new Vector3(0,-382,0);
				UnityEngine.Transform t1 = mTrans.FindChild("pos1");
				t1.localPosition=new Vector3(0,0,0);
				mType=MoveType.e_none;
			}
		}
		else if(mType==MoveType.e_downHide)
		{
			UnityEngine.Transform down = mTrans.FindChild("posDown");
			UnityEngine.Transform t1 = mTrans.FindChild("pos1");
			down.localPosition-=new Vector3(0,Time.deltaTime*speed*50,0);
			t1.localPosition-=new Vector3(0,Time.deltaTime*speed*50,0);
			// pos1 stops at -191 while posDown keeps sinking. Below -580 the panel hides and both
			// buttons return.
			if(t1.localPosition.y<-191)
			{
				t1.localPosition=new Vector3(0,-191,0);
			}
			if(down.localPosition.y<-580)
			{
				down.gameObject.SetActive(false);
				mType=MoveType.e_none;
				mTrans.FindChild("btnGo").gameObject.SetActive(true);
				mTrans.FindChild("btnReturn").gameObject.SetActive(true);
			}
		}
	}
}
