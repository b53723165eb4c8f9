/*
 * Scrolls broadcast messages right to left across a label, one at a time. AddMsg queues a string
 * and starts scrolling when idle. SetOne takes the next string, places the label at x 260 and
 * computes the x at which it has fully left. Update moves the label speed units per second; past
 * that point it starts the next message or hides the background. Start stores s_instance so other
 * code can reach the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Broadcast : BaseUI {

    List<string> msgList = new List<string>();
    int max = 1000;

    MoveType nowType;
    public float speed = 100;

    public static UI_Broadcast s_instance;

    float width;

    Transform lbTrans;

    public UI_Broadcast() { }

	void Start () {
        s_instance = GetComponent<UI_Broadcast>();
	}

    public void AddMsg(string str)
    {
        msgList.Add(str);
        // AddMsg may run before Show, so the transform, label and background are set up here.
        if (mTrans == null)
        {
            mTrans = transform;
            lbTrans = mTrans.FindChild("NList/Label");
            mTrans.FindChild("bg").gameObject.SetActive(true);
        }
        if (nowType == MoveType.e_none)
        {
            SetOne();
            Base.Log("lineWidth="+width);
        }
        // The queue is trimmed from the front once it grows past max.
        if(msgList.Count>max)
        {
            msgList.RemoveAt(0);
        }
    }

    public override void Show()
    {
        base.Show();
        mTrans.FindChild("bg").gameObject.SetActive(false);
        lbTrans = mTrans.FindChild("NList/Label");
        SetText("NList/Label", string.Empty);
    }

    void SetOne()
    {
        mTrans.FindChild("bg").gameObject.SetActive(true);
        UILabel lb = mTrans.FindChild("NList/Label").GetComponent<UILabel>();
        lb.text = msgList[0];
        msgList.RemoveAt(0);
        lbTrans.localPosition = new Vector3(260, 0, -3);
        // The end position is the label's width plus 260 to the left of zero, so a 300-wide label
        // finishes once x drops below -560.
        width = lb.width*-1-260;
        Base.Log("trans====="+lb.relativeSize.x+"==="+lbTrans.localPosition);
        nowType = MoveType.e_move;
    }

    void Update()
    {
        if(mTrans==null)
        {
            return;
        }
        if(nowType == MoveType.e_none)
        {
            return;
        }

        if(nowType == MoveType.e_move)
        {
            lbTrans.localPosition -= new Vector3(Time.deltaTime * speed, 0, 0);
            if (lbTrans.localPosition.x < width)
            {
                if (msgList.Count > 0)
                {
                    // State is reset to e_none first, so SetOne can set e_move again for the next
                    // message.
                    nowType = MoveType.e_none;
                    SetOne();
                }
                else
                {
                    nowType = MoveType.e_none;
                    mTrans.FindChild("bg").gameObject.SetActive(false);
                    lbTrans.GetComponent<UILabel>().text = string.Empty;
                }
            }
        }
        
    }

    enum MoveType
    {
        e_none,
        e_move
    }
}
