/*
 * Keeps its GameObject alive across scene loads once Start has run.
 */
using UnityEngine;

public class NotDestroy : Base 
{
    // Use this for initialization
    void Start () 
	{
        DontDestroyOnLoad(gameObject);
    }
}
