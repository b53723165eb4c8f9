/*
 * Spawns copies of the template mTrans every bornTime seconds, each at half scale with a random z
 * rotation. Each copy grows until it is larger than big times the template's x scale and is then
 * destroyed. The template itself is hidden in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class Eff_Out : MonoBehaviour {
    public Transform mTrans;

    float nowBig;
    public float speed = 10;
    public int big = 2;
    public bool isOut=true;
    public float bornTime = 2;//多少面出生一个
    float _bornTime = 2;
    List<Transform> mList = new List<Transform>();

	// Use this for initialization
	void Start () {
        nowBig = mTrans.localScale.x;
        mTrans.gameObject.SetActive(false);
        _bornTime = bornTime;

        CreateOne();
	}
    void CreateOne()
    {
        Transform b = Instantiate(mTrans) as Transform;
        b.parent = mTrans.parent;
        b.localScale = mTrans.localScale/2;
        b.localPosition = mTrans.localPosition;
        int rz = UnityEngine.Random.Range(0, 360);
        b.eulerAngles = new Vector3(0, 0, rz);
        b.gameObject.SetActive(true);
        mList.Add(b);
    }
	// Update is called once per frame
    void Update()
    {
        _bornTime -= Time.deltaTime;
        if (_bornTime < 0)
        {
            CreateOne();
            _bornTime = bornTime;
        }
        if (mList.Count > 0)
        {
            for (int i = 0; i < mList.Count; i++)
            {
                if (isOut)
                {
                    // Scale grows by speed*10 per second.
                    mList[i].localScale += Vector3.one * Time.deltaTime * speed * 10;

                    // For example, with template scale 1 and big 2, a copy is destroyed once its
                    // scale passes 2.
                    if (mList[i].localScale.x > big * nowBig)
                    {
                        Destroy(mList[i].gameObject);
                        mList.RemoveAt(i);
                        // The break removes at most one copy per frame, and copies after it skip
                        // growth for that frame.
                        break;
                    }
                }
            }
        }
    }

}
