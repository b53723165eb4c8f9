/*
 * Periodically flips the transform about the X and Y axes. Each counter rises by 100 per second,
 * so the default threshold of 10 flips every 0.1 seconds.
 */
using UnityEngine;
public class Eff_Reverse : Base {
    Transform mTrans;
    public bool isReverseX;
    public bool isReverseY;
    float _reverseX;
    float _reverseY;
    bool isX;
    bool isY;
    public float speed = 10;
    public float reverseX = 10;
    public float reverseY = 10;
	// Use this for initialization
	void Start () {
        mTrans = transform;
        Log("==="+float.NegativeInfinity);
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 v = mTrans.eulerAngles;
        if (isReverseX)
        {
            _reverseX += Time.deltaTime * 100;
            if (_reverseX > reverseX)
            {
                _reverseX = 0;
                isX = !isX;
                if (isX)
                {
                    v.x = 0;
                    // Switching X back to 0 mirrors z as 180 minus z, so that the visible tilt is
                    // kept.
                    v.z = 180 - v.z;
                }
                else
                {
                    v.x = 180;
                }
                mTrans.eulerAngles = v;
            }
        }
        // v already holds this frame's X change, so when both axes fire in the same frame the Y
        // write also carries the X result.
        if (isReverseY)
        {
            _reverseY += Time.deltaTime * 100;
            if (_reverseY > reverseY)
            {
                _reverseY = 0;
                isY = !isY;
                if (isY)
                {
                    v.y = 0; 
                    v.z = 180 - v.z;
                }
                else
                {
                    v.y = 180;
                }
                mTrans.eulerAngles = v;
            }
        }
	}
}
