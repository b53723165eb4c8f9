/*
 * Start runs as a coroutine that downloads netPath with WWW and logs once the request completes.
 */
using UnityEngine;
using System.Collections;

public class Hit_ : MonoBehaviour {

    public string netPath;

	void Hello () {
        Debug.Log("++++");
	}
    IEnumerator Start()
    {
   
        WWW down = new WWW(netPath);
        yield return down;
        Debug.Log("ok");
    }
}
class ISkill  {

}
