/*
 * Moves toward the target to at speed units per second after turning to face it in Start. On
 * arrival it shows hit through UI_Hit at the target and destroys itself.
 */
using UnityEngine;

public class EffectMove : Base {
    public Vector3 to;
    Transform mTrans;
    public float speed = 100;
    public int hit;
    bool isHit = false;
    float deadTime = 0;
    void Start() {
        mTrans = transform;
        Vector3 v = to - mTrans.position;
        // Vector3.Angle is unsigned (0 to 180), so the sign of the z rotation is chosen from v.y.
        float ang = Vector3.Angle(Vector3.left, v);
        Log("ppp==="+v);
        if (v.y < 0)
        {
            transform.eulerAngles = new Vector3(0, 0, ang);
        }
        else
        {
            transform.eulerAngles = new Vector3(0, 0, -ang);
        }
    }
    void Update()
    {
        if (isHit)
        {
            deadTime += Time.deltaTime;
            if (deadTime > 1)
            {
                Destroy(gameObject);
            }
        }
        else {
            float dis = Vector3.Distance(mTrans.position, to);
            float flat = Time.deltaTime*speed;
            // Arrival is detected when the remaining distance is less than this frame's step,
            // which prevents overshooting the target.
            if (dis < flat)
            {
                if (!isHit)
                {
                    UI_Hit.s_instance.Show(hit, to);
                    isHit = true;
                }
                Destroy(gameObject);
            }
            else {
                Vector3 mV = to - mTrans.position;

                mTrans.position += mV.normalized*flat;
            }
        }
    }
}
