// Stand-in for NGUI's NGUIText: the text helper. The game calls EncodeColor (for "[RRGGBB]" colour
// markup); the labels and the text list use the internal measuring and wrapping below.
// Glyph metrics are fixed, since no font is loaded: a wide (CJK, full-width) character advances
// a full font size, any other character half of it; every line is one font size high.
// Markup ("[RRGGBB]", "[RRGGBBAA]", "[-]", "[b]" "[/b]" "[i]" "[/i]" "[u]" "[/u]" "[s]" "[/s]") has no width.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUIText
{
	/// <summary>The colour as six hex digits "RRGGBB", for use inside "[...]" markup.</summary>
	public static string EncodeColor(Color c)
	{
		return Channel(c.r) + Channel(c.g) + Channel(c.b);
	}

	static string Channel(float v)
	{
		if (v < 0f) v = 0f;
		if (v > 1f) v = 1f;
		int i = (int)System.Math.Round(v * 255f);
		return i.ToString("X2");
	}

	/// <summary>Length of the markup symbol starting at index, or 0 if none starts there.</summary>
	internal static int SymbolLength(string text, int index)
	{
		if (text[index] != '[') return 0;
		int close = text.IndexOf(']', index + 1);
		if (close < 0) return 0;
		string inner = text.Substring(index + 1, close - index - 1);
		switch (inner)
		{
			case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
				return close - index + 1;
		}
		if (inner.Length != 6 && inner.Length != 8) return 0;
		for (int i = 0; i < inner.Length; ++i)
		{
			if (!System.Uri.IsHexDigit(inner[i])) return 0;
		}
		return close - index + 1;
	}

	/// <summary>The text with its markup removed.</summary>
	internal static string StripSymbols(string text)
	{
		if (string.IsNullOrEmpty(text)) return string.Empty;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; )
		{
			int n = SymbolLength(text, i);
			if (n > 0) { i += n; continue; }
			sb.Append(text[i]);
			++i;
		}
		return sb.ToString();
	}

	internal static bool IsWide(char c)
	{
		return (c >= 0x1100 && c <= 0x115F) || (c >= 0x2E80 && c <= 0xA4CF) || (c >= 0xAC00 && c <= 0xD7A3)
			|| (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFE30 && c <= 0xFE4F) || (c >= 0xFF00 && c <= 0xFF60)
			|| (c >= 0xFFE0 && c <= 0xFFE6);
	}

	/// <summary>How far the pen moves for one character at the given font size.</summary>
	internal static int Advance(char c, int size)
	{
		if (c < ' ') return 0;
		return IsWide(c) ? size : (size + 1) / 2;
	}

	/// <summary>Printed width of one line (no line breaks), markup ignored.</summary>
	internal static int LineWidth(string line, int size)
	{
		int w = 0;
		for (int i = 0; i < line.Length; )
		{
			int n = SymbolLength(line, i);
			if (n > 0) { i += n; continue; }
			w += Advance(line[i], size);
			++i;
		}
		return w;
	}

	/// <summary>
	/// Splits the text into printed lines: at each '\n', and (if maxWidth > 0) wherever the next
	/// character would pass maxWidth - after the last space of the line if there is one (the space
	/// ends that line, so the lines of one paragraph joined give it back), else before that
	/// character. Markup stays in the line it was in.
	/// </summary>
	internal static List<string> Wrap(string text, int size, int maxWidth)
	{
		List<string> lines = new List<string>();
		if (text == null) text = string.Empty;
		string[] paragraphs = text.Replace("\r\n", "\n").Split('\n');
		for (int p = 0; p < paragraphs.Length; ++p)
		{
			string s = paragraphs[p];
			if (maxWidth <= 0)
			{
				lines.Add(s);
				continue;
			}
			int start = 0, width = 0, lastSpace = -1, i = 0;
			while (i < s.Length)
			{
				int n = SymbolLength(s, i);
				if (n > 0) { i += n; continue; }
				char c = s[i];
				int adv = Advance(c, size);
				if (width + adv > maxWidth && i > start && !(c == ' '))
				{
					if (lastSpace > start)
					{
						lines.Add(s.Substring(start, lastSpace + 1 - start));
						start = lastSpace + 1;
					}
					else
					{
						lines.Add(s.Substring(start, i - start));
						start = i;
					}
					lastSpace = -1;
					width = LineWidth(s.Substring(start, i - start), size);
					continue;
				}
				if (c == ' ') lastSpace = i;
				width += adv;
				++i;
			}
			lines.Add(s.Substring(start));
		}
		return lines;
	}
}
