/*
 * Static wrappers that forward SDK calls by name to the current Android activity through Unity's
 * Java bridge. Each public method passes its arguments unchanged to CallSdkApi.
 */
using UnityEngine;
public class DKGameSDK : MonoBehaviour
{
   
	public DKGameSDK()
	{
	}
	public static void InitSDK(){
		print ("call initSDK....");
		CallSdkApi ("InitSDK");
	}
	public static void Login(){
        CallSdkApi("Login");

	}
	public static void reCharge(int amount,int exchangeRatio,string strCoinName,string strOrderId,string strPayDesc){
        CallSdkApi("reCharge",amount,exchangeRatio,strCoinName,strOrderId,strPayDesc);

	}

	/// <summary>
	/// The activity must define a Java method named apiName that takes args in this order;
	/// AndroidJavaClass only resolves on Android.
	/// </summary>
	private static void CallSdkApi(string apiName, params object[] args)
		{
            UnityEngine.Debug.Log("Unity3D:DKGameSDK:" + apiName + " calling......");
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call(apiName,args);
			
		}
	
}
