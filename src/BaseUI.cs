/*
 * Base class for screens backed by a prefab. Show loads the prefab named by uiName from Resources
 * under the UI root only when none exists yet, and keeps its Transform in mTrans and its UIData in
 * mSubData. Hide destroys that instance and clears mTrans, so isShow just reports whether an
 * instance is alive. The prefab's UIData gets this object as its control, which is how buttons and
 * lists inside it reach the virtual N and CallBack hooks that subclasses override. The text
 * helpers look up child labels under mTrans, so Show must have run first.
 */
using UnityEngine;

public class BaseUI : Base
{	
	[HideInInspector]
	public string uiName;
	protected Transform mTrans;
	
	[HideInInspector]
    public bool isShow
    {
        get
        {
            if (mTrans == null)
            {
                return false;
            }
            return true;
        }
    }	
	
	[HideInInspector]
	public UIData mSubData;
	
	protected GameObject CreateUI()
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load("UI_Prefab/" + uiName));
        // The prefab's authored position and scale are captured before reparenting and then
        // reapplied as local values under the UI root.
        Vector3 pos = obj.transform.position;
        Vector3 ro = obj.transform.eulerAngles;
        Vector3 sc = obj.transform.localScale;

        obj.transform.parent = DataMng.s_instance.mUITrans;
        mTrans = obj.transform;
        mTrans.localPosition = pos;
        mTrans.eulerAngles = ro;
        mTrans.localScale = sc;
		
		mSubData = obj.GetComponent<UIData>();
		if (mSubData == null)
		{
			mSubData = obj.AddComponent<UIData>();
		}
		mSubData.control = this;
		
        // mBtnName and mBtnLocID are paired by index, so every name must resolve to a child with a
        // UILabel and the ID list must be at least as long.
        for (int i = 0; i < mSubData.mBtnName.Count; i++)
        {
            mTrans.Find(mSubData.mBtnName[i]).GetComponent<UILabel>().text = GetLocMsg(mSubData.mBtnLocID[i]);
        }
		return obj;
	}
	
	public virtual void Show()
	{
		if (mTrans == null)
		{
			CreateUI();
		}
	}
	    
    protected bool IsLoadOK()
    {
        if (mSubData == null)
        {
            return false;
        }
        return true;
    }

    public virtual void Hide()
    {
        if (mSubData == null)
        {
            return;
        }
		mSubData.Hide();
		
        if (mTrans != null)
        {
            Destroy(mTrans.gameObject);
        }
        // Clearing mTrans lets the next Show build a fresh instance and makes isShow false.
        mTrans = null;
		
		if (DataMng.s_instance.mUI["UI_CardLook"].isShow)
		{
			DataMng.s_instance.mUI["UI_CardLook"].mSubData.transform.gameObject.SetActive(true);
		}
    }

	public virtual void NClick(string cmd)
    {
    }
	

    public virtual void NPress(string cmd, bool isPress)
    {
		
    }
	

    public virtual void NHover(string cmd, bool isPress)
    {
		
    }
	

    public virtual void NDrag(Vector2 delta)
    {

    }

    public virtual void CallBackNList(Transform tr)
    {

    }
    public virtual void CallBackNList(Transform parent, string btnName)
    {

    }

    public virtual void CallBackMsg(int id, bool isYes)
    {
    }

    public virtual void CallBackCardSelect(int[] selects)
    {
    }
    public virtual void ScaleOver(int id)
    {
    }
	
	protected void SetTextID(string controlName, string txtID)
	{
		SetText(controlName, GetLocMsg(txtID));
	}
    protected void SetText(string controlName, string text)
    {
        UILabel lb = mTrans.Find(controlName).GetComponent<UILabel>();
        lb.text = text;
    }
	
	protected string GetText(string controlName)
	{
        UILabel lb = mTrans.Find(controlName).GetComponent<UILabel>();
        return lb.text;
    }

    public virtual void OnSliderChange1()
    {

    }
    public virtual void OnSliderChange2()
    {
    }
	
	public virtual void OnActivate()
	{
	}
	
	public virtual void MyMoveOver()
	{
	}
	
	/// <summary>
	/// Maps the mouse to coordinates centred on the screen, scaling by height or width depending on
	/// the aspect. For a 1136x640 screen, scWidth is 1704 &gt; 640, scale is 1.5, w is 1704, so a
	/// centre click at (568,320) gives (0,0).
	/// </summary>
	public Vector3 Input_GetMousePos()
	{
		float inputScale = 640f / 960f;
		float scWidth = Screen.width / inputScale;
		if (scWidth > Screen.height)
		{
			float scale = 960f / Screen.height;
	        float w = Screen.width * scale;
	        Vector3 localPos = Input.mousePosition * scale - new Vector3(w / 2f, 960f / 2f, 0f);		// 本地坐标
			
	        return localPos;
		}
		else
		{
			float sScale = 640f / Screen.width;
			float sh = Screen.height * sScale;
			Vector3 localPos = Input.mousePosition * sScale - new Vector3(640f / 2f, sh / 2f, 0f);
			return localPos;
		}
	}
}
