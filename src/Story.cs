/*
 * Plain record of story data tied to an id and raid, holding values only.
 */
using UnityEngine;

public class Story
{
	public Story()
	{}

	public int id;
	public int raidId;
	public int beforeIn;
	public int beforeBoss;
	public int fightBoss;
	public int afterBoss;
	public int assistId;
	public int damage;
	public int curColor;
	public int toBeColor;
	public int clearAll;
	public int singleClear;
	public int addHp;
	public string story;
}
