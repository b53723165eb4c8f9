// Stand-in for NGUI's UIGrid: lays its children out in cells. Setting repositionNow makes the next
// Update call Reposition (NList sets it after filling a list). Reposition places the children -
// the active ones only, unless hideInactive is off; by name if sorted, else in sibling order - in
// cells of cellWidth x cellHeight from the grid's origin: Horizontal fills rows left to right
// (maxPerLine per row, 0 = one row) going down; Vertical fills columns top to bottom (maxPerLine per
// column, 0 = one column) going right. A child keeps its own z.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine = 0;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>The children to lay out: the active ones only if hideInactive, by name if sorted.</summary>
	public static List<Transform> Children(Transform t, bool hideInactive, bool sorted)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			if (hideInactive && !c.gameObject.activeSelf) continue;
			list.Add(c);
		}
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}

	public void Reposition()
	{
		List<Transform> list = Children(transform, hideInactive, sorted);

		for (int i = 0; i < list.Count; ++i)
		{
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			Vector3 pos = list[i].localPosition;
			if (arrangement == Arrangement.Horizontal)
				list[i].localPosition = new Vector3(cellWidth * along, 0f - cellHeight * line, pos.z);
			else
				list[i].localPosition = new Vector3(cellWidth * line, 0f - cellHeight * along, pos.z);
		}
	}
}
