/*
 * Card-choose panel derived from BaseUI, holding an NList field and an empty Start.
 */
using UnityEngine;

public class UI_CardChoose : BaseUI {

    NList mList;

	void Start () {
	    
	}
}
