/*
 * Drives a beam effect built from child objects "body" (holding a nested "body") and "head". The
 * inner body's x-scale grows toward 40% of the body–head distance while the outer body aims at the
 * head. It then holds for destroyTime seconds, plays the head's "bz" animation, removes the inner
 * body and destroys the whole object 0.3 seconds later.
 */
using UnityEngine;

public class SlotEffect : MonoBehaviour
{
	enum myState
	{
		e_show,
		e_grow,
		e_over
	}

	Transform mBody;
	float distance;

	myState nowType = myState.e_grow;

	public float destroyTime = 2;

	public float speed = 2;
	
	void Start ()
	{
		mBody = transform.FindChild("body");
		mBody.FindChild("body").GetComponent<Animator>().Play("lx");
		transform.FindChild("head").GetComponent<Animator>().Play("lxb");
		transform.Find("body/tail").GetComponent<Animator>().Play("lxb");

		distance = Vector3.Distance(mBody.localPosition, transform.FindChild("head").localPosition);
		// Only 40% of the measured distance becomes the target x-scale.
		distance *= 0.4f;
		mBody.FindChild("body").localScale = new Vector3(1, 60, 1);
	}

	void Update ()
	{
		if (nowType == myState.e_show)
		{
			destroyTime -= Time.deltaTime;
			if (destroyTime < 0)
			{
				nowType = myState.e_over;
				transform.FindChild("head").GetComponent<Animator>().Play("bz");
				Destroy(mBody.FindChild("body").gameObject);
				// Reset so the e_over branch can reuse destroyTime as a timer counting up to 0.3
				// seconds.
				destroyTime = 0;
			}
		}
		else if (nowType == myState.e_grow)
		{
			mBody.LookAt(transform.FindChild("head"));

			if (mBody.FindChild("body").localScale.x < distance)
			{
				mBody.FindChild("body").localScale += new Vector3(Time.deltaTime * speed, 0, 0);
			}
			else
			{
				// Snaps to the exact target, since the last growth step can overshoot it.
				mBody.FindChild("body").localScale = new Vector3(distance, 60, 1);
				nowType = myState.e_show;
			}
		}
		else if (nowType == myState.e_over)
		{
			destroyTime += Time.deltaTime;
			if (destroyTime > 0.3f)
			{
				Destroy(gameObject);
			}
		}
	}
}
