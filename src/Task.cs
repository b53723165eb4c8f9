/*
 * Plain record of a task's id, type, text, money and experience ranges and rewards.
 */
using UnityEngine;

public class Task
{
	public Task()
	{
	
	}
	public int taskId;
	
	public int type;
	
	public string name;
	
	public string taskInfo;
	
	public int minMoney;
	
	public int maxMoney;
	
	public int rmb;
	
	public float minExp;
	
	public float maxExp;
	
	public int friend;
}
