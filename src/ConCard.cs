/*
 * Plain field record for one card's configuration: identity, star values, base and added attack,
 * HP and Re stats, experience, money, cost, type, and skill and leader ids.
 */
using UnityEngine;

public class ConCard
{
	public int id;
	public string name;
	public int star;
	public int pro;
	
	public int addStar;
	
	public int round;
	public int addMoney;
	
	public float baseAtt;
	public float addAtt;
	public float addAttBoss;
	
	public float baseHp;
	public float addHp;
	public float addHpBoss;
	
	public float baseRe;
	public float addRe;
	
	public float upExp;
	public float selfExp;
	
	public float saleMoney;
	public float comMoney;
	
	public int cost;
	public int type;
	
	//对主角卡技能描述
	public string selfInfo;
	
	public int skillID;
	
	public int leaderID;
}
