//商品表
public class MallItem
{
	/// <summary>
	/// Plain data row for the shop table, filled field by field from the config data.
	/// </summary>
	public int id;		//商品ＩＤ
	public string name;		// 名称
	public int price;		// 价格
	public int rmb;		// rmb
	public int sale;		// 是否限购
	public int creditNum;		// 信用点购买份数
	public int discount;		// 折扣
	public string function;		// 购买的功能
}
