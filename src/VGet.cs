/*
 * Static formulas for card and player numbers: attribute advantage, sale and upgrade costs,
 * experience, stats, combat power, level caps and AP. Card formulas look up the card's template in
 * DataMng.mCardDic by itemid. Player formulas read DataMng.mPlayer coefficients and the level in
 * UI_MyInfo.selfInfo. MyAtk and CardFight add stats up and weight them by the player's base
 * coefficients.
 */
using UnityEngine;
using protoNet;

public class VGet
{
	public VGet()
	{}
	//属性相克计算，参数：卡牌攻击力，我的属性，等待处理的卡属性
	public static int Check_Attack_Up(int hit, int myPro, int otherPro)
	{
		float zy1 = 1.2f;
		float zy2 = 0.8f;
		float zy = 0;
		// Attributes 1, 2 and 3 form a cycle where each beats the next (1 over 2, 2 over 3, 3 over
		// 1), and 4 beats 5. The winner gets ×1.2, the reverse pairing ×0.8 and every other pair
		// ×1.
		if (myPro == 1 && otherPro == 2)
		{
			zy = zy1;
		}
		else if (myPro == 2 && otherPro == 3)
		{
			
			zy = zy1;
		}
		else if (myPro == 3 && otherPro == 1)
		{
			zy = zy1;
		}
		else if (myPro == 4 && otherPro == 5)
		{
			
			zy = zy1;
		}
		
		else if (myPro == 2 && otherPro == 1)
		{
			zy = zy2;
		}
		else if (myPro == 3 && otherPro == 2)
		{
			
			zy = zy2;
		}
		else if (myPro == 1 && otherPro == 3)
		{
			zy = zy2;
		}
		else if (myPro == 5 && otherPro == 4)
		{
			zy = zy2;
		}
		else
		{
			zy = 1;
		}
		
		zy *= hit;
		
		// Truncates toward zero: hit 100 gives 120 with advantage and 80 with disadvantage.
		return (int)zy;
	}
	//卡牌售卖得钱，参数：卡牌
	public static int Sale_Card_Get_Money(Msg_Card card)
	{
		ConCard cc = DataMng.mCardDic[card.itemid];
		
		// Example: star 3, lv 10, saleMoney 5 gives 3*100 + 5*10 = 350.
		float get = card.star * card.lv * card.lv + cc.saleMoney * card.lv;
		return (int)get;
	}
	//卡牌强化所需金钱，参数：强化的卡牌
	public static int Eat_Card_Need_Money(Msg_Card card)
	{
		ConCard cc = DataMng.mCardDic[card.itemid];
		
		float get = card.lv * card.lv * (card.lv + card.star) + cc.comMoney * card.lv;
		
		return (int)get;
	}
	//卡牌被吃给的自身经验， 参数：被吃掉的卡牌
	public static int Card_Self_Exp(Msg_Card card)
	{
		ConCard cc = DataMng.mCardDic[card.itemid];
		
		// The card's accumulated exp is passed on in full on top of the level-based amount.
		float get = cc.selfExp + card.lv * (card.star + card.lv) * card.lv + card.exp;
		
		return (int)get;
	}
	//卡牌吃消耗的经验，参数：强化的卡牌
	public static int Card_Up_Exp(Msg_Card card)
	{
		ConCard cc = DataMng.mCardDic[card.itemid];
		float get = cc.upExp + card.lv * card.lv * (card.star + card.star * card.star);
		
		return (int)get;
	}
	//卡牌进阶需要的金钱， 参数：进阶的卡牌
	public static int AddStar_Card_Need_Money(Msg_Card card)
	{
		ConCard cc = DataMng.mCardDic[card.itemid];
		
		float get = cc.addMoney * card.star * card.star;
		
		return (int)get;
	}
	
	//卡牌需要的进阶材料，参数：卡牌
	public static int AddStar_Card_Need_Frame(Msg_Card card)
	{
		
		float get = DataMng.mPlayer.baseFrame + card.star * card.star * DataMng.mPlayer.baseFrame;
		
		return (int)get;
	}
	
