/*
 * Shows the win screen after a fight and fills it from the server's win message. Start subscribes
 * NetData to the socket. A win message for PvE or any of the six game modes is decoded into
 * winItem, and SetItem runs 0.2 s later; it draws nothing unless the panel is shown by then. Show,
 * run separately, picks the section layout, plays the win sound and effect, and looks up mList,
 * which SetItem needs. SetItem starts the experience bar at the value before the reward, Update
 * then eases it to the current value, and NClick routes the buttons to the next screen.
 */
using UnityEngine;
using protoNet;

public class UI_Victory : BaseUI {
	/// <summary>
	/// Static and never reset here. Each title built for one of the six game modes uses it and then
	/// adds one, so a run of wins counts 1, 2, 3 and so on.
	/// </summary>
	public static int nowGameIndex = 1;
	NList mList;
	Msg_WinItem winItem;
	GameObject effObject;
	float getExp;
	void Start() {
		NetSocket.s_Instance.NetMsg += new NetSocket.GamePacketProc(NetData);
	}
	void NetData(MsgType id, byte[] body) {
		if (id == MsgType.ID_Win_Pve || id == MsgType.ID_Win_Game1
			|| id == MsgType.ID_Win_Game2 || id == MsgType.ID_Win_Game3
			|| id == MsgType.ID_Win_Game4 || id == MsgType.ID_Win_Game5 
			|| id == MsgType.ID_Win_Game6) {
			// Each win message overwrites winItem, so the delayed SetItem reads whichever one
			// arrived last.
			winItem = NetSocket.mSender.DeCode_Msg_WinItem(body);
			Invoke("SetItem",0.2f);
		}
	}

