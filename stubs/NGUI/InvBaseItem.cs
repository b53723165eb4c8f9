// Stand-in for NGUI's inventory example: InvBaseItem, the kind of an item (a row of the item
// database): its id, name, the slot it is worn in, and the item-level range of items of this kind.
using System.Collections.Generic;

public class InvBaseItem
{
	public enum Slot
	{
		None,
		Weapon,
		Shield,
		Body,
		Shoulders,
		Bracers,
		Boots,
		Trinket,
	}

	/// <summary>Id inside its database (0..65535).</summary>
	public int id16;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;

	public InvBaseItem(int id16, string name, Slot slot, int minItemLevel, int maxItemLevel)
	{
		this.id16 = id16;
		this.name = name;
		this.slot = slot;
		this.minItemLevel = minItemLevel;
		this.maxItemLevel = maxItemLevel;
	}
}
