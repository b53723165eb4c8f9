/*
 * Tilts the transform about z in two modes. In walk mode it swings between -4 and +4 every 0.1
 * seconds. In shake mode, 0.3 seconds after a start call, it makes 12 random tilts and then
 * restores the original rotation.
 */
using UnityEngine;

public class Eff_Shake : Base {
    Transform mTrans = null;
    bool isShake = false;
    int mNum;
    float passTime;
    Vector3 oldPos;
    bool isWalk = false;
	// Use this for initialization
    int moveFlat = 8;//摇摆的标准值
	void Start () {
        // The original rotation is captured only once, so calling Start again from StopWalk does
        // not replace it.
        if (mTrans == null) {
            mTrans = transform;
            oldPos = mTrans.eulerAngles;
        }
	}

    public void ShakeOther() {
        // ShakeOther also attaches an attack effect as a child and widens the tilt range to 12.
        GameObject mCEff = Instantiate(Resources.Load("2d effect/attEff/att")) as GameObject;
        mCEff.transform.parent = transform;
        mCEff.transform.localPosition = new Vector3(45,0,0);
        mCEff.transform.localScale = new Vector3(150,150,1);

        Invoke("Shake",0.3f);
        isWalk = false;
        moveFlat = 12;
    }
    public void StartShake()
    {
        Invoke("Shake", 0.3f);
        isWalk = false;
        moveFlat = 8;
    }
    void Shake() {
        isShake = true;
        mNum = 0;
    }
    public void StartWalk()
    {
        if (!gameObject.activeSelf) return;
        isShake = true;
        isWalk = true;
        // mNum starts at 1 so that the first toggle gives -1, which means the first walk tilt is
        // -4 degrees.
        mNum = 1;
    }
    //两种Shake:1震动一会不会回到原始位置2一直摇摆
    //摇摆一般用来站立的判断
    public void StopWalk()
    {
        // StopWalk calls Start first so that mTrans exists even if StopWalk runs before Start.
        Start();
        isShake = false;
        mTrans.eulerAngles = new Vector3(0, 0, 0);
    }

    // Update is called once per frame
    void Update () {
        
        if (!isShake) return;
        if (isWalk)//走路时候用的摇摆的
        {
            passTime += Time.deltaTime;
            if (passTime > 0.1f)
            {
                passTime = 0;
                mNum *= -1;
                Vector3 v = oldPos;
                v.z = mNum * 4;
                mTrans.eulerAngles = v;
            }
        }
        else
        {
            passTime += Time.deltaTime;
            if (passTime > 0.01f)
            {
                passTime = 0;
                mNum++;
                // mNum counts up from 0, so the 13th tick restores oldPos; each tick is at least
                // 0.01 seconds and at least one frame.
                if (mNum > 12)
                {
                    isShake = false;
                    mTrans.eulerAngles = oldPos;
                }
                else
                {
                    Vector3 v = oldPos;
                    // The integer Random.Range excludes its maximum, so a moveFlat of 8 gives
                    // tilts from -8 to 7.
                    v.z = UnityEngine.Random.Range(-moveFlat, moveFlat);
                    mTrans.eulerAngles = v;
                }
            }
        }
	}
}
