/*
 * Scrolls a UITexture horizontally by moving its uvRect x offset at speed per second, wrapping to
 * zero at 10.
 */
using UnityEngine;

public class MyUV : MonoBehaviour {
    UITexture mat;
    float round;
    public float speed = 1f;
    void Start()
    {
        mat = GetComponent<UITexture>();
    }
	void Update () {
        round += Time.deltaTime * speed;
        mat.uvRect = new Rect(round, 0, 1, 1);
        if (round >= 10)
        {
            round = 0;
        }
	}
}
