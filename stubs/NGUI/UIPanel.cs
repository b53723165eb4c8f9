// Stand-in for NGUI's UIPanel: the group that draws and clips the widgets under it.
// Nothing is drawn; the values the game sets are kept.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	/// <summary>Draw order of the whole panel relative to other panels.</summary>
	public int depth;

	/// <summary>Clip rectangle: center x, center y, width, height in the panel's local space.</summary>
	public Vector4 baseClipRegion;
}
