/*
 * Holds one slot's skill for a fight. Init loads the DataMng.mSkill row and copies its element
 * entries. Use applies each nonzero entry through the shared FightFun and keeps timed modifiers in
 * public fields. UpdateTime or UpdateCount later end the effect through StopSkill, which zeroes
 * those modifiers and removes the status icons. mCount is a cooldown lowered once per UpdateCount.
 * Ids from 201 to 299 are passive and never report usable or in effect.
 */
using UnityEngine;
using protoNet;

public class FightSkill  {

	public int mID;
	int mSlot;
	public int mCount;
	bool isBe;
	bool isUseSkill;
	int effCount;
	bool isTime;
	float timePass;
	FightFun mFun;
	//效果 用的那两个图标
	public int myIcon;
	public int oIcon;

	//技能效果
	//下降伤害
	public float downHit;
	public float addAllHit;
	//承受伤害的倍数
	public float duHit;
	//被眩晕
	public bool isNotMove;
	//属性
	public float mWater;
	public float mFire;
	public float mThunder;
	public float mLight;
	public float mDark;
	//血量扣除属性
	public float mHpWater;
	public float mHpFire;
	public float mHpThunder;
	public float mHpLight;
	public float mHpDark;
	public float mHpAll;
	//下降攻击
	public float mDown1;
	public float mDown2;
	public float mDown3;
	public float mDown4;
	public float mDown5;

	public FightSkill()
	{

	}

	/// <summary>
	/// An id missing from the table returns before any field is set, so mCount stays 0 and isBe
	/// stays false. Zero table entries are skipped, so those fields keep their earlier values.
	/// </summary>
	public void Init(int slot,int id,FightFun ff)
	{
		if(!DataMng.mSkill.ContainsKey(id))
		{
			return;
		}
		mSlot = slot;
		mFun = ff;
		mID = id;
		mCount = DataMng.mSkill[id].reCount;
        isUseSkill = false;
        Debug.Log("skill id==="+id+"===count="+mCount);

        // The bounds are exclusive, so 200 and 300 count as active skills. A passive id is also
        // registered on the FightFun.
        if (id > 200 && id<300)
        {
            Debug.Log("被动技。。。。"+id);
            mFun.mBeSkillID = id;
            isBe = true;
        }
        else {isBe=false;}

		for(int i=0;i<DataMng.mSkill[mID].skillList.Count;i++)
		{
			float v = DataMng.mSkill[mID].skillList[i];
			if(v==0)
			{
				continue;
			}
			// Table indices 21 to 25 hold element values and 26 to 31 hold HP deductions per
			// element; index 21 is fire and 22 is water.
			if(i==21)
			{
				mFire = v;
			}
			else if(i==22)
			{
				mWater = v;
			}
			else if(i==23)
			{
				mThunder = v;
			}
			else if(i==24)
			{
				mLight = v;
			}
			else if(i==25)
			{
				mDark = v;
			}
			else if(i==26)
			{
				mHpFire = v;
			}
			else if(i==27)
			{
				mHpWater = v;
			}
			else if(i==28)
			{
				mHpThunder = v;
			}
			else if(i==29)
			{
				mHpLight = v;
			}
			else if(i==30)
			{
				mHpDark = v;
			}
			else if(i==31)
			{
				mHpAll = v;
			}
		}
	}

	public bool isCanUse()
	{
        if (isBe) { return false; }

		// For example, reCount 3 needs three UpdateCount calls before mCount reaches 0 and the
		// skill can be used again.
		if(mCount==0&&!isUseSkill)
		{
			return true;
		}
		return false;
	}

    public bool isBeSkill() { return isBe; }

