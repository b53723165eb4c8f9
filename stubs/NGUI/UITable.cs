// Stand-in for NGUI's UITable: lays its children out in a table whose cells fit each child's size.
// Setting repositionNow makes the next Update call Reposition (CList sets it). A child's size is the
// box around the widgets (UILabel, UISprite, UITexture, ...) in its active subtree, from their width,
// height, pivot, positions and scales. Children - active ones only unless hideInactive is off; by
// name if sorted - fill rows of `columns` cells (0 = all in one row); a column is as wide as its
// widest child, a row as high as its highest; padding is added on each side of every cell. Rows go
// down from the table's origin (direction Down) or up (direction Up); a child keeps its own z.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public enum Direction
	{
		Down,
		Up,
	}

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Vector2 padding = new Vector2(0f, 0f);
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

	struct Box
	{
		public float xMin, xMax, yMin, yMax;
		public bool any;
	}

	public void Reposition()
	{
		List<Transform> list = UIGrid.Children(transform, hideInactive, sorted);
		if (list.Count == 0) return;

		int cols = columns > 0 ? columns : list.Count;
		int rows = (list.Count + cols - 1) / cols;
		Box[] boxes = new Box[list.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < list.Count; ++i)
		{
			Box b = new Box();
			Vector3 s = list[i].localScale;
			Measure(list[i], 0f, 0f, s.x, s.y, ref b, true);
			boxes[i] = b;
			float w = b.xMax - b.xMin, h = b.yMax - b.yMin;
			if (w > colWidth[i % cols]) colWidth[i % cols] = w;
			if (h > rowHeight[i / cols]) rowHeight[i / cols] = h;
		}

		float y = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols; ++c)
			{
				int i = r * cols + c;
				if (i >= list.Count) break;
				Box b = boxes[i];
				float px = x + padding.x - b.xMin;
				float py = direction == Direction.Down ? y - padding.y - b.yMax : y + padding.y - b.yMin;
				list[i].localPosition = new Vector3(px, py, list[i].localPosition.z);
				x += colWidth[c] + padding.x * 2f;
			}
			float step = rowHeight[r] + padding.y * 2f;
			y += direction == Direction.Down ? -step : step;
		}
	}

	/// <summary>Grows b by the widgets of t's active subtree; (ox, oy) is t's origin and (sx, sy) its scale, in the space the child is placed in (less its position).</summary>
	static void Measure(Transform t, float ox, float oy, float sx, float sy, ref Box b, bool isRoot)
	{
		if (!isRoot && !t.gameObject.activeSelf) return;
		UIWidget w = t.GetComponent<UIWidget>();
		if (w != null)
		{
			float ww = w.width * System.Math.Abs(sx), wh = w.height * System.Math.Abs(sy);
			float left, below;
			UIWidget.PivotOffset(w.pivot, out left, out below);
			float x0 = ox - left * ww, y0 = oy - below * wh;
			if (!b.any)
			{
				b.xMin = x0; b.xMax = x0 + ww; b.yMin = y0; b.yMax = y0 + wh; b.any = true;
			}
			else
			{
				if (x0 < b.xMin) b.xMin = x0;
				if (x0 + ww > b.xMax) b.xMax = x0 + ww;
				if (y0 < b.yMin) b.yMin = y0;
				if (y0 + wh > b.yMax) b.yMax = y0 + wh;
			}
		}
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			Vector3 p = c.localPosition;
			Vector3 s = c.localScale;
			Measure(c, ox + p.x * sx, oy + p.y * sy, sx * s.x, sy * s.y, ref b, false);
		}
	}
}
