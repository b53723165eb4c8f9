// Stand-in for NGUI's bitmap font classes UIFont, BMFont and BMGlyph, as far as UI_Chat reads them
// (label.font.bmFont.charSize, GetGlyph(c).advance/height). No font file is loaded: every font
// has the fixed metrics of NGUIText (a wide character is charSize across, any other half of it).
// UIFont is a plain object here, not a component: the game only reaches it through UILabel.font.
public class UIFont
{
	BMFont mFont;

	public UIFont(int charSize)
	{
		mFont = new BMFont(charSize);
	}

	public BMFont bmFont
	{
		get { return mFont; }
	}
}

public class BMFont
{
	int mCharSize;

	public BMFont(int charSize)
	{
		mCharSize = charSize;
	}

	/// <summary>Size the font was made at, in pixels (also each line's height).</summary>
	public int charSize
	{
		get { return mCharSize; }
	}

	/// <summary>Metrics of one character; null for control characters, which have no glyph.</summary>
	public BMGlyph GetGlyph(int index)
	{
		if (index < ' ' || index > char.MaxValue) return null;
		BMGlyph g = new BMGlyph();
		g.index = index;
		g.advance = NGUIText.Advance((char)index, mCharSize);
		g.width = g.advance;
		g.height = mCharSize;
		return g;
	}
}

public class BMGlyph
{
	public int index;
	public int width;
	public int height;
	public int advance;
}
