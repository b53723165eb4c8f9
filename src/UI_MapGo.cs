/*
 * Runs the map-walking screen. Start subscribes NetData to the socket's NetMsg event. NetData
 * records what the next step yields (nowDrop, nowValue), the shared walkMap progress and the AP
 * values kept in UI_MyInfo. A Go click sends ID_Scene_Go and starts the walk animation; when it
 * ends, GoOver shows the recorded drop, and ScaleOver callbacks from the MyScale animations clear
 * the state or bring the buttons back. A monster drop arms Update, where a press or a countdown
 * opens friend selection for a fight, and a tutorial path in NClick runs instead while
 * UI_Begin.isNewPlayer is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using protoNet;

public class UI_MapGo : BaseUI {
    public float goPass = 1f;
    /// <summary>
    /// Tutorial progress: Show sets e_step1, btnHide1 moves it to e_step2, btnGo to e_step3, and
    /// btnFight back to e_none.
    /// </summary>
    private NewPlayerStep nowStep;
    /// <summary>
    /// Result of the current step, shared by NetData, GoOver, ScaleOver, Update and NClick; e_none
    /// means nothing is pending and e_wait means a Go was sent but no drop has arrived yet.
    /// </summary>
    private DropItem nowDrop;
    /// <summary>
    /// The drop's amount for exp, money and AP drops, or a key into UI_Bag.mCardList for a card
    /// drop.
    /// </summary>
    private int nowValue;
    private GoType mGoType;
    private PassType mPassType;
    private UISlider mExpslider;

    private Msg_Int3 dropBox;
    private Vector3 wantScale;
    private Transform mItemTrans;
    private bool isClick;
    public static Msg_Friend dropFriend;
    public static MapInfo nowMap;
    public static MapWalk walkMap;
    /// <summary>
    /// Set true by Show outside the tutorial and false when the exit prompt is confirmed.
    /// </summary>
    public static bool isOperation = false;

    /// <summary>
    /// Not filled by the code shown here; map data is read from DataMng.mMapDic instead.
    /// </summary>
    public static Dictionary<int, MapInfo> mMapInfo = new Dictionary<int, MapInfo>();

    private bool isWantClick;
    /// <summary>
    /// Countdown clock for a monster encounter: Update adds frame time and ticks once it passes 0.5
    /// seconds.
    /// </summary>
    private float passTime;
    /// <summary>
    /// Ticks left before the fight starts on its own; GoOver sets it to 5, and it must be positive
    /// because Update only acts when it reaches exactly 0.
    /// </summary>
    private int passCount;

    public int loopTime = 2;
    public int speed = 2;
    /// <summary>
    /// Set when the walk count reaches the map's walk length, so GoOver uses the map's bossID
    /// instead of a random monster; reset on each map entry.
    /// </summary>
    public static bool isBossTurn=false;
    /// <summary>
    /// Background index picked on map entry with Random.Range(1, 16), which gives 1 to 15 because
    /// the integer upper bound is exclusive.
    /// </summary>
    public static int bgId=0;
    void Start () {
        NetSocket.s_Instance.NetMsg += NetData;
	}

	void NetData (MsgType id,byte[] body){
		if(id== MsgType.ID_Scene_Drop)
		{	
			// Every drop message is an id/state pair: the id chooses the DropItem and the state
			// becomes nowValue.
			Msg_Int2 dropMsg = NetSocket.mSender.DeCode_Msg_Int2(body);
            if (dropMsg.id == (int)MsgType.Drop_Monster)
            {
                nowDrop = DropItem.e_monster;
            }
			else if(dropMsg.id==(int)MsgType.Drop_AP)
			{
				nowDrop = DropItem.e_ap;
			}
			else if(dropMsg.id== (int)MsgType.Drop_Card){
				nowDrop = DropItem.e_card;
			}
			else if(dropMsg.id== (int)MsgType.Drop_Exp){
				nowDrop = DropItem.e_exp;
			}
			else if(dropMsg.id== (int)MsgType.Drop_Money){
				nowDrop = DropItem.e_money;
			}
			else if(dropMsg.id== (int)MsgType.Drop_Player){
				nowDrop = DropItem.e_player;
            }else if(dropMsg.id== (int)MsgType.ID_Ap_Empty){ //ap不足
                nowDrop = DropItem.e_ap_empty;
            }
			else{
				nowDrop = DropItem.e_none;
			}
			nowValue = dropMsg.state;
            // The boss check runs after the server's drop and overrides it; for example, with a
            // map walk length of 10, the drop that arrives when walkMap.walk is 10 becomes a boss
            // monster whatever id was sent.
            if (walkMap.walk >= DataMng.mMapDic[walkMap.id].walk)
            {
                Base.Log("出现守关BOSS");
                nowDrop = DropItem.e_monster;
                isBossTurn = true;
            }
            UpdateAp();
		}else if(id== MsgType.ID_Scene_Go){//走一格
            // walk counts the steps confirmed by the server, and the boss check and the progress
            // bar both read it.
            walkMap.walk ++;
            SetPass();
        }
	else if(id== MsgType.ID_AP){
		// Here id holds the remaining AP and state 1 flags that none is left.
		Msg_Int2 peek = NetSocket.mSender.DeCode_Msg_Int2(body);
			UI_MyInfo.selfAp = peek.id;
            if (peek.state == 1)
            {
                Base.Log("没有AP点了");
                // This state is reported by GoOver only if it is still set when the walk animation
                // ends.
                nowDrop = DropItem.e_not_ap;
                UI_Main mMain = (UI_Main)DataMng.s_instance.mUI["UI_Main"];
                mMain.SetAP();
            }
            else
            {
                UI_Main mMain = (UI_Main)DataMng.s_instance.mUI["UI_Main"];
                mMain.SetAP();
                Base.Log("剩下AP值为" + peek.id);
            }
		}
        else if(id==MsgType.ID_Max_AP){
            Msg_Int2 peek = NetSocket.mSender.DeCode_Msg_Int2(body);
            UI_MyInfo.maxAp = peek.id;
        }
		else if(id== MsgType.ID_Scene_Now){
			// x picks which of three slots to update (1, 2 or 3) with y as its id and z as its
			// pass; any other x is ignored, and nowMap is created on first use.
			Msg_Int3 peek = NetSocket.mSender.DeCode_Msg_Int3(body);
			if(nowMap==null){
				nowMap = new MapInfo();
			}
			if(peek.x==1){
				nowMap.norId = peek.y;
				nowMap.norPass = peek.z;
			}else if(peek.x==2){
				nowMap.greatId = peek.y;
				nowMap.greatPass = peek.z;
			}else if(peek.x==3){
				nowMap.evilId = peek.y;
				nowMap.evilPass = peek.z;
			}
		}else if(id==MsgType.ID_Scene_Enter){
			Msg_Int2 b = NetSocket.mSender.DeCode_Msg_Int2(body);
			// Entering a map starts a fresh walk, so the step count and the boss flag are reset
			// before the screen is shown.
			walkMap = new MapWalk();
			walkMap.id = b.id;
			walkMap.pass = b.state;
            walkMap.walk = 0;          
            isBossTurn = false;
            DataMng.s_instance.mUI["UI_RaidList"].Hide();
            DataMng.s_instance.mUI["UI_Loading"].Hide();
            bgId = UnityEngine.Random.Range(1, 16);
            Base.Log("=====enter=="+b.id+"==="+b.state);
            Show();
        }else if(id== MsgType.Drop_Player){
            // GoOver reads dropFriend for an e_player drop, so this message has to arrive before
            // the walk animation ends.
            dropFriend = NetSocket.mSender.DeCode_Msg_Friend(body);	
			Base.Log("掉下了一个玩家");
		}
	}

	public override void Show ()
	{
		base.Show ();

		// All four tutorial buttons and the hint panel start hidden; the tutorial branch below
		// turns some back on.
		mTrans.FindChild("btnA").gameObject.SetActive(false);
		mTrans.FindChild("btnB").gameObject.SetActive(false);
		mTrans.FindChild("btnC").gameObject.SetActive(false);
		mTrans.FindChild("btnD").gameObject.SetActive(false);
		mTrans.FindChild("posNewPlayer").gameObject.SetActive(false);

		// Team slot 1's card, looked up in the bag, supplies the head sprite named "h" plus its
		// item id.
		if(UI_CardTeam.mCardTeam.ContainsKey(1)){
			Msg_Card tar = UI_Bag.mCardList[UI_CardTeam.mCardTeam[1]];						
			UISprite head1 = mTrans.FindChild("pngHead").GetComponent<UISprite>();
			head1.spriteName = "h"+tar.itemid;
		}

		if(UI_Begin.isNewPlayer){
			mTrans.FindChild("btnA").gameObject.SetActive(true);
			mTrans.FindChild("btnB").gameObject.SetActive(true);
            mTrans.FindChild ("lbInfo1").GetComponent<UILabel> ().text = Base.GetLocMsg ("UI_MapGo_Info1");
			// Depths 15 and 16 lift the labels and progress bars above the tutorial overlay;
			// NClick's e_step1 handler lowers them to 7, 3 and 4.
			mTrans.FindChild ("lbInfo1").GetComponent<UILabel> ().depth =15;
			mTrans.FindChild ("lbInfo2").GetComponent<UILabel> ().text =Base.GetLocMsg ("UI_MapGo_Info2");
			mTrans.FindChild ("lbInfo2").GetComponent<UILabel> ().depth = 15;

			mTrans.FindChild("posNewPlayer").gameObject.SetActive(true);
			mTrans.Find ("posNewPlayer/lbInfo3").GetComponent<UILabel> ().text = Base.GetLocMsg ("UI_MapGo_Info3");
			mTrans.Find ("Progress/Background").GetComponent<UISprite> ().depth = 15;
			mTrans.Find ("Progress/Foreground").GetComponent<UISprite> ().depth = 16;
			mTrans.Find ("ProgressAp/Background").GetComponent<UISprite> ().depth = 15;
			mTrans.Find ("ProgressAp/Foreground").GetComponent<UISprite> ().depth = 16;

			nowStep = NewPlayerStep.e_step1;

		}else{
			isOperation = true;
		}
		// Fetched before SetPass, which writes the walk progress into this slider.
		mExpslider = mTrans.FindChild ("Progress").GetComponent<UISlider> ();
		UI_MapControl.s_instance.Change (UI_MapControl.MapType.e_out);

		mTrans.FindChild ("pos").gameObject.SetActive (false);
		mTrans.FindChild ("posCard").gameObject.SetActive (false);
		mTrans.FindChild ("posFriend").gameObject.SetActive (false);

		SetText ("lbTitle", DataMng.mMapDic [walkMap.id].name);
		
		UpdateAp ();
        SetPass();

        // Cleared last, so a drop left over from an earlier visit cannot be shown or acted on.
        nowDrop = DropItem.e_none;

        MusicMng.s_instance.PlayBg("xingjinbeijing");
        Check();
    }

    void Check() {
        if (mTrans == null) {
            return;
        }

        // Warns when the bag holds 60 or more cards.
        if (UI_Bag.mCardList.Count >= 60) {
            UI_Msg1.s_instance.ShowMsgID("UI_BagFull");
        }

    }

    void SetPass(){

        if (!isShow)
        {
            return;
        }
        string pass = Base.GetLocMsg("UI_Go_pass");
        pass = pass.Replace("%s", "" + walkMap.pass);
        SetText ("lbPass", pass);
        Base.Log("set pas==="+ walkMap.pass);
        SetText("lbLv", Base.GetLocMsg("UI_Team_lv") + UI_MyInfo.selfInfo.lv);
        //走的进度条
        int maxStep = DataMng.mMapDic[walkMap.id].walk;
        // Progress is walk divided by the map's walk length; for example, 3 of 10 gives 0.3 on the
        // slider and "30/100" in the label, and 1 of 3 gives 33 because the cast truncates.
        float per1 = (walkMap.walk * 1f) / maxStep;
        mExpslider.sliderValue = per1;
        SetText("lbInfo1", Base.GetLocMsg("UI_MapGo_Info1") +(int)(per1*100)+"/100");


    }

	void SetBtnShow(bool yes){
        if (mTrans == null)
        {
            return;
        }
		// Return and Go are always switched together, so the player cannot leave or step again
		// while a drop is showing.
		mTrans.FindChild ("btnReturn").gameObject.SetActive (yes);
		mTrans.FindChild ("btnGo").gameObject.SetActive (yes);
		Base.Log ("==== set btn show");
	}
	void UpdateAp(){
        if (mTrans == null)
        {
            return;
        }
        Base.Log("now=" + walkMap.pass);
		SetText ("lbInfo2",Base.GetLocMsg("UI_MapGo_Info2")+ UI_MyInfo.selfAp);

		// AP fill ratio; for example, 30 of 60 gives 0.5.
		float per = UI_MyInfo.selfAp*1f / UI_MyInfo.maxAp;
        mTrans.FindChild("ProgressAp").GetComponent<UISlider>().sliderValue =per;
	}	

	public override void Hide ()
	{
		base.Hide ();
	}

    public override void NClick(string cmd)
    {
        base.NClick(cmd);
        
        Base.Log("cmd=" + cmd+"==="+nowStep);

        if (UI_Begin.isNewPlayer)
        {
            // In e_step1 only btnHide1 does anything: it moves the tutorial on, and every other
            // command is swallowed by the return below.
            if (nowStep == NewPlayerStep.e_step1)
            {
                if (cmd == "btnHide1")
                {
                    mTrans.FindChild("btnA").gameObject.SetActive(false);
                    mTrans.FindChild("btnB").gameObject.SetActive(false);
                    mTrans.FindChild("lbInfo1").gameObject.SetActive(false);
                    mTrans.FindChild("lbInfo1").GetComponent<UILabel>().depth =7;
                    mTrans.FindChild("lbInfo2").gameObject.SetActive(false);
                    mTrans.FindChild("lbInfo2").GetComponent<UILabel>().depth = 7;

                    // These restore the normal depths raised in Show, and the Go button is raised
                    // instead so it is the one highlighted.
                    mTrans.Find("Progress/Background").GetComponent<UISprite>().depth = 3;
                    mTrans.Find("Progress/Foreground").GetComponent<UISprite>().depth = 4;
                    mTrans.Find("ProgressAp/Background").GetComponent<UISprite>().depth = 3;
                    mTrans.Find("ProgressAp/Foreground").GetComponent<UISprite>().depth = 4;

                    mTrans.Find("posNewPlayer/lbInfo3").GetComponent<UILabel>().text = Base.GetLocMsg("UI_MapGo_Info4");
                    mTrans.Find("btnGo/Background").GetComponent<UISprite>().depth = 15;
                    nowStep = NewPlayerStep.e_step2;
                }
                return;
            }
            else if (nowStep == NewPlayerStep.e_step2)
            {
                if (cmd == "btnGo")
                {


                    if (mTrans.FindChild("posCard").gameObject.activeSelf)
                    {
                        mTrans.FindChild("posCard").gameObject.SetActive(false);
                    }

                    if (mTrans.FindChild("pos").gameObject.activeSelf)
                    {
                        mTrans.FindChild("pos").gameObject.SetActive(false);
                    }
                    // A Go is refused while any drop is still pending.
                    if (nowDrop != DropItem.e_none)
                    {
                        return;
                    }
                    // The tutorial step sends no ID_Scene_Go; it sets a monster drop locally, so
                    // the walk always ends in an encounter.
                    nowDrop = DropItem.e_monster;
                    SetBtnShow(false);
                    UI_MapControl.s_instance.StartWalk();
                    mTrans.FindChild("btnC").gameObject.SetActive(false);
                    mTrans.FindChild("posNewPlayer").gameObject.SetActive(false);
                    nowStep = NewPlayerStep.e_step3;
                }
                else if (cmd == "btnHide1")
                {
                    mTrans.Find("posNewPlayer").gameObject.SetActive(false);
                    mTrans.FindChild("btnC").gameObject.SetActive(true);
                }
                return;
            }
            else if (nowStep == NewPlayerStep.e_step3)
            {
                if (cmd == "btnFight")
                {
                    mTrans.FindChild("btnD").gameObject.SetActive(false);
                    mTrans.Find("posNewPlayer").gameObject.SetActive(false);
                    UI_ChooseFriend.nowType = UI_FightGame.FightType.e_pve;
                    UI_Begin.ChangeState(true, this, UI_Begin.NewPlayerState.e_selectFriends);
                    // With nowStep at e_none, later clicks match no tutorial branch and fall
                    // through to the normal handling below, even while isNewPlayer is still true.
                    nowStep = NewPlayerStep.e_none;
                    nowDrop = DropItem.e_none;
                }
                return;
            }
        }

            if (cmd == "btnGo")
            {
                Base.Log("go state=" + nowDrop);

                if (mTrans.FindChild("posFriend").gameObject.activeSelf)
                {
                    mTrans.FindChild("posFriend").gameObject.SetActive(false);
                }

                if (mTrans.FindChild("posCard").gameObject.activeSelf)
                {
                    mTrans.FindChild("posCard").gameObject.SetActive(false);
                }
                // e_wait holds until ID_Scene_Drop overwrites nowDrop with the server's result.
                nowDrop = DropItem.e_wait;
                SetBtnShow(false);
                NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Scene_Go, 0, 0);
                UI_MapControl.s_instance.StartWalk();
            }
            else if (cmd == "btnReturn")
            {
                string msg = Base.GetLocMsg("UI_MapgoExit");
                // Confirm prompt with id 1; a yes answer is handled in CallBackMsg.
                UI_Msg2.s_instance.ShowMsg(this, 1, msg);
            }
            else if (cmd == "btnHello")
            {
                Base.Log("hello to new player");
                mTrans.FindChild("posFriend").gameObject.SetActive(false);
                NetSocket.mSender.Send_Msg_Mail(MsgType.ID_Mail, dropFriend.id, "#hello#", string.Empty);
                UI_Tip.AddTip(Base.GetLocMsg("UI_MapGo_send"));

            }
            else if (cmd == "btnFriend")
            {
                UI_PlayerInfo3 tar = (UI_PlayerInfo3)DataMng.s_instance.mUI["UI_PlayerInfo3"];
                UI_PlayerInfo3.nowTar = dropFriend;
                tar.Show(this);
                tar.mSubData.transform.GetComponent<UIPanel>().depth = 2;
            }
            else if (cmd == "posCard")
            {
                UI_CardInfo tar = (UI_CardInfo)DataMng.s_instance.mUI["UI_CardInfo"];
                // nowValue is the card key that GoOver displayed, including its fallback key when
                // the sent one was missing.
                tar.Show(this, UI_Bag.mCardList[nowValue]);
                mTrans.FindChild("posCard").gameObject.SetActive(false);
            }
            else if (cmd == "btnFight")
            {
                Base.Log("fight===" + nowDrop);
                // A fight is only started for a monster or player drop; for any other drop the
                // click does nothing.
                if (nowDrop == DropItem.e_monster)
                {
                    UI_ChooseFriend.nowType = UI_FightGame.FightType.e_pve;
                    DataMng.s_instance.mUI["UI_ChooseFriend"].Show();
                    Hide();
                }
                else if (nowDrop == DropItem.e_player)
                {
                    Hide();
                    UI_TownGo town = (UI_TownGo)DataMng.s_instance.mUI["UI_TownGo"];
                    town.FightWithOther();
                }
            }
    }

    public override void CallBackMsg(int id, bool isYes)
    {
        base.CallBackMsg(id, isYes);
        if (isYes == false)
        {
            return;
        }

        // Map ids above 300 go back to the raid list for that map; any other id goes back to the
        // world map in city view. For example, 301 opens the raid list and 12 opens the map.
        if (id == 1)
        {
            Hide();        
            nowDrop = DropItem.e_none;
            isOperation = false;
			if(walkMap.id>300)
			{
                UI_RaidList tar = (UI_RaidList)DataMng.s_instance.mUI["UI_RaidList"];
                tar.Show(walkMap.id);
				
			}else
			{
				DataMng.s_instance.mUI["UI_Map"].Show();
				UI_MapControl.s_instance.Change(UI_MapControl.MapType.e_city);
			}
        }
    }

    public override void ScaleOver(int id)
    {
        base.ScaleOver(id);

        // The ids match the ones GoOver passes to MyScale: 1 for the card reveal, 3 for the
        // monster's talk and 4 for the friend card.
        if (id == 1) { //卡片
            Base.Log("want card");
            nowDrop = DropItem.e_none;
        }
        else if (id == 3)
        { //走一步 
            // Arms Update's press check and countdown; passTime is reset here, so the -5 set in
            // GoOver only delays ticks that happen before this callback.
            isWantClick = true;
            passTime = 0;
            Base.Log("走动完毕 ");
        }
        else if (id == 4)
        { //掉落动画完成
            SetBtnShow(true);
        }
    }

    void Update () {

        if (isWantClick) {
            // A press resolves the encounter at once: a monster drop goes to friend selection, any
            // other drop is just cleared, and either way the countdown below is skipped because
            // nowDrop is no longer e_monster.
            if (Input_CheckPressDown()) {
                isWantClick = false;
                if (nowDrop == DropItem.e_monster)
                {
                    if (UI_Begin.isNewPlayer)
                    {
                        UI_ChooseFriend.nowType = UI_FightGame.FightType.e_pve;
                        UI_Begin.ChangeState(true, this, UI_Begin.NewPlayerState.e_selectFriends);
                        Hide();
                    }
                    else
                    {
                        UI_ChooseFriend.nowType = UI_FightGame.FightType.e_pve;
                        DataMng.s_instance.mUI["UI_ChooseFriend"].Show();
                        Hide();                    
                    }
                    UI_MapControl.s_instance.Change(UI_MapControl.MapType.e_fight);
                }
                nowDrop = DropItem.e_none;
            }

            if (nowDrop == DropItem.e_monster)
            {
                passTime += Time.deltaTime;
                // Each 0.5 seconds costs one tick; from passCount 5 and passTime 0 the fight
                // starts after five ticks, about 2.5 seconds.
                if (passTime > 0.5f)
                {
                    passTime = 0;
                    passCount--;
                    if (passCount == 0)
                    {
                        //开始战斗
                        nowDrop = DropItem.e_none;
                        isWantClick = false;

                        //进入战斗状态
                        if (UI_Begin.isNewPlayer)
                        {
                            UI_ChooseFriend.nowType = UI_FightGame.FightType.e_pve;
                            UI_Begin.ChangeState(true, this, UI_Begin.NewPlayerState.e_selectFriends);
                            Hide();
                        }
                        else
                        {
                            UI_ChooseFriend.nowType = UI_FightGame.FightType.e_pve;
                            DataMng.s_instance.mUI["UI_ChooseFriend"].Show();
                            Hide();

                        }
                        UI_MapControl.s_instance.Change(UI_MapControl.MapType.e_fight);
                    }
                    else {
                        if (mTrans != null)
                        {
                            // Shows the ticks still left on the monster panel.
                            SetText("pos/lbTime", "" + passCount);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called when the walk animation ends. It shows whatever drop Scene_Drop recorded and clears
    /// nowDrop, except for cards (cleared later by ScaleOver), monsters (by the countdown or a
    /// fight) and players (by the next Go or the exit prompt).
    /// </summary>
    public void GoOver() { //走动画完成

        Base.Log("over====");
        if (nowDrop != DropItem.e_none)
        {
            
            // Monster and player drops keep Return and Go hidden; they are resolved by Update, by
            // ScaleOver(4) or by a later click.
            if (nowDrop == DropItem.e_monster || nowDrop == DropItem.e_player)
            {

            }
            else
            {
                SetBtnShow(true);
            }

            if (nowDrop == DropItem.e_card)
            {
                Base.Log("掉卡片了" + nowValue);
                mTrans.FindChild("posCard").gameObject.SetActive(true);
                
                Base.Log("Drop Card:netId = " + nowValue);

                // If the sent key is not in the bag, the first key in enumeration order is shown
                // instead, so the lookups below need at least one card in the bag.
                if (!UI_Bag.mCardList.ContainsKey(nowValue)) {
                    foreach (int key in UI_Bag.mCardList.Keys) {
                        nowValue = key;
                        break;
                    }
                }
                
                mTrans.Find("posCard/ModelCard/bg").GetComponent<ModelCard>().SetItem(UI_Bag.mCardList[nowValue]);
                mTrans.Find("posCard/ModelCard/ModelStar").GetComponent<ModelStar>().SetStart(UI_Bag.mCardList[nowValue]);

                MyScale tar = mTrans.Find("posCard").GetComponent<MyScale>();
                // The card reveal calls ScaleOver(1) when it finishes, and that is what clears
                // nowDrop for a card.
                tar.ShowRound(this, 1);
                EffectMng.s_instance.CreateAtkEff(EffectMng.AtkEff.drop, new Vector3(0, 0, 0));

                MusicMng.s_instance.PlayEffect("kapai");
            }
            else if (nowDrop == DropItem.e_exp)
            {
                Base.Log("掉经验了");
                nowDrop = DropItem.e_none;
                string title = Base.GetLocMsg("Drop_exp");
                UI_Tip.AddTip(title + "+" + nowValue);
                MusicMng.s_instance.PlayEffect("jingyan");
            }
            else if (nowDrop == DropItem.e_money)
            {
                Base.Log("掉钱了");
                nowDrop = DropItem.e_none;
                string title = Base.GetLocMsg("Drop_money");
                UI_Tip.AddTip(title + "+" + nowValue);
                MusicMng.s_instance.PlayEffect("jinbi");
                //effect
                GameObject ani1 = Instantiate(Resources.Load("2d effect/money/money")) as GameObject;
                ani1.transform.parent = mTrans;
                ani1.transform.localPosition = new Vector3(0, 0, 0);
                ani1.transform.localScale = new Vector3(100, 100, 1);

            }
            else if (nowDrop == DropItem.e_player)
            {
                Base.Log("掉了一个好友ID过来" + dropFriend.card.itemid);
                mTrans.FindChild("posFriend").gameObject.SetActive(true);
                mTrans.Find("posFriend").GetComponent<MyScale>().Show(this, 4);
                Texture tex = Resources.Load("Card/" + dropFriend.card.itemid) as Texture;
                UITexture tag = mTrans.Find("posFriend/pngPlayer").GetComponent<UITexture>();
                tag.mainTexture = tex;

                mTrans.Find("posFriend/lbName").GetComponent<UILabel>().text = dropFriend.name;
                mTrans.Find("posFriend/lbMsg").GetComponent<UILabel>().text = dropFriend.sign;

                MusicMng.s_instance.PlayEffect("guaiwuchuxian");
            }
            else if (nowDrop == DropItem.e_monster)
            {
                Base.Log("掉怪了，客户端自己显示123 " );

                string monsterList = DataMng.mMapDic[walkMap.id].monsterList;
                Base.Log("drop list=" + monsterList);
                // monsterList is comma-separated and each entry is '#'-separated, with the card id
                // as its second field; for example, an entry "m#12" gives cId 12.
                string[] list = monsterList.Split(new char[] { ',' });
                int idx = UnityEngine.Random.Range(0, list.Length);
                UI_PreFight.tarID = list[idx];
                Base.Log("tar=" + UI_PreFight.tarID);
                mTrans.FindChild("pos").gameObject.SetActive(true);
                MyScale tar = mTrans.Find("pos").GetComponent<MyScale>();
                // The talk animation calls ScaleOver(3) when it finishes, which arms the click and
                // countdown handling in Update.
                tar.ShowTalk(this, 3);

                string[] sLen = UI_PreFight.tarID.Split(new char[] { '#' });
                int cId = int.Parse(sLen[1]);
                if (isBossTurn)
                {
                    cId = DataMng.mMapDic[walkMap.id].bossID;
                }

                MusicMng.s_instance.PlayEffect("guaiwuchuxian");
                SetText("pos/lbName", DataMng.mCardDic[cId].name);
                // Picks one of the ten message keys guai1 to guai10.
                int idx2 = UnityEngine.Random.Range(1, 11);
                SetText("pos/lbMsgPoint/lbMsg",Base.GetLocMsg("guai"+idx2));
                Base.Log("show====="+idx2+"=="+ Base.GetLocMsg("guai" + idx2));

                Texture tex = Resources.Load("Card/" + cId) as Texture;
                UITexture tag = mTrans.Find("pos/pngPlayer").GetComponent<UITexture>();
                tag.mainTexture = tex;

                if (UI_Begin.isNewPlayer)
                {
                    mTrans.FindChild("posNewPlayer").gameObject.SetActive(true);
                    mTrans.Find("posNewPlayer/lbInfo3").GetComponent<UILabel>().text = Base.GetLocMsg("UI_MapGo_Info5");
                    mTrans.Find("posNewPlayer/bg1").gameObject.SetActive(false);
                    mTrans.Find("posNewPlayer/bg").gameObject.SetActive(true);
                    mTrans.Find("posNewPlayer/btnHide1").gameObject.SetActive(true);
                    mTrans.Find("posNewPlayer/lbInfo3").gameObject.SetActive(true);
                }



                // Starts the countdown at five ticks; the negative passTime holds off the first
                // tick until ScaleOver(3) resets it.
                passCount = 5;
                passTime = -5;
                SetText("pos/lbTime", "");
            }
            else if (nowDrop == DropItem.e_ap_empty)
            {
                Base.Log("ap 不足了");
                string msg = Base.GetLocMsg("ap_emyty");
                UI_Tip.AddTip(msg);
                nowDrop = DropItem.e_none;
            }
            else if (nowDrop == DropItem.e_ap)
            {
                Base.Log("掉AP了");
                nowDrop = DropItem.e_none;
                // nowDrop is cleared first, so a zero AP drop ends the step quietly with no tip.
                if (nowValue == 0)
                {
                    return;
                }
                string title = Base.GetLocMsg("Drop_ap");
                UI_Tip.AddTip(title + "+" + nowValue);
                UpdateAp();
            }
            else if (nowDrop == DropItem.e_not_ap)
            {

                // e_not_ap comes from an ID_AP message with state 1, not from the drop message.
                UI_Tip.AddTip(Base.GetLocMsg("UI_MapGo_noAp"));
                nowDrop = DropItem.e_none;
                UpdateAp();
            }
        }
        else {
            nowDrop = DropItem.e_none;
        }
    }

    void updateItem(){
        if (mItemTrans == null) {
            return;
        }

        if (!isClick) {
            float tar = Time.deltaTime * speed;
            mItemTrans.localScale += wantScale * tar;
            if (mItemTrans.localScale.x > wantScale.x)
            {
                mItemTrans.localScale = wantScale;
                isClick = true;
                SetBtnShow(false);
            }
        } else {
            if (Input_CheckPressDown()) {
                mItemTrans.gameObject.SetActive(false);
                isClick = false;
                SetBtnShow(true);
            }
        }
    }

	private enum NewPlayerStep
	{
		e_none,
		e_step1,
		e_step2,
		e_step3
	}

	private enum PassType
	{
		e_going,
		e_clear
	}

	private enum GoType{ 
		e_ready,
		e_go,
		e_drop,
		e_do
	}
	/// <summary>
	/// Which states GoOver clears at once and which wait for a later callback is set out in
	/// GoOver's own comment.
	/// </summary>
	private enum DropItem{
		e_none,
		e_wait,//wait go result
		e_player,//player
		e_card,
		e_monster,//monster(battle)
		e_money,
        e_exp,
		e_ap,
        e_ap_empty,
        e_not_ap
	}
}
