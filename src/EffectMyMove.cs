using UnityEngine;

/// <summary>
/// Moves an effect to "to" at "speed", in world space when isTruePos, else in its parent's space,
/// and destroys it on arrival.
/// </summary>
public class EffectMyMove : Base {
	public Vector3 to;
	public float speed;
	public bool isAddHit;
	public bool isTruePos;

	void Update()
	{
		Vector3 now = isTruePos ? transform.position : transform.localPosition;
		float flat = Time.deltaTime * speed;
		if (Vector3.Distance(now, to) < flat)
		{
			Destroy(gameObject);
			return;
		}
		now += (to - now).normalized * flat;
		if (isTruePos)
		{
			transform.position = now;
		}
		else
		{
			transform.localPosition = now;
		}
	}
}
