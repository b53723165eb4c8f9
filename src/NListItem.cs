/*
 * Row click handler. Start climbs up to ten ancestors looking for an NList, then climbs from that
 * list, or from this row when there is none, to the nearest UIData whose control receives events.
 * OnClick updates the list's selection when a list exists and then reports the row through
 * CallBackNList.
 */
using UnityEngine;

/// <summary>
/// 列表中物品响应,点击时分发当前物品所在的列表，发送该btn ui类
/// </summary>
public class NListItem : NGUI_Btn 
{	
    public int msgID;

    protected NList mList;
    protected bool isNlist;
	private void Start()
	{
		Transform tf = transform.parent;
		for (int i = 0; i < 10 && tf != null; i++)
		{
			mList = tf.GetComponent<NList>();
			if (mList != null)
			{
				isNlist = true;
				break;
			}
			tf = tf.parent;
		}
		
		Transform curTf = isNlist ? mList.transform : transform;
        UIData fa = curTf.parent.GetComponent<UIData>();
        for (int i = 0; i < 10; i++)
        {
            if (fa != null || curTf.parent == null)
            {
                break;
            }
            curTf = curTf.parent;
            fa = curTf.GetComponent<UIData>();
        }
        mFather = fa.control;
	}
	
	private void OnClick()
	{
		if (isNlist)
		{
			mList.SelectChange(this.transform);
			mFather.CallBackNList(this.transform);
		}
		else
		{
			mFather.CallBackNList(this.transform);
		}
	}
	
	private void OnPress(bool pressed)
	{
		
	}
	
	private void OnDrag(Vector2 delta)
	{
		
	}
}
