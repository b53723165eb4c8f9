/*
 * Static pass-through from game code to the platform SDK. Each method logs its name and forwards
 * to the matching UCGameSdk call, reading settings from UCConfig. InitSDK sets the log level,
 * orientation and login UI switch before the main init call. Awake attaches UCCallbackMessage to
 * the main camera's object.
 */
using UnityEngine;

public class PlatformServer : MonoBehaviour
{	
	void Start () 
	{		
	}
	
	void Awake() 
	{
		// Camera.main is null unless a camera tagged MainCamera exists when Awake runs.
		Camera.main.gameObject.AddComponent<UCCallbackMessage>();
	}

	public static void InitSDK()
	{		
		UCGameSdk.setLogLevel(UCConfig.logLevel);
		UCGameSdk.setOrientation(UCConfig.orientation);
		UCGameSdk.setLoginUISwitch(UCConfig.loginUISwitch);
		UCGameSdk.initSDK(UCConfig.debugMode, UCConfig.logLevel, UCConfig.cpid, UCConfig.gameid, UCConfig.serverid, UCConfig.servername, UCConfig.enablePayHistory, UCConfig.enableLogout);
	}
	
	public static void Login()
	{
		Debug.Log ("PlatformServer:Login-----------------");
		UCGameSdk.login(false, string.Empty);
	}
	
	public static void Logout()
	{
		Debug.Log ("PlatformServer:Logout-----------------");
		UCGameSdk.logout();
	}
	
	public static void CreateFloatButton()
	{
		Debug.Log ("PlatformServer:CreateFloatButton-----------------");		
		UCGameSdk.createFloatButton();
	}
	
	public static void ShowFloatButton()
	{
		Debug.Log ("PlatformServer:ShowFloatButton-----------------");
		UCGameSdk.showFloatButton(100, 20, true);
	}
	
	public static void DestoryFloatButton()
	{
		Debug.Log ("PlatformServer:DestoryFloatButton-----------------");
		// Hiding uses the same show call with the visibility flag set to false.
		UCGameSdk.showFloatButton(100, 20, false);
	}
	
	public static void EnterUI(string business)
	{			
		Debug.Log ("PlatformServer:EnterUI-----------------");
		UCGameSdk.enterUI(business);
	}

	public static string GetSid()
	{		
		Debug.Log ("PlatformServer:GetSid-----------------");	
		return UCGameSdk.getSid();
	}

	public static void GetVipInfo()
	{
		Debug.Log ("PlatformServer:GetVipInfo-----------------");
		UCGameSdk.getUCVipInfo();
	}
	
	public static void PointCharge()
	{
		Debug.Log ("PlatformServer:PointCharge-----------------");
		UCGameSdk.uPointCharge();
	}
	
	public static void UCPay(bool allowContinuousPay, float amount, int serverId, string roleId, string roleName, string grade, string customInfo, string notifyUrl)
	{
		Debug.Log ("PlatformServer:UCPay-----------------");
	}
	
	public static void EnterUserCenter()
	{
		Debug.Log ("PlatformServer:EnterUserCenter-----------------");
		
		// Opens the SDK UI with the fixed business name user_center.
		UCGameSdk.enterUI("user_center");
	}
	
	public static void ExitSDK()
	{		
		Debug.Log ("PlatformServer:ExitSDK-----------------");
		
		UCGameSdk.exitSDK();
	}
	
	public static void SubmitExtendData(string dataType, string dataStr)
	{
		Debug.Log ("PlatformServer:SubmitExtendData-----------------");
	}
}
