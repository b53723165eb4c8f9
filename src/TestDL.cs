/*
 * On start, clears the download cache and fetches the asset bundle at netPath plus dlName. On
 * success it loads the "hitScene" scene on top of the current one and sends "Hello" to the object
 * named "Hit_"; on failure it only logs the error.
 */
using UnityEngine;
using System.Collections;

public class TestDL : MonoBehaviour
{
    string netPath = "http://192.168.1.53/cardGame/";
    public string dlName = "hitScene.unity3d";

     IEnumerator Start()
    {
        Caching.CleanCache();

        WWW www = new WWW(netPath + dlName);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error -------" + www.error);
        }
        else
        {
            AssetBundle bu = www.assetBundle;

            Debug.Log("===ga===");
            Application.LoadLevelAdditive("hitScene");
            // Waits so the added scene's objects exist before GameObject.Find looks for them.
            yield return new WaitForSeconds(1);

            GameObject go = GameObject.Find("Hit_");
            Debug.Log("----find-===" + go);
            go.SendMessage("Hello", string.Empty,SendMessageOptions.DontRequireReceiver);
            // Unload(false) frees the bundle data but keeps objects already loaded from it.
            www.assetBundle.Unload(false);

        }
    }
}
