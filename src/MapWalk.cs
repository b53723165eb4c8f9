//获得AP时，关卡图标移动表
public class MapWalk
{
	/// <summary>
	/// One row per chapter and hint, giving how many steps the level icon moves.
	/// </summary>
	public int id;		// 关卡章ID
	public int pass;		// 关卡提示ID
	public int walk;		// 移动步数
}
