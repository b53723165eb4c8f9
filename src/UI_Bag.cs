/*
 * Shows the bag as an NList built from the static mBagList (item id to count) and
 * DataMng.mMallDic, and lets the player sell or use the selected row. Show schedules Create for
 * 0.5 seconds later. Create(key) either refreshes one row's count or rebuilds the whole list.
 * Selling first asks for confirmation through UI_Msg2 with id 1, and CallBackMsg then sends
 * ID_Item_Sale. Using sends ID_Item_Use directly. selectId is set when a row is clicked.
 */
using UnityEngine;
using System.Collections.Generic;
using protoNet;

public class UI_Bag : BaseUI {

    private NList mList;
    int selectId;

    /// <summary>
    /// Static, so counts and cards stay available across shows of this panel.
    /// </summary>
    public static Dictionary<int, int> mBagList = new Dictionary<int, int>(); //id , count
    public static Dictionary<int, Msg_Card> mCardList = new Dictionary<int, Msg_Card>();// id , Msg_Card.data;
    public static int myPoint = 0;

	void Start () {
	
	}

    public override void Show()
    {
        base.Show();
        mList = mTrans.FindChild("NList").GetComponent<NList>();
        
        // Invoke by name calls the parameterless overload, which passes key -1 and so always
        // rebuilds.
        Invoke("Create",0.5f);
        MusicMng.s_instance.PlayBg("jiemianbeijing");
    }

    void Create()
    {
        Create(-1);
    }

    /// <summary>
    /// With a key found in the list and still in the bag only that row's count is refreshed;
    /// otherwise the whole list is rebuilt.
    /// </summary>
    public void Create(int key)
    {
        // All work is skipped while mTrans is null.
        if(mTrans==null)
        {
            return;
        }
        Base.Log("create bag==="+key);
        bool isFind = false;
        Transform tr = mList.transform.GetChild(0);
        for (int i = 0, imax = tr.childCount; i < imax; i++)
        {
            // Each row's msgID is the item id it was created with, and matching rows only have
            // their lbHave text updated.
            int itemid = tr.GetChild(i).GetComponent<NListItem>().msgID;
            if (itemid == key && mBagList.ContainsKey(itemid))
            {
                Transform nowTrans = tr.GetChild(i);
                nowTrans.FindChild("lbHave").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Bag_have") + mBagList[itemid];
                isFind = true;
                Base.Log("find bag==="+itemid);
                break;
            }
        }

        if (!isFind)
        {
            // A positive key that is no longer in the bag returns here without rebuilding; a key
            // of -1 or 0 always rebuilds.
            if (key > 0 && !mBagList.ContainsKey(key)) { return; }
            mList.Clear();
            mList.SetLightPng("light");
            foreach (int id in mBagList.Keys)
            {
                Transform tr1 = mList.CreateItem(id);
                Base.Log("id=="+id+"==="+mBagList[id]);
                // Ids above 914 reuse the item_914 sprite; all other ids use item_ plus the id.
                if (id > 914)
                {
                    tr1.Find("btnHead/Background").GetComponent<UISprite>().spriteName = "item_914";
                }
                else { tr1.Find("btnHead/Background").GetComponent<UISprite>().spriteName = "item_" + id; }
                tr1.FindChild("lbTitle").GetComponent<UILabel>().text = DataMng.mMallDic[id].name;
                tr1.FindChild("lbMsg").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Bag_msg") + DataMng.mMallDic[id].function;
                tr1.FindChild("lbSale").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Bag_sale") + DataMng.mMallDic[id].sale;
                tr1.FindChild("lbHave").GetComponent<UILabel>().text = Base.GetLocMsg("UI_Bag_have") + mBagList[id];
            }
            mList.UpdateGrid();
        }

        // Money and rmb labels are refreshed on every call, whichever path was taken.
        SetText("lbMoney",Base.GetLocMsg("money")+": "+UI_MyInfo.selfInfo.money);
        SetText("lbRmb",Base.GetLocMsg("rmb")+": "+UI_MyInfo.selfInfo.rmb);
        SetText("lbTitle", Base.GetLocMsg("UI_Bag"));
    }

    public override void CallBackNList(Transform tr)
    {
        base.CallBackNList(tr);
        selectId = tr.GetComponent<NListItem>().msgID;
    }

    public override void NClick(string cmd)
    {
        base.NClick(cmd);
        if(cmd=="btnExit")
        {
            Hide();
            DataMng.s_instance.mUI["UI_Main"].Show();
        }
        else if(cmd=="btnSale")
        {
            // Nothing happens until a row has been selected.
            if(selectId>0)
            {
                // Items with a sale price of 0 only show a tip.
                if (DataMng.mMallDic[selectId].sale == 0)
                {
                    UI_Tip.AddTip(Base.GetLocMsg("not_sale"));
                    return;
                }
                string s = Base.GetLocMsg("UI_Bag_Ask_Sale");
                s = s.Replace("%s",DataMng.mMallDic[selectId].name);
                UI_Msg2.s_instance.ShowMsg(this, 1, s);
            }
        }
        else if(cmd=="btnUse")
        {
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Item_Use,selectId,0);
        }
    }

    public void UseItem()
    {
        // Names the currently selected item, so selectId must still point at the used item.
        string s = Base.GetLocMsg("UI_Bag_Item_Use").Replace("%s", DataMng.mMallDic[selectId].name);
        UI_Tip.AddTip(s);
    }

    public override void CallBackMsg(int id, bool isYes)
    {
        base.CallBackMsg(id, isYes);
        if(!isYes){return;}
        // Only confirmation id 1, the sell prompt, leads to a sale request.
        if(id==1)
        {
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Item_Sale,selectId,0);
        }
        
    }
}
