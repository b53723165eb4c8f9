/*
 * Receives SDK result messages as JSON text, reads their callbackType, code and data, and routes
 * each to a handler for that type. Only a successful login has an effect: it shows the UI_Loading
 * screen and starts the server connection through NetSocket.OpenConnect. The other handlers only
 * log. A callback type not listed falls through the switch and does nothing.
 */
using UnityEngine;
using System.Collections.Generic;


#region Callback processing
/// <summary>
/// NDGameSdk invokes the java message to unity.
/// </summary>
public class NDSdkCallbackMessage : BaseUI
{
	#region NDGameSdk callback function type
	/// <summary>
	/// SDK callback type: init.
	/// </summary>
	public const string CALLBACKTYPE_InitSDK = "InitSDK";
	/// <summary>
	/// SDK callback type: login.
	/// </summary>
	public const string CALLBACKTYPE_Login = "Login";
	/// <summary>
	/// SDK callback type: logout.
	/// </summary>
	public const string CALLBACKTYPE_Logout = "Logout";
	/// <summary>
	/// SDK callback type: floating toolbar.
	/// </summary>
	public const string CALLBACKTYPE_Toolbar = "Toolbar";
	/// <summary>
	/// SDK callback type: user center.
	/// </summary>
	public const string CALLBACKTYPE_UserCenter = "UserCenter";
	/// <summary>
	/// SDK callback type: enter UI.
	/// </summary>
	public const string CALLBACKTYPE_EnterUI = "EnterUI";
	/// <summary>
	/// SDK callback type: pay.
	/// </summary>
	public const string CALLBACKTYPE_Pay = "Pay";
	/// <summary>
	/// SDK callback type: recharge.
	/// </summary>
	public const string CALLBACKTYPE_PointCharge = "PointCharge";
	/// <summary>
	/// The two VIP callback types follow the same routing as the rest, and their handlers only log.
	/// </summary>
	public const string CALLBACKTYPE_IsVip = "IsVip";
	public const string CALLBACKTYPE_GetVipInfo = "GetVipInfo";
	#endregion
	
	static Dictionary<string, int> cw;

	/// <summary>
	/// Handles a callback message from the SDK.
	/// </summary>
	/// <param name='jsonstr'>
	/// The callback message as JSON.
	/// </param>
	public void OnNDSdkCallback(string jsonstr)
	{
		MonoBehaviour.print("NDSdkCallbackMessage - OnNDGameSdkCallback message: jsonstr=" + jsonstr);
		// The JSON must be an object with a string callbackType, an int code and a string data.
		// The LitJson casts throw if a value has another type, for example a code sent as the
		// string "0".
		JsonData js = JsonMapper.ToObject(jsonstr);
		string callbackType = (string)js["callbackType"];
		int code = (int)js["code"];
		// Every branch casts data to string, so a payload whose data is a nested object or a
		// number makes the cast throw.
		JsonData data = (js["data"]);

		switch(callbackType)
		{
		case CALLBACKTYPE_InitSDK:
			MonoBehaviour.print("CALLBACKTYPE_InitSDK");
			OnInitResult(code, (string)data);
			break;
		case CALLBACKTYPE_Login:
			MonoBehaviour.print("CALLBACKTYPE_Login");
			// The login data is not parsed. The string is wrapped in a new JsonData that holds
			// that plain string.
			OnLoginResult(code, (JsonData)((string)data));

			break;
		case CALLBACKTYPE_Logout:
			MonoBehaviour.print("CALLBACKTYPE_Logout");
			OnLogoutResult(code, (string)data);
			break;
		case CALLBACKTYPE_Toolbar:
			MonoBehaviour.print("CALLBACKTYPE_Toolbar");
			OnToolbarResult(code, (string)data);
			break;
		case CALLBACKTYPE_UserCenter:
			MonoBehaviour.print("CALLBACKTYPE_UserCenter");
			OnUserCenterResult(code, (string)data);
			break;
		case CALLBACKTYPE_EnterUI:
			MonoBehaviour.print("CALLBACKTYPE_EnterUI");
			OnEnterUIResult(code, (string)data);
			break;
		case CALLBACKTYPE_Pay:
			MonoBehaviour.print("CALLBACKTYPE_Pay");
			OnPayResult(code, (string)data);
			break;
		case CALLBACKTYPE_PointCharge:
			MonoBehaviour.print("CALLBACKTYPE_PointCharge");
			OnPointChargeResult(code, (string)data);
			break;
		case CALLBACKTYPE_IsVip:
			MonoBehaviour.print("CALLBACKTYPE_IsVip");
			OnIsVipResult(code, (string)data);
			break;
		case CALLBACKTYPE_GetVipInfo:
			MonoBehaviour.print("CALLBACKTYPE_GetVipInfo");
			OnGetVipInfoResult(code, (string)data);			
			break;
		}

	}
	/// <summary>
	/// Raises the init result event.
	/// </summary>
	/// <param name='code'>
	/// Code.
	/// </param>
	/// <param name='msg'>
	/// Message.
	/// </param>
	void OnInitResult(int code, string msg)
	{
		Debug.Log("OnInitResult:" + "code = " + code + ", msg = " + msg);
		// Code 0 logs success and only code 1 logs failure. Any other code, such as -102, gets
		// only the first log line.
		if(code == NDStatusCode.ND_COM_PLATFORM_SUCCESS)
		{
			Debug.Log("NDSdkCallbackMessage:InitSuccess!");
		}
		else if(code == 1)
		{
			Debug.Log("NDSdkCallbackMessage:InitFailed!");
		}
	}
	void OnLoginResult(int code, JsonData data)
	{
		Debug.Log("OnLoginResult:" + "code = " + code + ", data = " + data );
		// Only a success code continues the flow; any other login code is logged and nothing else
		// happens.
		if(code == NDStatusCode.ND_COM_PLATFORM_SUCCESS)
		{
			Debug.Log("OnLoginResult:LoginSuccess!");
			//then,the login is success
			DataMng.s_instance.mUI["UI_Loading"].Show();
			// The loading screen is shown first, then an asynchronous connect starts. Its outcome
			// comes back later as tip_conn_ok, tip_not_server or tip_lost_server through
			// NetSocket.Update.
			NetSocket.s_Instance.OpenConnect();



		}
	}
	void OnLogoutResult(int code, string msg)
	{
		Debug.Log("OnLogoutResult:" + "code = " + code + ", msg = " + msg);

	}
	void OnToolbarResult(int code, string msg)
	{
		Debug.Log("OnToolbarResult:" + "code = " + code + ", msg = " + msg);
	}
	void OnUserCenterResult(int code, string msg)
	{
		Debug.Log("OnUserCenterResult:" + "code = " + code + ", msg = " + msg);
	}
	void OnEnterUIResult(int code, string msg)
	{
		Debug.Log("OnEnterUIResult:" + "code = " + code + ", msg = " + msg);
	}
	void OnPayResult(int code, string msg)
	{
		// The payment outcome is only logged; its code is not checked against the NDStatusCode
		// values here.
		Debug.Log("OnPayResult:" + "code = " + code + ", msg = " + msg);
	}
	void OnPointChargeResult(int code, string msg)
	{
		Debug.Log("OnPointChargeResult:" + "code = " + code + ", msg = " + msg);

	}
	void OnIsVipResult(int code, string msg)
	{
		Debug.Log("OnIsVipResult:" + "code = " + code + ", msg = " + msg);
	}
	void OnGetVipInfoResult(int code, string msg)
	{
		Debug.Log("OnGetVipInfoResult:" + "code = " + code + ", msg = " + msg);
	}
}
#endregion
