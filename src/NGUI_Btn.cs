/*
 * Forwards NGUI click, press and drag events to the owning BaseUI. In Start it climbs up to ten
 * ancestors to the nearest UIData and takes its control. The widget's GameObject name serves as
 * the command string.
 */
using UnityEngine;

public class NGUI_Btn : Base 
{
	[HideInInspector]
	public BaseUI mFather;
	
	private void Start()
	{
		if (mFather == null)
		{
			Transform t = this.transform.parent;
			for (int i = 0; i < 10 && t != null; i++)
			{
				UIData td = t.GetComponent<UIData>();
				if (td != null)
				{
					mFather = td.control;
					break;	
				}
				t = t.parent;
			}
			if (mFather == null)
			{
				LogError("error father not found..."+ this.name);
			}
		}
	}
	
	private void OnClick()
	{
		if (mFather != null)
		{
			mFather.NClick(this.name);	
		}
	}
	
	private void OnPress(bool pressed)
	{
		if (mFather != null)
		{
			mFather.NPress(this.name, pressed);
		}
	}
	
	private void OnDrag(Vector2 delta)
	{
		mFather.NDrag(delta);
	}
}
