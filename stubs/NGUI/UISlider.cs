// Stand-in for NGUI's UISlider (a progress bar the player can also drag): one value from 0 to 1.
// "sliderValue" (NGUI 2's name) and "value" are the same value. Whenever the value changes -
// set by the code, or by the player (the host's "slide PATH VALUE" sets value) - the slider
// notifies as NGUI 2 does: when functionName is set, it sends that message with the new value
// (SendMessage, receiver not required) to eventReceiver, or, if no receiver is set, to its own
// object and each of its parents in turn. The game's views name "OnSliderChange1", which the
// screen's UIData forwards to BaseUI.OnSliderChange1() (UI_Setting's volume slider).
using UnityEngine;

public class UISlider : MonoBehaviour
{
	/// <summary>The value as the view gives it (0..1); value/sliderValue read and write it.</summary>
	public float mValue = 1f;

	/// <summary>Object told about changes; null means this object and its parents.</summary>
	public GameObject eventReceiver;

	/// <summary>Message sent on a change; empty sends nothing.</summary>
	public string functionName;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = value;
			if (float.IsNaN(v)) v = 0f;
			if (v < 0f) v = 0f;
			if (v > 1f) v = 1f;
			if (v == mValue) return;
			mValue = v;
			NGUITools.Notify(this, eventReceiver, functionName, mValue);
		}
	}

	/// <summary>NGUI 2's name for value.</summary>
	public float sliderValue
	{
		get { return value; }
		set { this.value = value; }
	}
}
