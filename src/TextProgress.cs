/*
 * Typewriter text for a UILabel, fed by a queue of strings. Init starts the first entry, Update
 * reveals one more character each interval, and Click either completes the current entry at once
 * or moves to the next one. isShowClear turns true when the last entry starts, so callers can tell
 * that nothing else is queued.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary> 
///不需要预先列出后续播放语言　自动全都播放完
/// </summary>
public class TextProgress : Base 
{
	public int cardId;

	private UILabel mLabel;
	
	private string mText;
	
	private int mOffset;
	
	public int charsPerSecond = 40;
	
	private float mNextChar;
	
	public bool isShowOver = false;
	
	private List<string> mTextList = new List<string>();
	
	public bool isShowClear = false;

	private int nowTalk;

    public void Init(List<string> txts)
    {
		if (mLabel == null)
		{
        	mLabel = GetComponent<UILabel>();
		}
		// The list is kept by reference, so Next removes entries from the caller's list.
		mTextList = txts;
		isShowClear = false;
        Next();
    }
	
	bool Next()
	{
        if (mTextList.Count > 0)
        {
            mText = parserText(mTextList[0]);
            Log("Next:mText = " + mText);
            mTextList.RemoveAt(0);
			
			if (mTextList.Count == 0)
			{
				isShowClear = true;
			}
			
			isShowOver = false;
            mOffset = 0;
        }
        else
        {
            isShowClear = true;
        }

        return isShowClear;
	}
	
	public void Click()
	{
		if (!isShowOver)
		{
			isShowOver = true;
			mLabel.text = mText;
		}
		else
		{
			Next();
		}
	}
	
	void Update()
	{
		if (!isShowOver)
		{
			if (mOffset < mText.Length)
			{
				if (mNextChar <= Time.time)
				{
					charsPerSecond = Mathf.Max(1, charsPerSecond);
					// At 40 characters per second each character waits 0.025 s; after a period,
					// newline, exclamation or question mark it waits 0.1 s.
					float delay = 1f / charsPerSecond;
					char ch = mText[mOffset];
					if (ch == '.' || ch == '\n' || ch == '!' || ch == '?') delay *= 4f;
					mNextChar = Time.time + delay;
					mLabel.text = mText.Substring(0, ++mOffset);
				}
			}
			else
			{
				isShowOver = true;
			}
		}
	}
	string parserText(string str)
	{
		// Returns the text before the first '#' and the text after it on separate lines; the inner
		// id is only trimmed and logged.
		string[] data = str.Split('#');
		string num = data[1].Trim();
		string sub2 = num.Substring(1, num.Length - 2);
		Log("===========" + num + ", id = " + sub2.Trim());
		string strABC = data[0] + "\n" + data[1];
		Log("*****\n" + strABC);
		int id = 1001;													// 纯文本情况
        nowTalk = id;
		return strABC;
	}

    public void SetHead(string png1, string png2)
    {
    }
}
