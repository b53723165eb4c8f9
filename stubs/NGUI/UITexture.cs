// Stand-in for NGUI's UITexture: a widget drawing one whole texture.
using UnityEngine;

public class UITexture : UIWidget
{
	/// <summary>The texture drawn (a Resources.Load result; null draws nothing).</summary>
	public Texture mainTexture;

	/// <summary>Part of the texture drawn, in UV units; x past 1 wraps (MyUV scrolls it).</summary>
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}
