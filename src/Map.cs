//地图表
public class Map
{
	public int id;		// 关卡ID
	public string name;		// 关卡名称
	public int count;		// 关卡章数
	public int ap;		// 关卡AP消耗
	/// <summary>
	/// Float multipliers applied to monster strength on this level; boss fields scale the boss
	/// separately.
	/// </summary>
	public float addFight;		// 战斗增加
	public float baseAtt;		// 基础加成
	public float addAtt;		// 攻击加成
	public float baseHp;		// 基础加成
	public float addHp;		// 生命加成
	public float addFightBoss;		// BOSS加成
	public float addHpBoss;		// 生命加成
	public int bossID;		// BOSSID
	public int helpID;		// 救援ID
	public int walk;		// 关卡步行步数
	public int minMon;		// 最少怪物数
	public int maxMon;		// 最多怪物数
	public int bossCount;		// 分BOSS关卡数
	public string monsterList;		// 怪物种类
	public string monCmd;		// 怪物行动
	public string cmd;		// 战斗行动模式
	public int helpHit;		// 英灵召唤ID
	/// <summary>
	/// The helpChange through helpHp flags use 0 and 1 as listed in their own comments.
	/// </summary>
	public int helpChange;		// 反击1：怒气计算(0：不是怒气 ，1：怒气)
	public int helpChangeTo;		// 反击2：怒气发动自动技能(0：必出 ， 1：不一定出)
	public int helpAllDead;		// 反击3：全灭时发动自动技能(0：必出 ， 1：不一定出 )
	public int helpOneDead;		// 反击4：英灵死亡时发动自动技能(0：必出 ， 1：不一定出 )
	public int helpHp;		// 反击5：HP为0时发动自动技能(0：必出 ， 1：不一定出 )
}
