/*
 * Plays the merge animation that runs before UI_NewCardUp shows the result. Show(mt) stores the
 * mode in the static mType, which UI_NewCardUp reads later. It instantiates the starZone effect
 * into mStar, loads the card model from UI_CardUp.mCardId or UI_CardCom.mainId, and lays out
 * clones of the "head" sprite for the material cards. Update then runs the state machine: icons
 * fly up, the card model appears and slides left, and slot sprites scattered at random home in on
 * the card. After that a light grows, the panel hides, and EffectOver is called on UI_CardUp or
 * UI_CardCom to match the mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_NewCom1 : BaseUI
{
    /// <summary>
    /// Kept static so UI_NewCardUp can still read it after this panel hides.
    /// </summary>
    public static ShowType mType = ShowType.e_none;
    public enum ShowType
    {
        e_none,
        e_cardUp,
        e_cardCom,
    }
    private enum ComType
    {
        e_none,
        e_wait,
        e_up,
        e_wait1,
        e_pngShow,
        e_wait2,
        e_pngMove,
        e_star,
        e_starMove,
        e_light,
    }

    ComType nowType;
    /// <summary>
    /// One field reused across states: first the "head" template, then ModelCard, then "slot", then
    /// "light".
    /// </summary>
    Transform mClone;
    float passTime;
    public GameObject mStar;
    /// <summary>
    /// First holds the material icons, then, from e_star on, the slot clones that fly to the card.
    /// </summary>
    List<Transform> mList = new List<Transform>();
    public float speed = 10.0f;
    public float speed2 = 10.0f;
	// Use this for initialization
	void Start () {
	
	}

    public void Show(ShowType mt)
    {
        Show();
        mType = mt;
        mClone = mTrans.FindChild("head");
        // mStar is not released in this class, and UI_NewCardUp destroys it after its final press.
        Object oj = Resources.Load("MyEffect/starZone");
        mStar = Instantiate(oj) as GameObject;
        Base.Log("now type==="+mType);
        if (mType==ShowType.e_cardUp)
        {
            mTrans.Find("ModelCard/bg").GetComponent<ModelCard>().SetItem(UI_Bag.mCardList[UI_CardUp.mCardId]);
            mTrans.Find("ModelCard/ModelStar").GetComponent<ModelStar>().SetStart(UI_Bag.mCardList[UI_CardUp.mCardId]);
            SetItem();
        }
        else if (mType==ShowType.e_cardCom)
        {
            
            mTrans.Find("ModelCard/bg").GetComponent<ModelCard>().SetItem(UI_Bag.mCardList[UI_CardCom.mainId]);
            mTrans.Find("ModelCard/ModelStar").GetComponent<ModelStar>().SetStart(UI_Bag.mCardList[UI_CardCom.mainId]);
            SetItem2();
        }
        
        // These parts stay hidden until e_pngShow, e_star and e_light switch each one on.
        mTrans.FindChild("ModelCard").gameObject.SetActive(false);
        mTrans.FindChild("slot").gameObject.SetActive(false);
        mTrans.FindChild("light").gameObject.SetActive(false);
        MusicMng.s_instance.PlayEffect("hecheng");
    }

    /// <summary>
    /// Puts the minor card at the template's position, the optional item1 120 units to its right,
    /// and item2 at -240 units.
    /// </summary>
    private void SetItem2()
    {
        //左右计算
        float xx = 120.0f;
        float yy = 120.0f;
        int tempid;
        //第一张
        tempid = UI_Bag.mCardList[UI_CardCom.minorId].itemid;
        Transform tr = Instantiate(mClone) as Transform;
        tr.parent = mClone.parent;
        tr.localPosition = mClone.localPosition;
        tr.localScale = mClone.localScale;
        tr.localPosition += new Vector3(0, 0, 0);
        tr.GetComponent<UISprite>().spriteName = "h" + tempid;
        mList.Add(tr);
        //如果有素材卡
        if (UI_CardCom.item1>0)
        {
            Transform tr1 = Instantiate(mClone) as Transform;
            tr1.parent = mClone.parent;
            tr1.localPosition = mClone.localPosition;
            tr1.localScale = mClone.localScale;
            tr1.localPosition += new Vector3(xx, 0, 0);
            tr1.GetComponent<UISprite>().spriteName = "item_" + UI_CardCom.item1;
            mList.Add(tr1);
        }
        Transform tr2 = Instantiate(mClone) as Transform;
        tr2.parent = mClone.parent;
        tr2.localPosition = mClone.localPosition;
        tr2.localScale = mClone.localScale;
        tr2.localPosition += new Vector3(-xx*2.0f, 0, 0);
        tr2.GetComponent<UISprite>().spriteName = "item_" + UI_CardCom.item2;
        mList.Add(tr2);

        // The clones were made while the template was active, so hiding the template leaves only
        // the clones visible.
        mClone.gameObject.SetActive(false);
        passTime = 0.0f;
        nowType = ComType.e_wait;
    }

    private void SetItem()
    {
        int num = UI_CardUp.mComList.Count;
        int line = num / 4;
        int row = num % 4;
        Base.Log("line="+line+"==row="+row);
        float xx = 120.0f;
        float yy = 120.0f;
        int index=0;
        for (int a = 0; a < line; a++)
        {
            for (int b = 0; b < 4; b++)
            {
                Transform tr = Instantiate(mClone) as Transform;
                tr.parent = mClone.parent;
                tr.localPosition = mClone.localPosition;
                tr.localScale = mClone.localScale;
                tr.localPosition += new Vector3(xx * b, -yy * a, 0);
                tr.GetComponent<UISprite>().spriteName = "h" + UI_CardUp.mComList[index].itemid;
                index++;
                mList.Add(tr);
            }
        }
        for (int a = 0; a < row; a++)
        {
            Transform tr = Instantiate(mClone) as Transform;
            tr.parent = mClone.parent;
            tr.localPosition = mClone.localPosition;
            tr.localScale = mClone.localScale;
            tr.localPosition += new Vector3(xx * a, -yy * line, 0);
            if (mType == ShowType.e_cardUp)
            {
                tr.GetComponent<UISprite>().spriteName = "h" + UI_CardUp.mComList[index].itemid;
            }
            index++;
            mList.Add(tr);
        }

        mClone.gameObject.SetActive(false);
        passTime = 0.0f;
        nowType = ComType.e_wait;

    }
	// Update is called once per frame
	void Update () {
        // e_none is also the default, so nothing animates until SetItem or SetItem2 sets e_wait.
        if (nowType==ComType.e_none)
        {
            return;
        }
        if (nowType==ComType.e_wait)
        {
            passTime += Time.deltaTime;
            if (passTime>1.0f)
            {
                nowType = ComType.e_up;
            }
        }
        else if (nowType==ComType.e_up)
        {
            // All icons rise 1000 units per second. The climb ends when the last one added, which
            // is the bottom-most in the grid layout, passes y 750.
            float num = Time.deltaTime * 1000.0f;
            foreach (Transform one in mList)
            {
                one.localPosition += new Vector3(0, num, 0);
            }
            if (mList[mList.Count-1].localPosition.y>750)
            {
                nowType = ComType.e_wait1;
                passTime = 0.0f;
            }
        }
        else if (nowType==ComType.e_wait1)
        {
            passTime += Time.deltaTime;
            if (passTime>0.5f)
            {
                nowType = ComType.e_pngShow;
            }
        }
        else if (nowType==ComType.e_pngShow)
        {
            // From here on mClone refers to the ModelCard, which the next states slide.
            mClone = mTrans.FindChild("ModelCard");
            mClone.gameObject.SetActive(true);
            nowType = ComType.e_wait2;
            passTime = 0.0f;
        }
        else if (nowType==ComType.e_wait2)
        {
            passTime += Time.deltaTime;
            if (passTime>0.5f)
            {
                nowType = ComType.e_pngMove;
            }
        }
        else if (nowType==ComType.e_pngMove)
        {
            float num = Time.deltaTime * speed;
            mClone.localPosition -= new Vector3(num, 0, 0);

            // Slides left at speed units per second and snaps to x -172 once it passes, so the
            // resting position does not depend on frame time.
            if (mClone.localPosition.x<-172.0f)
            {
                mClone.localPosition = new Vector3(-172.0f, 0, 1);
                nowType = ComType.e_star;
            }
        }
        else if (nowType==ComType.e_star)
        {
            mClone = mTrans.FindChild("slot");
            mClone.gameObject.SetActive(true);
            // The icons are destroyed and replaced by the same number of slot clones.
            // Random.Range(1, 3) returns 1 or 2, so each clone lands in one of two regions with
            // equal chance: x -188 to 206 with y 551 to 729, or x 402 to 559 with y -92 to 539.
            int count = mList.Count;
            foreach (Transform one in mList)
            {
                Destroy(one.gameObject);
            }
            mList.Clear();
            for (int a = 0; a < count; a++)
            {
                int dd = Random.Range(1, 3);
                if (dd == 2)
                {
                    Transform tr = Instantiate(mClone) as Transform;
                    tr.parent = mClone.parent;
                    tr.localScale = mClone.localScale;
                    int xx = Random.Range(-188, 207);
                    int yy = Random.Range(551, 730);
                    tr.localPosition = new Vector3(xx, yy, 0);
                    mList.Add(tr);
                }
                else
                {
                    Transform tr2 = Instantiate(mClone) as Transform;
                    tr2.parent = mClone.parent;
                    tr2.localScale = mClone.localScale;
                    int xx2 = Random.Range(402, 560);
                    int yy2 = Random.Range(-92, 540);
                    tr2.localPosition = new Vector3(xx2, yy2, 0);
                    mList.Add(tr2);
                }
            }
            nowType = ComType.e_starMove;
        }
        else if (nowType==ComType.e_starMove)
        {
            // Each slot moves toward the card at speed2 units per second and spins. When one comes
            // within 30 units, it is destroyed and the loop breaks, so at most one is removed per
            // frame and the rest skip movement that frame.
            Vector3 targetPos = mTrans.FindChild("ModelCard").localPosition;
            float num = Time.deltaTime * speed2;
            for (int a = 0; a < mList.Count; a++)
            {
                Vector3 myV3 = (targetPos - mList[a].localPosition);
                float num2 = Vector3.Distance(targetPos, mList[a].localPosition);
                if (num2<30.0f)
                {
                    Destroy(mList[a].gameObject);
                    mList.RemoveAt(a);
                    break;
                }
                mList[a].localPosition += (myV3.normalized) * num;
                mList[a].eulerAngles += new Vector3(0, 0, num * 2.0f);
            }
            // When the last slot is gone, the light is switched on and starts growing in this same
            // frame, because the check below is a plain "if".
            if (mList.Count==0)
            {
                
                nowType = ComType.e_light;
                mClone = mTrans.FindChild("light");
                mClone.gameObject.SetActive(true);
            }
        }
        if (nowType==ComType.e_light)
        {
            // Grows at a tenth of speed per second. For example, speed 10 grows it 1 unit per
            // second until x passes 40.
            float num = Time.deltaTime * speed*0.1f;
            mClone.localScale+= new Vector3(num, num,0);
            if (mClone.localScale.x>40.0f)
            {
                nowType = ComType.e_none ;
                Hide();
                // The panel that started the effect gets EffectOver, and with e_none the panel
                // stays idle until the next Show.
                if (mType==ShowType.e_cardUp)
                {
                    UI_CardUp uc = (UI_CardUp)DataMng.s_instance.mUI["UI_CardUp"];
                    uc.EffectOver();
                }
                else if (mType==ShowType.e_cardCom)
                {
                    UI_CardCom uc = (UI_CardCom)DataMng.s_instance.mUI["UI_CardCom"];
                    uc.EffectOver();
                }
            }
        }
	}
}
