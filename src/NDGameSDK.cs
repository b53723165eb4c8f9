/*
 * Static bridge from Unity to the current Android activity. Every action method goes through
 * CallSdkApi, which gets the activity from UnityPlayer and calls a Java method of the given name
 * with the given arguments, returning nothing. The three getters call the activity directly and
 * return its string result synchronously. NDSdkCallbackMessage handles JSON messages whose
 * callback types match these actions. All of it depends on AndroidJavaClass, so it only works in
 * an Android player.
 */
using UnityEngine;

#region NDGameSDK Interface
/// <summary>
/// NDGameSDK assistant interface
/// </summary>
public class NDGameSDK : MonoBehaviour
{
	const string SDK_JAVA_CLASS = "com.example.cardgame.GameMainActivity";
	
	
	/// <summary>
	/// Initializes the SDK.
	/// </summary>
	public static void InitSDK()
	{
		MonoBehaviour.print("call initSDK....");
		CallSdkApi ("Init");
	}
	/// <summary>
	/// User Login
	/// </summary>
	public static void Login()
	{
		CallSdkApi ("Login");
	}

	/// <summary>
	/// Shows the floating toolbar.
	/// </summary>
	public static void ShowToolbar()
	{
		CallSdkApi("ShowToolBar");
	}
	/// <summary>
	/// Hides the floating toolbar.
	/// </summary>
	public static void HideToolbar()
	{
		CallSdkApi("HideToolBar");
	}

	/// <summary>
	/// Exits the SDK and displays the exit dialog box.
	/// </summary>
	public static void ExitSDK()
	{
		CallSdkApi ("Exit");
	}
	/// <summary>
	/// Pay for the game
	/// </summary>
	public static void NDPayAsyn(string serial,string productId,string productName,string productPrice,string count,string payDesc)
	{
		// The C# name differs from the Java method name "UniPayAsyn". All six values are strings,
		// passed in this order, so the Java method must take six string parameters.
		CallSdkApi ("UniPayAsyn", serial, productId, productName, productPrice, count, payDesc);
	}
	/// <summary>
	/// Gets the session id.
	/// </summary>
	public static string GetSid()
	{
		// Each call builds a new AndroidJavaClass and reads currentActivity again; nothing is
		// cached between calls.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		return currentActivity.Call<string>("GetSessionId");
	}

	public static string GetUin()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		return currentActivity.Call<string>("LoginUin");
	}

	public static string GetNickName()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		return currentActivity.Call<string>("LoginNickName");
	}

	static void CallSdkApi(string apiName, params object[] args)
	{
		Debug.Log ("Unity3D:NDGameSDK " + apiName + " calling......");
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		// The params array becomes the Java argument list; the no-argument actions call methods
		// that take no parameters.
		currentActivity.Call(apiName, args);
	}
}

#endregion
