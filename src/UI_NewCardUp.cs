/*
 * Plays the result animation for an upgraded card and waits for a press to leave. SetCard must run
 * first: it copies the old card's fields into oldC so the star count can be stepped without
 * changing the caller's card, keeps newCard as newC, shows old stats beside new ones, and starts
 * the state machine at e_wait1. Update then advances one state per condition each frame: a pause,
 * stars lit one at a time until oldC.star reaches newC.star, another pause, labels lb1 to lb4
 * shrinking in turn, a drop effect, a last pause, and finally a press that hides the panel and
 * reopens UI_CardTop in the mode stored in UI_NewCom1.mType. UpdateText animates the arrow labels
 * on every shown frame.
 */
using UnityEngine;
using protoNet;

public class UI_NewCardUp : BaseUI
{
    private enum UpType
    {
        e_none,
        e_lvUp,
        e_expFull,
        e_exp,
        e_wait1,
        e_star,
        e_starAdd,
        e_wait2,
        e_ok1,
        e_ok2,
        e_ok3,
        e_ok4,
        e_wait3,
        e_click,
    }

    /// <summary>
    /// Scale units removed per second while lb1 to lb4 shrink. For example, a label at rest scale 1
    /// starts at 3 and reaches 1 after 2 / 10 = 0.2 s.
    /// </summary>
    public float fullSpeed=10.0f;
    UpType nowType;
    float passTime;
    /// <summary>
    /// oldC is a private copy that Update changes, and newC is the caller's card object.
    /// </summary>
    Msg_Card oldC, newC;
    float expNum,nextNum;
    /// <summary>
    /// Holds whichever transform is being animated: a star during e_starAdd, then each lb label in
    /// turn. starScale and starScale2 hold the resting x scale to shrink back to.
    /// </summary>
    Transform mTransStar,mTransStar2;
    float starScale,starScale2;
    float waitTime;
    int addLv;
    /// <summary>
    /// Counter for UpdateText, where its value modulo 3 picks the arrow pattern.
    /// </summary>
    int passIndex = 1;
	// Use this for initialization
	void Start () {
	
	}
	
    public void SetCard(Msg_Card oldCard,Msg_Card newCard)
    {
        Show();
        oldC = new Msg_Card();
        oldC.lv = oldCard.lv;
        oldC.exp = oldCard.exp;
        oldC.star = oldCard.star;
        oldC.itemid = oldCard.itemid;
		oldC.id = oldCard.id;
        newC = newCard;

        int nextExp = VGet.Card_Up_Exp(newCard);
        // Fraction of the way to the next level for the new card. For example, exp 30 with 120
        // needed gives a slider value of 0.25.
        float expPer =newCard.exp*1.0f/ nextExp ;

        mTrans.Find("pos/Progress").GetComponent<UISlider>().value = expPer;

        mTrans.Find("ModelCard/bg").GetComponent<ModelCard>().SetItem(oldC);
        // Both star rows start at the old star count, so the e_star state can switch on only the
        // stars that were gained.
        mTrans.Find("pos/ModelStar").GetComponent<ModelStar>().SetStart2(oldC);
        mTrans.Find("ModelCard/ModelStar").GetComponent<ModelStar>().SetStart2(oldC);

        int hp = VGet.Card_Hp(oldCard);
        int atk = VGet.Card_Atk(oldCard);
        SetText("pos/lbAtk", Base.GetLocMsg("atk") + atk);
        SetText("pos/lbLv", Base.GetLocMsg("level") + oldCard.lv);
        SetText("pos/lbHP", Base.GetLocMsg("UI_Team_hp") + hp);

        // New stats go into the "2" labels right away, while the left-hand labels keep the old
        // card's values.
        UpdateState();
        mTrans.Find("ModelCard/lb1").gameObject.SetActive(false);
        mTrans.Find("ModelCard/lb2").gameObject.SetActive(false);
        mTrans.Find("ModelCard/lb3").gameObject.SetActive(false);
        mTrans.Find("ModelCard/lb4").gameObject.SetActive(false);
        addLv = 0;

        SetText("Label", Base.GetLocMsg("touch_continue"));

        string dizi=string.Empty;
        // Picks the sprite from the card type, which is 1 to 4. Any other type leaves the name
        // empty.
        if (DataMng.mCardDic[oldCard.itemid].type == 1)
        {
            dizi = "fime42_3";
        }
        else if (DataMng.mCardDic[oldCard.itemid].type == 2)
        {
            dizi = "fime42_2";
        }
        else if (DataMng.mCardDic[oldCard.itemid].type == 3)
        {
            dizi = "fime42_4";
        }
        else if (DataMng.mCardDic[oldCard.itemid].type == 4)
        {
            dizi = "fime42_1";
        }
        mTrans.Find("pos/city").GetComponent<UISprite>().spriteName = dizi;

        // Starts the animation, and Update does nothing with it until the panel is shown.
        nowType = UpType.e_wait1;
        waitTime = 0.0f;
    }

