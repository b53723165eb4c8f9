//地图章表
public class MapInfo
{
	/// <summary>
	/// Each chapter kind pairs a chapter ID with the level that must be cleared first.
	/// </summary>
	public int norId;		// 普通关卡章ID
	public int norPass;		// 普通需要过的关卡
	public int greatId;		// 巨大兽关卡章ID
	public int greatPass;		// 巨大兽需要过的关卡
	public int evilId;		// 恶鬼关卡章ID
	public int evilPass; // 恶鬼需要过的关卡
}
