// Stand-in for NGUI's UILabel: a widget printing text, with NGUI's "[RRGGBB]...[-]" colour markup.
// Text is measured with the fixed glyph metrics of NGUIText (no font is loaded); lines are one
// font size high. The overflow method decides the size: ResizeFreely sizes the label to its text,
// ResizeHeight wraps the text at the label's width and makes the height follow it; ShrinkContent
// and ClampContent keep the size the view or the code gave.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	/// <summary>The text shown, markup included.</summary>
	public string text = string.Empty;

	/// <summary>Font size in pixels; also the height of one line.</summary>
	public int fontSize = 20;

	public Overflow overflowMethod = Overflow.ShrinkContent;

	public Effect effectStyle = Effect.None;

	public Color effectColor = Color.black;

	/// <summary>A dynamic (TrueType) font, when the label uses one; kept, not loaded.</summary>
	public Font trueTypeFont;

	[System.NonSerialized] UIFont mFont;

	/// <summary>The bitmap font: one made at this label's font size (fixed metrics, see NGUIText).</summary>
	public UIFont font
	{
		get
		{
			if (mFont == null || mFont.bmFont.charSize != fontSize) mFont = new UIFont(fontSize);
			return mFont;
		}
	}

	/// <summary>The text's printed lines: wrapped at the width for ResizeHeight, Shrink and Clamp; not wrapped for ResizeFreely.</summary>
	List<string> PrintedLines()
	{
		int maxWidth = overflowMethod == Overflow.ResizeFreely ? 0 : mWidth;
		return NGUIText.Wrap(text, fontSize, maxWidth);
	}

	public override int width
	{
		get
		{
			if (overflowMethod != Overflow.ResizeFreely) return mWidth;
			int w = 0;
			List<string> lines = PrintedLines();
			for (int i = 0; i < lines.Count; ++i)
			{
				int lw = NGUIText.LineWidth(lines[i], fontSize);
				if (lw > w) w = lw;
			}
			return w < 2 ? 2 : w;
		}
		set { base.width = value; }
	}

	public override int height
	{
		get
		{
			if (overflowMethod != Overflow.ResizeFreely && overflowMethod != Overflow.ResizeHeight) return mHeight;
			int h = PrintedLines().Count * fontSize;
			return h < 2 ? 2 : h;
		}
		set { base.height = value; }
	}

	/// <summary>
	/// Size the text prints at on one line per '\n' (no wrapping), in pixels at scale 1:
	/// x the widest line, y the lines times the font size. RollMsg uses x as the ticker text's length.
	/// </summary>
	public Vector2 relativeSize
	{
		get
		{
			List<string> lines = NGUIText.Wrap(text, fontSize, 0);
			int w = 0;
			for (int i = 0; i < lines.Count; ++i)
			{
				int lw = NGUIText.LineWidth(lines[i], fontSize);
				if (lw > w) w = lw;
			}
			return new Vector2(w, lines.Count * fontSize);
		}
	}
}
