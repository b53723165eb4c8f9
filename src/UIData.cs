/*
 * Holds the mBtnName and mBtnLocID lists and forwards slider and activate events to control, a
 * BaseUI that must be assigned before either handler runs.
 */
using UnityEngine;
using System.Collections.Generic;


public class UIData : Base {
	protected Transform mTrans;
    [HideInInspector]
	public BaseUI control;

    public List<string> mBtnName = new List<string>();
    public List<string> mBtnLocID = new List<string>();

    void Start()
    {
        mTrans = transform;
    }

    public virtual void Hide()
    {

    }
	
	public void OnSliderChange1()
	{
		control.OnSliderChange1();
	}
	
	public void OnActivate1()
	{
		control.OnActivate();
	}
}
