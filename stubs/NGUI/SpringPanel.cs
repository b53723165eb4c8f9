// Stand-in for NGUI's SpringPanel: springs its object's localPosition to target. Each Update moves
// the position the fraction 1 - e^(-strength * deltaTime) of the way left; once it is within 0.01
// it snaps onto target and the component disables itself (enabled = true starts it again).
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	/// <summary>The object's SpringPanel (added if missing), aimed at pos and enabled.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Transform t = transform;
		Vector3 p = t.localPosition;
		float f = 1f - (float)System.Math.Exp(-strength * Time.deltaTime);
		float x = p.x + (target.x - p.x) * f;
		float y = p.y + (target.y - p.y) * f;
		float z = p.z + (target.z - p.z) * f;
		float dx = target.x - x, dy = target.y - y, dz = target.z - z;
		if (dx * dx + dy * dy + dz * dz < 0.0001f)
		{
			t.localPosition = target;
			enabled = false;
		}
		else
		{
			t.localPosition = new Vector3(x, y, z);
		}
	}
}
