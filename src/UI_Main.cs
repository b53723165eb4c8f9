/*
 * Drives the main city screen: lays out its buttons, badges and head panel, follows a farm plot's
 * growth time and routes button commands to the other screens. Start subscribes NetData to socket
 * messages, and farm messages from the server create or clear the mFarms record. Update turns that
 * record into a once-a-second countdown on the farm button and slides two button panels in or out.
 * Show first resets and rebuilds the whole layout, including the new-player tutorial step and the
 * badges stored in PlayerPrefs. While a new player is in a main-screen tutorial state, NClick
 * accepts only that step's buttons.
 */
using protoNet;
using UnityEngine;

public class UI_Main : BaseUI
{
    /// <summary>
    /// Until this is set to true, SetTip returns at once and neither stores nor shows any badge.
    /// </summary>
    public static bool isGameStart = false;
    /// <summary>
    /// Snapshot of one farm plot from the server. nowTime and allTime are compared against
    /// Time.time differences, so they are seconds. sysTime is the local Time.time when the snapshot
    /// arrived and is used to age nowTime without asking the server again.
    /// </summary>
    private class FarmData
    {
        public int pos;
        public int nowTime;
        public int allTime;
        public float sysTime;
    }
    private void Start()
    {
        // The screen gets server messages only through this subscription, so farm updates that
        // arrive before Start runs are not seen here.
        NetSocket.s_Instance.NetMsg += NetData;
    }

    /// <summary>
    /// Handles three farm messages: a delete clears the plot, a seed reply stores a fresh plot
    /// snapshot, and a harvest reply shows a tip. The button is updated only while the screen is
    /// visible. Otherwise Show rebuilds it from mFarms later.
    /// </summary>
    void NetData(MsgType id, byte[] body)
    {
        if (id == MsgType.ID_Farm_Del)
        {
            // Clearing isShowFram together with mFarms stops the countdown in Update, which reads
            // mFarms whenever isShowFram is set.
            mFarms = null;
            isShowFram = false;
            if (isShow)
            {
                mTrans.Find("btnFarm/Background").gameObject.SetActive(false);
                SetText("btnFarm/Label", Base.GetLocMsg("UI_Farm_no"));
            }

        }
        else if (id == MsgType.ID_Farm_Seed)
        {
            // The three ints are the plot position, the growth time already passed and the total
            // growth time.
            Msg_Int3 t = NetSocket.mSender.DeCode_Msg_Int3(body);
            mFarms = new FarmData();
            mFarms.pos = t.x;
            mFarms.nowTime = t.y;
            mFarms.allTime = t.z;
            // Stamps the local clock so that GetOrSeed and Update can add the time passed since
            // this reply.
            mFarms.sysTime = Time.time;
            Base.Log("田情况 now time=" + mFarms.nowTime + "==alltime=" + mFarms.allTime);
            
            if (isShow)
            {
                if (mFarms.nowTime >= mFarms.allTime)
                {
                    //种子可以收获
                    mTrans.Find("btnFarm/Background").gameObject.SetActive(true);
                    SetText("btnFarm/Label", Base.GetLocMsg("UI_Farm_ok"));
                }
                else
                {
                    mTrans.Find("btnFarm/Background").gameObject.SetActive(true);
                    Texture tex = Resources.Load("bg/bg07_4") as Texture;
                    mTrans.Find("btnFarm/Background").GetComponent<UITexture>().mainTexture = tex;
                    isShowFram = true;
                    // Restarting passTime at 0 means the first countdown label appears about one
                    // second later, when passTime passes 1.0 in Update.
                    passTime = 0;
                }
            }
        }
        else if (id == MsgType.ID_Farm_Get)
        {
            Msg_Int2 t = NetSocket.mSender.DeCode_Msg_Int2(body);
            string no = Base.GetLocMsg("UI_FarmGet");
            // Every "%s" in the localized text is replaced with the decoded id. For example, an id
            // of 12 turns "got %s" into "got 12".
            no = no.Replace("%s", "" + t.id);
            UI_Tip.AddTip(no);
        }

    }

    private FarmData mFarms;
    private Material mBgMaterial;
    /// <summary>
    /// Restores every badge from 1 (eBag) through 7 (eMail) on each Show. The loop depends on EType
    /// values being consecutive. New players get all badges cleared, which also writes 0 to their
    /// stored flags.
    /// </summary>
    void CheckTip()
    {
        for (int i = (int)EType.eBag; i <= (int)EType.eMail; i++)
        {
            if (UI_Begin.isNewPlayer)
            {
                SetTip((EType)i, false);
            }
            else
            {
                // A missing key reads as 0, so a badge that was never stored starts hidden.
                int iTipFlag = PlayerPrefs.GetInt("et" + i);
                if (iTipFlag > 0)
                {
                    SetTip((EType)i, true);
                }
                else
                {
                    SetTip((EType)i, false);
                }
            }
        }
    }

