/// <summary>
/// Plain data rows, one class per kind of round table: each holds only public fields and no
/// methods, so every number starts at zero and every string at null until the rows are filled.
/// Classes one to five each carry a roundId, while CalraVik6 has none. Any checks on ranges or on
/// the string fields happen wherever the rows are filled and read.
/// </summary>
public class CalraVik1//单层
{
    public int roundId;//轮数
    public int star;//开始层
    public int end;//结束层
    public int addAtk;//额外增加攻击
    public int growAtk;//每层增加攻击
    public int addHp;//额外增加血量
    public int growHp;//每层增加血量
    public int addBoss;//最后一只boss额外增加的攻击
    public int addExp;//最后一只boss额外增加的经验
    public int bossId;//boss怪物名称
    public string monsters;//怪物
    public int monsterCount;//每只怪物最大属性
    public int maxDrop;//单次掉落1-n的最大数
    public int itemId;//产出卡牌


} 
  
//叠加
public class CalraVik2
{
    public int roundId;
    public int attribute;//选择元素
    public int attack;//攻击力
    public int hp;//血量
    public int bossAttack;//boss攻击
    public int bossHp;//boss血量
    public int cardDrop;//卡牌掉落几率
    /// <summary>
    /// The card list is kept as one unparsed string: entries are separated by | and each entry is
    /// an id and a rate separated by ;.
    /// </summary>
    public string cardList;//特定卡牌:卡牌id;掉落几率	10001;2000000|10005;5000000|10014;3000000
    public int exp1;//经验掉落

    //扫荡奖励
    public int bossId;
    public string monsters;
    public int itemID;
    public int itemCount;

}
//一次
public class CalraVik3
{
    public int roundId;
    public int attack;//攻击力
    public int hp;//血量
    public int bossAttack;//boss攻击力-庶民攻击
    public int bossHp;//boss血量-庶民血量

    //扫荡奖励
    public int bossId;
    public string monsters;


    public int itemId;
    public int maxDrop;
    public int exp;

    public int cardId;//卡牌id
}

public class CalraVik4
{
    public int roundId;
    public int bossId;
    public int attack;
    public int hp;
    public int bossAttack;
    public int bossHp;
    public int attackUp;//增加的攻击
    public int buffUp;//buffId
    public int upType;//buff类型
    public int duration;//持续回合数
    public int cardDrop;//卡牌掉落几率
    /// <summary>
    /// This uses the same id;rate|id;rate layout as CalraVik2.cardList.
    /// </summary>
    public string cardList;//、卡牌id;掉落几率	10001;2000000|10005;5000000|10014;3000000小怪卡牌
    //boss小怪子集
    public string monsters;
}

public class CalraVik5 {
    public int roundId;
    public int bossId;
    public int attack;//攻击力
    public int hp;//血量
    public int bossAttack;//boss攻击
    public int bossHp;//boss血量
    //扫荡奖励
    public string monsters;

	public int yb;
	public int gold;
	public int exp;
	public int piece;
	public int key;
}

/// <summary>
/// Unlike the other rows, this class has no roundId field.
/// </summary>
public class CalraVik6 {
    public int bossHp;
    public int goldTimes;
    public string rankingsReward;
}
