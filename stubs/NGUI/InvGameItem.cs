// Stand-in for NGUI's inventory example: InvGameItem, one item a player has - a kind of item
// (InvBaseItem) with its own quality and item level. EquipItems and EquipRandomItem make these
// with a random quality (0..11) and a level within the kind's range.
public class InvGameItem
{
	/// <summary>Twelve grades, worst first.</summary>
	public enum Quality
	{
		Broken,
		Cursed,
		Damaged,
		Worn,
		Sturdy,
		Polished,
		Improved,
		Crafted,
		Superior,
		Enchanted,
		Epic,
		Legendary,
	}

	InvBaseItem mBaseItem;

	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	public InvGameItem(int id, InvBaseItem bi)
	{
		mBaseItem = bi;
	}

	public InvBaseItem baseItem
	{
		get { return mBaseItem; }
	}

	/// <summary>"Quality name" (e.g. "Epic Sword"), or null without a base item.</summary>
	public string name
	{
		get { return mBaseItem == null ? null : quality + " " + mBaseItem.name; }
	}
}
