/*
 * Slides this object's local position toward the public dirPos or back to its starting position.
 * MoveDir and MoveOld set the direction and speed, and Update moves a little each frame until it
 * snaps in place.
 */
using UnityEngine;

public class MovePos : Base
{
	public Vector3 dirPos;
	Transform mTrans;
	enum MType
	{
		e_none,
		e_dir,
		e_old,
	}

	MType nowType;

	Vector3 oldPos;
	void Start ()
	{
		mTrans = this.transform;
		// The position at Start is the home spot that MoveOld returns to.
		oldPos = mTrans.localPosition;
	}

	float _speed;
	public void MoveDir(float speed)
	{
		nowType = MType.e_dir;
		_speed = speed;
	}

	public void MoveOld(float speed)
	{
		nowType = MType.e_old;
		this._speed = speed;
	}

	
	void Update ()
	{
		if (nowType == MType.e_none)
			return;
		
		if (nowType == MType.e_dir) 
		{
			float l = Vector3.Distance (mTrans.localPosition, dirPos);
			// Each frame adds the remaining offset times deltaTime*speed, so steps shrink near the
			// end; at speed 5 and 60 fps, 10 units away moves about 0.83. It snaps once the
			// distance is within twice that factor.
			float t = Time.deltaTime * _speed;
			if (l > (t * 2)) 
			{
				Vector3 dir = dirPos - mTrans.localPosition;
				mTrans.localPosition += dir*t;
			}
			else
			{
				mTrans.localPosition = dirPos;
				nowType = MType.e_none;
			}
		}
		else if (nowType == MType.e_old) 
		{
			float l = Vector3.Distance (mTrans.localPosition, oldPos);
			float t = Time.deltaTime * _speed;
			
			if (l > (t * 2)) 
			{
				Vector3 dir = oldPos - mTrans.localPosition;
				mTrans.localPosition += dir*t;
			}
			else
			{
				mTrans.localPosition = oldPos;
				nowType = MType.e_none;
			}
		}
	}
}
