/*
 * Plain data record for one skill: an id, a list of float values, display counts, a type flag, a
 * name, two icon strings and a cmd string.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConSkill
{
	public int id;
	public List<float> skillList;//技能数组
	public int reCount;//每次释放，显示的数量
	public int effCount;//同时显示一个特效的个数
	public int isTime;//技能类型，0为可持续技能，1为传奇技能
	public string name;
	public string iconMy;
	public string iconOther ;

	public string cmd;
}
