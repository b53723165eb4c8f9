using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This example script will equip a random item all equipment slots when clicked.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Collect all the inventory items into an array
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		// Randomly choose an inventory item
		int max = 12;
		int index = Random.Range(0, items.Count);
		InvBaseItem baseItem = items[index];
		// The list index, not the item's own id, is passed as the item id.
		InvGameItem gi = new InvGameItem(index, baseItem);
		gi.quality = (InvGameItem.Quality)Random.Range(0, max);
		gi.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
		equipment.Equip(gi);
	}
}
