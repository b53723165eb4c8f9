using UnityEngine;

/// <summary>
/// This is a fairly simple script that will equip a random item to the player on start. 
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();
			// Quality is drawn from 0 to 11, since Random.Range excludes the upper bound for ints.
			int max = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem item = InvDatabase.FindByID(id);

				if (item != null)
				{
					InvGameItem gi = new InvGameItem(id, item);
					gi.quality = (InvGameItem.Quality)Random.Range(0, max);
					gi.itemLevel = NGUITools.RandomRange(item.minItemLevel, item.maxItemLevel);
					eq.Equip(gi);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}

		// The component removes itself after one run, whether or not any item was equipped.
		Destroy(this);
	}
}
