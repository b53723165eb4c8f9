/*
 * Passes each press and release to mFather.NPress, using the parent object's name.
 */
using UnityEngine;

public class NGUI_BtnSub : NGUI_Btn
{
	void OnPress(bool pressed)
	{
		mFather.NPress (transform.parent.name, pressed);
	}
}