	//卡牌攻击力，参数：卡牌
	public static int Card_Atk(Msg_Card card)
	{
		ConCard cc = DataMng.mCardDic[card.itemid];

		// Truncating t adds one multiplier step per ten levels (lv 9 gives 1, lv 10 gives 2). With
		// baseAtt 20, star 2, lv 25 and addAtt 4, the result is 40 + 25*4*3 = 340.
		float t = card.lv / 10.0f + 1;
		float get = cc.baseAtt * card.star + card.lv * cc.addAtt * (int)t;
		return (int)get;
	}
	//卡牌血量
	public static int Card_Hp(Msg_Card card)
	{
		ConCard cc = DataMng.mCardDic[card.itemid];
		float t = card.lv / 10.0f + 1;

		float get = cc.baseHp * card.star + card.lv * cc.addHp * (int)t;
		return (int)get;
	}
	//卡牌恢复力， 参数：卡牌
	public static int Card_Re(Msg_Card card)
	{
		ConCard cc = DataMng.mCardDic[card.itemid];
		
		float t = card.lv / 10.0f + 1;

		float get = cc.baseRe *  card.star + card.lv * cc.addRe * (int)t;
		
		return (int)get;
	}
	//卡牌费用， 参数：卡牌
	public static int Card_Cost(Msg_Card card)
	{
		ConCard cc = DataMng.mCardDic[card.itemid];
		
		// Uses the template's star, not the card's current star.
		return cc.cost * cc.star;
	}
	//卡牌当前等级限制
	public static int Card_Now_Star_Max_Level(Msg_Card card)
	{
		
		ConCard cc = DataMng.mCardDic[card.itemid];
		
		// Cap is 30 at star 1 and rises by the template's addStar per extra star: star 3 with
		// addStar 10 gives 50.
		return  30 +(card.star - 1) * cc.addStar;
	}

	public static int Get_Walk_Ap(Map conMap, int area)
	{
		return area / 2 + conMap.ap;
	}

	public static int MyAtk()
	{
		int hp = 0, atk = 0, re = 0;
		// Sums raw hp, attack and recovery over every team slot; each slot value is a key into
		// UI_Bag.mCardList.
		foreach (int k in UI_CardTeam.mCardTeam.Keys)
		{
			//确定要使用的卡牌
			int id = UI_CardTeam.mCardTeam[k];
			
			hp += Card_Hp(UI_Bag.mCardList[id]);
			atk += Card_Atk(UI_Bag.mCardList[id]);
			re += Card_Re(UI_Bag.mCardList[id]);
		}
		
		float get = atk * DataMng.mPlayer.baseAtk + hp * DataMng.mPlayer.baseHp + re * DataMng.mPlayer.baseRe;
		
		return (int)get;
	}

	public static int CardFight(Msg_Card card)
	{
		
		int hp =  Card_Hp(card), atk = Card_Atk(card), re = Card_Re(card);
		float get = atk * DataMng.mPlayer.baseAtk + hp * DataMng.mPlayer.baseHp + re * DataMng.mPlayer.baseRe;
		
		return (int)get;
	}

	public static int Player_Exp()
	{
		int lv = UI_MyInfo.selfInfo.lv;

		int result = 0;

		// Cumulative total from the current level down to 1. Example: lv 2, addExp 0, baseExp 10
		// gives (8+10) + (1+10) = 29. A level of zero or below returns 0.
		while (lv > 0)
		{
			result += lv * lv  * (lv + DataMng.mPlayer.addExp) + DataMng.mPlayer.baseExp;
			lv--;
		}
		return result;
	}
	//当前等级经验
	public static int Player_Exp_NowLv()
	{
		int lv = UI_MyInfo.selfInfo.lv;
		
		// One step of Player_Exp's loop, for the current level alone.
		return lv * lv * (lv + DataMng.mPlayer.addExp) + DataMng.mPlayer.baseExp;
	}

	public static int Player_Friend()
	{
		// Integer division: level 7 adds 3.
		return DataMng.mPlayer.baseFriend + UI_MyInfo.selfInfo.lv / 2 ;
	}

	public static int Player_AP()
	{
		// Example: ap 2 at level 10 gives 120.
		float result = 100 + DataMng.mPlayer.ap * UI_MyInfo.selfInfo.lv;
		return (int)result;
	}
}
