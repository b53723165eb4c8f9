/*
 * Runs the battle screen beside the match board. It builds enemy and own-team FightData records
 * from the pre-fight and team selections, turns board matches into attack power, resolves the
 * player's strike, the enemy's strike back and skill effects, and decides victory or defeat.
 * FightOne runs once per match and records counts in myAttackType and myAttackNum. FightOver calls
 * SetMyHit to fill mSelfPower, and FightOver2 spends that power; delayed Invoke calls then chain
 * LaterOtherBeAttack, OtherAttack and LaterBeAttack. Subclasses supply enemy stats and the
 * CheckType, Tick, OneRound and SetGameSlot hooks. Skills in mySkills are keyed by team slot, with
 * 7 for the leader skill, and their summed modifiers feed the damage and heal helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using protoNet;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Show is the entry point: it resets counters, caches the board UI and builds both sides before
/// any match is played.
/// </summary>
public class FightFun:BaseUI {
    /// <summary>
    /// Tutorial progress. Show sets step1 and UpdateSkillRound sets step2, both only in the
    /// tutorial fight-info state.
    /// </summary>
    public NewPlayerStep nowStep = NewPlayerStep.e_none;
	/// <summary>
	/// Reset to 0 in Show and read by AddHp as mRound%5; it is not advanced in this class.
	/// </summary>
	protected int mRound = 0;
    
    /// <summary>
    /// Set to this instance when the player loses in LaterBeAttack, just before the fail dialog is
    /// shown.
    /// </summary>
    public static FightFun nowFun;
    
	public static SlotType nowType = SlotType.e_None;
    
	/// <summary>
	/// The board's sub-data transform. It is assigned only in SetOneSlot and moved by ReSetPos, so
	/// SetOneSlot must have run before ReSetPos.
	/// </summary>
	protected Transform mGameTrans;
	/// <summary>
	/// Board controller. Show fetches it from DataMng's UI table, and SetOneSlot fetches it again
	/// if it is still null.
	/// </summary>
	protected UI_FightGame mGame;
    
	/// <summary>
	/// Running total of damage dealt by match strikes and skill hits; Show resets it to 0.
	/// </summary>
	protected int allHit;
    /// <summary>
    /// One combatant on either side. hp is lowered in place and can go below zero; isDead is only
    /// set later, when a refresh step sees hp at or below zero. type holds the card's pro value,
    /// where 1 to 5 follow the element order of SlotType.
    /// </summary>
    public class FightData {
        public int slot;
		public bool isDead;
		public int type;
		/// <summary>
		/// For own slots this holds the UI_Bag.mCardList key, which stays 0 for friend slot 6. For
		/// enemies it holds the card item id parsed from tarList.
		/// </summary>
		public int cardID;
        public int fightTime;
        
		public int hp;
		public int maxHP;
		public int atk;
		/// <summary>
		/// Recovery stat from VGet.Card_Re; enemies get 0. AddHp multiplies it to work out heals.
		/// </summary>
		public int re;
        
		/// <summary>
		/// UI parts found under the card's transform. The slider shows hp/maxHP; the label shows
		/// own hp and is left empty for enemies.
		/// </summary>
		public UISlider slider;
		public UILabel lbHP;
		public Transform pos;
    }
    /// <summary>
    /// Tutorial steps shown through the posNewPlayer panel.
    /// </summary>
    public enum NewPlayerStep {
        e_none,e_step1,e_step2,e_step3
    }
    /// <summary>
    /// Values 1 to 5 are the elements, 6 is the heal piece, and 11 to 15 are the same elements plus
    /// 10, which skill hits pass to EffectHit.
    /// </summary>
    public enum SlotType {
        e_None,
        e_Water,
        e_Fire,
        e_Thunder,
        e_Light,
        e_Dark,
        e_hp,
        e_Water2=11,
        e_Fire2,
        e_Thunder2,
        e_Light2,
        e_Dark2
    }
	/// <summary>
	/// Own side keyed by slot 1 to 6 (slot 6 is the friend card). Enemies are keyed by slot 1 to 5.
	/// Slot numbers also serve as positions for FindTarget's distance test.
	/// </summary>
	protected Dictionary<int,FightData> mSelf=new Dictionary<int, FightData>();
	protected Dictionary<int,FightData> mOther=new Dictionary<int, FightData>();
    
    /// <summary>
    /// Enemy slot to damage, filled in OtherAttack and applied 0.5 seconds later in LaterBeAttack,
    /// which then clears it.
    /// </summary>
    private Dictionary<int,int> mOtherPower=new Dictionary<int, int>();
    /// <summary>
    /// Own slot to attack power. SetMyHit fills it, FightOver2 and LaterOtherBeAttack spend it, and
    /// LaterOtherBeAttack and Show clear it. Because it is static, every FightFun instance shares
    /// it.
    /// </summary>
    private static Dictionary<int,int> mSelfPower=new Dictionary<int, int>();
    
	/// <summary>
	/// Skills keyed by head slot 1 to 6, with 7 for the leader skill. Several helpers sum fields
	/// across every entry.
	/// </summary>
	private Dictionary<int,FightSkill> mySkills = new Dictionary<int, FightSkill>();
	/// <summary>
	/// Parallel lists: index i pairs one match's element with its piece count. FightOne appends,
	/// SetMyHit and FightOver2 read, and FightOver2 clears both at the end of the strike.
	/// </summary>
	protected List<int> myAttackType = new List<int>();
    protected List<int> myAttackNum = new List<int>();
	/// <summary>
	/// Passive skill id. CreateTeam (hp), FightOver2 (attack), OtherAttack (incoming damage),
	/// LaterBeAttack (strike back) and SetMyHit (heals) compare it against fixed ids; in each chain
	/// at most one branch applies.
	/// </summary>
	[HideInInspector]
	public int mBeSkillID=0;
	
	/// <summary>
	/// EffectCollectNum sets this to false and CollectOK sets it back to true; WaitCollectPoint
	/// waits on it before the strike resolves.
	/// </summary>
	private bool isCollectOK=true;
    public Vector3 down;
    
    /// <summary>
    /// Called first in CreateOther, before any enemy slot is read.
    /// </summary>
    virtual protected void CheckType() {}
    /// <summary>
    /// The default returns 0, so enemies start with 0 attack and 0 hp unless a subclass overrides
    /// these or the tutorial override applies.
    /// </summary>
    virtual protected int GetOtherAtk(int pos) {
        return 0;
    }
    virtual protected int GetOtherHp(int pos) {
                return 0;
    }
	
    /// <summary>
    /// Per-frame hook run in Update after every skill timer has been advanced.
    /// </summary>
    virtual protected void Tick() {}
	/// <summary>
	/// Advances each skill's timer every frame, then gives the subclass its tick.
	/// </summary>
	void Update() {
		foreach(int head in mySkills.Keys) {
			mySkills[head].UpdateTime();
		}
        Tick();
	}
    /// <summary>
    /// Rebuilds enemy slots 1 to 5 from UI_PreFight.tarList and hides any slot with no entry.
    /// Clearing mOther first lets ReSetPos call this again without Add failing on keys that already
    /// exist.
    /// </summary>
    virtual protected void CreateOther() {
		mOther.Clear();
        CheckType();
        Base.Log("------->>>>"+UI_PreFight.tarList.Count);
        for(int i=1;i<=5;i++) {
            if(!UI_PreFight.tarList.ContainsKey(i)) {
                mTrans.FindChild("card"+i).gameObject.SetActive(false);
                continue;
            }
            mTrans.Find("card"+i).gameObject.SetActive(true);
            Base.Log("fun add==="+i+"==="+UI_PreFight.tarList[i]);
            // The card id is the text between the first and second '#', so each entry must contain
            // at least one '#' followed by an integer.
            string[] str=UI_PreFight.tarList[i].Split(new char[]{'#'});
            int cid=int.Parse(str[1]);
            FightData f=new FightData();
			f.slot=i;
            f.cardID=cid;
            f.hp=GetOtherHp(i);
            f.atk=GetOtherAtk(i);
            Base.Log("_____________"+f.atk);
            // The tutorial hp override comes before maxHP is copied, so the bar starts full. Hard
            // mode doubles afterwards: GetOtherHp 3000 becomes hp and maxHP 6000, and a tutorial
            // enemy in hard mode ends at 11110.
            if(UI_Begin.isNewPlayer) {
                f.hp=5555;
            }
            f.maxHP=f.hp;
            
            if(UI_FightGame.isHard) {
                f.hp*=2;
                f.atk*=2;
                f.maxHP*=2;
            }
			f.re=0;
			f.isDead=false;
			// The bar starts full and the label is left empty, so enemy hp is shown only by the
			// bar.
			f.slider = mTrans.Find("card"+i+"/hpProgress").GetComponent<UISlider>();
			f.slider.sliderValue = 1;
			f.lbHP = mTrans.Find("card"+i+"/Label").GetComponent<UILabel>();
			f.lbHP.text = string.Empty;
            
            // The element comes from the card table. Types 1 to 5 pick a matching bar skin below;
            // any other type keeps the skin already on the prefab.
            f.type = DataMng.mCardDic[f.cardID].pro;
			f.pos = mTrans.FindChild("card"+i);
            string sNameBg="card"+i+"/hpProgress/Background";
            string sNameFg="card"+i+"/hpProgress/Foreground";
            if( f.type== 1) {
                mTrans.Find(sNameBg).GetComponent<UISprite>().spriteName="fime35_2_1";
                mTrans.Find(sNameFg).GetComponent<UISprite>().spriteName="fime35_2_2";
            }
            else if( f.type== 2) {
                mTrans.Find(sNameBg).GetComponent<UISprite>().spriteName="fime35_1_1";
                mTrans.Find(sNameFg).GetComponent<UISprite>().spriteName="fime35_1_2";
            }
            else if( f.type== 3) {
                mTrans.Find(sNameBg).GetComponent<UISprite>().spriteName="fime35_3_1";
                mTrans.Find(sNameFg).GetComponent<UISprite>().spriteName="fime35_3_2";
            }
            else if( f.type== 4) {
                mTrans.Find(sNameBg).GetComponent<UISprite>().spriteName="fime35_4_1";
                mTrans.Find(sNameFg).GetComponent<UISprite>().spriteName="fime35_4_2";
            }
            else if( f.type== 5) {
                mTrans.Find(sNameBg).GetComponent<UISprite>().spriteName="fime35_5_1";
                mTrans.Find(sNameFg).GetComponent<UISprite>().spriteName="fime35_5_2";
            }
            // Only slots with a tarList entry reach this point, so mOther can hold fewer than five
            // enemies.
            mOther.Add(i,f);
            mTrans.Find("card"+i+"/png").GetComponent<UISprite>().spriteName="s"+f.cardID;
        }
	}
	/// <summary>
	/// Two passes over slots 1 to 6. Slots 1 to 5 take bag keys from UI_CardTeam.mNowTeam and slot
	/// 6 is the friend card. The first pass creates skills and the second builds the FightData
	/// records.
	/// </summary>
	virtual protected void CreateTeam() {
		mSelf.Clear();
        mySkills.Clear();
        // A slot is skipped when it is above mNowTeam.Count or holds id 0. In the tutorial
        // fight-info state only slot 1 gets skill 101 and no leader skill is created.
        for(int t=1;t<=6;t++) {
            Msg_Card card = UI_ChooseFriend.nowFriend.card;
            if(t<6) {
                if(t>UI_CardTeam.mNowTeam.Count) continue;
                Base.Log("mNowTeam Length = "+UI_CardTeam.mNowTeam.Count+", i = "+t);
                int id = UI_CardTeam.mNowTeam[t];
                if(id==0) continue;
                Base.Log("newid==="+id+"==="+t);
                card=UI_Bag.mCardList[id];
            }
            int cid = card.itemid;
            if(UI_Begin.isNewPlayer && UI_Begin.nowState==UI_Begin.NewPlayerState.e_fightUIInfo) {
                if(t==1)
                    InitAllSkill(101,t);
                continue;
            }    
            // The leader skill comes from the slot-1 card and is stored under key 7, so it never
            // replaces the slot-1 card's own skill.
            if(t==1) {
                InitAllSkill(DataMng.mCardDic[cid].leaderID,7);
            }
            if(DataMng.mCardDic[cid].skillID>0) {
                InitAllSkill(DataMng.mCardDic[cid].skillID,t);
            }
        }
        
        
        // Team slots 1 to 5 that are missing or empty are hidden. Slot 6 is never hidden here.
        for(int i=1;i<=6;i++) {
            if(i<6) {
                if(!UI_CardTeam.mNowTeam.ContainsKey(i) || UI_CardTeam.mNowTeam[i]==0) {
                    mTrans.FindChild("my"+i).gameObject.SetActive(false);
                }
            }
            int id = 0;
            
            Msg_Card card = UI_ChooseFriend.nowFriend.card;
            if(i<6) {
                if(i>UI_CardTeam.mNowTeam.Count) continue;
                Base.Log("mNowTeam Length = "+UI_CardTeam.mNowTeam.Count+", i = "+i);
                id = UI_CardTeam.mNowTeam[i];
                if(id==0) continue;
                Base.Log("newid==="+id+"==="+i);
                card=UI_Bag.mCardList[id];
            }
            int cid = card.itemid;
            FightData f=new FightData();
			f.slot=i;
			f.cardID = id;
            // Builds the hp multiplier additively before the passive multiplies it. A guild buffUp
            // of 20 plus the item buff gives 1.3; passive 216 on a type-1 card makes 3.9, and
            // Card_Hp 1000 then gives hp 3900.
            float fhp=1f;
            if(UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_g_hp)) {
                fhp+=DataMng.mCalraVik4[2].buffUp*0.01f;
            }
            if(UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_i_hp)) {
                fhp+=0.1f;
            }
            Base.Log("hp====="+fhp);
            f.type=DataMng.mCardDic[cid].pro;
            // Each branch matches one passive id. Most multiply only one element; 217, 218, 245
            // and 248 multiply every card.
            if(mBeSkillID==210) {
                if(f.type==2) {
                    fhp*=2f;
                }
            }
            else if(mBeSkillID==213) {
                if(f.type==3) {
                    fhp*=2f;
                }
            }
            else if(mBeSkillID==214) {
                if(f.type==5) {
                    fhp*=2f;
                }
            }
            else if(mBeSkillID==215) {
                if(f.type==3) {
                    fhp*=2f;
                }
            }
            else if(mBeSkillID==216) {
                if(f.type==1) {
                    fhp*=3f;
                }
            }
            else if(mBeSkillID==217) {
                fhp*=3f;
            }
            else if(mBeSkillID==218) {
                fhp*=3f;
            }
            else if(mBeSkillID==219) {
                if(f.type==4) {
                    fhp*=2f;
                }
            }
            else if(mBeSkillID==220) {
                if(f.type==3) {
                    fhp*=1.5f;
                }
            }
            else if(mBeSkillID==221) {
                if(f.type==1) {
                    fhp*=3f;
                }
            }
            else if(mBeSkillID==226) {
                if(f.type==5) {
                    fhp*=2f;
                }
            }
            else if(mBeSkillID==231) {
                if(f.type==3) {
                    fhp*=2f;
                }
            }
            else if(mBeSkillID==234) {
                if(f.type==4) {
                    fhp*=2f;
                }
            }
            else if(mBeSkillID==235) {
                if(f.type==2) {
                    fhp*=2f;
                }
            }
            else if(mBeSkillID==236) {
                if(f.type==5) {
                    fhp*=2f;
                }
            }
            else if(mBeSkillID==237) {
                if(f.type==1) {
                    fhp*=2f;
                }
            }
            
            else if(mBeSkillID==244) {
                if(f.type==5) {
                    fhp*=2f;
                }
            }
            else if(mBeSkillID==245) {
                fhp*=2f;
            }
            else if(mBeSkillID==248) {
                fhp*=2f;
            }
            Base.Log("ccccccc=="+fhp+"===be skill==="+mBeSkillID+"========"+VGet.Card_Hp(card));
			// Scaling by card hp comes last, and the cast to int drops the fraction.
			fhp*=VGet.Card_Hp(card);
            
            f.hp=(int)fhp;
            // The tutorial fixes hp at 1000 whatever the buffs and passive give.
            if(UI_Begin.isNewPlayer) {
                f.hp=1000;
            }
            // Attack is stored raw. Buffs and passive attack multipliers are applied per strike in
            // FightOver2.
            f.atk=VGet.Card_Atk(card);
			// maxHP is copied after every hp adjustment, so each slider starts at exactly 1.
			f.maxHP=f.hp;
			f.re=VGet.Card_Re(card);
            
			f.isDead=false;
			f.slider = mTrans.Find("my"+i+"/hpProgress").GetComponent<UISlider>();
            f.slider.value=1;
			f.lbHP = mTrans.Find("my"+i+"/Label").GetComponent<UILabel>();
			f.lbHP.text=f.hp+string.Empty;
            
            mTrans.Find("my"+i+"/Background").GetComponent<UISprite>().spriteName="h"+cid;
            
            Base.Log("my hp=="+f.hp);
			f.pos = mTrans.FindChild("my"+i);
			mSelf.Add(i,f);
            
            
            Base.Log("skill==="+DataMng.mCardDic[cid].skillID+"==="+cid);	
        }
	}
	/// <summary>
	/// Runs once loading ends. It hides the pre-fight and loading screens, lets the subclass fill
	/// the board, unlocks input and then lays out the active-buff icons.
	/// </summary>
	public void InitOver() {
        Base.Log("fun1 init over");
        DataMng.s_instance.mUI["UI_PreFight"].Hide();
        DataMng.s_instance.mUI["UI_Loading"].Hide();
        SetGameSlot();
        mGame.SetNotMove(false);
        if(!UI_FightGame.synolinTest) {
            // Hides icons 1 to 4 before packing. p is the next free icon, filled in the order
            // attack, hp, recovery, exp. With only the hp and exp buffs, icon1 shows hp and icon2
            // shows exp.
            for(int i=1;i<5;i++) {
                mTrans.Find("pos/icon"+i).gameObject.SetActive(false);
            }
            mTrans.FindChild("pos").gameObject.SetActive(true);
            int p=1;
            if(UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_g_atk) || UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_i_atk)) {
                Base.Log("biff 0000");
                mTrans.Find("pos/icon"+p).gameObject.SetActive(true);
                mTrans.Find("pos/icon"+p).GetComponent<UISprite>().spriteName="fime34_1";
                p++;
            }
            if(UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_g_hp) || UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_i_hp)) {
                Base.Log("biff 11111");
                mTrans.Find("pos/icon"+p).gameObject.SetActive(true);
                mTrans.Find("pos/icon"+p).GetComponent<UISprite>().spriteName="fime34_14";
                p++;
            }
            if(UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_g_re)) {
                Base.Log("biff 2222");
                mTrans.Find("pos/icon"+p).gameObject.SetActive(true);
                mTrans.Find("pos/icon"+p).GetComponent<UISprite>().spriteName="fime34_2";
                p++;
            }
            if(UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_Exp)) {
                Base.Log("biff 3333");
                mTrans.Find("pos/icon"+p).gameObject.SetActive(true);
                mTrans.Find("pos/icon"+p).GetComponent<UISprite>().spriteName="fime34_19";
                p++;
            }
        }
	}
	virtual protected void SetGameSlot() {}
	
    
    /// <summary>
    /// Called once per board match with the element, the piece count and the cleared positions. A
    /// count under 3 is logged as an error but still recorded.
    /// </summary>
    public void FightOne(int type,int count,List<Vector3> delPos) {
        Base.Log("......add power==="+count+"==="+delPos.Count);
        // The combo tip is anchored at the first cleared piece, so an empty position list shows no
        // tip.
        if(delPos.Count>0)
        UI_Tip.AddCombo("连击X"+count, delPos[0]);
        if(count<3) {
            Debug.LogError("Error 数值不对");
        }
        // Each cleared piece plays a break effect and sends one collect ball to every living own
        // card of the matched element.
        foreach(Vector3 v in delPos) {
            EffectSlotBleak(v);
            foreach(int key in mSelf.Keys) {
                if(mSelf[key].type==type && !mSelf[key].isDead) {
                    EffectCollect(v,mSelf[key].pos.position);
                }
            }
        }
        // The power popup shows only for the first match of an element this turn. The Contains
        // check runs before this match's type is appended, so a second water match shows no
        // popups.
        foreach(int key in mSelf.Keys) {
            if(mSelf[key].type==type && !mSelf[key].isDead) {
                if(!myAttackType.Contains(type)) {
                    EffectCollectNum(key,mSelf[key].atk);
                }
            }
        }
        myAttackNum.Add(count);
        myAttackType.Add(type);        
    }
    /// <summary>
    /// Shows a number 100 units above the card. Clearing isCollectOK makes FightOver wait until
    /// CollectOK is called.
    /// </summary>
    protected void EffectCollectNum(int key,int num) {
        MusicMng.s_instance.PlayEffect("combo1");
        Vector3 p=mSelf[key].pos.localPosition+new Vector3(0f,100f,0f);
        UI_Hit2.s_instance.ShowPower(key,num,p);
        isCollectOK=false;
    }
	/// <summary>
	/// With combo 0 there is no power to build and no popup to wait for, so the strike resolves at
	/// once. Otherwise SetMyHit fills mSelfPower first.
	/// </summary>
	virtual public void FightOver(int combo) {
        Base.Log("combo==="+combo);
		if(combo==0) {
            FightOver2(combo);
			return;
		}
        SetMyHit();
        StartCoroutine(WaitCollectPoint(combo));
    }
    /// <summary>
    /// Set back to true by whatever finishes the power popups, which releases WaitCollectPoint.
    /// </summary>
    public void CollectOK() {
        isCollectOK=true;
    }
    /// <summary>
    /// Polls every 0.1 seconds for up to 1000 checks, about 100 seconds, and then resolves the
    /// strike whether or not the popups finished. The final one-second wait has nothing after it.
    /// </summary>
    private IEnumerator WaitCollectPoint(int combo) {
        for(int i=0;i<1000;i++) {
            if(isCollectOK) break;
            yield return new WaitForSeconds(0.1f);
        }
        FightOver2(combo);
        yield return new WaitForSeconds(1f);
    }
    virtual protected void OneRound() {}
	/// <summary>
	/// Runs the subclass round hook and advances skill counters, then each powered own slot hits
	/// its nearest living enemy. Next comes the splash for large matches, and after 1 second the
	/// enemy refresh.
	/// </summary>
	virtual public void FightOver2(int combo) {
        Base.Log(".............................now===");
		// Reaching 3 or more plays the combo sound again; lower counts stay silent.
		if(combo>=3) {
            MusicMng.s_instance.PlayEffect("combo1");
		}
        OneRound();
		UpdateSkillRound();
        // FindTarget returns 0 when no enemy is alive. No enemy is keyed 0, so the ContainsKey
        // test skips the strike.
        foreach(int key in mSelfPower.Keys) {
            int other=FindTarget(mOther,key);
            if(!mOther.ContainsKey(other)) continue;
            if(mOther[other].isDead) continue;
            float fhit;
            fhit=mSelfPower[key];
            // The element adjustment comes first, then buffs and the passive multiply the result.
            // The guild buff adds buffUp percent, so a buffUp of 20 gives x1.2.
            fhit = VGet.Check_Attack_Up((int)fhit, mSelf[key].type, mOther[other].type);
            if(UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_g_atk)) {
                fhit*=(1f+DataMng.mCalraVik4[1].buffUp*0.01f);
            }
            if(UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_i_atk)) {
                fhit*=1.1f;
            }
            
            // Passive attack multipliers are applied after the buffs. For example, 203 doubles
            // every card and 206 triples type-1 cards only.
            if(mBeSkillID==202) {
                if(mSelf[key].type==2) {
                    fhit*=1.5f;
                }
            }
            else if(mBeSkillID==203) {
                fhit*=2f;
            }
            else if(mBeSkillID==204) {
                if(mSelf[key].type==1) {
                    fhit*=2f;
                }
            }
            else if(mBeSkillID==206) {
                if(mSelf[key].type==1) {
                    fhit*=3f;
                }
            }
            else if(mBeSkillID==207) {
                fhit*=1.2f;
            }
            else if(mBeSkillID==209) {
                if(mSelf[key].type==4) {
                    fhit*=3f;
                }
            }
            else if(mBeSkillID==211) {
                if(mSelf[key].type==5) {
                    fhit*=2f;
                }
            }
            else if(mBeSkillID==214) {
                if(mSelf[key].type==5) {
                    fhit*=1.5f;
                }
            }
            else if(mBeSkillID==215) {
                if(mSelf[key].type==3) {
                    fhit*=1.5f;
                }
            }
            
            else if(mBeSkillID==217) {
                if(mSelf[key].type==4) {
                    fhit*=1.5f;
                }
            }
            else if(mBeSkillID==218) {
                if(mSelf[key].type==2) {
                    fhit*=1.5f;
                }
            }
            else if(mBeSkillID==220) {
                fhit*=1.5f;
            }
            else if(mBeSkillID==223) {
                if(mSelf[key].type==5) {
                    fhit*=2f;
                }
            }
            else if(mBeSkillID==224) {
                fhit*=1.5f;
            }
            else if(mBeSkillID==227) {
                if(mSelf[key].type==3) {
                    fhit*=1.5f;
                }
            }
            
            else if(mBeSkillID==228) {
                if(mSelf[key].type==4) {
                    fhit*=1.5f;
                }
            }
            else if(mBeSkillID==229) {
                if(mSelf[key].type==2) {
                    fhit*=1.5f;
                }
            }
            else if(mBeSkillID==230) {
                if(mSelf[key].type==5) {
                    fhit*=1.5f;
                }
            }
            else if(mBeSkillID==232) {
                if(mSelf[key].type==1) {
                    fhit*=1.5f;
                }
            }
            
            else if(mBeSkillID==242) {
                if(mSelf[key].type==5) {
                    fhit*=2f;
                }
            }
            else if(mBeSkillID==244) {
                fhit*=2f;
            }
            // hp can fall below zero here. The enemy is hidden and flagged dead only in
            // LaterOtherBeAttack, so later strikes this turn can still target it.
            mOther[other].hp-=(int)fhit;
            mOther[other].pos.GetComponent<Eff_Shake>().ShakeOther();
            allHit+=(int)fhit;
            EffectAttack(mSelf[key].pos,mOther[other].pos,(int)fhit,EffectMng.EffType.att_ball);
            EffectHit(mSelf[key].type,mOther[other].pos.position);
            MusicMng.s_instance.PlayEffect("gongji");
            
		}
        // Every match of more than 5 pieces adds its element once. Two large water matches still
        // give only one water splash.
        List<int> lstDel=new List<int>();
        for(int i=0;i<myAttackNum.Count;i++) {
            if(myAttackNum[i]>5) {
                if(!lstDel.Contains(myAttackType[i])) {
                    lstDel.Add(myAttackType[i]);
                }
            }
        }
        // Each living own card of a splash element hits every living enemy for 1.5×atk through the
        // element adjustment, with no buffs or passive. For example, atk 400 gives 600 before the
        // adjustment.
        for(int i=0;i<lstDel.Count;i++) {
            int type=lstDel[i];
            foreach(int key in mSelf.Keys) {
                if(mSelf[key].isDead) continue;
                if(mSelf[key].type==type) {
                    foreach(int key2 in mOther.Keys) {
                        if(mOther[key2].isDead) continue;
                        float fhit=mSelf[key].atk*1.5f;
                        fhit = VGet.Check_Attack_Up((int)fhit, mSelf[key].type, mOther[key2].type);
                        mOther[key2].hp-=(int)fhit;
                        mOther[key2].pos.GetComponent<Eff_Shake>().ShakeOther();
                        EffectAttack(mSelf[key].pos,mOther[key2].pos,(int)fhit,EffectMng.EffType.att_ball);
                        EffectHit(mSelf[key].type,mOther[key2].pos.position);
                        MusicMng.s_instance.PlayEffect("gongji");
                    }
                }
            }
        }
        // Clearing both lists ends this turn's match record. The one-second delay lets the
        // projectiles land before the enemy bars refresh.
        myAttackType.Clear();
        myAttackNum.Clear();
        Invoke("LaterOtherBeAttack",1f);
	}
	/// <summary>
	/// Refreshes the enemies targeted by powered slots, then sweeps every enemy, clears mSelfPower
	/// and picks what happens next: victory, the enemy turn, or in calraVik6 a direct return to the
	/// player.
	/// </summary>
	private void LaterOtherBeAttack() {
        Base.Log("LaterOtherBeAttack");
		// The loop stops at the first slot with no target, because a missing target means no enemy
		// is left alive.
		foreach(int key in mSelfPower.Keys) {
            int other=FindTarget(mOther,key);
            Base.Log("to==="+other);
            if(!mOther.ContainsKey(other)) {
                break;
            }
		    if(mOther[other].isDead) {
                Base.Log("other dead=="+other);
                continue;
            }
            // A targeted enemy whose hp dropped to zero or below is hidden and flagged dead here.
            // It is skipped for the bar update.
            if(mOther[other].hp<=0) {
                mOther[other].pos.gameObject.SetActive(false);
                mOther[other].isDead=true;
                Base.Log("other hide=="+other);
                continue;
            }
            Base.Log("other hp=="+other+"==="+"hp="+mOther[other].hp);
            mOther[other].lbHP.text=string.Empty;
            mOther[other].slider.sliderValue=(float)(mOther[other].hp)/(float)(mOther[other].maxHP);
        }
        // The splash of a large match can drop an enemy that no powered slot targets.
        foreach(int key in mOther.Keys) {
            if(!mOther[key].isDead && mOther[key].hp<=0) {
                mOther[key].pos.gameObject.SetActive(false);
                mOther[key].isDead=true;
            }
        }
        // The power is spent, so it is cleared before the next turn's SetMyHit refills it.
        mSelfPower.Clear();
        bool end=IsComputerDead();
        if(!end) {

            bool mark=false;
            if(!mark) {
                // calraVik6 has no enemy turn. The cast requires this instance to be a
                // UI_FightFun6.
                if(UI_ChooseFriend.nowType!=UI_FightGame.FightType.e_calraVik6) {
                    OtherAttack();
                }
                else {
                    UI_FightFun6 ff6=(UI_FightFun6)this;
                    if(ff6.isOver) {
                        GameOver();
                    }
                    else {
                        mGame.mType=UI_FightGame.GameType.e_myTurn;
                        mGame.SetNotMove(false);
                    }
                }
            }
        }
        else {
            // Victory locks the board at once and calls GameOver after 2 seconds.
            Base.Log("computer lost "+UI_FightGame.mUIType);
            mGame.mType=UI_FightGame.GameType.e_over;
            Invoke("GameOver",2f);
            mGame.SetNotMove(true);
        }
	}
    /// <summary>
    /// True when every enemy is flagged dead, and also when mOther is empty.
    /// </summary>
    private bool IsComputerDead() {
        bool isAllDead=true;
        foreach(int key in mOther.Keys) {
            if(!mOther[key].isDead) {
                isAllDead=false;
                break;
            }
        }
        return isAllDead;
    }
	/// <summary>
	/// Enemy turn. Any skill with isNotMove skips it entirely and hands control back to the player.
	/// Otherwise each living enemy strikes its nearest living own slot, and the damage is stored
	/// and applied 0.5 seconds later.
	/// </summary>
	private void OtherAttack() {
        bool notMove=false;
        foreach(int key in mySkills.Keys) {
            if(mySkills[key].isNotMove) {
                notMove=true;
                break;
            }
        }
        if(notMove) {
            mGame.mType=UI_FightGame.GameType.e_myTurn;
            mGame.SetNotMove(false);
            return;
        }
        mGame.mType=UI_FightGame.GameType.e_otherTurn;
        Base.Log("=====count=="+mOther.Count);
        mOtherPower.Clear();
        foreach(int key in mOther.Keys) {
            
			if(mOther[key].isDead) { 
                Base.Log("other1111 "+key);
                continue;
            }
			// Enemies pick their target by slot distance to own slots, the same rule the player
			// side uses.
			int mPos = FindTarget(mSelf,key);
            
            if(!mSelf.ContainsKey(mPos)) continue;
            if(mSelf[mPos].isDead) continue;
			    // Incoming damage is attack × GetOtherAddHit, which is never below 0, and then the
			    // passive reduction. For example, atk 1000 with total reductions of 0.3 gives 700;
			    // passive 242 then makes it 280.
			    float oAtk = mOther[key].atk*GetOtherAddHit(key);
			    Base.Log("敌人打过来了="+oAtk+"==="+mBeSkillID);
                if(mBeSkillID==202) {
                    oAtk*=0.5f;
                }
                else if(mBeSkillID==203) {
                    if(mOther[key].type==3)
                        oAtk*=0.5f;
                }
                else if(mBeSkillID==205) {
                    if(mOther[key].type==1)
                        oAtk*=0.5f;
                }
                else if(mBeSkillID==208) {
                    if(mOther[key].type==5)
                        oAtk*=0.5f;
                }
                else if(mBeSkillID==212) {
                    if(mOther[key].type==3)
                        oAtk*=0.5f;
                }
                else if(mBeSkillID==216) {
                    if(mOther[key].type==1)
                        oAtk*=0.3f;
                }
                else if(mBeSkillID==221) {
                    oAtk*=0.7f;
                }
                
                else if(mBeSkillID==223) {
                    if(mOther[key].type==5)
                        oAtk*=0.5f;
                }
                else if(mBeSkillID==224) {
                    if(mOther[key].type==4)
                        oAtk*=0.5f;
                }
                else if(mBeSkillID==225) {
                    if(mOther[key].type==2)
                        oAtk*=0.5f;
                }
                else if(mBeSkillID==233) {
                    if(mOther[key].type==3)
                        oAtk*=0.5f;
                }
                
                else if(mBeSkillID==238) {
                    if(mOther[key].type==4)
                        oAtk*=0.5f;
                }
                else if(mBeSkillID==239) {
                    if(mOther[key].type==2)
                        oAtk*=0.5f;
                }
                else if(mBeSkillID==240) {
                    if(mOther[key].type==5)
                        oAtk*=0.5f;
                }
                else if(mBeSkillID==241) {
                    if(mOther[key].type==1)
                        oAtk*=0.5f;
                }
                else if(mBeSkillID==242) {
                    oAtk*=0.4f;
                }
                else if(mBeSkillID==245) {
                    if(mOther[key].type==5)
                        oAtk*=0.5f;
                }
                else if(mBeSkillID==248) {
                    if(mOther[key].type==2)
                        oAtk*=0.5f;
                }
                // iHit, with reductions and the attacker's element first, is both the projectile's
                // shown number and what LaterBeAttack subtracts.
                int iHit = VGet.Check_Attack_Up((int)oAtk, mOther[key].type, mSelf[mPos].type);
                mOtherPower[key]=iHit;
			    EffectAttack(mOther[key].pos,mSelf[mPos].pos,iHit,EffectMng.EffType.att_ball);
                MusicMng.s_instance.PlayEffect("shougongji");
        }
        // The half-second delay lets the enemy projectiles reach own cards before hp is
        // subtracted.
        Invoke("LaterBeAttack",0.5f);
	}
	/// <summary>
	/// Applies stored enemy damage, handles the strike back, then decides between the player's next
	/// turn and defeat.
	/// </summary>
	private void LaterBeAttack() {
        // Total strike-back fraction summed from every skill's duHit.
        float fdupower=0f;
        foreach(int key in mySkills.Keys) {
            fdupower+=mySkills[key].duHit;
        }
        // The target is recomputed from current own deaths, so it can differ from the one
        // OtherAttack aimed at.
        foreach(int key in mOtherPower.Keys) {
            int mPos = FindTarget(mSelf,key);
            // No living own slot is left, so the remaining stored attacks are skipped.
            if(!mSelf.ContainsKey(mPos)) break;
            if(mSelf[mPos].isDead) {
                mSelf[mPos].pos.gameObject.SetActive(false);
                continue;
            }
            int oAtk=mOtherPower[key];
            mSelf[mPos].hp -= oAtk;
            mSelf[mPos].pos.GetComponent<Eff_Shake>().StartShake();
            // A strike back happens when duHit is summed above 0 or passive 201 or 247 is active.
            // These passives replace the fraction with 0.4 or 0.6: oAtk 500 with 201 sends 200
            // back.
            if(fdupower>0 || mBeSkillID==201 || mBeSkillID==247) {
                float fit=oAtk*fdupower;
                if(mBeSkillID==201) {
                    fit=oAtk*0.4f;
                }
                else {
                    if(mBeSkillID==247) {
                        fit=oAtk*0.6f;
                    }
                }
                // Unlike the player's strike, a strike back hides and flags a killed enemy at
                // once.
                mOther[key].hp-=(int)fit;
                mOther[key].pos.GetComponent<Eff_Shake>().ShakeOther();
                if(mOther[key].hp<=0) {
                    mOther[key].pos.gameObject.SetActive(false);
                    mOther[key].isDead=true;
                }
                else {
                    mOther[key].lbHP.text=string.Empty;
                    mOther[key].slider.sliderValue=(float)(mOther[key].hp)/(float)(mOther[key].maxHP);
                }
                EffectAttack(mSelf[mPos].pos,mOther[key].pos,(int)fit,EffectMng.EffType.att_ball);
                Base.Log("反击"+fit+"==hp=="+mOther[key].hp+"=="+"pos="+key);
                // A strike back can win the fight mid-loop. The return skips the remaining stored
                // attacks, this card's hp update and the defeat check.
                bool end=IsComputerDead();
                if(end) {
                    Base.Log("computer lost "+UI_FightGame.mUIType);
                    mGame.mType=UI_FightGame.GameType.e_over;
                    Invoke("GameOver",2f);
                    mGame.SetNotMove(true);
                    return;
                }
            }

            // An own card at zero hp or below is flagged dead and hidden, and its label and bar
            // are left as they were.
            if(mSelf[mPos].hp<=0) {
                mSelf[mPos].isDead=true;
                mSelf[mPos].pos.gameObject.SetActive(false);
                continue;
            }
            mSelf[mPos].lbHP.text=mSelf[mPos].hp+string.Empty;
            mSelf[mPos].slider.sliderValue = (float)(mSelf[mPos].hp)/(float)(mSelf[mPos].maxHP);
        }
        // Stored damage is spent. The turn passes back only if at least one own card is alive.
        mOtherPower.Clear();
	    bool isAllDead=true;
	    foreach(int key in mSelf.Keys) {
	        if(!mSelf[key].isDead) {
	            isAllDead=false;
	            break;
	        }
	    }
	    // In the tutorial the board stays locked, so only scripted actions can continue. Passive
	    // skills get another chance to fire after 0.2 seconds.
	    if(!isAllDead) {
            mGame.mType=UI_FightGame.GameType.e_myTurn;
            if(UI_Begin.isNewPlayer) {
                mGame.SetNotMove(true);
            }
            else {
                mGame.SetNotMove(false);
            }
            StartCoroutine(LaterUseSkill());
        }
        else {
            // Defeat shows the fail dialog and moves both this screen and the board 2000 units
            // right; ReGame moves them back.
            Base.Log("you lost");
            mGame.mType=UI_FightGame.GameType.e_over;
            DataMng.s_instance.mUI["UI_MsgFail"].Show();
            nowFun=this;
            mTrans.localPosition=new Vector3(2000f,0,0);
            mGame.mSubData.transform.localPosition=new Vector3(2000f,0,0);
        }
	}
    /// <summary>
    /// Each skill whose isBeSkill is true goes through UseSkill, after a 0.2-second pause.
    /// </summary>
    private IEnumerator LaterUseSkill() {
        yield return new WaitForSeconds(0.2f);
        foreach(int key in mySkills.Keys) {
            if(mySkills[key].isBeSkill()) {
                UseSkill(key);
            }
        }        
    }
    /// <summary>
    /// Heals every living own card by (1+addNum)*re, scaled by the guild buff, capped at maxHP. In
    /// calraVik3, enemies also heal by the largest single amount.
    /// </summary>
    virtual protected void AddHp(float addNum) {
        // The largest single heal is tracked because calraVik3 gives that amount to every living
        // enemy.
        float maxAdd=0f;
        foreach(int key in mSelf.Keys) {
            if(!mSelf[key].isDead) {
                float add=(1f+addNum)*mSelf[key].re;
                if(UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_g_re)) {
                    add*=(1f+DataMng.mCalraVik4[3].buffUp*0.01f);
                }
                // For example, re 300 with addNum 0.4 gives 420, and a guild buffUp of 10 raises
                // it to 462.
                if(add>maxAdd) maxAdd=add;
                Base.Log("add hp==="+add+"==addNum="+addNum+"==="+"re="+mSelf[key].re+"=="+DataMng.mCalraVik4[3].buffUp);
                mSelf[key].hp+=(int)add;
                UI_Tip.AddHp((int)add,mSelf[key].pos.localPosition);
                mSelf[key].hp = mSelf[key].hp >mSelf[key].maxHP ? mSelf[key].maxHP : mSelf[key].hp;
            
                // The slider and label are looked up again by name before the update instead of
                // reusing the stored references.
                mSelf[key].slider = mTrans.Find("my"+key+"/hpProgress").GetComponent<UISlider>();
                mSelf[key].slider.sliderValue =(float)(mSelf[key].hp)/(float)(mSelf[key].maxHP);
                mSelf[key].lbHP = mTrans.Find("my"+key+"/Label").GetComponent<UILabel>();
                mSelf[key].lbHP.text=mSelf[key].hp+string.Empty;
                EffectHit(6,mSelf[key].pos.position);
            }
        }
        // Enemies heal unless mRound%5 is 4 or 0. Round 7 gives r=2, so they heal; round 9 gives
        // r=4, so they skip. Enemy bars are not refreshed here.
        if(UI_FightGame.mUIType==UI_FightGame.FightType.e_calraVik3) {
            int r=mRound%5;
            if(r==4 || r==0) {
                return;
            }
            foreach(int key in mOther.Keys) {
                if(!mOther[key].isDead) {
                    mOther[key].hp+=(int)maxAdd;
                    UI_Tip.AddHp((int)maxAdd,mOther[key].pos.localPosition);
                    mOther[key].hp = mOther[key].hp >mOther[key].maxHP ? mOther[key].maxHP : mOther[key].hp;
                }
            }
        }
	}
    /// <summary>
    /// Turns this turn's matches into mSelfPower and applies heals from heal matches and heal
    /// passives. isJumpOver is then set on UI_Hit2.
    /// </summary>
    virtual protected void SetMyHit() {
        foreach(int key in mSelf.Keys) {
            if(mSelf[key].isDead) {
                continue;
            }
            // A card gets power only when its element was matched. Its bonus still sums over every
            // recorded count, whatever that match's element.
            if(myAttackType.Contains(mSelf[key].type)) {
                float fadd=0;
                foreach(int num in myAttackNum) {
                    // Each count adds (count−3)×0.2×atk, never below 0. atk 500 with matches of 4
                    // and 6 adds 100 and 300, so the power is 900.
                    float f=(num-3)*0.2f*mSelf[key].atk;
                    if(f<0) f=0;
                    fadd+=f;
                    if(f>0) {
                        EffectCollectNum(key,(int)f);
                    }
                }
                float fAtk = fadd+mSelf[key].atk;
			    Base.Log("类型="+mSelf[key].type+"==数量="+myAttackNum.Count+"==atk="+fAtk+"==old atk="+mSelf[key].atk);
                mSelfPower[key]=(int)fAtk;
            }
        }
        // Heal pieces (type 6) add (count−3)×0.2 for each recorded count. Counts 3 and 5 give 0.4,
        // so each living card heals 1.4×re.
        if(myAttackType.Contains(6)) {
            float addHp=0f;
            foreach(int num in myAttackNum) {
                Base.Log("my attack num=="+num+"==="+addHp);
                float hpAdd=(num-3)*0.2f;
                addHp+=hpAdd;
            }
            Base.Log("==============");
            AddHp(addHp);
        }
        // Passives 222 and 243 add a further heal every turn that reaches this point, even with no
        // heal pieces matched.
        if(mBeSkillID==222) {
            AddHp(2f);
        }
        if(mBeSkillID==243) {
            AddHp(1.5f);
        }
        UI_Hit2.s_instance.isJumpOver=true;
    }

    /// <summary>
    /// Returns the living key closest to self by absolute slot difference, or 0 when none is alive.
    /// Only a strictly smaller distance wins, so on a tie the key enumerated first is kept. Dead
    /// here means flagged isDead, so a key whose hp is at or below zero but not yet flagged can
    /// still be picked.
    /// </summary>
    private int FindTarget(Dictionary<int,FightData> Want,int self) {
		int min=99;
		int targetID=0;
		foreach(int key in Want.Keys) {
		    if(Want[key].isDead) continue;
			int o = Mathf.Abs(self - key);
			if(min>o) {
			    min=o;
                targetID=key;
			}
		}
		return targetID;
	}
	/// <summary>
	/// Spawns a projectile at from, scales it to 0.17, and gives it the target, the damage to show
	/// and speed 2 through an EffectMove component.
	/// </summary>
	protected void EffectAttack(Transform from,Transform to,int hit,EffectMng.EffType ty) {
        Base.Log("creat attack...");
        GameObject g=EffectMng.s_instance.Create(ty,from.position);

        EffectMove move = g.AddComponent(typeof(EffectMove)) as EffectMove;
        g.transform.position=from.position;
        g.transform.localScale = new Vector3(0.17f, 0.17f, 1f);
		move.to=to.position;
		move.hit=hit;
		move.speed=2;
	}
    /// <summary>
    /// Plays the clear sound and a frame effect at a removed piece.
    /// </summary>
    protected void EffectSlotBleak(Vector3 pos) {
        MusicMng.s_instance.PlayEffect("xiaochusheng");
        GameObject g=EffectMng.s_instance.Create(EffectMng.EffType.att_frame,pos);
    }
    /// <summary>
    /// Sends a ball from a cleared piece to a card at speed 2.5. It shows no hit number, and
    /// isTruePos is set because both ends are world positions.
    /// </summary>
    protected void EffectCollect(Vector3 from,Vector3 to) {
        GameObject g=EffectMng.s_instance.Create(EffectMng.EffType.att_ball2,from);
        
        EffectMyMove move = g.AddComponent(typeof(EffectMyMove)) as EffectMyMove;
        
		move.to=to;
		move.isAddHit=false;
		move.speed=2.5f;
        move.isTruePos=true;
	}
    
	/// <summary>
	/// Picks the impact effect from the type: 1 to 5 are element hits, 6 is a heal with its sound,
	/// and 11 to 15 are the skill versions. Any other value shows nothing.
	/// </summary>
	protected void EffectHit(int type,Vector3 pos) {
        Base.Log("==========EffectHit=========="+(SlotType)type);
        Vector3 p=new Vector3(pos.x,pos.y,pos.z);
        if(type==5) {
            EffectMng.s_instance.CreateAtkEff(EffectMng.AtkEff.dark_nor,p);
        }
        else if(type==2) {
            EffectMng.s_instance.CreateAtkEff(EffectMng.AtkEff.fire_nor,p);
        }
        else if(type==6) {
            EffectMng.s_instance.CreateAtkEff(EffectMng.AtkEff.hp,p);
            MusicMng.s_instance.PlayEffect("huifu");
        }
        else if(type==4) {
            EffectMng.s_instance.CreateAtkEff(EffectMng.AtkEff.light_nor,p);
        }
        else if(type==3) {
            EffectMng.s_instance.CreateAtkEff(EffectMng.AtkEff.thunder_nor,p);
        }
        else if(type==1) {
            EffectMng.s_instance.CreateAtkEff(EffectMng.AtkEff.water_nor,p);
        }
        else if(type==15) {
            EffectMng.s_instance.CreateAtkEff(EffectMng.AtkEff.dark,p);
        }
        else if(type==11) {
            EffectMng.s_instance.CreateAtkEff(EffectMng.AtkEff.water,p);
        }
        else if(type==12) {
            EffectMng.s_instance.CreateAtkEff(EffectMng.AtkEff.fire,p);
        }
        else if(type==14) {
            EffectMng.s_instance.CreateAtkEff(EffectMng.AtkEff.light,p);
        }
        else if(type==13) {
            EffectMng.s_instance.CreateAtkEff(EffectMng.AtkEff.thunder,p);
        }
	}
	/// <summary>
	/// Switches back to town music and moves the tutorial to its victory state. Subclasses override
	/// this to add the rest of the ending.
	/// </summary>
	virtual protected void GameOver() {
        MusicMng.s_instance.PlayBg("zhucheng");
        if(UI_Begin.isNewPlayer && UI_Begin.nowState==UI_Begin.NewPlayerState.e_fightUIInfo) {
            UI_Begin.ChangeState(true,this,UI_Begin.NewPlayerState.e_victory);
        }
	}

    override public void MyMoveOver() {}
	/// <summary>
	/// Undoes the defeat offsets and revives every own slot at card hp with the hp buffs, then
	/// gives the turn to the player. maxHP is left unchanged.
	/// </summary>
	virtual public void ReGame() {
        mTrans.localPosition=new Vector3(0,0,0);
        mGame.mSubData.transform.localPosition=new Vector3(0,0,50f);
		foreach(int key in mSelf.Keys) {
            mSelf[key].isDead=false;
			int id=0;
            
            Msg_Card card = UI_ChooseFriend.nowFriend.card;
            // Slot 6 keeps the friend card; other slots read their bag key from mNowTeam again.
            if(key!=6) {
                id=UI_CardTeam.mNowTeam[key];
                card=UI_Bag.mCardList[id];
            }
            
            // Here the buffs multiply: card hp 1000 with a guild buffUp of 20 and the item buff
            // gives 1000×1.2×1.1 = 1320. The passive and the tutorial override are not applied.
            float f=VGet.Card_Hp(card);
            if(UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_g_hp)) {
                f*=(1f+DataMng.mCalraVik4[2].buffUp*0.01f);
            }
            if(UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_i_hp)) {
                f*=(1.1f);
            }
			mSelf[key].hp = (int)f;
			mSelf[key].slider = mTrans.Find("my"+key+"/hpProgress").GetComponent<UISlider>();
			mSelf[key].slider.sliderValue = 1;
			mSelf[key].lbHP = mTrans.Find("my"+key+"/Label").GetComponent<UILabel>();
			mSelf[key].lbHP.text=mSelf[key].hp+string.Empty;
			mSelf[key].pos.gameObject.SetActive(true);
		}
		mGame.mType=UI_FightGame.GameType.e_myTurn;
        mGame.SetNotMove(false);
	}
    /// <summary>
    /// The base version only caches the board and its transform if they are missing. ChangeColor
    /// calls it for each recoloured slot, so overrides can redraw that slot.
    /// </summary>
    virtual public void SetOneSlot(int slot) {
        if(mGame==null || mGameTrans== null) {
            mGame=(UI_FightGame)DataMng.s_instance.mUI["UI_FightGame"];
            mGameTrans=mGame.mSubData.transform;
        }
    }
    /// <summary>
    /// Returns screen and board to x 0, rebuilds the enemies and starts a player turn. mGameTrans
    /// must already be set through SetOneSlot.
    /// </summary>
    virtual public void ReSetPos() {
        mTrans.localPosition=new Vector3(0,0,mTrans.localPosition.z);
        mGameTrans.localPosition=new Vector3(0,0,mGameTrans.localPosition.z);
        CreateOther();
        mGame.mType=UI_FightGame.GameType.e_myTurn;
        mGame.SetNotMove(false);
    }
    /// <summary>
    /// Replaces any skill already under head. Skills whose isBeSkill is true get an icon in the own
    /// row, and the icon's number is kept in myIcon.
    /// </summary>
    protected void InitAllSkill(int skillID,int head) {
        mySkills[head]=new FightSkill();
        mySkills[head].Init(head,skillID,this);
        if(mySkills[head].isBeSkill()) {
            AddMyIcon(DataMng.mSkill[mySkills[head].mID].iconMy);
            mySkills[head].myIcon=iconCount;
            iconCount++;
        }
    }
    /// <summary>
    /// Portrait click. A usable skill opens a confirm dialog with id 100+head; CallBackMsg
    /// subtracts 100 and calls UseSkill.
    /// </summary>
    protected void WantUseSkill(int head) {
        if(!mySkills.ContainsKey(head)) {
            Base.LogError("====>>>"+head);
            return;
        }
        if(mySkills[head].isCanUse()) {
            UI_Msg2.s_instance.ShowMsg(this,100+head,DataMng.mSkill[mySkills[head].mID].name+"\n"+DataMng.mSkill[mySkills[head].mID].cmd);
            if(UI_Begin.isNewPlayer) {
                mTrans.FindChild("tip").gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Skills with isBeSkill are used directly. Usable skills lower their raised portrait, start
    /// wait time if timed, and add own or enemy icons unless the icon name is "0".
    /// </summary>
    protected void UseSkill(int head) {
        if(mySkills[head].isBeSkill()) {
            mySkills[head].Use();
            MusicMng.s_instance.PlayEffect("jinengGongji");
        }
        if(mySkills[head].isCanUse()) {
            // Undoes the 20-unit raise from UpdateSkillRound; the y test keeps a card that was
            // never raised from being lowered.
            if(mSelf[head].pos.localPosition.y>110) {
                mSelf[head].pos.localPosition-=new Vector3(0f,20f,0f);
            }
            mySkills[head].Use();
            MusicMng.s_instance.PlayEffect("jinengGongji");
            if(DataMng.mSkill[mySkills[head].mID].isTime>0) {
                mGame.SetWaitTime(DataMng.mSkill[mySkills[head].mID].effCount);
            }
            if(DataMng.mSkill[mySkills[head].mID].iconMy!="0") {
                AddMyIcon(DataMng.mSkill[mySkills[head].mID].iconMy);
                mySkills[head].myIcon=iconCount;
                iconCount++;
                Base.Log("use my=="+DataMng.mSkill[mySkills[head].mID].iconMy);
            }
            if(DataMng.mSkill[mySkills[head].mID].iconOther!="0") {
                AddOtherIcon(DataMng.mSkill[mySkills[head].mID].iconOther);
                mySkills[head].oIcon=iconCount;
                iconCount++;
                Base.Log("usr other="+DataMng.mSkill[mySkills[head].mID].iconOther);
            }
            // Icon numbers name the icon objects; the counter starts over at 1 when it reaches
            // 10240.
            if(iconCount==10240) {
                iconCount=1;
            }
            // In the tutorial the skill wipes every enemy: hp goes to 0, a zero-power mSelfPower
            // entry is added under each enemy key, and 9999 projectiles fly from slot 1.
            if(UI_Begin.isNewPlayer) {
                foreach(int key in mOther.Keys) {
                    mOther[key].hp=0;
                    mSelfPower[key]=0;
                    EffectAttack(mSelf[1].pos,mOther[key].pos,9999,EffectMng.EffType.att_ball);
                    EffectHit(mSelf[1].type,mOther[key].pos.position);
                    MusicMng.s_instance.PlayEffect("gongji");
                }
            }
        }
    }
    /// <summary>
    /// Next icon number, shared by the own and enemy rows so DeleteIcon can use one id for both.
    /// </summary>
    int iconCount=1;
    /// <summary>
    /// Template icon found and hidden in Show. The icon methods copy it, so Show must run before
    /// any skill is created.
    /// </summary>
    private Transform clone;
    /// <summary>
    /// Caster slot of the last HitOther or HitOtherAll, read one second later by the delayed
    /// refresh.
    /// </summary>
    private int skillSlot;
    /// <summary>
    /// The own row grows right by 35 per existing child; with 2 children the new icon sits at x 70.
    /// </summary>
    protected void AddMyIcon(string icon) {
        int childCount=mTrans.Find("posMy").GetChildCount();
        int space=35;
        Vector3 pos=new Vector3(0f,0f,0f);
        Transform obj=Object.Instantiate(clone) as Transform;
        obj.gameObject.SetActive(true);
        obj.GetComponent<UISprite>().spriteName=icon;
        obj.parent=mTrans.Find("posMy");
        obj.localScale=clone.localScale;
        obj.name="mm"+iconCount;
        pos.x+=(space*childCount);
        obj.localPosition=pos;
    }
    /// <summary>
    /// The enemy row grows left: with 2 children the new icon sits at x −70.
    /// </summary>
    protected void AddOtherIcon(string icon) {
        Base.Log("add other icon=="+icon);
        int childCount=mTrans.Find("posOther").GetChildCount();
        int space=35;
        Vector3 pos=new Vector3(0f,0f,0f);
        Transform obj=Object.Instantiate(clone) as Transform;
        obj.gameObject.SetActive(true);
        obj.parent=mTrans.Find("posOther");
        obj.localScale=clone.localScale;
        obj.GetComponent<UISprite>().spriteName=icon;
        obj.name="o"+iconCount;
        pos.x-=(space*childCount);
        obj.localPosition=pos;
    }
    /// <summary>
    /// Destroy is deferred to the end of the frame, so the removed icon is still counted in the
    /// loops below. Its x equals delX, so it is not shifted. The icons beyond it close the gap by 35.
    /// </summary>
    public void DeleteIcon(int id) {
        Transform parent=mTrans.FindChild("posOther");
        int delSlot=-1;
        float delX=0f;
        int space=35;
        // Searches by name "o"+id; delX keeps the matched icon's x.
        for(int i=0;i<parent.GetChildCount();i++) {
            Base.Log("delete icon11=="+id+"==find="+parent.GetChild(i).name);
            if(parent.GetChild(i).name=="o"+id) {
                delSlot=i;
                delX=parent.GetChild(i).localPosition.x;
                break;
            }
        }
        if(delSlot>-1) {
            Object.Destroy(parent.GetChild(delSlot).gameObject);
            for(int i=0;i<parent.GetChildCount();i++) {
                Vector3 pos=parent.GetChild(i).localPosition;
                // The enemy row grows leftwards, so icons left of the removed one shift right by
                // 35.
                if(pos.x<delX) {
                    pos.x+=space;
                    parent.GetChild(i).localPosition=pos;
                }
            }
        }
        
        
        // The own row is searched next with the same id. delX is reused and overwritten only on a
        // match.
        delSlot=-1;
        parent=mTrans.FindChild("posMy");
        for(int i=0;i<parent.GetChildCount();i++) {
            Base.Log("delete icon22=="+id+"==find="+parent.GetChild(i).name);
            if(parent.GetChild(i).name=="mm"+id) {
                delSlot=i;
                delX=parent.GetChild(i).localPosition.x;
                break;
            }
        }
        if(delSlot>-1) {
            Object.Destroy(parent.GetChild(delSlot).gameObject);
            for(int i=0;i<parent.GetChildCount();i++) {
                Vector3 pos=parent.GetChild(i).localPosition;
                // The own row grows rightwards. With icons at 0, 35 and 70, removing 35 moves the
                // last one to 35.
                if(pos.x>delX) {
                    pos.x-=space;
                    parent.GetChild(i).localPosition=pos;
                }
            }
        }
    }
    /// <summary>
    /// Advances every skill's counter and raises the portrait of each usable skill by 20, once. The
    /// tutorial zeroes slot 1's counter first, which needs a skill under key 1.
    /// </summary>
    protected void UpdateSkillRound() {
        if(UI_Begin.isNewPlayer) {
            mySkills[1].mCount=0;
        }
        foreach(int key in mySkills.Keys) {
            mySkills[key].UpdateCount();
            if(mySkills[key].isCanUse()) {
                Base.Log("--->>>>"+mSelf[key].pos.localPosition.y);
                // The 110 limit stops repeated rounds from raising a ready card again; UseSkill
                // lowers it when the skill fires.
                if(mSelf[key].pos.localPosition.y<110) {
                    Base.Log("===>>>ok");
                    mSelf[key].pos.localPosition+=new Vector3(0f,20f,0f);
                    MusicMng.s_instance.PlayEffect("jineng");
                    if(UI_Begin.isNewPlayer && UI_Begin.nowState==UI_Begin.NewPlayerState.e_fightUIInfo) {
                        mTrans.FindChild("posNewPlayer").gameObject.SetActive(true);
                        mTrans.Find("posNewPlayer/lbInfo").GetComponent<UILabel>().text=Base.GetLocMsg("UI_Fight_Info2");
                        nowStep=NewPlayerStep.e_step2;
                    }
                }
                
            }
        }
    }
	void UpdateSkillTime() {
		foreach(int key in mySkills.Keys) {
            mySkills[key].UpdateTime();
		}
	}
	/// <summary>
	/// Resets the panels, counters and the board reference, then creates skills and both sides.
	/// clone is looked up before CreateTeam because InitAllSkill may copy it for an icon.
	/// </summary>
	override public void Show() {
		base.Show();
        mTrans.FindChild("posNewPlayer").gameObject.SetActive(false);
        mTrans.FindChild("tip").gameObject.SetActive(false);
        mTrans.FindChild("btnHelp").gameObject.SetActive(false);
        if(UI_Begin.isNewPlayer && UI_Begin.nowState==UI_Begin.NewPlayerState.e_fightUIInfo) {
            nowStep=NewPlayerStep.e_step1;
            mTrans.FindChild("posNewPlayer").gameObject.SetActive(true);
            mTrans.Find("posNewPlayer/lbInfo").GetComponent<UILabel>().text=Base.GetLocMsg("UI_Fight_Info1");
            UI_CalraVikMain.nowGameID=101;
        }
        if(!UI_FightGame.synolinTest && UI_FightGame.mUIType!=UI_FightGame.FightType.e_pve)
        mTrans.FindChild("lbTitle").GetComponent<UILabel>().text=DataMng.mGameDic[UI_CalraVikMain.nowGameID].name;
		allHit=0;
		mRound=0;
		mGame=(UI_FightGame)DataMng.s_instance.mUI["UI_FightGame"];
		Base.Log("pve show..");
        clone=mTrans.Find("icon1");
        clone.gameObject.SetActive(false);
        
        // Test mode loads six fixed skills and skips building both sides.
        if(UI_FightGame.synolinTest) {
            InitAllSkill(109,1);
            InitAllSkill(106,2);
            InitAllSkill(243,3);
            InitAllSkill(114,4);
            InitAllSkill(103,5);
            InitAllSkill(103,6);
        }
        Base.Log("is boss false");
        MusicMng.s_instance.PlayBg("zhandou");
        if(!UI_FightGame.synolinTest) {
            CreateOther();
            CreateTeam();
        }
        // The shared static power map is cleared so no power from an earlier battle carries into
        // this one.
        mSelfPower.Clear();
	}
	
	override public void NClick(string cmd) {
		base.NClick(cmd);
		
		// Commands starting "my" carry the slot in their third character, so "my3" asks to use
		// slot 3's skill. Clicks count only during the player's turn.
		if(cmd.IndexOf("my")==0) {
			if(mGame.mType!=UI_FightGame.GameType.e_myTurn) {
				return;
			}
			WantUseSkill(int.Parse(cmd.Substring(2,1)));
		}
		else if(cmd=="btnReturn") {
            // The tutorial ignores the return button; otherwise a confirm dialog with id 5555 is
            // shown.
            if(UI_Begin.isNewPlayer) {
                return;
            }
            UI_Msg2.s_instance.ShowMsg(this,5555,Base.GetLocMsg("UI_Fight_drop"));
		}
	}
    /// <summary>
    /// Ignores "no" answers and ids below 100. Id 5555 leaves the battle for the city; any other id
    /// maps back to a slot, so 103 uses slot 3's skill.
    /// </summary>
    override public void CallBackMsg(int id,bool isYes) {
        base.CallBackMsg(id,isYes);
        if(!isYes || id<100) {
            return;
        }
        if(id==5555) {
            Base.Log("set over");
            Hide();
            DataMng.s_instance.mUI["UI_Main"].Show();
            DataMng.s_instance.mUI["UI_FightGame"].Hide();
            UI_MapControl.s_instance.Change(UI_MapControl.MapType.e_city);
            MusicMng.s_instance.PlayBg("zhucheng");
            UI_Hit2.s_instance.Over();
        }
        else {
          // Ids from WantUseSkill are 100+head, so this gives back the head slot.
          UseSkill(id-100);
        }
    }
	
	/// <summary>
	/// Forwards the pause to every skill.
	/// </summary>
	public void StopTime() {
		foreach(int id in mySkills.Keys) {
			mySkills[id].StopTime();
        }
    }
    /// <summary>
    /// Skill hit on the nearest living enemy. The caster's card attack (10 in test mode) is
    /// multiplied by GetMyAddHit and then adjusted by the skill element against the target: atk 800
    /// with a multiplier of 1.3 gives 1040 before the adjustment.
    /// </summary>
    public void HitOther(int mySlot,int type) {
        int tar=FindTarget(mOther,mySlot);
        int atkNum=10;
        if(!UI_FightGame.synolinTest) {
            if(mySlot!=6) {
                int cid=mSelf[mySlot].cardID;
                atkNum=VGet.Card_Atk(UI_Bag.mCardList[cid]);
            }
            else {
                atkNum=VGet.Card_Atk(UI_ChooseFriend.nowFriend.card);
            }
        }
        // The skill type, not the caster's own element, decides the element adjustment and the
        // impact effect (type+10).
        float f=atkNum*GetMyAddHit(mySlot);
        int skillAtk = VGet.Check_Attack_Up((int)f, type, mOther[tar].type);
        Base.Log("原始伤害="+f+",伤害值="+skillAtk+",位置="+mySlot+"，属性="+type);
        mOther[tar].hp -= skillAtk;
        mOther[tar].pos.GetComponent<Eff_Shake>().ShakeOther();
        allHit+=skillAtk;
        EffectAttack(mSelf[mySlot].pos,mOther[tar].pos,skillAtk,EffectMng.EffType.att_ball);
        EffectHit(type+10,mOther[tar].pos.position);
        skillSlot=mySlot;
        // The target's bar and death check wait 1 second for the projectile to arrive.
        Invoke("LaterSkillAttack",1f);
    }
    /// <summary>
    /// Same calculation as HitOther, done once per living enemy against each enemy's element. The
    /// refresh runs once for all of them after 1 second.
    /// </summary>
    public void HitOtherAll(int mySlot,int type) {
        foreach(int key in mOther.Keys) {
            if(mOther[key].isDead) continue;
            int atkNum=10;
            if(!UI_FightGame.synolinTest) {
                if(mySlot!=6) {
                    int cid=mSelf[mySlot].cardID;
                    atkNum=VGet.Card_Atk(UI_Bag.mCardList[cid]);
                }
                else {
                    atkNum=VGet.Card_Atk(UI_ChooseFriend.nowFriend.card);
                }
            }
            float f=atkNum*GetMyAddHit(mySlot);
            int skillAtk = VGet.Check_Attack_Up((int)f, type, mOther[key].type);
            
            Base.Log("原始伤害="+f+",伤害值="+skillAtk+",位置="+mySlot+"，属性="+type);
            // The tutorial adds 9999 so every enemy falls to this hit.
            if(UI_Begin.isNewPlayer) {
                skillAtk+=9999;
            }
            mOther[key].hp -= skillAtk;
            mOther[key].pos.GetComponent<Eff_Shake>().ShakeOther();
            allHit+=skillAtk;
            EffectAttack(mSelf[mySlot].pos,mOther[key].pos,skillAtk,EffectMng.EffType.att_ball);
            EffectHit(type+10,mOther[key].pos.position);
        }
        skillSlot=mySlot;
        Invoke("LaterSkillAttackAll",1f);
    }
    /// <summary>
    /// Heals the living own card missing the most hp by the caster's re×addRe, capped at maxHP. A
    /// tie keeps the card found first.
    /// </summary>
    public void HealOne(int mySlot,float addRe) {
        int MaxHit=0;
        int maxPos=0;
        foreach(int key in mSelf.Keys) {
            if(mSelf[key].isDead) continue;
            int hit=mSelf[key].maxHP-mSelf[key].hp;
            if(hit>MaxHit) {
                MaxHit=hit;
                maxPos=key;
            }
        }
        // No living card is missing hp, so nothing is healed.
        if(maxPos==0) return;
        float cre=10f;
        if(!UI_FightGame.synolinTest) {
            if(mySlot!=6) {
                int cid=mSelf[mySlot].cardID;
                cre=VGet.Card_Re(UI_Bag.mCardList[cid]);
            }
            else {
                cre=VGet.Card_Re(UI_ChooseFriend.nowFriend.card);
            }
        }
        cre*=addRe;
        mSelf[maxPos].hp+=(int)(cre);
        UI_Tip.AddHp((int)(cre),mSelf[maxPos].pos.localPosition);
        mSelf[maxPos].hp = mSelf[maxPos].hp >mSelf[maxPos].maxHP ? mSelf[maxPos].maxHP : mSelf[maxPos].hp;
        mSelf[maxPos].lbHP.text=mSelf[maxPos].hp+string.Empty;
        mSelf[maxPos].slider.sliderValue=(float)(mSelf[maxPos].hp)/(float)(mSelf[maxPos].maxHP);
        EffectHit(6,mSelf[maxPos].pos.position);
    }
    /// <summary>
    /// Heals every living own card by the same amount, the caster's re×addRe, capped at maxHP. For
    /// example, re 300 with addRe 1.5 gives 450 each.
    /// </summary>
    public void HealAll(int mySlot,float addRe) {
        float cre=10f;
        if(!UI_FightGame.synolinTest) {
            if(mySlot!=6) {
                // The leader skill's slot 7 has no card record, so it keeps the base recovery of
                // 10, as test mode does.
                if(mySlot!=7) {
                    int cid=mSelf[mySlot].cardID;
                    cre=VGet.Card_Re(UI_Bag.mCardList[cid]);
                    Base.Log("rrrr=="+UI_Bag.mCardList[cid].star);
                }
            }
            else {
                cre=VGet.Card_Re(UI_ChooseFriend.nowFriend.card);
            }
        }
        Base.Log("回血=="+cre+"=====addre=="+addRe);
        cre*=addRe;
        foreach(int key in mSelf.Keys) {
            if(mSelf[key].isDead) continue;
            Base.Log("加血=="+cre+"=="+key);
            mSelf[key].hp+=(int)(cre);
            UI_Tip.AddHp((int)(cre),mSelf[key].pos.localPosition);
            mSelf[key].hp = mSelf[key].hp >mSelf[key].maxHP ? mSelf[key].maxHP : mSelf[key].hp;
            mSelf[key].lbHP.text=mSelf[key].hp+string.Empty;
            mSelf[key].slider.sliderValue=(float)(mSelf[key].hp)/(float)(mSelf[key].maxHP);   
            EffectHit(6,mSelf[key].pos.position);
        }
        
    }
    /// <summary>
    /// Revives the first dead own slot found by the key loop with card hp×addRe and shows it again;
    /// with no dead slot it does nothing.
    /// </summary>
    public void ReLifeOne(int mySlot,float addRe) {
        int pos=0;
        foreach(int key in mSelf.Keys) {
            if(mSelf[key].isDead) {
                pos=key;
                break;
            }
        }
        if(pos==0) return;
        mSelf[pos].isDead=false;
        int cid=mSelf[pos].cardID;
        Base.Log("===="+pos+"=="+cid+"==="+skillSlot);
        int chp=0;
        if(pos!=6) {
            chp=VGet.Card_Hp(UI_Bag.mCardList[cid]);
        }
        else {
            chp=VGet.Card_Hp(UI_ChooseFriend.nowFriend.card);
        }
        // For example, card hp 2000 with addRe 0.5 revives at 1000.
        float f=chp*addRe;
        mSelf[pos].hp = (int)f;
        mSelf[pos].slider = mTrans.Find("my"+pos+"/hpProgress").GetComponent<UISlider>();
        mSelf[pos].slider.sliderValue = 1;
        mSelf[pos].lbHP = mTrans.Find("my"+pos+"/Label").GetComponent<UILabel>();
        mSelf[pos].lbHP.text=mSelf[pos].hp+string.Empty;
        mSelf[pos].pos.gameObject.SetActive(true);
    }
    /// <summary>
    /// Refreshes the enemy nearest the caster. That enemy is still not flagged dead, so a killed
    /// target is found here and hidden by LaterShowOther.
    /// </summary>
    private void LaterSkillAttack() {
        int other=FindTarget(mOther,skillSlot);
        if(!mOther.ContainsKey(other))
            return;
        if(mOther[other].isDead) {
            Base.Log("other dead=="+other);
            return;
        }
        LaterShowOther(other);
    }
    /// <summary>
    /// Refreshes every enemy not already flagged dead. Each call checks for victory again.
    /// </summary>
    private void LaterSkillAttackAll() {
        foreach(int key in mOther.Keys) {
            if(mOther[key].isDead) {
                Base.Log("other dead=="+key);
                continue;
            }
            LaterShowOther(key);
        }
    }
    /// <summary>
    /// Hides or refreshes one enemy, then checks for victory. The board stays locked after
    /// victory and is unlocked otherwise.
    /// </summary>
    private void LaterShowOther(int to) {
        if(mOther[to].hp<=0) {
            mOther[to].pos.gameObject.SetActive(false);
            mOther[to].isDead=true;
            Base.Log("other hide=="+to);
        }
        else {
            mOther[to].lbHP.text=string.Empty;
            mOther[to].slider.sliderValue=(float)(mOther[to].hp)/(float)(mOther[to].maxHP);
        }
        bool isComputerDead=true;
        foreach(int o in mOther.Keys) {
            if(!mOther[o].isDead) {
                isComputerDead=false;
                break;
            }
        }
        if(isComputerDead) {
            Base.Log("computer lost "+UI_FightGame.mUIType);
            mGame.mType=UI_FightGame.GameType.e_over;
            Invoke("GameOver",2f);
            mGame.SetNotMove(true);
        }
        else {
            mGame.SetNotMove(false);
        }
    }
    /// <summary>
    /// Attack multiplier for skill hits: 1 plus the guild buffUp percent, 0.1 for the item buff,
    /// every skill's addAllHit, and the summed element bonus that matches the caster's element.
    /// buffUp 20, addAllHit 0.1 and a fire bonus of 0.3 give 1.6 for a fire card.
    /// </summary>
    protected float GetMyAddHit(int mySlot) {
        float adds=1f;
        
        if(UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_g_atk)) {
            adds+=(DataMng.mCalraVik4[1].buffUp*0.01f);
        }
        if(UI_MyInfo.mBuff.ContainsKey(UI_MyInfo.Buff.Buff_i_atk)) {
            adds+=0.1f;
        }
        // Bonuses are summed per element over all skills, and only the sum for the caster's
        // element is added.
        float wat=0f,fir=0f,thu=0f,lig=0f,dar=0f;
        foreach(int key in mySkills.Keys) {
            adds+=mySkills[key].addAllHit;
            
            wat+=mySkills[key].mWater;
            fir+=mySkills[key].mFire;
            thu+=mySkills[key].mThunder;
            lig+=mySkills[key].mLight;
            dar+=mySkills[key].mDark;
        }
        if(mSelf[mySlot].type==1) {
            adds+=wat;
        }
        else if(mSelf[mySlot].type==2) {
            adds+=fir;
        }
        else if(mSelf[mySlot].type==3) {
            adds+=thu;
        }
        else if(mSelf[mySlot].type==4) {
            adds+=lig;
        }
        else if(mSelf[mySlot].type==5) {
            adds+=dar;
        }        
        return adds;
    }
    /// <summary>
    /// Incoming-damage multiplier: 1 minus every skill's downHit and minus the summed reduction for
    /// the enemy's element, floored at 0.
    /// </summary>
    protected float GetOtherAddHit(int otherSlot) {
        float adds=1f;
        float wat=0f,fir=0f,thu=0f,lig=0f,dar=0f;
        foreach(int key in mySkills.Keys) {
            adds-=mySkills[key].downHit;
            
            wat+=mySkills[key].mDown1;
            fir+=mySkills[key].mDown2;
            thu+=mySkills[key].mDown3;
            lig+=mySkills[key].mDown4;
            dar+=mySkills[key].mDown5;
        }
        if(mOther[otherSlot].type==1) {
            adds-=wat;
        }
        else if(mOther[otherSlot].type==2) {
            adds-=fir;
        }
        else if(mOther[otherSlot].type==3) {
            adds-=thu;
        }
        else if(mOther[otherSlot].type==4) {
            adds-=lig;
        }
        else if(mOther[otherSlot].type==5) {
            adds-=dar;
        }        
        // With reductions of 0.5 and 0.7 the raw value is −0.2, so 0 is returned and the enemy
        // deals no damage.
        return adds<0?0:adds;
    }
    /// <summary>
    /// Turns every board slot of type from into type to, playing a break effect and redrawing each
    /// changed slot through SetOneSlot.
    /// </summary>
    public void ChangeColor(int from,int to) {
        foreach(int key in mGame.mSlots.Keys) {
            if(mGame.mSlots[key].type==from) {
                mGame.mSlots[key].type=to;
                EffectSlotBleak(mGame.mSlots[key].trans.position);
                SetOneSlot(key);
            }
        }
    }

    /// <summary>
    /// Sends ids 1001 to 1007 to the matching board delete method. Any other id does nothing, and
    /// nothing runs once mTrans is null.
    /// </summary>
    public void UseSkill9(int id) {
        if(mTrans==null) return;
        if(id==1001) {
            mGame.Delete901();
        }
        else if(id==1002) {
            mGame.Delete902();
        }
        else if(id==1003) {
            mGame.Delete903();
        }
        else if(id==1004) {
            mGame.Delete904();
        }
        else if(id==1005) {
            mGame.Delete905();
        }
        else if(id==1006) {
            mGame.Delete906();
        }
        else if(id==1007) {
            mGame.Delete907();
        }
    }
}
