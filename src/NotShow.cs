/*
 * Hides the object's mesh by disabling its MeshRenderer on Start.
 */
using UnityEngine;

public class NotShow : Base 
{
    // Use this for initialization
    void Start () 
	{
        this.GetComponent<MeshRenderer>().enabled = false;
    }
}
