/*
 * Lets a new player choose one of four forces and, once the server confirms, shows two starting
 * cards for it. Show clears the buttons and picks one at random. NClick maps each button to a
 * force id and enables Ok, and btnOk sends ID_Country and shows the loading screen. On
 * ID_Country_OK, NetData stores the id in the static mForces and calls ShowCard, which sets
 * isOver; Update then waits for a press before advancing the UI_Begin state.
 */
using System;
using UnityEngine;
using protoNet;

public class UI_ChoiceForces : BaseUI
{
	/// <summary>
	/// Static and -1 until a choice is made, so other screens can read the chosen force.
	/// </summary>
	public static int mForces = -1;

    void Start()
    {
        NetSocket.s_Instance.NetMsg += NetData;
    }

    void NetData(MsgType id, byte[] body)
    {
        if (id == MsgType.ID_Country_OK)
        {
            Msg_Int2 mMsg = NetSocket.mSender.DeCode_Msg_Int2(body);
            mForces = mMsg.id;
            // The country counts as chosen only when the returned id is positive.
            UI_Begin.isCountryOk = mMsg.id > 0;
            ShowCard();
            DataMng.s_instance.mUI["UI_Loading"].Hide();
        }

    }
       

    public override void Show()
    {
        base.Show ();
        mTrans.Find("btn1/Background").gameObject.SetActive(false);
        mTrans.Find("btn2/Background").gameObject.SetActive(false);
        mTrans.Find("btn3/Background").gameObject.SetActive(false);
        mTrans.Find("btn4/Background").gameObject.SetActive(false);
        mTrans.FindChild("btnOk").GetComponent<BoxCollider>().enabled = false;

        mTrans.FindChild("pos2").gameObject.SetActive(false);
        RandomForces();
    }

    void ShowCard()
    {
        // Skips the card display if this screen is not visible.
        if (!isShow)
            return;

        mTrans.FindChild("pos2").gameObject.SetActive(true);
        mTrans.FindChild("Label").gameObject.SetActive(false);
        mTrans.FindChild("btnRandom").gameObject.SetActive(false);
        mTrans.FindChild("btnOk").gameObject.SetActive(false);

        // Both cards are level 1 with 1 star; their item ids depend on mForces, and the sprites
        // are named "h" plus the id.
        Msg_Card m1 = new Msg_Card();
        m1.lv = 1;
        m1.star = 1;
        Msg_Card m2 = new Msg_Card();
        m2.lv = 1;
        m2.star = 1;
        if (mForces == 1)
        {
            m1.itemid = 1033;
            m2.itemid = 2016;
        }
        else if (mForces == 2)
        {
            m1.itemid = 1029;
            m2.itemid = 2008;
        }
        else if (mForces == 3)
        {
            m1.itemid = 1012;
            m2.itemid = 2025;
        }
        else if (mForces == 4)
        {
            m1.itemid = 1035;
            m2.itemid = 2031;
        }

        mTrans.Find("pos2/item1").GetComponent<UISprite>().spriteName = "h" + m1.itemid;
        mTrans.Find("pos2/item2").GetComponent<UISprite>().spriteName = "h" + m2.itemid;
        ModelStar model1 = mTrans.Find("pos2/ModelStar1").GetComponent<ModelStar>();
        model1.SetStart(m1);
        ModelStar model2 = mTrans.Find("pos2/ModelStar2").GetComponent<ModelStar>();
        model2.SetStart(m2);

        // Arms Update to wait for a press.
        isOver = true;
    }

    public override void NClick(string cmd)
    {
        base.NClick(cmd);
        if (cmd == "btn1")
        {
            mTrans.Find("btn1/Background").gameObject.SetActive(true);
            mTrans.Find("btn2/Background").gameObject.SetActive(false);
            mTrans.Find("btn3/Background").gameObject.SetActive(false);
            mTrans.Find("btn4/Background").gameObject.SetActive(false);
            // Button numbers do not match force ids: btn1→4, btn2→3, btn3→1, btn4→2.
            mForces = 4;
            // Ok becomes clickable only after a force is highlighted.
            mTrans.FindChild("btnOk").GetComponent<BoxCollider>().enabled = true;
        }
        else if (cmd == "btn2")
        {
            mTrans.Find("btn1/Background").gameObject.SetActive(false);
            mTrans.Find("btn2/Background").gameObject.SetActive(true);
            mTrans.Find("btn3/Background").gameObject.SetActive(false);
            mTrans.Find("btn4/Background").gameObject.SetActive(false);
            mForces = 3;
            mTrans.FindChild("btnOk").GetComponent<BoxCollider>().enabled = true;
        }
        else if (cmd == "btn3")
        {
            mTrans.Find("btn1/Background").gameObject.SetActive(false);
            mTrans.Find("btn2/Background").gameObject.SetActive(false);
            mTrans.Find("btn3/Background").gameObject.SetActive(true);
            mTrans.Find("btn4/Background").gameObject.SetActive(false);
            mForces = 1;
            mTrans.FindChild("btnOk").GetComponent<BoxCollider>().enabled = true;
        }
        else if (cmd == "btn4")
        {
            mTrans.Find("btn1/Background").gameObject.SetActive(false);
            mTrans.Find("btn2/Background").gameObject.SetActive(false);
            mTrans.Find("btn3/Background").gameObject.SetActive(false);
            mTrans.Find("btn4/Background").gameObject.SetActive(true);
            mForces = 2;
            mTrans.FindChild("btnOk").GetComponent<BoxCollider>().enabled = true;
        }
        else if (cmd == "btnRandom")
        {
            RandomForces();
        }
        else if (cmd == "btnOk")
        {
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Country, mForces, 0);
            DataMng.s_instance.mUI["UI_Loading"].Show();
        }
    }

    void RandomForces()
    {
        // The integer Range excludes 5, giving 1 to 4; going through NClick reuses the highlight
        // and mapping logic.
        int r = UnityEngine.Random.Range(1, 5);
        NClick("btn" + r);
    }

    bool isOver = false;
    /// <summary>
    /// After ShowCard, the first press moves UI_Begin to e_main_a; clearing isOver makes this
    /// happen only once.
    /// </summary>
    public void Update()
    {
        if (!isOver)
            return;

        if (Input_CheckPressDown())
        {
            UI_Begin.ChangeState(true, this, UI_Begin.NewPlayerState.e_main_a);
            isOver = false;
        }
    }
}
