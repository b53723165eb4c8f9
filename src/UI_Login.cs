/*
 * Login screen that adds nothing to the BaseUI behaviour it inherits.
 */
using UnityEngine;

public class UI_Login :BaseUI{
	
}
