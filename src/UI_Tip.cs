using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating texts: a tip, a tip with an icon, a heal number or a combo count rises from its place
/// and goes away. Each is a copy of the view UI_Prefab/UI_Tip (label lbTip, sprite spTip).
/// </summary>
public class UI_Tip : BaseUI
{
	public static UI_Tip s_instance;
	public float liveTime = 1.5f;
	public float speed = 60;
	List<Transform> mTips = new List<Transform>();
	List<float> mTimes = new List<float>();

	void Start()
	{
		s_instance = GetComponent<UI_Tip>();
	}

	public static void AddTip(string text)
	{
		s_instance.Add(text, null, Vector3.zero);
	}

	public static void AddImageTip(string text, string spriteName)
	{
		s_instance.Add(text, spriteName, Vector3.zero);
	}

	public static void AddHp(int hp, Vector3 pos)
	{
		s_instance.Add("+" + hp, null, pos);
	}

	public static void AddCombo(string text, Vector3 pos)
	{
		s_instance.Add(text, null, pos);
	}

	void Add(string text, string spriteName, Vector3 pos)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load("UI_Prefab/" + uiName));
		Transform tip = obj.transform;
		tip.parent = DataMng.s_instance.mUITrans;
		tip.localPosition = pos;
		tip.FindChild("lbTip").GetComponent<UILabel>().text = text;
		Transform sp = tip.FindChild("spTip");
		sp.gameObject.SetActive(spriteName != null);
		if (spriteName != null)
		{
			sp.GetComponent<UISprite>().spriteName = spriteName;
		}
		mTips.Add(tip);
		mTimes.Add(Time.time);
	}

	void Update()
	{
		for (int i = mTips.Count - 1; i >= 0; i--)
		{
			if (Time.time - mTimes[i] > liveTime)
			{
				Destroy(mTips[i].gameObject);
				mTips.RemoveAt(i);
				mTimes.RemoveAt(i);
			}
			else
			{
				mTips[i].localPosition += new Vector3(0, speed * Time.deltaTime, 0);
			}
		}
	}
}
