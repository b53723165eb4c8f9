/*
 * Plain integer configuration fields for a town, with no behaviour.
 */
using UnityEngine;

public class ConTown
{
	public int getBase;
	
	public int getC;
	
	public int useBase;
	
	public int occCount;
	
	public int getCount;
	
	public int getCD;
}
