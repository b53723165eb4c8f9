/*
 * Plain data holder for a box: id, name, card, money and experience values, plus three integer
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConBox
{
	public int id;
	
    public string name;
	
	public int cardID;
	
	public int cardCount;
	
	public int money;
	
	public int exp;
	
	public List<int> items;
	
	public List<int> mins;
	
	public List<int> maxs;
}
