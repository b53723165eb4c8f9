// Stand-in for NGUI's inventory example: InvEquipment, the items a character wears, one per slot.
// Equip puts an item in its kind's slot and gives back the one it replaced. (NGUI also shows the
// worn item's model at attachment points; there is no renderer, so that part is left out.)
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[System.Enum.GetValues(typeof(InvBaseItem.Slot)).Length];

	/// <summary>
	/// Wears the item in its slot and returns the item that was there (null if none). An item
	/// without a kind or whose kind has no slot cannot be worn: it is given back unchanged.
	/// </summary>
	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null || item.baseItem.slot == InvBaseItem.Slot.None) return item;
		int slot = (int)item.baseItem.slot;
		InvGameItem prev = mItems[slot];
		mItems[slot] = item;
		return prev;
	}
}
