/*
 * Lists the stages of one map and sends the scene-enter request for the stage picked. mapID falls
 * into three ranges, below 200, 200 to 299 and 300 or more, checked against UI_MapGo.nowMap.norId,
 * greatId and evilId respectively. For the map at the current progress, the list stops at the pass
 * count; any other map shows its full count from DataMng.mMapDic. btnPre and btnNext step mapID
 * within its range and rebuild the list. Tutorial mode blocks the buttons and lets only the first
 * stage enter.
 */
using UnityEngine;
public class UI_RaidList : BaseUI
{
    private NList mList;
    public static int mapID;
    private void Start()
    {
    }
    public void Show(int enterID)
    {
        base.Show();
        mTrans.FindChild("btnA").gameObject.SetActive(false);
        mapID = enterID;
        mList = mTrans.FindChild("NList").GetComponent<NList>();
        if (UI_Begin.isNewPlayer)
        {
            mTrans.FindChild("btnA").gameObject.SetActive(true);
        }
        // Fills the list 0.3 s later through Unity's Invoke, by method name, so SetItem checks
        // mTrans before use.
        Invoke("SetItem", 0.3f);
    }
    private void SetItem()
    {
        if (mTrans == null)
        {
            return;
        }
        mTrans.Find("posTitle/Label").GetComponent<UILabel>().text = DataMng.mMapDic[mapID].name;
        int count = 0;
        // For the map at the current progress, only the stages passed so far are listed; for
        // example with norId 104 and norPass 3, map 104 shows stages 1 to 3.
        if (mapID < 200)
        {
            if (mapID == UI_MapGo.nowMap.norId)
            {
                count = UI_MapGo.nowMap.norPass;
            }
            else
            {
                count = DataMng.mMapDic[mapID].count;
            }
        }
        else if (mapID < 300)
        {
            if (mapID == UI_MapGo.nowMap.greatId)
            {
                count = UI_MapGo.nowMap.greatPass;
            }
            else
            {
                count = DataMng.mMapDic[mapID].count;
            }
        }
        else
        {
            Base.Log(".............." + mapID);
            if (mapID == UI_MapGo.nowMap.evilId)
            {
                Base.Log("0000");
                count = UI_MapGo.nowMap.evilPass;
            }
            else
            {
                Base.Log("1111");
                count = DataMng.mMapDic[mapID].count;
            }
            // The 300+ range has no paging, so both arrows are hidden.
            mTrans.FindChild("btnNext").gameObject.SetActive(false);
            mTrans.FindChild("btnPre").gameObject.SetActive(false);
        }
        Base.Log("=====" + count + "==index=" + mapID);
        mList.Clear();
        for (int i = 1; i <= count; i++)
        {
            Transform t = mList.CreateItem(i);
            // Each item shows its stage number and the AP cost from VGet.Get_Walk_Ap, written into
            // the "%s" of the localized strings.
            int apCount = VGet.Get_Walk_Ap(DataMng.mMapDic[mapID],i);
            string nameText = Base.GetLocMsg("UI_Map_title");
            nameText = nameText.Replace("%s", string.Empty + i);
            t.FindChild("lbName").GetComponent<UILabel>().text = nameText;
            nameText = Base.GetLocMsg("value_ap");
            nameText = nameText.Replace("%s", string.Empty + apCount);
            t.FindChild("lbAp").GetComponent<UILabel>().text = nameText;            
        }

        // In the raid-list tutorial state, enlarges the BoxCollider of the list's first child's
        // second child to 520×90×10 and shifts its bg.
        if (UI_Begin.isNewPlayer && UI_Begin.nowState == UI_Begin.NewPlayerState.e_raidList)
        {
            mList.transform.GetChild(0).GetChild(1).GetComponent<BoxCollider>().size = new Vector3(520, 90, 10);
            mList.transform.GetChild(0).GetChild(1).FindChild("bg").localPosition = new Vector3(0, -10, -5);
        }

        mList.UpdateGrid();
    }

    public override void CallBackNList(Transform tr)
    {
        base.CallBackNList(tr);
        if (UI_Begin.isNewPlayer)
        {
            // In tutorial mode only item 1 reacts: it enters stage 1 straight away and moves the
            // tutorial to e_mapGoInfo.
            if (tr.GetComponent<NListItem>().msgID == 1)
            {
                Base.Log("Into Map!");
                NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Scene_Enter, mapID, 1);
                UI_Begin.ChangeState(true, this, UI_Begin.NewPlayerState.e_mapGoInfo);
            }
            return;
        }
        int i = tr.GetComponent<NListItem>().msgID;
        Base.Log("enter id===" + i);
        if (mapID > 300)
        {
            // Maps above 300 ask for confirmation first. The stage rides in the message id as
            // 10000 plus the stage, so stage 3 becomes 10003 and CallBackMsg turns it back into 3.
            UI_Msg2.s_instance.ShowMsg(this, 10000 + i, Base.GetLocMsg("UI_PrismKey"));
        }
        else
        {
            DataMng.s_instance.mUI["UI_Loading"].Show();
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Scene_Enter, mapID, i);
        }

    }


    public override void CallBackMsg(int id, bool isYes)
    {
        base.CallBackMsg(id, isYes);
        if (!isYes)
        {
            return;
        }
        // Only ids above 10000, the ones sent for stage confirmation, lead to a scene-enter
        // request.
        if (id > 10000)
        {
            DataMng.s_instance.mUI["UI_Loading"].Show();
            NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Scene_Enter, mapID, id - 10000);
        }
    }

    public override void NClick(string cmd)
    {
        base.NClick(cmd);
        if (UI_Begin.isNewPlayer)
        {
            return;
        }
        if (cmd == "btnBack")
        {
            Hide();
            if (mapID > 300)
            {
                DataMng.s_instance.mUI["UI_Main"].Show();
            }
            else
            {
                DataMng.s_instance.mUI["UI_Map"].Show();
            }
        }
        else if (cmd == "btnPre")
        {
            Base.Log("mapid===" + mapID);
            if (mapID < 200)
            {
                // Steps back one map; at the first map of its range (101 or 201) it leaves through
                // btnBack instead. Maps of 300 or more ignore this button.
                if (mapID > 101)
                {
                    mapID--;
                    SetItem();
                }
                else
                {
                    NClick("btnBack");
                }
            }
            else if (mapID < 300)
            {
                if (mapID > 201)
                {
                    mapID--;
                    SetItem();
                }
                else
                {
                    NClick("btnBack");
                }
            }
        }
        else if (cmd == "btnNext")
        {
            Base.Log("map id==" + mapID + "===nor=" + UI_MapGo.nowMap.norId + "==gr=" + UI_MapGo.nowMap.greatId);
            if (mapID < 200)
            {
                // Steps forward only up to the map at the current progress; for example with norId
                // 104, going from 102 reaches 103 and 104, then shows the "map_error" tip.
                if (mapID < UI_MapGo.nowMap.norId)
                {
                    mapID++;
                    SetItem();
                }
                else
                {
                    UI_Tip.AddTip(Base.GetLocMsg("map_error"));
                }
            }
            else if (mapID < 300)
            {
                if (mapID < UI_MapGo.nowMap.greatId)
                {
                    mapID++;
                    SetItem();
                }
                else
                {
                    UI_Tip.AddTip(Base.GetLocMsg("map_error"));
                }
            }
        }
    }
}
