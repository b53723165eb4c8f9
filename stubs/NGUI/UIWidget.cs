// Stand-in for NGUI's UIWidget: the base of the drawn widgets (UILabel, UISprite, UITexture).
// It holds what the game reads and writes on any widget: color, depth, width, height, pivot.
// There is no renderer: these values are kept for the code and for the host's "show".
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	/// <summary>Which point of the widget its transform's position stands for.</summary>
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	/// <summary>Tint of the widget (alpha included).</summary>
	public Color color = Color.white;

	/// <summary>Draw order inside its panel: higher draws on top.</summary>
	public int depth;

	public Pivot pivot = Pivot.Center;

	/// <summary>Size as the view gives it, in pixels; width/height read these unless a subclass sizes itself.</summary>
	public int mWidth = 100;
	public int mHeight = 100;

	public virtual int width
	{
		get { return mWidth; }
		set { mWidth = value < 2 ? 2 : value; }
	}

	public virtual int height
	{
		get { return mHeight; }
		set { mHeight = value < 2 ? 2 : value; }
	}

	/// <summary>Fraction (0, 0.5 or 1) of the width left of the pivot, and of the height below it.</summary>
	internal static void PivotOffset(Pivot p, out float left, out float below)
	{
		switch (p)
		{
			case Pivot.TopLeft: case Pivot.Left: case Pivot.BottomLeft: left = 0f; break;
			case Pivot.TopRight: case Pivot.Right: case Pivot.BottomRight: left = 1f; break;
			default: left = 0.5f; break;
		}
		switch (p)
		{
			case Pivot.BottomLeft: case Pivot.Bottom: case Pivot.BottomRight: below = 0f; break;
			case Pivot.TopLeft: case Pivot.Top: case Pivot.TopRight: below = 1f; break;
			default: below = 0.5f; break;
		}
	}
}
