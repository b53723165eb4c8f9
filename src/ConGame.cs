/*
 * Plain data holder for a game entry's id, name, times, counts and cost.
 */
using UnityEngine;

public class ConGame
{
	public int id;
	
	public string name;
	
	public int startTime;
	
	public int endTime;
	
	public int count;
	
	public int free;

    public int buy;

    public int needMoney;
}
