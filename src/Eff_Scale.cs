/*
 * Pulses the scale linearly between half and double the starting x scale, at speed*10 units per
 * second.
 */
using UnityEngine;

public class Eff_Scale : MonoBehaviour {
    Transform mTrans;
    float nowBig;
    public float speed = 10;
    bool isBig = true;

	// Use this for initialization
	void Start () {
        mTrans = transform;
        nowBig = transform.localScale.x;
	}
	
	// Update is called once per frame
	void Update () {

        // The bounds are checked before each step, so the scale can overshoot a bound by one
        // frame's step before it turns.
        if (mTrans.localScale.x > nowBig * 2)
        {
            isBig = false;
        }
        if (mTrans.localScale.x < nowBig/2)
        {
            isBig = true;
        }
        if (isBig)
        {
            mTrans.localScale += Vector3.one * Time.deltaTime * speed * 10;
        }
        else {
            mTrans.localScale -= Vector3.one * Time.deltaTime * speed * 10;
        }
        
	}
}
