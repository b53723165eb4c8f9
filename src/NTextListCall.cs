/*
 * Click relay that passes its stored id to its NTextList's CallBack.
 */
using UnityEngine;

public class NTextListCall : MonoBehaviour
{
	[HideInInspector]
    public NTextList mList;

    public int id;

    private void OnClick()
    {
        mList.CallBack(id);
    }
}
