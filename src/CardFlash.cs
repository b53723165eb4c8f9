/*
 * Plays its children as frames. Start sorts them by name, hides all but the first, and Update
 * shows the next one each time more than speed/100 seconds pass, wrapping to the first after the
 * last.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardFlash : MonoBehaviour
{
	private List<Transform> mCards = new List<Transform>();
	
	int nowIndex = 0;
	
	private int lastIndex = 0;
	
	float timePass = 0;
	
	public float speed = 1;
	
	void Start ()
	{
		int num = transform.childCount;
		List<string> names = new List<string>();
		for (int i = 0; i < num; i++)
		{
			names.Add(transform.GetChild(i).name);
		}
		names.Sort();
		for (int i = 0; i < num; i++)
		{
			mCards.Add(transform.FindChild(names[i]));
		}
		for (int j = 0; j < mCards.Count; j++)
		{
			mCards[j].gameObject.SetActive(false);
		}
		mCards[0].gameObject.SetActive(true);
	}
	
	void Update ()
	{
		timePass += Time.deltaTime;
		// With speed 1, each frame lasts just over 0.01 s.
		if (timePass > speed / 100)
		{
			timePass = 0f;
			if (nowIndex == mCards.Count)
			{
				nowIndex = 0;
			}
			mCards[lastIndex].gameObject.SetActive(false);
			mCards[nowIndex].gameObject.SetActive(true);
			lastIndex = nowIndex;
			nowIndex++;
		}
	}
}
