//战斗背景与战斗背景的关系表
public class MapBG
{
	/// <summary>
	/// Links a map ID to the resource names of its level and battle backgrounds.
	/// </summary>
	public int mapId;		//地图表现
	public string mapBgName;		// 关卡背景图
	public string fightBgName;		// 战斗背景图
}
