// Stand-in for NGUI's inventory example: InvDatabase, the item database. In NGUI each database is
// a component on a prefab; here the databases are plain objects in InvDatabase.list, which holds
// one built-in database (id 0) of example items: the game only reads list[0].items and FindByID.
// A full item id is (database id << 16) | the item's id16, so the built-in items' ids are their id16.
using System.Collections.Generic;

public class InvDatabase
{
	static InvDatabase[] mList;

	public int databaseID;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	/// <summary>All databases (one built-in one, made on first use).</summary>
	public static InvDatabase[] list
	{
		get
		{
			if (mList == null)
			{
				InvDatabase db = new InvDatabase();
				db.databaseID = 0;
				db.items.Add(new InvBaseItem(1, "Sword", InvBaseItem.Slot.Weapon, 1, 20));
				db.items.Add(new InvBaseItem(2, "Axe", InvBaseItem.Slot.Weapon, 5, 30));
				db.items.Add(new InvBaseItem(3, "Buckler", InvBaseItem.Slot.Shield, 1, 15));
				db.items.Add(new InvBaseItem(4, "Tower Shield", InvBaseItem.Slot.Shield, 10, 40));
				db.items.Add(new InvBaseItem(5, "Leather Vest", InvBaseItem.Slot.Body, 1, 20));
				db.items.Add(new InvBaseItem(6, "Plate Armor", InvBaseItem.Slot.Body, 15, 50));
				db.items.Add(new InvBaseItem(7, "Pauldrons", InvBaseItem.Slot.Shoulders, 5, 35));
				db.items.Add(new InvBaseItem(8, "Bracers", InvBaseItem.Slot.Bracers, 1, 25));
				db.items.Add(new InvBaseItem(9, "Boots", InvBaseItem.Slot.Boots, 1, 25));
				db.items.Add(new InvBaseItem(10, "Amulet", InvBaseItem.Slot.Trinket, 10, 50));
				mList = new InvDatabase[] { db };
			}
			return mList;
		}
	}

	/// <summary>The item kind with this full id, or null.</summary>
	public static InvBaseItem FindByID(int id32)
	{
		int dbID = (id32 >> 16) & 0xFFFF;
		int id16 = id32 & 0xFFFF;
		InvDatabase[] dbs = list;
		for (int d = 0; d < dbs.Length; ++d)
		{
			if (dbs[d].databaseID != dbID) continue;
			List<InvBaseItem> items = dbs[d].items;
			for (int i = 0; i < items.Count; ++i)
			{
				if (items[i].id16 == id16) return items[i];
			}
		}
		return null;
	}
}
