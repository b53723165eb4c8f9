/*
 * Queues text messages and scrolls them one at a time leftward across a UILabel on this object,
 * showing the mbg background only while something is scrolling. AddMsg appends to the queue,
 * caches the transform on its first call and starts a message when idle. SetOne moves the queue
 * head onto the label at x = 320 and works out the x at which it has fully left. Update shifts it
 * by speed units per second, then loads the next message or hides the bar and clears the text.
 */
using UnityEngine;
using System.Collections.Generic;

public class RollMsg : Base
{
    private enum MoveType
    {
        e_none,
        e_move
    }

    Transform mtrans;
    MoveType nowType;
    float width;
    public Transform mbg;

    List<string> msgList = new List<string>();

    /// <summary>
    /// Queue cap; past this, AddMsg drops the oldest waiting message.
    /// </summary>
    int max = 1000;

    public float speed = 100;

    public void AddMsg(string str)
    {
        msgList.Add(str);
        if (mtrans == null)
        {
            mbg.gameObject.SetActive(true);
            mtrans = transform;
        }

        if (nowType == MoveType.e_none)
        {
            SetOne();

            Log("lineWidth=" + width);
        }

        if (msgList.Count > max)
        {
            msgList.RemoveAt(0);
        }
    }

    void SetOne()
    {
        nowType = MoveType.e_move;
        mbg.gameObject.SetActive(true);

        UILabel ul = mtrans.GetComponent<UILabel>();
        ul.text = msgList[0];
        msgList.RemoveAt(0);

        mtrans.localPosition = new Vector3(320, 0, -3);

        // Exit point lies the label's scaled width past the -320 edge: relative width 2 at scale
        // 100 gives -200 - 320 = -520, so the text travels from 320 to below -520.
        width = ul.relativeSize.x * mtrans.localScale.x * -1 - 320;
    }

    void Update()
    {
        if (nowType == MoveType.e_none)
            return;

        if (nowType == MoveType.e_move)
        {
            mtrans.localPosition -= new Vector3(Time.deltaTime * speed, 0, 0);
            // Once past the exit point the next message restarts at 320 with no gap.
            if (mtrans.localPosition.x < width)
            {
                if (msgList.Count > 0)
                {
                    SetOne();
                }
                else
                {
                    nowType = MoveType.e_none;
                    mbg.gameObject.SetActive(false);
                    mtrans.GetComponent<UILabel>().text = string.Empty;
                }
            }
        }
    }
}
