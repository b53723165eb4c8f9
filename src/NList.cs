/*
 * Manages a list whose first child is the row container, with that container's first child kept
 * hidden as the row template. Init finds the owning UIData, records the starting y position and
 * hides the template. CreateItem clones the template beside itself, tags the clone with an id and
 * turns off its highlight child. Clear destroys the active rows and springs the panel back to the
 * recorded height. SelectChange keeps a single highlighted row.
 */
using UnityEngine;

public class NList : Base 
{
	private UIData mFather;

	// 插入列表用的物品复制
	private Transform first;
	
	private string lightName;
	
	private Transform lastChoose;
	
	private float oldHight;
	
	private void Start()
	{
		Init();
	}
	public void Init()
	{
		Transform tt = transform;
		mFather = tt.parent.GetComponent<UIData>();
		// The loop stops once a UIData is found or the grandparent is missing, so the next parent
		// lookup is never made on a null transform.
		for (int i = 0; i < 10; i++)
		{
			if (mFather != null || tt.parent.parent == null)
			{
				break;	
			}
			tt = tt.parent;
			mFather = tt.parent.GetComponent<UIData>();
		}
		
		// 索引物品第0个为当面插入列表复制目标
		first = transform.GetChild(0).GetChild(0);
		if (mFather == null)
		{
			LogError("error in nList: not found..." + this.name);
		}
		
		oldHight = this.transform.localPosition.y;
		CheckFirst();
	}
	
	public void SetLightPng(string pngName)
	{
		lightName = pngName;
	}
	
	private void CheckFirst()
	{
		if (first == null)
		{
			LogError("not find first in nList " + this.name);	
		}
		// 隐藏第0个物品，用来复制插入列表
		if (first.gameObject.activeSelf)
		{
			first.gameObject.SetActive(false);
		}		
	}
	
	// 插入列表物品，物品使用NListItem脚本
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
		
		if (!string.IsNullOrEmpty(lightName))
		{
			tf.FindChild(lightName).gameObject.SetActive(false);
		}
		
		return tf;
	}
	
	// 清除 列表中除0个物品以外的所有
	public virtual void Clear()
	{
		Clear(true);
	}
	public virtual void Clear(bool isRepos)
	{
		Transform tf = transform.GetChild(0);
		
		SpringPanel sp = transform.GetComponent<SpringPanel>();
		if (sp == null)
		{
			// Adds a SpringPanel with strength 13 when none is attached, so a target can always be
			// set.
			sp = SpringPanel.Begin(gameObject, transform.localPosition, 13);
		} 
		sp.target = new Vector3(sp.target.x, oldHight, sp.target.z);
		sp.enabled = true;
		
		for (int i = 0; i < tf.GetChildCount(); i++)
		{
			Transform tr = tf.GetChild(i);
			if (tr.gameObject.activeSelf)
			{
				Destroy(tr.gameObject);
			}
		}
	}
	
	// 更新列表
	public void UpdateGrid()
	{
		// Destroyed rows disappear only at the end of the frame, so repositioning waits 0.1 s.
		Invoke("AfterUpdate", 0.1f);
	}
	
	void AfterUpdate()
	{
		UIGrid ub = transform.GetChild(0).GetComponent<UIGrid>();
		ub.repositionNow = true;
	}
	
	public void SelectChange(Transform tr)
	{
		if (lastChoose == null)
		{
			lastChoose = tr;
			
			if (!string.IsNullOrEmpty(lightName))
			{
				lastChoose.FindChild(lightName).gameObject.SetActive(true);
			}
		}
		else					// 缓存上一个选中
		{
			if (!string.IsNullOrEmpty(lightName))
			{
				// The previous row's highlight is switched off before the new row's is lit, so
				// only one row is highlighted.
				lastChoose.FindChild(lightName).gameObject.SetActive(false);
			}
			
			lastChoose = tr;
			
			if (!string.IsNullOrEmpty(lightName))
			{
				lastChoose.FindChild(lightName).gameObject.SetActive(true);
			}
		}
	}
}
