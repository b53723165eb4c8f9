/*
 * Plain data holder of fourteen public integer fields, with no behavior.
 */
using UnityEngine;

public class Player
{
	public int baseCost;
	public int baseExp;
	public int addExp;
	public int baseFriend;
	public int maxLv;
	public int baseAtk;
	public int baseHp;
	public int baseRe;
	public int baseFrame;
	public int ap;
	public int num1;
	public int num2;
	public int num3;
	public int num4;
}