    private void UpdateState()
    {
        int hp = VGet.Card_Hp(newC);
        int atk = VGet.Card_Atk(newC);
        SetText("pos/lbAtk2", Base.GetLocMsg("atk") + atk);
        SetText("pos/lbLv2", Base.GetLocMsg("level") + newC.lv);
        SetText("pos/lbHP2", Base.GetLocMsg("UI_Team_hp") + hp);
    }

	// Update is called once per frame
	void Update () {
        if (isShow == false)
        {
            return;
        }
        UpdateText();
        if (nowType == UpType.e_wait1)
        {
            waitTime += Time.deltaTime;
            // Holds for 0.8 s before the first star appears.
            if (waitTime > 0.8f)
            {
                nowType = UpType.e_star;
            }
        }
        else if (nowType == UpType.e_star)
        {
            // Each pass lights one more star and then goes to e_starAdd, which returns here when
            // done. For example, going from 2 to 4 stars lights starOn3 and then starOn4, and the
            // next pass moves on to e_wait2.
            if (oldC.star < newC.star)
            {
                oldC.star++;
                int num = oldC.star;
                mTransStar = mTrans.Find("pos/ModelStar/starOn" + num);
                mTransStar2 = mTrans.Find("ModelCard/ModelStar/starOn" + num);
                Base.Log("start==="+oldC.star);
                mTransStar.gameObject.SetActive(true);
                mTransStar2.gameObject.SetActive(true);

                // The resting scale is recorded before the 4x enlargement so e_starAdd knows where
                // to stop shrinking.
                starScale = mTransStar.localScale.x;
                starScale2 = mTransStar2.localScale.x;
                mTransStar.localScale *= 4.0f;
                mTransStar2.localScale *= 4.0f;
                nowType = UpType.e_starAdd;
            }
            else
            {
                nowType = UpType.e_wait2;
                waitTime = 0.0f;
            }
        }
        else if (nowType == UpType.e_starAdd)
        {
            // Shrinks 8 units per second. A star at rest scale 1 starts at 4 and settles after
            // about 0.375 s.
            float nn = 8.0f * Time.deltaTime;
            mTransStar.localScale -= new Vector3(nn, nn, 0.0f);
            mTransStar2.localScale -= new Vector3(nn, nn, 0.0f);
            // The two copies are clamped separately, but the state only returns to e_star once the
            // "pos" star has settled.
            if (mTransStar2.localScale.x < starScale2)
            {
                mTransStar2.localScale = new Vector3(starScale2, starScale2, 1.0f);
            }
            if (mTransStar.localScale.x < starScale)
            {
                mTransStar.localScale = new Vector3(starScale, starScale, 1.0f);
                nowType = UpType.e_star;
            }
        }
        else if (nowType == UpType.e_wait2)
        {
            waitTime += Time.deltaTime;
            if (waitTime > 0.5f)
            {
                nowType = UpType.e_ok1;
                mTransStar = mTrans.Find("ModelCard/lb1");
                mTransStar.gameObject.SetActive(true);
                // starScale is read from lb1 only and reused as the resting size for lb2 to lb4,
                // so those labels must share lb1's rest scale.
                starScale = mTransStar.localScale.x;
                mTransStar.localScale *= 3.0f;
            }
        }
        else if (nowType == UpType.e_ok1)
        {
            float nn = fullSpeed * Time.deltaTime;
            mTransStar.localScale -= new Vector3(nn, nn, 0.0f);
            if (mTransStar.localScale.x < starScale)
            {
                mTransStar.localScale = new Vector3(starScale, starScale, 1.0f);
                
                nowType = UpType.e_ok2;
                mTransStar = mTrans.Find("ModelCard/lb2");
                mTransStar.gameObject.SetActive(true);
                mTransStar.localScale *= 3.0f;
            }
        }
        else if (nowType == UpType.e_ok2)
        {
            float nn = fullSpeed * Time.deltaTime;
            mTransStar.localScale -= new Vector3(nn, nn, 0.0f);
            if (mTransStar.localScale.x < starScale)
            {
                mTransStar.localScale = new Vector3(starScale, starScale, 1.0f);
                
                nowType = UpType.e_ok3;
                mTransStar = mTrans.Find("ModelCard/lb3");
                mTransStar.gameObject.SetActive(true);
                mTransStar.localScale *= 3.0f;
            }
        }
        else if (nowType == UpType.e_ok3)
        {
            float nn =  fullSpeed * Time.deltaTime;
            mTransStar.localScale -= new Vector3(nn, nn, 0.0f);
            if (mTransStar.localScale.x < starScale)
            {
                mTransStar.localScale = new Vector3(starScale, starScale, 1.0f);
                
                nowType = UpType.e_ok4;
                mTransStar = mTrans.Find("ModelCard/lb4");
                mTransStar.gameObject.SetActive(true);
                mTransStar.localScale *= 3.0f;
            }
        }
        else if (nowType == UpType.e_ok4)
        {
            float nn =  fullSpeed * Time.deltaTime;
            mTransStar.localScale -= new Vector3(nn, nn, 0.0f);
            if (mTransStar.localScale.x < starScale)
            {
                mTransStar.localScale = new Vector3(starScale, starScale, 1.0f);
                // The drop effect marks the end of the label sequence and is placed at the origin.
                EffectMng.s_instance.CreateAtkEff(EffectMng.AtkEff.drop,new Vector3(0.0f, 0.0f,0.0f));
                nowType = UpType.e_wait3;
                waitTime = 0.0f;
            }
        }
        else if (nowType == UpType.e_wait3)
        {
            waitTime += Time.deltaTime;
            if (waitTime > 1.0f)
            {
                nowType = UpType.e_click;

                // After a one-second hold, the four labels are hidden again before the panel waits
                // for input.
                mTrans.Find("ModelCard/lb1").gameObject.SetActive(false);
                mTrans.Find("ModelCard/lb2").gameObject.SetActive(false);
                mTrans.Find("ModelCard/lb3").gameObject.SetActive(false);
                mTrans.Find("ModelCard/lb4").gameObject.SetActive(false);
            }
        }
        else if (nowType == UpType.e_click)
        {
            if (Input_CheckPressDown())
            {
                Hide();
                Base.Log("------+++" + UI_NewCom1.mType);
                // The panel that UI_NewCom1 recorded decides where to go back to. The upgrade path
                // also clears UI_CardUp's selection first, and any other mode only hides this
                // panel.
                if (UI_NewCom1.mType == UI_NewCom1.ShowType.e_cardCom)
                {

                    UI_CardTop ucp = (UI_CardTop)DataMng.s_instance.mUI["UI_CardTop"];
                    ucp.nowType = UI_CardTop.CardType.e_com;
                    ucp.Show();
                }
                else if (UI_NewCom1.mType == UI_NewCom1.ShowType.e_cardUp)
                {
                    UI_CardUp.mSelects.Clear();
                    UI_CardTop ucp = (UI_CardTop)DataMng.s_instance.mUI["UI_CardTop"];
                    ucp.nowType = UI_CardTop.CardType.e_up;
                    ucp.Show();
                }
                UI_NewCom1 un = (UI_NewCom1)DataMng.s_instance.mUI["UI_NewCom1"];
                // The starZone effect that UI_NewCom1.Show instantiated is destroyed here once the
                // result has been dismissed.
                if (un.mStar != null)
                {
                    Destroy(un.mStar);
                }
            }
        }
	}

