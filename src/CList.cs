/*
 * Drives a scrolling list built from a template row. Init finds the owning UIData among the
 * ancestors, locates the UITable under View UI/Offset and its Item child, records the table's
 * start position and points the UIViewport at the grandparent's camera. CreateItem clones the
 * hidden Item beside itself and tags it with an id. Clear destroys the active clones, restores the
 * start position and asks the table to reposition.
 */
using UnityEngine;

public class CList : Base 
{
	private UIData mFather;
	
	private Transform first;
	
	private UITable mGrid;
	
	private Vector3 oldPos;
	
	private void Start()
	{
		Init();
	}
	public void Init()
	{
		Transform tt = transform;
		mFather = tt.parent.GetComponent<UIData>();
		// Checks up to ten more ancestor levels, each time testing the parent of the current
		// transform.
		for (int i = 0; i < 10; i++)
		{
			if (mFather != null)
			{
				break;	
			}
			tt = tt.parent;
			mFather = tt.parent.GetComponent<UIData>();
		}
		
		mGrid = transform.Find("View UI/Offset").GetComponent<UITable>();
		first = transform.Find("View UI/Offset/Item");
		if (mFather == null || mGrid == null)
		{
			LogError("error in nList: not found..." + this.name);
		}
		oldPos = mGrid.transform.localPosition;
		
		UIViewport vo = transform.Find("View UI/View Camera").GetComponent<UIViewport>();
		vo.sourceCamera = transform.parent.parent.GetComponent<Camera>();
		CheckFirst();
	}
	
	private void CheckFirst()
	{
		if (first == null)
		{
			LogError("not find first in nList " + this.name);	
		}
		if (first.gameObject.activeSelf)
		{
			first.gameObject.SetActive(false);
		}		
	}
	
	public virtual void CreateItem()
	{
		CreateItem(0);
	}
	
	public virtual Transform CreateItem(int id)
	{
		CheckFirst();
		
		Transform tf = Instantiate(first) as Transform;
		tf.parent = first.parent;
		tf.localPosition = first.localPosition;
		tf.localScale = first.localScale;
		
		tf.GetComponent<NListItem>().msgID = id;
		tf.gameObject.SetActive(true);
		
		return tf;
	}
	
	public virtual void Clear()
	{
		Clear(true);
	}
	public virtual void Clear(bool isRepos)
	{		
		mGrid.transform.localPosition = oldPos;
		Transform tf = mGrid.transform;
		for (int i = 0; i < tf.GetChildCount(); i++)
		{
			Transform tr = tf.GetChild(i);
			// The template is kept inactive, so testing activeSelf spares it from destruction.
			if (tr.gameObject.activeSelf)
			{
				Destroy(tr.gameObject);
			}
		}
		mGrid.repositionNow = true;
	}
	
	public void UpdateGrid()
	{
		Invoke("AfterUpdate", 0.1f);
	}
	
	void AfterUpdate()
	{	
		mGrid.repositionNow = true;
	}
}