    /// <summary>
    /// Stores the badge flag under "et" plus the type's number, for example "et7" for eMail, so it
    /// survives restarts. Then it shows or hides the matching marker if the screen is visible.
    /// eTask has no branch here, so only its stored flag changes.
    /// </summary>
    public void SetTip(EType type,bool isTip)
    {
        if (!isGameStart) return;
        if (isTip)
        {
            PlayerPrefs.SetInt("et" + (int)type, 1);
        }
        else
        {
            PlayerPrefs.SetInt("et" + (int)type, 0);
        }
        // When the screen is hidden, only the stored flag changes. CheckTip shows the marker on
        // the next Show.
        if (!isShow)
        {
            return;
        }
        if (type == EType.eBag)
        {
            mTrans.FindChild("posRight/up/btnStore/eBag").gameObject.SetActive(isTip);
        }
        else if (type == EType.eCard)
        {
            mTrans.FindChild("posRight/up/btnCard/eCard").gameObject.SetActive(isTip);
        }
        else if (type == EType.eFriend)
        {
            mTrans.FindChild("posRight/up/btnFriend/eFriend").gameObject.SetActive(isTip);
        }
        else if (type == EType.eGame)
        {
            // The game and talk markers sit at the screen root rather than under posRight/up, so
            // they do not move with the sliding panel.
            mTrans.FindChild("eGame").gameObject.SetActive(isTip);
        }
        else if (type == EType.eTalk)
        {
            mTrans.FindChild("eTalk").gameObject.SetActive(isTip);
        }
        else if (type == EType.eMail)
        {
            Base.Log("Mail Count = "+ UI_MailList.mNews.Count+", isTip = "+isTip );
            // The mail marker is hidden only when the flag is off and there are no unread mail
            // items. A call with false still leaves it showing while unread mail exists.
            if (!isTip&& UI_MailList.mNews.Count == 0)
            {
                mTrans.FindChild("posRight/up/btnMail/eMail").gameObject.SetActive(isTip);
            }
            else
            {
                mTrans.FindChild("posRight/up/btnMail/eMail").gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Order matters here. A pending login reward replaces this screen. Tutorial overlays are
    /// hidden first and then re-enabled for the current step. nowTown is reset to the player's own
    /// town before SetHead, so this path always draws the own-town head panel.
    /// </summary>
    public override void Show()
    {
        canClick = true;
        Base.Log("main show====="+UI_Begin.nowState);
        // Returns before base.Show, so none of the layout below runs until the login reward screen
        // leads back here.
        if (UI_LoginReward.mLoadDay > 0)
        {
            DataMng.s_instance.mUI["UI_LoginReward"].Show();
            return;
        }
        base.Show();

        if (DataMng.s_instance.mUI["UI_CardTop"].isShow)
        {
            DataMng.s_instance.mUI["UI_CardTop"].Hide();
        }

        UI_MapControl.s_instance.Change(UI_MapControl.MapType.e_city);
        // These overlays belong to the tutorial steps. They are all switched off here so that only
        // the current step's overlay is turned back on below.
        mTrans.FindChild("posChat").gameObject.SetActive(false);
        mTrans.FindChild("btnA").gameObject.SetActive(false);
        mTrans.FindChild("btnC").gameObject.SetActive(false);
        mTrans.FindChild("btnD").gameObject.SetActive(false);
        mTrans.FindChild("pos").gameObject.SetActive(false);
        mTrans.FindChild("pos2").gameObject.SetActive(false);
        mTrans.FindChild("btnE").gameObject.SetActive(false);
        mTrans.FindChild("lbInfo").gameObject.SetActive(false);
        mTrans.FindChild("bg").gameObject.SetActive(false);

        PlatformServer.ShowFloatButton();
        // A stored plot starts the countdown. passTime 0.6 makes the first label refresh come
        // about 0.4 seconds after showing, not a full second.
        if (mFarms == null)
        {
            mTrans.Find("btnFarm/Background").gameObject.SetActive(false);
            SetText("btnFarm/Label", Base.GetLocMsg("UI_Farm_no"));
            isShowFram = false;
        }
        else
        {
            mTrans.Find("btnFarm/Background").gameObject.SetActive(true);
            Texture tex = Resources.Load("bg/bg07_4") as Texture;
            mTrans.Find("btnFarm/Background").GetComponent<UITexture>().mainTexture = tex;
            isShowFram = true;
            passTime = 0.6f;
        }
        // Each tutorial state shows its own hint overlay and localized text. When isNewPlayer is
        // false, none of these branches run.
        if (UI_Begin.isNewPlayer&&UI_Begin.nowState == UI_Begin.NewPlayerState.e_main_a )
        {
            Base.Log("NewPlayer State = e_main_a");
            mTrans.FindChild("bg").gameObject.SetActive(true);
            mTrans.FindChild("lbInfo").gameObject.SetActive(true);
            mTrans.FindChild("lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Main_Info1");
            mTrans.FindChild("pos").gameObject.SetActive(true); 
        }
        else if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_main_b)
        {
            mTrans.FindChild("pos").gameObject.SetActive(true);
            mTrans.Find("pos/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Main_Info2");
        }
        else if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_main_c)
        {
            mTrans.FindChild("bg").gameObject.SetActive(true);
            mTrans.FindChild("pos2").gameObject.SetActive(true);
            mTrans.Find("pos2/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Main_Info3");
        }
        else if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_main_d)
        {
            mTrans.FindChild("pos2").gameObject.SetActive(true);
            mTrans.Find("pos2/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Main_Info4");
        }
        else if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_main_e)
        {
            mTrans.FindChild("pos2").gameObject.SetActive(true);
            mTrans.Find("pos2/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Main_Info5");
        }
        else if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_main_f)
        {
            mTrans.FindChild("pos2").gameObject.SetActive(true);
            mTrans.Find("pos2/lbInfo").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Town_Info4");
        }
            UI_Town.nowTown = UI_MyInfo.selfInfo.id;

        // Caches the two sliding panels. Update moves them only after mMoveLeft and mMoveUp leave
        // e_none, which first happens on the next line, so Update never touches these before Show.
        mUpTrans = mTrans.Find("posRight/up");
        mRightTrans = mTrans.Find("posRight/right");
        // Both panels start in the shown resting state, so nothing slides until btnScale is
        // clicked.
        mMoveLeft = UI_Main.MoveType.e_overShow;
        mMoveUp = UI_Main.MoveType.e_overShow;

        SetHead();
        // CheckTip runs after base.Show, so isShow is true and SetTip updates the markers as well
        // as the stored flags.
        CheckTip();

        if (UI_Begin.isNewPlayer)
        {
            mTrans.FindChild("eTask").gameObject.SetActive(false);
        }

        // Runs the bag-size check two seconds after showing.
        Invoke("Check", 2);
        // Random.Range with int arguments excludes the upper bound, so the result is 1 or 2. Each
        // background track is therefore picked half the time.
        if (UnityEngine.Random.Range(1, 3) == 2)
        {
            MusicMng.s_instance.PlayBg("zhucheng");
        }
        else
        {
            MusicMng.s_instance.PlayBg("zhucheng1");
        }
        // A pending broadcast is handed to the settings screen once, and the flag is cleared so it
        // is not shown again.
        if (UI_MailList.isHave)
        {
            UI_Setting l = (UI_Setting)DataMng.s_instance.mUI["UI_Setting"];
            l.ShowBroad();
            UI_MailList.isHave = false;
        }
        // The button backgrounds share one material with the default sprite shader, made the
        // first time the screen is shown.
        if (mBgMaterial == null)
        {
            mBgMaterial = new Material(Shader.Find("Sprites/Default"));
        }
        mTrans.Find("btnPrism/bg").GetComponent<SpriteRenderer>().material = mBgMaterial;
        mTrans.Find("btnFight/bg").GetComponent<SpriteRenderer>().material = mBgMaterial;
        mTrans.Find("btnRaffle/bg").GetComponent<SpriteRenderer>().material = mBgMaterial;
        mTrans.Find("btnTown/bg").GetComponent<SpriteRenderer>().material = mBgMaterial;

        // Each buff icon is visible only while the player's buff dictionary holds that key.
        bool b = UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_Exp);
        mTrans.FindChild("buf_exp").gameObject.SetActive(b);

        b = UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_g_atk);
        mTrans.FindChild("buf_atk").gameObject.SetActive(b);

        b = UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_g_hp);
        mTrans.FindChild("buf_hp").gameObject.SetActive(b);

        b = UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_g_re);
        mTrans.FindChild("buf_re").gameObject.SetActive(b);

        // The festival button is hidden whenever that screen's IsGet returns false.
        UI_Zhongqiu tzhong = (UI_Zhongqiu)DataMng.s_instance.mUI["UI_Zhongqiu"];
        if (!tzhong.IsGet()) 
        {
            mTrans.FindChild("btnZhong").gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Removes the platform float button that Show created, keeping the two calls paired.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        PlatformServer.DestoryFloatButton();
    }

    /// <summary>
    /// Called through Invoke two seconds after Show. It returns if mTrans is null, and warns when
    /// the bag holds 60 or more cards.
    /// </summary>
    void Check()
    {
        if (mTrans == null)
        {
            return;
        }
        if (UI_Bag.mCardList.Count >= 60)
        {
            UI_Msg1.s_instance.ShowMsgID("UI_BagFull");
        }
    }

    /// <summary>
    /// Builds the localization key from the force number, for example force 2 gives "UI_Country2".
    /// </summary>
    string GetCountryName(int force)
    {
        return Base.GetLocMsg("UI_Country" + force); 
    }

    void SetHead()
    {
        // The own-town view gets full stats and a head icon, and turns back on what the
        // other-town view disables. The other-town view disables interactive buttons and shows
        // the other player's name, level and power.
        if (UI_Town.nowTown == UI_MyInfo.selfInfo.id)
        {
            mTrans.FindChild("btnChat").gameObject.SetActive(true);
            mTrans.FindChild("btnTask").gameObject.SetActive(true);
            mTrans.FindChild("btnFarm").GetComponent<BoxCollider>().enabled = true;
            mTrans.FindChild("btnFight").GetComponent<BoxCollider>().enabled = true;
            mTrans.FindChild("btnRaffle").GetComponent<BoxCollider>().enabled = true;
            mTrans.FindChild("btnGame").gameObject.SetActive(true);
            mTrans.FindChild("btnShop").gameObject.SetActive(true);
            mTrans.FindChild("posHead/btnHead").GetComponent<BoxCollider>().enabled = true;
            mTrans.Find("posHead/labAP").gameObject.SetActive(true);
            mTrans.Find("posHead/labMoney").gameObject.SetActive(true);
            mTrans.Find("posHead/labRmb").gameObject.SetActive(true);
            mTrans.FindChild("posRight").gameObject.SetActive(true);
            SetText("posHead/lbName", UI_MyInfo.selfInfo.nick);
            SetText("posHead/lbLv", "" + UI_MyInfo.selfInfo.lv);
            Base.Log("CountryId = " + UI_ChoiceForces.mForces);
            SetText("posHead/lbCountry", GetCountryName(UI_ChoiceForces.mForces));
            SetFightValue();
            UpdateExt();
            SetRmb();
            SetMoney();
            SetAP();
            // The head icon comes from slot 1 of the card team: that slot's card id is looked up
            // in the bag, and its item id names the sprite. For example, item 205 gives "h205".
            int cardid = UI_CardTeam.mCardTeam[1];
            int itid = UI_Bag.mCardList[cardid].itemid;
            mTrans.Find("posHead/btnHead/Background").GetComponent<UISprite>().spriteName = "h" + itid;
        }
        else
        {
            mTrans.FindChild("btnChat").gameObject.SetActive(false);
            mTrans.FindChild("btnTask").gameObject.SetActive(false);
            mTrans.FindChild("btnFarm").GetComponent<BoxCollider>().enabled = false;
            mTrans.FindChild("btnFight").GetComponent<BoxCollider>().enabled = false;
            mTrans.FindChild("btnRaffle").GetComponent<BoxCollider>().enabled = false;
            mTrans.FindChild("btnGame").gameObject.SetActive(false);
            mTrans.FindChild("btnShop").gameObject.SetActive(false);

            mTrans.FindChild("posHead/btnHead").GetComponent<BoxCollider>().enabled = false;
            mTrans.Find("posHead/labAP").gameObject.SetActive(false);
            mTrans.Find("posHead/labMoney").gameObject.SetActive(false);
            mTrans.Find("posHead/labRmb").gameObject.SetActive(false);
            // Only the other player's name, level and power are shown. Their money, AP and
            // currency labels were hidden above.
            SetText("posHead/lbName", UI_MyInfo.otherInfo.nick);
            SetText("posHead/lbLv", "" + UI_MyInfo.otherInfo.lv);
            SetText("posHead/lbAtk", Base.GetLocMsg("fightPower") + ":" + UI_MyInfo.otherInfo.power);
            mTrans.FindChild("posRight").gameObject.SetActive(false);
        }
    }
    private Transform mUpTrans;
    private Transform mRightTrans;
    /// <summary>
    /// Inspector-editable offsets.
    /// </summary>
    public int mUpOffset = 800;
    public int mRightOffset = 200;
    /// <summary>
    /// Cleared while either panel is sliding, so NClick ignores commands until the slide finishes.
    /// </summary>
    private bool canClick = true;
    /// <summary>
    /// Slide speed in local units per second. At the default of 10, a 95-unit slide takes about 9.5
    /// seconds.
    /// </summary>
    public float speed = 10;
    private MoveType mMoveLeft;
    private MoveType mMoveUp;
    /// <summary>
    /// base.NClick always runs, even when clicks are blocked. During a tutorial main-screen state,
    /// only that step's commands are handled and the method returns, so ordinary buttons do
    /// nothing. Otherwise most commands open another screen through DataMng and hide this one.
    /// </summary>
    public override void NClick(string cmd)
    {
        base.NClick(cmd);
        if(!canClick) return ;
        Base.Log("cccc----"+cmd);
        // Each tutorial step moves on through UI_Begin.ChangeState with the next state, or reveals
        // its pointer overlay when the hint is dismissed.
        if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_main_a)
        {
            if (cmd == "btnFight")
            {
                mTrans.FindChild("btnA").gameObject.SetActive(false);
                mTrans.FindChild("lbInfo").gameObject.SetActive(false);
                UI_Begin.ChangeState(true, this, UI_Begin.NewPlayerState.e_raid);
            }
            else if (cmd == "btnEnter")
            {
                mTrans.FindChild("pos").gameObject.SetActive(false);
                mTrans.FindChild("btnA").gameObject.SetActive(true);
                mTrans.FindChild("bg").gameObject.SetActive(true);
            }
            else if (cmd == "btnHide")
            {
            }
            return;
        }
        else if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_main_b)
        {
            if (cmd == "btnTask")
            {
                mTrans.FindChild("lbInfo").gameObject.SetActive(false);
                UI_Begin.ChangeState(true, this, UI_Begin.NewPlayerState.e_task);
            }
            return;
        }
        else if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_main_c)
        {
            if (cmd == "btnCard")
            {
                mTrans.FindChild("btnC").gameObject.SetActive(false);
                mTrans.FindChild("pos2").gameObject.SetActive(false);
                mTrans.Find("posRight/up/btnCard/Background").GetComponent<UISprite>().depth = 7;
                UI_Begin.ChangeState(true, this, UI_Begin.NewPlayerState.e_card_team);
            }
            else if (cmd == "btnHide2")
            {
                mTrans.FindChild("pos2").gameObject.SetActive(false);
                mTrans.FindChild("btnC").gameObject.SetActive(true);
                mTrans.Find("posRight/up/btnCard/Background").GetComponent<UISprite>().depth = 28;
            }
            return;
        }
        else if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_main_d)
        {
            if (cmd == "btnRaffle")
            {
                mTrans.FindChild("btnD").gameObject.SetActive(false);
                mTrans.FindChild("pos2").gameObject.SetActive(false);
                UI_Begin.ChangeState(true, this, UI_Begin.NewPlayerState.e_rec);
            }
            else if (cmd == "btnHide2")
            {
                mTrans.FindChild("btnD").gameObject.SetActive(true);
                mTrans.FindChild("pos2").gameObject.SetActive(false);
            }
            return;
        }
        else if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_main_e)
        {
            if (cmd == "btnTown")
            {
                mTrans.FindChild("btnE").gameObject.SetActive(false);
                UI_Begin.ChangeState(true, this, UI_Begin.NewPlayerState.e_town);
            }
            else if (cmd == "btnHide2")
            {
                mTrans.FindChild("btnE").gameObject.SetActive(true);
                mTrans.FindChild("pos2").gameObject.SetActive(false);
            }
            return;
        }
        else if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_main_f)
        {
            if (cmd == "btnHide2")
            {
                mTrans.FindChild("pos2").gameObject.SetActive(false);
                // The last step tells the server that the first run is over and leaves tutorial
                // mode. From then on, Show and NClick take the normal paths.
                NetSocket.mSender.Send_Msg_Int2(MsgType.ID_First_Load, 0, 0);
                UI_Begin.isNewPlayer = false;
                UI_Begin.nowState = UI_Begin.NewPlayerState.e_over;
            }
            return;
        }

        // btnScale switches panel state only from a resting state (e_overShow or e_overHide).
        // Update then animates the slide.
        if (cmd == "btnScale")
        {
            if (mMoveUp == MoveType.e_overShow)
            {
                mMoveUp = MoveType.e_moveHide;
                mMoveLeft = MoveType.e_moveHide;
            }
            else if (mMoveUp == MoveType.e_overHide)
            {
                mMoveUp = MoveType.e_moveShow;
                mMoveLeft = MoveType.e_moveShow;
            }
        }
        else if (cmd == "btnReturn")
        {
            // want is the screen passed to ShowInOther. Hide runs first, and then that screen is
            // shown.
            Hide();
            want.Show();
        }
        else if (cmd == "btnAddFriend")
        {

        }
        else if (cmd == "btnCard")
        {
            DataMng.s_instance.mUI["UI_CardTop"].Show();
            Hide();
            // Opening a screen clears its badge. Here the screen is already hidden, so only the
            // stored flag changes.
            SetTip(EType.eCard,false);
        }
        else if (cmd == "btnStore")
        {
            DataMng.s_instance.mUI["UI_Bag"].Show();
            Hide();
            SetTip(EType.eBag,false);
        }
        else if (cmd == "btnFriend")
        {
            DataMng.s_instance.mUI["UI_Friends"].Show();
            Hide();
            SetTip(EType.eFriend,false);
        }
        else if (cmd == "btnMail")
        {
            DataMng.s_instance.mUI["UI_MailList"].Show();
            Hide();
            SetTip(EType.eMail,false);
        }
        else if (cmd == "btnShop")
        {
            DataMng.s_instance.mUI["UI_Shop"].Show();
            Hide();
        }
        else if (cmd == "btnTop")
        {
            DataMng.s_instance.mUI["UI_TopList"].Show();
            Hide();
        }
        else if (cmd == "btnSetting")
        {
            Base.Log("=============");
            DataMng.s_instance.mUI["UI_Setting"].Show();
            Hide();
        }
        else if (cmd == "btnChat")
        {
            DataMng.s_instance.mUI["UI_Chat"].Show();
            Hide();
            SetTip(EType.eTalk,false);
        }
        else if (cmd == "btnHead")
        {
            DataMng.s_instance.mUI["UI_MyInfo"].Show();
            Hide();
        }
        else if (cmd == "btnRaffle")
        {
            DataMng.s_instance.mUI["UI_Recruiter"].Show();
             Hide();
        }
        else if (cmd == "btnTask")
        {
            DataMng.s_instance.mUI["UI_Task"].Show();
             Hide();
             // eTask has no marker in SetTip, so this only resets its stored flag.
             SetTip(EType.eTask, false);
        }
        else if (cmd == "btnTown")
        {
            if (UI_Town.nowTown == UI_MyInfo.selfInfo.id)
             {
                Hide();
                DataMng.s_instance.mUI["UI_Town"].Show();
             }
             else
             {
                Hide();
                DataMng.s_instance.mUI["UI_Town"].Show();
             }
        }
        else if (cmd == "btnFarm")
        {
            // The farm button either asks to plant or asks to harvest, depending on the stored
            // plot.
            GetOrSeed();
        }
        else if (cmd == "btnFight")
        {
            Hide();
            DataMng.s_instance.mUI["UI_Map"].Show();
        }
        else if (cmd == "btnGame")
        {
            DataMng.s_instance.mUI["UI_CalraVikMain"].Show();
            Hide();
        }
        else if (cmd == "btnPrism")
        {
            DataMng.s_instance.mUI["UI_Prism"].Show();
            Hide();
        }
        else if (cmd == "btnGift")
        {
            DataMng.s_instance.mUI["UI_Shop2"].Show();
            Hide();
        }
        else if (cmd == "btnHelp")
        {
            DataMng.s_instance.mUI["UI_Help"].Show();
            Hide();
        }
        else if (cmd == "btnZhong")
        {
            Hide();
            DataMng.s_instance.mUI["UI_Zhongqiu"].Show();
        }
    }

    /// <summary>
    /// With no plot, it sends a seed request. With a plot, it estimates the growth time from the
    /// snapshot plus the local time passed, and asks to harvest only after the total is passed. For
    /// example, nowTime 100, allTime 300, snapshot at 50, and Time.time 260 gives 310 &gt; 300, so
    /// a harvest is sent. Before the plot is ripe, nothing is sent.
    /// </summary>
    void GetOrSeed()
    {
        if (mFarms == null)
        {
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Farm_Seed, 1, 0);
        }
        else
        {
            float pass = Time.time - mFarms.sysTime;
            float nowTime = mFarms.nowTime + pass;
            if (nowTime > mFarms.allTime)
            {
                NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Farm_Get, 1, 0);
            }
        }
    }


    /// <summary>
    /// Slide states of a panel: moving toward shown or hidden, or resting at one end. e_none is the
    /// default before Show.
    /// </summary>
    enum MoveType
    {
        e_none,
        e_moveShow,
        e_moveHide,
        e_overShow,
        e_overHide,
    }
    /// <summary>
    /// Seconds left before the chat bubble from SetChat is hidden.
    /// </summary>
    float mTipTime = 0f;
     /// <summary>
     /// Seconds counted toward the next one-second refresh of the farm countdown.
     /// </summary>
     float passTime = 0f;
    /// <summary>
    /// Set only while mFarms is non-null, which lets Update read mFarms without a null check.
    /// </summary>
    bool isShowFram = false;
    /// <summary>
    /// Runs three jobs each frame: it hides the chat bubble when its timer runs out, steps both
    /// panel slides, and refreshes the farm countdown once a second. The early return on e_none
    /// also skips the farm countdown, but that state only exists before the first Show.
    /// </summary>
    void Update()
    {
        if (mTipTime > 0)
        {
            mTipTime -= Time.deltaTime;
            if (mTipTime <= 0)
            {
                mTrans.FindChild("posChat").gameObject.SetActive(false);
            }
        }
        if (mMoveLeft == MoveType.e_none && mMoveUp == MoveType.e_none)
        {
            return;
        }
        if (mMoveLeft == MoveType.e_moveHide)
        {
            canClick = false;
            // The right panel slides down until its y drops below -95 and back up until y is above
            // 0. Stopping just past each end keeps small frame steps from stalling at the
            // boundary.
            if(mRightTrans.localPosition.y<-95)
            {
                mMoveLeft = MoveType.e_overHide;
                canClick = true;
            }
            else
            {
                mRightTrans.localPosition += new Vector3(0, Time.deltaTime*-speed, 0);
            }
        }
        else if (mMoveLeft == MoveType.e_moveShow)
        {
            canClick = false;
            if (mRightTrans.localPosition.y > 0)
            {
                mMoveLeft = MoveType.e_overShow;
                canClick = true;
            }
            else
            {
                mRightTrans.localPosition += new Vector3(0, Time.deltaTime * speed, 0);
            }
        }

        if (mMoveUp == MoveType.e_moveHide)
        {
            canClick = false;
            // The top panel slides right until x is above 95, and back left until x is below 0.
            if (mUpTrans.localPosition.x > 95)
            {
                mMoveUp = MoveType.e_overHide;
                canClick = true;
            }
            else
            {
                mUpTrans.localPosition += new Vector3(Time.deltaTime * speed, 0, 0);
            }
        }
        else if (mMoveUp == MoveType.e_moveShow)
        {
            canClick = false;
            if (mUpTrans.localPosition.x < 0)
            {
                mMoveUp = MoveType.e_overShow;
                canClick = true;
            }
            else
            {
                mUpTrans.localPosition += new Vector3(Time.deltaTime * -speed, 0, 0);
            }
        }
        if (isShowFram && isShow)
         {
            passTime += Time.deltaTime;
            if (passTime > 1.0f)
             {
                passTime = 0;
                 float pass = Time.time - mFarms.sysTime;
                // Remaining time is the total minus the server's elapsed time minus the local time
                // passed. For example, 300 - 100 - 50 = 150 seconds shows "02:30". Once it goes
                // negative, the countdown stops and the ripe texture and label are set.
                float nowTime = mFarms.allTime - mFarms.nowTime - pass;
                 if (nowTime < 0)
                 {
                     isShowFram = false;
                     SetText("btnFarm/Label", Base.GetLocMsg("UI_Farm_ok"));
                     Texture tex = Resources.Load("bg/bg07_5") as Texture;
                    mTrans.Find("btnFarm/Background").GetComponent<UITexture>().mainTexture = tex ;
                }
                 else
                 {
                     SetText("btnFarm/Label", GetTimeInt(nowTime));
                }
            }
        }
    }

    /// <summary>
    /// Formats seconds as "m:ss" fields, with the hour part added only from one hour up. Hours are
    /// not padded. For example, 3725.4 gives hh 1.03, mm 2.09 and ss 5.4, which returns "1:02:05",
    /// and 59.5 returns "00:59".
    /// </summary>
    public static string GetTimeInt(float time)
    {
        // Hours are kept as a float and truncated only when subtracted, so mm and ss are the
        // leftover minutes and seconds.
        float hh = time / (3600);
        float mm = (time - (int)(hh) * 3600) / 60;
        float ss = time - (int)(hh) * 3600 - (int)(mm) * 60;
        string np_mm = string.Empty;
        // Values from 0 up to 10 get a leading zero. Zero and negative values give "00".
        if (mm >= 10)
        {
            np_mm = "" + (int)mm;
        }
        else if (mm > 0)
        {
            np_mm = "0" + (int)mm;
        }
        else
        {
            np_mm = "00";
        }
        string np_ss = string.Empty;
        if (ss >= 10)
        {
            np_ss = "" + (int)ss;
        }
        else if (ss > 0)
        {
            np_ss = "0" + (int)ss;
        }
        else
        {
            np_ss = "00";
        }
        // Below one hour, the hour field is left out completely.
        if (hh >= 1)
        {
            return (int)hh + ":" + np_mm + ":" + np_ss;
        }
        return np_mm + ":" + np_ss;
    }

    

    /// <summary>
    /// Shows a chat bubble for 1.5 seconds, only while viewing the player's own town. Update hides
    /// the bubble when mTipTime runs out.
    /// </summary>
    public void SetChat(string msg)
    {
        if (UI_Town.nowTown == UI_MyInfo.selfInfo.id)
        {
            mTrans.FindChild("posChat").gameObject.SetActive(true);
            mTipTime = 1.5f;
            SetText("posChat/Label", msg);
        }
    }

    /// <summary>
    /// These head-panel setters do nothing while hidden. SetHead calls them again on each Show, so
    /// hidden updates are picked up then.
    /// </summary>
    public void SetMoney()
    {
        if (!isShow) return;
        SetText("posHead/labMoney", "" + UI_MyInfo.selfInfo.money);
    }
    public void SetRmb()
    {
        if (!isShow) return;
        SetText("posHead/labRmb", "" + UI_MyInfo.selfInfo.rmb);
    }
    public void SetAP()
    {
        if (!isShow) return;
        SetText("posHead/labAP", "" + UI_MyInfo.selfAp + "/" + VGet.Player_AP());
    }

    /// <summary>
    /// Prefixes the localized label with the attack value from VGet.
    /// </summary>
    public void SetFightValue()
    {
        if (!isShow) return;
        int atk = VGet.MyAtk();
        string value = Base.GetLocMsg("value_fight");
        value += atk;
        SetText("posHead/lbAtk", value);
    }

    /// <summary>
    /// Fills the level bar with the share of this level's experience already earned. For example,
    /// max 1000, exp 850 and a level span of 300 leave 150 to go, so the bar shows 1 - 150/300 =
    /// 0.5 and the label shows 50%.
    /// </summary>
    public void UpdateExt()
    {
        if (!isShow) return;
        int myExp = UI_MyInfo.selfInfo.exp;
        int max = VGet.Player_Exp();
        int nowLvExp = VGet.Player_Exp_NowLv();
        int cha = max - myExp;
        Base.Log("max=="+max+"=="+"nowLvExp="+nowLvExp+"==="+"myExp="+myExp+"=="+"cha="+cha);
        float temp = 1 - ((float)cha) / nowLvExp;
        mTrans.Find("posHead/Progress").GetComponent<UISlider>().value = temp;
        temp = temp * 100;
        SetText("posHead/lbExp", Base.GetLocMsg("Drop_exp") + ":" + (int)temp + "%");
    }

    private BaseUI want;
    /// <summary>
    /// Shows the screen on top of another one without the full Show setup: no tutorial text,
    /// badges, music or farm state. It keeps the caller so that btnReturn can go back to it.
    /// </summary>
    public void ShowInOther(BaseUI who)
    {
        base.Show();
        mTrans.FindChild("posChat").gameObject.SetActive(false);
        mTrans.FindChild("btnA").gameObject.SetActive(false);
        mTrans.FindChild("btnC").gameObject.SetActive(false);
        mTrans.FindChild("btnD").gameObject.SetActive(false);
        mTrans.FindChild("pos").gameObject.SetActive(false);
        mTrans.FindChild("pos2").gameObject.SetActive(false);
        mTrans.FindChild("btnE").gameObject.SetActive(false);
        mTrans.FindChild("lbInfo").gameObject.SetActive(false);

         // SetHead uses whatever nowTown is set to, so another player's town shows their head
         // panel with the interactive buttons disabled.
         want = who;
         SetHead();
     }

    /// <summary>
    /// The numeric values become the PlayerPrefs key suffix and the bounds of the CheckTip loop, so
    /// they must stay consecutive from eBag to eMail.
    /// </summary>
    public enum EType
    {
        eBag = 1,
        eCard=2,
        eFriend=3,
        eGame=4,
        eTalk=5,
        eTask=6,
        eMail=7,
    }
}