	void SetTitle() {
		// The first mode's text doubles as the default and is used unchanged for a type that no
		// branch matches.
		string str = Base.GetLocMsg("UI_CalraVik_Acti1");
		if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik1) {
			str = str.Replace("%s", "" + nowGameIndex);
			nowGameIndex++;
		} else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik2) {
			str = Base.GetLocMsg("UI_CalraVik_Acti2");
			str = str.Replace("%s", "" + nowGameIndex);
			nowGameIndex++;
		} else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik3) {
			str = Base.GetLocMsg("UI_CalraVik_Acti3");
			str = str.Replace("%s", "" + nowGameIndex);
			nowGameIndex++;
		} else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik4) {
			str = Base.GetLocMsg("UI_CalraVik_Acti4");
			str = str.Replace("%s", "" + nowGameIndex);
			nowGameIndex++;
		} else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik5) {
			str = Base.GetLocMsg("UI_CalraVik_Acti5");
			str = str.Replace("%s", "" + nowGameIndex);
			nowGameIndex++;
		} else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_calraVik6) {
			str = Base.GetLocMsg("UI_CalraVik_Acti6");
			str = str.Replace("%s", "" + nowGameIndex);
			nowGameIndex++;
		} else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_pve) {
			// For PvE the title is the map's name, a space, then the level text with %s set to the
			// current pass; the static counter is not touched.
			int nowMapID = UI_MapGo.walkMap.id;
			str = Base.GetLocMsg("game_now_lv");
			str = str.Replace("%s", "" + UI_MapGo.walkMap.pass);
			str = DataMng.mMapDic[nowMapID].name + " " + str;
		}
		SetText("lbTitle",str);
	}
	void SetItem() {
		Base.Log("set item==" + isShow);
		if (!isShow) {
			return;
		}
		SetTitle ();
		// The loading panel is closed only once the results are being drawn.
		DataMng.s_instance.mUI["UI_Loading"].Hide();
		if (winItem.money > 0) {
			mTrans.FindChild("lbGold").gameObject.SetActive(true);
			SetText("lbGoldNum", "" + winItem.money);
		} else {
			mTrans.FindChild("lbGold").gameObject.SetActive(false);
			SetText("lbGoldNum", "");
		} 
		// In the sixth mode the experience row is always shown, relabelled with the UI_Victory_2
		// text, and its number is printed even when it is zero.
		if (UI_ChooseFriend.nowType != UI_FightGame.FightType.e_calraVik6) {
			if (winItem.exp > 0) {
				mTrans.FindChild("lbExp").gameObject.SetActive(true);
				SetText("lbExpNum", "" + winItem.exp);
			} else {
				mTrans.FindChild("lbExp").gameObject.SetActive(false);
				SetText("lbExpNum", "");
			} 
		} else {
			SetText ("lbExp", Base.GetLocMsg("UI_Victory_2"));
			SetText("lbExpNum", "" + winItem.exp);
		}


		if (winItem.rmb > 0) {
			mTrans.FindChild("lbRmb").gameObject.SetActive(true);
			SetText("lbRmbNum", "" + winItem.rmb);
		} else {
			SetText("lbRmbNum", "");
			mTrans.FindChild("lbRmb").gameObject.SetActive(false);
		} 

		// Storing the reward also arms Update, which animates the bar only while getExp is
		// non-zero.
		getExp = winItem.exp;
		int mEXP = UI_MyInfo.selfInfo.exp - (int)getExp; //自己的经验
		int maxExp = VGet.Player_Exp(); //最大经验
		int maxLvExp = VGet.Player_Exp_NowLv();
		int cha = maxExp - mEXP;//距升级差多少经验

		Base.Log ("cha==" + cha + "==myExp=" + mEXP + "==max==" + maxExp + "==mylv=" + UI_MyInfo.selfInfo.lv);

		SetText ("lbLv", "Lv:" + UI_MyInfo.selfInfo.lv);
		UISlider slider = mTrans.FindChild ("pbExp").GetComponent<UISlider>();
		// Multiplying cha by 1f forces float division. For example, selfInfo.exp 900, reward 100,
		// Player_Exp 1000 and Player_Exp_NowLv 400 give mEXP 800, cha 200 and val 1 - 200/400 =
		// 0.5. Update later aims at cha 100, giving val 0.75.
		float val = 1 - (cha * 1f / maxLvExp);
		slider.value = val;
		mList.Clear ();
		// Items and cards share one list: items use "item_" sprites and mall names, cards use "h"
		// sprites and card names, and cards with id 0 are skipped. UpdateGrid runs once, after
		// both loops, to lay out every entry.
		for (int i=0;i<winItem.items.Count;i++) {
			Transform tr = mList.CreateItem(i);
			int itemid = winItem.items[i].id;
			tr.FindChild("icon").GetComponent<UISprite>().spriteName = "item_" + itemid;
			tr.FindChild("Label").GetComponent<UILabel>().text = DataMng.mMallDic[itemid].name;
		}
		for (int i=0;i<winItem.cards.Count;i++) {
			int itemid = winItem.cards[i].id;
			if (itemid == 0) {
				continue;
			}
			Transform tr = mList.CreateItem(i);
			tr.FindChild("icon").GetComponent<UISprite>().spriteName = "h" + itemid;
			tr.FindChild("Label").GetComponent<UILabel>().text = DataMng.mCardDic[itemid].name;
		}

		mList.UpdateGrid();
	}

	void Update() {
		if (!isShow) return;
		// A getExp of zero means no animation is pending, either because SetItem has not run or
		// because the bar already reached its target.
		if (getExp == 0) return;
		int myExp = UI_MyInfo.selfInfo.exp;
		int maxExp = VGet.Player_Exp(); //最大经验
		int maxLvExp = VGet.Player_Exp_NowLv();
		int cha = maxExp - myExp;//距升级差多少经验
		
		UISlider slider = mTrans.FindChild("pbExp").GetComponent<UISlider>();
		float val = 1 - (cha * 1f / maxLvExp);

		// Each frame the bar moves a Time.deltaTime share of the remaining gap, about 1.7 percent
		// at 60 fps, so it slows as it nears val.
		slider.value = Mathf.Lerp (slider.value, val, Time.deltaTime);
		// Within 0.1 of the target the bar is set to the true value and stops.
		if (Mathf.Abs (slider.value - val) < 0.1f) {
			slider.value = val;
			getExp = 0;
		}
	}
	public override void Hide() {
		base.Hide();
		if (effObject != null) {
			Destroy(effObject);
		}
	}
	public override void Show() {
	
		base.Show();
		Base.Log ("victory show");
		MusicMng.s_instance.PlayEffect ("shengli");
		// Any earlier effect is destroyed first, so only one win effect exists at a time; Hide
		// removes it as well.
		if (effObject != null) {
			Destroy(effObject);
		}
		effObject = EffectMng.s_instance.CreateAtkEff (EffectMng.AtkEff.win, new Vector3 (0, -400, 0));
		// The "pos" hint is hidden by default and shown only for a new player in the victory
		// tutorial step, with its text and a shaking arrow on btnHide.
		mTrans.FindChild ("pos").gameObject.SetActive (false);
		if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_victory) {
			mTrans.FindChild("pos").gameObject.SetActive(true);
			mTrans.Find ("pos/lbInfo").GetComponent<UILabel> ().text = Base.GetLocMsg ("UI_Victory_Info");
			mTrans.Find ("pos/btnHide/Background").GetComponent<ArrowShow> ().SetShake (true);
		}
	
		// mList is looked up only here, so SetItem relies on Show having run first.
		mList = mTrans.FindChild ("NList").GetComponent<NList> ();
		Base.Log ("UI_FightGame.mUIType=====" + UI_FightGame.mUIType+",isboss="+UI_MapGo.isBossTurn);
		// The layout is chosen from UI_FightGame.mUIType, whereas SetTitle and parts of NClick
		// read UI_ChooseFriend.nowType. PvE shows the friend panel with attack power.
		if (UI_FightGame.mUIType == UI_FightGame.FightType.e_pve) {
			mTrans.FindChild("posPve").gameObject.SetActive(true);
			mTrans.FindChild("posGame").gameObject.SetActive(false);
			int itemid = UI_ChooseFriend.nowFriend.card.itemid;
			mTrans.Find("posPve/posFriend/head").GetComponent<UISprite>().spriteName = "h" + itemid;
			mTrans.Find("posPve/posFriend/lbLv").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Team_lv") + UI_ChooseFriend.nowFriend.lv;
			mTrans.Find("posPve/posFriend/lbName").GetComponent<UILabel>().text = UI_ChooseFriend.nowFriend.name;
			mTrans.Find("posPve/posFriend/lbSign").GetComponent<UILabel>().text = Base.GetLocMsg("atk") + UI_ChooseFriend.nowFriend.power;
			// On a boss turn the clear of this map and pass is reported to the server each time
			// the panel is shown.
			if (UI_MapGo.isBossTurn) {
				Base.Log("通关");
				NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Scene_Pass,UI_MapGo.walkMap.id,UI_MapGo.walkMap.pass);
			} 
			// When the pass equals the map's pass count, the tutorial hint stays hidden even for a
			// new player.
			if (UI_MapGo.walkMap.pass == DataMng.mMapDic[UI_MapGo.walkMap.id].count) {
				mTrans.FindChild("pos").gameObject.SetActive(false);
			}
		}
		Base.Log ("+++++++++++" + UI_FightGame.mUIType);
		if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik1
			|| UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik2
			|| UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik3
			|| UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik4
			|| UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik5
				|| UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik6) {
			mTrans.FindChild("posPve").gameObject.SetActive(false);
			mTrans.FindChild("posGame").gameObject.SetActive(true);
		}
		// For e_none and e_gameOver the friend panel shows the friend's sign rather than power. If
		// the friend is already in UI_Friends.mFriends, only the add button is hidden and the
		// panel details are not refreshed.
		if (UI_FightGame.mUIType == UI_FightGame.FightType.e_none
			|| UI_FightGame.mUIType == UI_FightGame.FightType.e_gameOver) {
			mTrans.FindChild("posPve").gameObject.SetActive(true);
			mTrans.FindChild("posGame").gameObject.SetActive(false);
			if (UI_Friends.mFriends.ContainsValue(UI_ChooseFriend.nowFriend)) {
				mTrans.FindChild("posPve/btnAdd").gameObject.SetActive(false);
			} else {
				int itemid = UI_ChooseFriend.nowFriend.card.itemid;
				mTrans.Find("posPve/posFriend/head").GetComponent<UISprite>().spriteName = "h" + itemid;
				mTrans.Find("posPve/posFriend/lbLv").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Team_lv") + UI_ChooseFriend.nowFriend.lv;
				mTrans.Find("posPve/posFriend/lbName").GetComponent<UILabel>().text = UI_ChooseFriend.nowFriend.name;
				mTrans.Find("posPve/posFriend/lbSign").GetComponent<UILabel>().text = Base.GetLocMsg("sign") + UI_ChooseFriend.nowFriend.sign;
			}
		}

	}
	public override void NClick (string cmd)
	{
		base.NClick (cmd);
		Base.Log ("cmd=" + cmd + "==boss=" + UI_MapGo.isBossTurn);
		// While UI_Begin.isNewPlayer is set, every command except btnHide is ignored, and btnHide
		// moves the tutorial to e_main_b.
		if (UI_Begin.isNewPlayer) {
			if (cmd == "btnHide") {
				UI_Begin.ChangeState(true, this,UI_Begin.NewPlayerState.e_main_b);
			}
			return;
		}
		// btnExit closes the fight panel and the mode's FightFun panel, then picks the next screen
		// by UI_ChooseFriend.nowType. PvE goes to the raid list on a boss turn or when the map id
		// is above 300, and to the map otherwise; every other type goes to the main screen.
		if (cmd == "btnExit") {
			Hide();
			DataMng.s_instance.mUI["UI_FightGame"].Hide();
			if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik1) {
				DataMng.s_instance.mUI["UI_FightFun1"].Hide();
			} else if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik2) {
				DataMng.s_instance.mUI["UI_FightFun2"].Hide();
			} else if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik3) {
				DataMng.s_instance.mUI["UI_FightFun3"].Hide();
			} else if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik4) {
					DataMng.s_instance.mUI["UI_FightFun4"].Hide();
			} else if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik5) {
					DataMng.s_instance.mUI["UI_FightFun5"].Hide();
		} else if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik6) {
				DataMng.s_instance.mUI["UI_FightFun6"].Hide();
	
			}
			if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_pve) {
				if (UI_MapGo.isBossTurn) {
					UI_RaidList ui = (UI_RaidList)DataMng.s_instance.mUI["UI_RaidList"];
					ui.Show(UI_MapGo.walkMap.id);
				} else if (UI_MapGo.walkMap.id > 300) {
					UI_RaidList ui = (UI_RaidList)DataMng.s_instance.mUI["UI_RaidList"];
					ui.Show(UI_MapGo.walkMap.id);
				} else {
					DataMng.s_instance.mUI["UI_MapGo"].Show();
				}
			} else {
				DataMng.s_instance.mUI["UI_Main"].Show();
			}
		} else if (cmd == "btnReturn") {
			Hide();
			if (UI_FightGame.mUIType == UI_FightGame.FightType.e_pve) {
				if (UI_MapGo.isBossTurn) {
					UI_RaidList ui = (UI_RaidList)DataMng.s_instance.mUI["UI_RaidList"];
					ui.Show(UI_MapGo.walkMap.id);
				} else {
					DataMng.s_instance.mUI["UI_MapGo"].Show();
				}
			} else {
				DataMng.s_instance.mUI["UI_Main"].Show();
			}
			if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik1) {
				DataMng.s_instance.mUI["UI_FightFun1"].Hide();
			} else if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik2) {
				DataMng.s_instance.mUI["UI_FightFun2"].Hide();
			} else if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik3) {
				DataMng.s_instance.mUI["UI_FightFun3"].Hide();
			} else if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik4) {
					DataMng.s_instance.mUI["UI_FightFun4"].Hide();
			} else if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik5) {
					DataMng.s_instance.mUI["UI_FightFun5"].Hide();
			} else if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik6) {
				DataMng.s_instance.mUI["UI_FightFun6"].Hide();
			}
			DataMng.s_instance.mUI["UI_FightGame"].Hide();
		} else if (cmd == "btnNext1") {
			if (!UI_MapGo.isBossTurn) {
				Base.Log("==="+UI_FightGame.mUIType);
				Hide();
				DataMng.s_instance.mUI["UI_MapGo"].Show();
			} else if (UI_ChooseFriend.nowType == UI_FightGame.FightType.e_pve) {
				Hide();
				if (UI_MapGo.walkMap.pass == DataMng.mMapDic[UI_MapGo.walkMap.id].count) {
					Base.Log("进入下一章");
					if (!DataMng.mMapDic.ContainsKey(UI_MapGo.walkMap.id + 1)) {
						NClick("btnExit");
                    } else {
						NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Scene_Enter,UI_MapGo.walkMap.id+1,1);
					}
			   }
				else if (UI_MapGo.walkMap.walk == DataMng.mMapDic[UI_MapGo.walkMap.id].walk) {
					Base.Log("继续下一关");
					//下一个Boss
					NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Scene_Enter,UI_MapGo.walkMap.id,UI_MapGo.walkMap.pass+1);
				
				} else {
					NClick("btnExit");
				}
			} else {
				Hide();
				DataMng.s_instance.mUI["UI_Main"].Show();
			}
		} else if (cmd == "btnNext2") {
			// btnNext2 leaves the mode's FightFun panel open and calls its ReSetPos for another
			// round; the sixth mode goes to the main screen instead.
			Hide();
			if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik1) {
				UI_FightFun1 fun1 = (UI_FightFun1)DataMng.s_instance.mUI["UI_FightFun1"];
				fun1.ReSetPos();
			} else if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik2) {
				UI_FightFun2 fun2 = (UI_FightFun2)DataMng.s_instance.mUI["UI_FightFun2"];
				fun2.ReSetPos();
			} else if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik3) {
				UI_FightFun3 fun3 = (UI_FightFun3)DataMng.s_instance.mUI["UI_FightFun3"];
				fun3.ReSetPos();
			} else if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik4) {
				UI_FightFun4 fun4 = (UI_FightFun4)DataMng.s_instance.mUI["UI_FightFun4"];
				fun4.ReSetPos();
			} else if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik5) {
				UI_FightFun5 fun5 = (UI_FightFun5)DataMng.s_instance.mUI["UI_FightFun5"];
				fun5.ReSetPos();
			} else if (UI_FightGame.mUIType == UI_FightGame.FightType.e_calraVik6) {
				Hide();
				DataMng.s_instance.mUI["UI_Main"].Show();
			}
		} else if (cmd == "btnAdd") {
			// The request carries the friend's id and 0, and the add button is hidden so this
			// screen cannot send it twice.
			NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Want,
			                                UI_ChooseFriend.nowFriend.id,0);
			UI_Tip.AddTip(Base.GetLocMsg("UI_Friend_add"));
			mTrans.Find("posPve/btnAdd").gameObject.SetActive(false);
		}
	}
}
