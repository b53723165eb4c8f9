/*
 * Carries this object along a half-circle from its world position to a target world position, with
 * further targets queued. StartMove takes the midpoint as the circle's centre and works out the
 * radius and the start angle. Update sweeps the angle from 0 to 180 degrees. After each arc it
 * sets the local position to zero and begins the next queued target.
 */
using UnityEngine;
using System.Collections.Generic;


public class MoveSlot : Base 
{
	Vector3 dir;
	bool isMove = false;

	float du;
	float nowDu;
	public  float speed;

	Vector3 oldPos;
	float len;

	List<Vector3> vLs = new List<Vector3>();
	public void StartMove(Vector3 tar)
	{
		isMove = true;
		dir = tar;
		

		oldPos = new Vector3 (tar.x + this.transform.position.x, tar.y+this.transform.position.y, 0);
		// The centre is the midpoint; from (0,0) to (4,2) that is (2,1).
		oldPos /= 2;

		
		float nowDirX = (oldPos.x - this.transform.position.x)/(oldPos.y - this.transform.position.y);
		float duuu = Mathf.Atan(nowDirX)*Mathf.Rad2Deg;
		
		
		len = Vector3.Distance (oldPos, this.transform.position);

		nowDirX = (oldPos.x - this.transform.position.x) / len;
		float d = Mathf.Asin (nowDirX)*Mathf.Rad2Deg;

		// The asin and atan signs choose the quadrant, so the centre plus len times (sin, cos) of
		// nowDu is the current position.
		if (d > 0)
		{
			if(duuu < 0)
			{
				nowDu = 360-d;
			}
			else
			{
				nowDu = 180 + d;
			}
		} 
		else
		{
			if(duuu > 0)
				nowDu = d * -1;
			else
				nowDu = 180+d;
		}
		du = 0;
	}



	public void AddMove(Vector3 want)
	{
		vLs.Add (want);
		Log ("add move=="+isMove+"==="+want);
		if (isMove)
			return;
		// Starts at once when idle; otherwise the target waits for the current arc to end.
		if (vLs.Count > 0) { 
			StartMove (vLs [0]);
			vLs.RemoveAt (0);
		}
	}
	
	void Update ()
	{
		if (!isMove)
			return;

		float disX = len * Mathf.Sin (Mathf.Deg2Rad * (du + nowDu));
		float disY = len * Mathf.Cos (Mathf.Deg2Rad * (du + nowDu));
		// speed is degrees per second; at 360 an arc takes half a second.
		du += Time.deltaTime * speed;

		if (du > 180) 
		{
			isMove = false; 
			du = 0;
			this.transform.localPosition = new Vector3(0,0,0);
			Log("set to 0000=="+transform.parent.name);
			if (vLs.Count > 0) 
			{
				Log("re start......");
				StartMove (vLs [0]);
				vLs.RemoveAt (0);
			}
		}
		else
		{
			if(this.transform == null)
			{
				Log ("error====");
			}
			else
			this.transform.position = oldPos + new Vector3 (disX, disY, 0);
		}
	}
}
