/// <summary>
/// 基本数据状态
/// </summary>
public struct PlayerData
{
   /// <summary>
   /// This is a struct, so each assignment copies lv, name and addCost, and edits made to a copy
   /// are lost.
   /// </summary>
   public int lv;      //等级
   public string name; //名字
   public int addCost;
}
