// Stand-in for NGUI's UIToggle (checkbox / radio button). "isChecked" (NGUI 2's name) and
// "value" are the same state. A tap (OnClick, sent by the host) flips it, except that a checked
// toggle of a group stays checked. Toggles sharing a non-zero group are radio buttons: checking
// one unchecks the others of that group. Whenever the state changes - by the code, a tap, or the
// host's "toggle PATH on|off" - the toggle notifies as NGUI 2 does: when functionName is set, it
// sends that message with the new state (SendMessage, receiver not required) to eventReceiver, or,
// if no receiver is set, to its own object and each of its parents in turn. The game's views name
// "OnActivate1", which the screen's UIData forwards to BaseUI.OnActivate() (UI_Setting, CalraVik).
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	static List<UIToggle> sAll = new List<UIToggle>();

	/// <summary>Radio group; 0 is no group.</summary>
	public int group;

	/// <summary>The state as the view gives it; value/isChecked read and write it.</summary>
	public bool mChecked;

	/// <summary>Object told about changes; null means this object and its parents.</summary>
	public GameObject eventReceiver;

	/// <summary>Message sent on a change; empty sends nothing.</summary>
	public string functionName;

	public bool value
	{
		get { return mChecked; }
		set { Set(value); }
	}

	/// <summary>NGUI 2's name for value.</summary>
	public bool isChecked
	{
		get { return mChecked; }
		set { Set(value); }
	}

	void Awake()
	{
		Register();
	}

	void OnClick()
	{
		if (!enabled) return;
		if (group != 0 && mChecked) return;
		Set(!mChecked);
	}

	void Register()
	{
		for (int i = sAll.Count - 1; i >= 0; --i)
		{
			if (sAll[i] == null) sAll.RemoveAt(i);
		}
		if (!sAll.Contains(this)) sAll.Add(this);
	}

	void Set(bool state)
	{
		Register();
		if (state == mChecked) return;
		mChecked = state;
		if (state && group != 0)
		{
			List<UIToggle> others = new List<UIToggle>(sAll);
			for (int i = 0; i < others.Count; ++i)
			{
				UIToggle t = others[i];
				if (t != this && t != null && t.group == group && t.mChecked) t.Set(false);
			}
		}
		NGUITools.Notify(this, eventReceiver, functionName, mChecked);
	}
}
