/*
 * Plain data record holding an id, a png string and two integer amounts.
 */
using UnityEngine;

public class ConPay
{

	public int id;
	public string png;
	public int dou;
	public int rmb;
}