	public void Use()
	{
		isUseSkill = true;
		effCount = 0;
		timePass = 0;
		// The cooldown restarts from reCount at the moment of use.
		mCount = DataMng.mSkill[mID].reCount;
		if(DataMng.mSkill[mID].isTime>0)
		{
			isTime = true;
		}
		else
		{
			isTime = false;
		}
		// Ids above 900 skip the entry table and pass 100 plus the id to UseSkill9, so 905 passes
		// 1005.
		if(mID>900)
		{
			mFun.UseSkill9(100+mID);
			return;
		}
		for(int i=0;i<DataMng.mSkill[mID].skillList.Count;i++)
		{
			float v = DataMng.mSkill[mID].skillList[i];
			if(v==0)
			{
				continue;
			}
            // For a new player, the first nonzero entry triggers HitOtherAll with 1 and ends Use,
            // so no other entry applies.
            if (UI_Begin.isNewPlayer) {
                mFun.HitOtherAll(mSlot, 1);
                return;
            }
            Debug.Log("技能序号=="+i+"===值="+v);
			// Indices 0 to 4 hit one target and 5 to 9 hit all targets, each group passing 2, 1,
			// 3, 4, 5 in that order.
			if(i==0)
			{
				mFun.HitOther(mSlot,2);
			}
			else if(i==1)
			{
				mFun.HitOther(mSlot,1);
			}
			else if(i==2)
			{
				mFun.HitOther(mSlot,3);
			}
			else if(i==3)
			{
				mFun.HitOther(mSlot,4);
			}
			else if(i==4)
			{
				mFun.HitOther(mSlot,5);
			}
			else if(i==5)
			{
				mFun.HitOtherAll(mSlot,2);
			}
			else if(i==6)
			{
				mFun.HitOtherAll(mSlot,1);
			}
			else if(i==7)
			{
				mFun.HitOtherAll(mSlot,3);
			}
			else if(i==8)
			{
				mFun.HitOtherAll(mSlot,4);
			}
			else if(i==9)
			{
				mFun.HitOtherAll(mSlot,5);
			}
			else if(i==10)
			{
				mFun.HealOne(mSlot,v);
			}
			else if(i==11)
			{
				mFun.HealAll(mSlot,v);
			}
			else if(i==12)
			{
				mFun.ReLifeOne(mSlot,v);
			}
			else if(i==14)
			{
				// Stored as a remaining factor, so v = 0.3 gives downHit 0.7.
				downHit = 1 - v;
			}
			else if(i==15)
			{
				addAllHit = v;
			}
			else if(i==16)
			{
				// Index 16 pairs with index 17 as the second colour; index 17 has no branch of its
				// own.
				mFun.ChangeColor((int)v,(int)DataMng.mSkill[mID].skillList[i+1]);
			}
			else if(i==18)
			{
				// Indices 18 and 19 both add into duHit, and only StopSkill resets it.
				duHit+= v;
			}
			else if(i==19)
			{
				duHit += v;
			}
			else if(i==20)
			{
				isNotMove = true;
			}
			else if(i==32)
			{
				mDown2 = v;
			}
			else if(i==33)
			{
				mDown1 = v;
			}
			else if(i==34)
			{
				mDown3 = v;
			}
			else if(i==35)
			{
				mDown4 = v;
			}
			else if(i==36)
			{
				mDown5 = v;
			}
		}
	}

	public bool IsEff()
	{
        if (isBe) { return false; }
		return isUseSkill;
	}
	
	public void UpdateTime()
	{
		if(isUseSkill&&isTime&&!isBe)
		{
			timePass +=Time.deltaTime;
			// Timed rows read the table's effCount as seconds, while UpdateCount handles the other
			// rows as a number of calls.
			if(timePass>GetEffCount())
			{
				StopSkill();
				Debug.Log("time stop");
			}
		}
	}

	public void StopTime()
	{
		// Pushes timePass past any duration, so the next UpdateTime stops a timed skill.
		timePass+=999;
	}

	public void UpdateCount()
	{
		mCount--;
		mCount = mCount<0?0:mCount;
		if(isUseSkill&&!isTime)
		{
			effCount++;
			// The test is strictly greater, so effCount 2 ends the effect on the third call.
			if(effCount>GetEffCount())
			{
				StopSkill();
			}
		}
	}

	int GetEffCount()
	{
		return DataMng.mSkill[mID].effCount;
	}

    void StopSkill()
	{
		effCount = 0;
		isUseSkill = false;
		isTime =false;
		//技能效果
		//下降伤害
		downHit = 0;
		addAllHit =0;
		//承受伤害的倍数
		duHit = 0;
		//被眩晕
		isNotMove = false;
		mDown1 = 0;
		mDown2 = 0;
		mDown3 = 0;
		mDown4 = 0;
		mDown5 = 0;
		if(myIcon>0)
		{
			mFun.DeleteIcon(myIcon);
		}
		if(oIcon>0)
		{
			mFun.DeleteIcon(oIcon);
		}
		myIcon = 0;
		oIcon = 0;
	}
}
