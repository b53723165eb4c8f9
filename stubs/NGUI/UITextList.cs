// Stand-in for NGUI's UITextList: a text box of many lines (the chat window) printing into textLabel.
// It keeps the added texts as paragraphs (at most paragraphHistory; the oldest goes first), each
// wrapped into lines at textLabel's width and font size; mTotalLines counts all lines. mScroll (0..1)
// says how far down the lines the view is: 0 shows the first lines, 1 the last; a drag over this
// object (OnDrag) moves it by the lines dragged, upwards towards the last. UpdateVisibleText
// shows the lines that fit in textLabel's height (one line = one font size) in textLabel.
// The game's NTextList subclasses it: it calls Add(text, false), overrides UpdateVisibleText and
// reads textLabel, isValid, mTotalLines, mScroll, mParagraphs; UI_Chat calls Clear and Rebuild.
// When the view sets no textLabel, the UILabel on this object, or else the first one among its
// children, is used.
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
	/// <summary>One added text and its printed lines.</summary>
	protected class Paragraph
	{
		public string text;
		public string[] lines;
	}

	public UILabel textLabel;

	/// <summary>How many paragraphs are kept.</summary>
	public int paragraphHistory = 50;

	// Run-time state, not part of the view: a clone (Instantiate) starts with its own empty list.
	[System.NonSerialized] protected float mScroll = 0f;
	[System.NonSerialized] protected int mTotalLines = 0;
	[System.NonSerialized] protected BetterList<Paragraph> mParagraphs = new BetterList<Paragraph>();

	/// <summary>Whether there is a label to print into.</summary>
	public bool isValid
	{
		get
		{
			if (textLabel == null) textLabel = FindLabel(transform);
			return textLabel != null;
		}
	}

	static UILabel FindLabel(Transform t)
	{
		UILabel lb = t.GetComponent<UILabel>();
		if (lb != null) return lb;
		for (int i = 0; i < t.childCount; ++i)
		{
			lb = FindLabel(t.GetChild(i));
			if (lb != null) return lb;
		}
		return null;
	}

	/// <summary>Removes every paragraph and empties the view.</summary>
	public void Clear()
	{
		mParagraphs.Clear();
		mTotalLines = 0;
		mScroll = 0f;
		UpdateVisibleText();
	}

	/// <summary>Adds a paragraph (dropping the oldest past paragraphHistory); updateVisible also refreshes the view.</summary>
	protected void Add(string text, bool updateVisible)
	{
		if (paragraphHistory > 0)
		{
			while (mParagraphs.size >= paragraphHistory) mParagraphs.RemoveAt(0);
		}
		Paragraph p = new Paragraph();
		p.text = text ?? string.Empty;
		mParagraphs.Add(p);
		Rewrap();
		if (updateVisible) UpdateVisibleText();
	}

	/// <summary>Wraps every paragraph again at the label's current size and refreshes the view.</summary>
	public void Rebuild()
	{
		Rewrap();
		UpdateVisibleText();
	}

	void Rewrap()
	{
		mTotalLines = 0;
		if (!isValid) return;
		for (int i = 0; i < mParagraphs.size; ++i)
		{
			Paragraph p = mParagraphs.buffer[i];
			p.lines = NGUIText.Wrap(p.text, textLabel.fontSize, textLabel.width).ToArray();
			mTotalLines += p.lines.Length;
		}
	}

	/// <summary>Scrolls by the lines dragged (delta in pixels, one line = one font size) and refreshes the view.</summary>
	void OnDrag(Vector2 delta)
	{
		if (!isValid || textLabel.fontSize <= 0) return;
		int hidden = mTotalLines - textLabel.height / textLabel.fontSize;
		if (hidden <= 0) return;
		mScroll = Mathf.Clamp01(mScroll + delta.y / textLabel.fontSize / hidden);
		UpdateVisibleText();
	}

	/// <summary>Prints in textLabel the lines that fit its height, starting at the scroll position.</summary>
	protected virtual void UpdateVisibleText()
	{
		if (!isValid) return;
		int fit = textLabel.fontSize > 0 ? textLabel.height / textLabel.fontSize : 0;
		int skip = (int)System.Math.Round(mScroll * System.Math.Max(0, mTotalLines - fit));
		List<string> shown = new List<string>();
		for (int i = 0; i < mParagraphs.size && shown.Count < fit; ++i)
		{
			string[] lines = mParagraphs.buffer[i].lines;
			if (lines == null) continue;
			for (int li = 0; li < lines.Length && shown.Count < fit; ++li)
			{
				if (skip > 0) { --skip; continue; }
				shown.Add(lines[li]);
			}
		}
		textLabel.text = string.Join("\n", shown.ToArray());
	}
}
