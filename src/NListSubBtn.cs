/*
 * A button inside a row: it selects its parent row and reports that row together with this
 * button's name.
 */
using UnityEngine;

public class NListSubBtn : NListItem
{
	private void OnClick()
	{
		if (isNlist)
		{
			mList.SelectChange(transform.parent);
		}
		mFather.CallBackNList(transform.parent, this.name);
	}
}
