/*
 * Loops a UISprite's alpha from 1 down to 0 and back up, each phase lasting shakeTime seconds,
 * once Start has cached the transform.
 */
using UnityEngine;


public class ArrowShow : Base {

	private Transform mTrans;
	
	private float passTime = 0;
	private float mAlpha = 0.0f;
	public float shakeTime = 0.5f;
	private bool isIconShow = true;

    // Use this for initialization
    void Start()
    {
        mTrans = transform;
    }

    public void SetShake(bool shake)
    {
        
    }

	// Update is called once per frame
	void Update () {
        // Before Start runs, mTrans is null and nothing fades.
        if (mTrans == null)
        {
            return;
        }

        if (passTime < shakeTime)
        {
            if (isIconShow)
            {
                passTime += Time.deltaTime;
                // Fades over shakeTime, so 0.1 s into a 0.5 s fade gives alpha 0.8.
                mAlpha = (255.0f - 255.0f * passTime / shakeTime) / 255.0f;
                mTrans.GetComponent<UISprite>().color = new Color(255.0f, 255.0f, 255.0f, mAlpha);
            }
            else
            {
                passTime += Time.deltaTime;
                // Fade-in mirrors the fade-out: 0.4 s into a 0.5 s phase gives alpha 0.8.
                mAlpha = (255.0f * passTime / shakeTime) / 255.0f;
                mTrans.GetComponent<UISprite>().color = new Color(255.0f, 255.0f, 255.0f, mAlpha);
            }
        }
        else
        {
            // The frame ending a phase leaves the colour unchanged, only resetting the timer and
            // flipping direction.
            passTime = 0;
            isIconShow = !isIconShow;
        }
	}
}
