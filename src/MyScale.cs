/*
 * Plays one-shot scale animations on this transform, advanced each frame by Update once a Show
 * method arms it. Show grows from 1% of the current scale back to it, ShowRound grows toward unit
 * scale while spinning, and ShowTalk jumps to eight times size, then shrinks below half and grows
 * back. On finishing, the scale snaps to its target and the caller's ScaleOver receives the stored
 * id.
 */
using UnityEngine;

public class MyScale : Base {
    private Vector3 mOld;
    private bool isShow;
    public float speed = 1f;
    enum ModelType
    {
        e_big,
        e_round,
        e_big_small,
        e_small_normal,
    }
    BaseUI who;
    int index;
    ModelType nowType;
    public void Show() {
        Show(null, 0);
    }
    public void Show(BaseUI w,int id)
    {
        index = id;
        who = w;
        isShow = true;
        mOld = transform.localScale;
        // Growth adds mOld times speed per second, so with speed 1 the scale goes from 0.01 to
        // full size in about 0.99 seconds.
        transform.localScale = transform.localScale * 0.01f;
        nowType = ModelType.e_big;
    }
    float angle;
    public void ShowRound(BaseUI w, int id)
    {
        Show(w, id);
        nowType = ModelType.e_round;
        // The target is unit scale whatever the starting scale was, while the start is still 1% of
        // the original scale set by Show.
        mOld = new Vector3(1, 1, 1);
        angle = 0;
    }
    public void ShowTalk(BaseUI w, int id)
    {
        index = id;
        who = w;
        mOld = transform.localScale;
        transform.localScale = transform.localScale * 8;
        // isShow stays false until LaterTalk runs, so the eightfold scale holds for 0.1 seconds
        // before shrinking.
        Invoke("LaterTalk", 0.1f);
    }
    void LaterTalk()
    {
        isShow = true;
        nowType = ModelType.e_big_small;
    }
    void Update() {
        if (!isShow)
        {
            return;
        }
        if (nowType == ModelType.e_big)
        {
            this.transform.localScale += mOld * Time.deltaTime * speed;
            if (this.transform.localScale.x > mOld.x)
            {
                this.transform.localScale = mOld;
                isShow = false;
                if (who!=null)
                {
                    who.ScaleOver(index);
                }
            }
        }
        else if (nowType == ModelType.e_round)
        {
            this.transform.localScale += new Vector3(1, 1, 1) * Time.deltaTime *( speed/3);
            if (this.transform.localScale.x > mOld.x)
            {
                this.transform.localScale = mOld;
                isShow = false;
                if (who != null)
                {
                    who.ScaleOver(index);
                }
            }
            this.transform.eulerAngles += new Vector3(0, 0, Time.deltaTime * 1200);
            angle += Time.deltaTime * 1200;
            // Past three turns, 0.9 seconds at 1200 degrees per second, rotation is reset to zero
            // every frame because angle is never cleared here.
            if (angle>3*360)
            {
                this.transform.eulerAngles = new Vector3(0, 0, 0);
            }
        }
        else if (nowType == ModelType.e_big_small)
        {
            this.transform.localScale -= new Vector3(1, 1, 1) * Time.deltaTime * 10;
            // Shrinking 10 units per second from eight times a unit scale drops below 0.5 after
            // 0.75 seconds.
            if (this.transform.localScale.x < mOld.x/2)
            {
                nowType = ModelType.e_small_normal;
                Log("e_small_normal=========");
            }
        }
        else if (nowType == ModelType.e_small_normal)
        {
            this.transform.localScale += new Vector3(1, 1, 1) * Time.deltaTime * 10;
            if (this.transform.localScale.x > mOld.x)
            {
                this.transform.localScale = mOld;
                isShow = false;
                if (who != null)
                {
                    who.ScaleOver(index);
                }
                Log("e_small_normal==over=======");
            }
        }
    }
}
