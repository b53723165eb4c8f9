/*
 * Extends UITextList so that each paragraph becomes its own clickable label. Add stores entries as
 * id, a tilde, then the text. UpdateVisibleText destroys the previous labels, skips lines scrolled
 * past, and on each paragraph's last visible line builds a label showing the text after the tilde.
 * Each label gets a trigger collider and an NTextListCall holding the parsed id, so a click
 * returns through CallBack to mCallBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NTextList : UITextList
{
    public delegate void CallBackTextList(int id);
    public CallBackTextList mCallBack;

    public float height = 20;
    List<UILabel> mLabs2 = new List<UILabel>();
	
	public void Add(int id, string str)
	{
		Add (id + "~" + str, false);
	}

    protected override void UpdateVisibleText()
    {
        if (isValid)
        {
            if (mLabs2.Count > 0)
            {
                for (int i = 0; i < mLabs2.Count; i++)
                {
                    Destroy(mLabs2[i].gameObject);
                }
                mLabs2.Clear();
            }
            // Counts the line slots that fit in the label: height 200 with font size 20 gives 10
            // slots, and 25 total lines then leave 15 scrollable lines.
            int lineIndex = Mathf.FloorToInt((float)textLabel.height / (float)textLabel.fontSize);
            int lineCount = Mathf.Max(0, mTotalLines - lineIndex);
            // Scroll position in lines
            int scrollLines = Mathf.RoundToInt(mScroll * lineCount);
            if (scrollLines < 0) scrollLines = 0;

            for (int i = 0, imax = mParagraphs.size; lineIndex > 0 && i < imax; ++i)
            {
                UITextList.Paragraph p = mParagraphs.buffer[i];
                string str = string.Empty;
                for (int li = 0, limax = p.lines.Length; lineIndex > 0 && li < limax; ++li)
                {
                    string line = p.lines[li];
                    // Lines above the scroll offset are used up here without taking a slot.
                    if (scrollLines > 0)
                    {
                        --scrollLines;
                        continue;
                    }
                    str += line;

                    if (li == p.lines.Length - 1)
                    {                        
                        Vector3 pos = textLabel.transform.localPosition;
                        // A one-line first paragraph with 10 slots and height 20 sits 180 above
                        // the text label; each later line moves the next row down by one height.
                        pos.y += ((lineIndex - 1) * height);
                                                
                        UILabel lab = CreateLabel();
                        // Only the text between the first and second tilde is shown; if the prefix
                        // is not a number, the id stays at its default of 0.
                        string[] temps = str.Split('~');
                        if (temps.Length > 1) lab.text = temps[1];
                        lab.transform.localPosition = pos;

                        // The box spans from the pivot 100 units to the right and the label's
                        // height upward, so clicks reach NTextListCall.
                        BoxCollider bc = lab.gameObject.AddComponent<BoxCollider>();
                        bc.size = new Vector3(100, lab.height, 1);
                        bc.center = new Vector3(50, lab.height / 2, 0);
                        bc.isTrigger = true;

                        NTextListCall c = lab.gameObject.AddComponent<NTextListCall>();
                        c.mList = this;
                        int parsedId = -1;
                        if (temps.Length > 1 && int.TryParse(temps[0], out parsedId))
                        {
                            c.id = parsedId;
                        }
                        
                        mLabs2.Add(lab);
                    }
                    
                    --lineIndex;
                }
            }
        }
    }

    /// <summary>
    /// Builds a child label that copies font, size, width, effects, pivot and depth from textLabel,
    /// with height resizing to fit its text.
    /// </summary>
    UILabel CreateLabel()
    {
        GameObject go = new GameObject();
        go.layer = gameObject.layer;
        go.transform.localPosition = new Vector3(0, 0);
        go.transform.parent = transform;
        go.transform.localScale = new Vector3(1, 1, 1);
        UILabel lb = go.AddComponent<UILabel>();
        lb.trueTypeFont = textLabel.trueTypeFont;
        lb.overflowMethod = UILabel.Overflow.ResizeHeight;
        lb.width = textLabel.width;
        lb.fontSize = textLabel.fontSize;
        lb.effectStyle = textLabel.effectStyle;
        lb.effectColor = textLabel.effectColor;
        lb.pivot = textLabel.pivot;
        lb.depth = textLabel.depth;
        return lb;
    }

    public void CallBack(int id)
    {
        if (mCallBack != null)
        {
            mCallBack(id);
        }
    }
}