    /// <summary>
    /// Every 0.2 s, passIndex steps and its value modulo 3 picks one of three strings, each the
    /// same three arrows with their colours rotated by one place. All three labels get the same
    /// string, so the arrows seem to move. passIndex wraps from 99 to 0, and both give remainder 0,
    /// so that pattern shows twice in a row at the wrap.
    /// </summary>
    private void UpdateText()
    {
        passTime += Time.deltaTime;
        if (passTime>0.2f)
        {
            passTime = 0.0f;
            passIndex++;
            if (passIndex==100)
            {
                passIndex=0;
            }
            int nn = passIndex % 3;
            if (nn==0)
            {
                SetText("pos/lbTo1", "[ffffff]>[-][01ffb0]>[-][01f000]>[-]");
                SetText("pos/lbTo2", "[ffffff]>[-][01ffb0]>[-][01f000]>[-]");
                SetText("pos/lbTo3", "[ffffff]>[-][01ffb0]>[-][01f000]>[-]");
            }
            else if (nn==1)
            {
                SetText("pos/lbTo1", "[01f000]>[-][ffffff]>[-][01ffb0]>[-]");
                SetText("pos/lbTo2", "[01f000]>[-][ffffff]>[-][01ffb0]>[-]");
                SetText("pos/lbTo3", "[01f000]>[-][ffffff]>[-][01ffb0]>[-]");
            }
            else if (nn==2)
            {
                SetText("pos/lbTo1", "[01ffb0]>[-][01f000]>[-][ffffff]>[-]");
                SetText("pos/lbTo2", "[01ffb0]>[-][01f000]>[-][ffffff]>[-]");
                SetText("pos/lbTo3", "[01ffb0]>[-][01f000]>[-][ffffff]>[-]");
            }
        }
    }
}
