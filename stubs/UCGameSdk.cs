// Stand-in for the UC platform SDK (UCGameSdk, the Unity wrapper of UC's Android SDK), with the
// calls PlatformServer, UI_Begin and UI_Shop make. Like the real SDK it answers through the callback
// object on the main camera: each answer is a JSON string sent by name,
//   Camera.main.gameObject.SendMessage(method, json, SendMessageOptions.DontRequireReceiver)
// (the game's UCCallbackMessage receives them). As from the native SDK, an answer never arrives inside
// the call: a hidden UCGameSdk.Dispatcher on the camera's object delivers it in its next Update.
//
// Answers (method, JSON):
//   initSDK   -> "OnInitResult"  {"code":0,"msg":"init ok"}
//   login     -> "OnLoginResult" {"code":0,"msg":"login ok","sid":"uc_<account>","account":"<account>"}
//                                or {"code":-10,"msg":"not initialized"} before initSDK
//   logout    -> "OnLogout"      {"code":0,"msg":"logout ok"}
//   pay       -> "OnPayResult"   {"code":-1,"msg":"pay cancelled","orderId":"","amount":<amount>,"customInfo":"<customInfo>"}
//                                or {"code":-11,"msg":"not logged in",...same fields} before a login;
//                                only when testPaid is true: {"code":0,"msg":"pay ok","orderId":"uc_order_<n>",...}
//   exitSDK   -> "OnExit"        {"code":0,"msg":"exit"}   (the player confirmed leaving the game)
// code 0 is success; any other code is a failure. Strings are JSON-escaped.
// The account is the one the environment variable UC_ACCOUNT names (default "player1"), read at each
// login; its session id (sid) is "uc_" + account. The other calls (log level, orientation, login UI
// switch, float button, enterUI, VIP info, U-point charge, submitExtendData) open UC's own screens or
// settings on a phone; here they are recorded in calls and answer nothing.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class UCGameSdk
{
	/// <summary>Set by a test to make pay answer paid; never set by the stand-in itself.</summary>
	public static bool testPaid = false;

	/// <summary>Every SDK call made, oldest first, as "name arg1 arg2 ..." (for tests and logs).</summary>
	public static readonly List<string> calls = new List<string>();

	static bool mInited;
	static string mSid = string.Empty;
	static int mOrderCount;
	static readonly Queue<KeyValuePair<string, string>> mPending = new Queue<KeyValuePair<string, string>>();

	static string Account
	{
		get
		{
			string a = System.Environment.GetEnvironmentVariable("UC_ACCOUNT");
			return string.IsNullOrEmpty(a) ? "player1" : a;
		}
	}

	public static void setLogLevel(int logLevel)
	{
		Record("setLogLevel", logLevel);
	}

	public static void setOrientation(int orientation)
	{
		Record("setOrientation", orientation);
	}

	public static void setLoginUISwitch(int loginUISwitch)
	{
		Record("setLoginUISwitch", loginUISwitch);
	}

	public static void initSDK(bool debugMode, int logLevel, int cpId, int gameId, int serverId, string serverName, bool enablePayHistory, bool enableLogout)
	{
		Record("initSDK", debugMode, logLevel, cpId, gameId, serverId, serverName, enablePayHistory, enableLogout);
		mInited = true;
		Answer("OnInitResult", "{\"code\":0,\"msg\":\"init ok\"}");
	}

	public static void login(bool enableGameAccount, string gameAccountTitle)
	{
		Record("login", enableGameAccount, gameAccountTitle);
		if (!mInited)
		{
			Answer("OnLoginResult", "{\"code\":-10,\"msg\":\"not initialized\"}");
			return;
		}
		string account = Account;
		mSid = "uc_" + account;
		Answer("OnLoginResult", "{\"code\":0,\"msg\":\"login ok\",\"sid\":" + Quote(mSid) + ",\"account\":" + Quote(account) + "}");
	}

	public static void logout()
	{
		Record("logout");
		mSid = string.Empty;
		Answer("OnLogout", "{\"code\":0,\"msg\":\"logout ok\"}");
	}

	/// <summary>The signed-in session id ("uc_" + account), or "" when nobody is signed in.</summary>
	public static string getSid()
	{
		Record("getSid");
		return mSid;
	}

	public static void createFloatButton()
	{
		Record("createFloatButton");
	}

	public static void showFloatButton(double x, double y, bool visible)
	{
		Record("showFloatButton", x, y, visible);
	}

	public static void enterUI(string business)
	{
		Record("enterUI", business);
	}

	public static void getUCVipInfo()
	{
		Record("getUCVipInfo");
	}

	public static void uPointCharge()
	{
		Record("uPointCharge");
	}

	public static void submitExtendData(string dataType, string data)
	{
		Record("submitExtendData", dataType, data);
	}

	/// <summary>
	/// Asks UC to charge the player. Answers OnPayResult: unpaid (code -1, or -11 before a login)
	/// unless a test set testPaid. Crediting the game currency is the game server's part (UC would
	/// notify notifyUrl); the stand-in only answers the client.
	/// </summary>
	public static void pay(bool allowContinuousPay, float amount, int serverId, string roleId, string roleName, string grade, string customInfo, string notifyUrl)
	{
		Record("pay", allowContinuousPay, amount, serverId, roleId, roleName, grade, customInfo, notifyUrl);
		string tail = ",\"amount\":" + amount.ToString(CultureInfo.InvariantCulture) + ",\"customInfo\":" + Quote(customInfo) + "}";
		if (string.IsNullOrEmpty(mSid))
			Answer("OnPayResult", "{\"code\":-11,\"msg\":\"not logged in\",\"orderId\":\"\"" + tail);
		else if (testPaid)
			Answer("OnPayResult", "{\"code\":0,\"msg\":\"pay ok\",\"orderId\":" + Quote("uc_order_" + (++mOrderCount)) + tail);
		else
			Answer("OnPayResult", "{\"code\":-1,\"msg\":\"pay cancelled\",\"orderId\":\"\"" + tail);
	}

	public static void exitSDK()
	{
		Record("exitSDK");
		Answer("OnExit", "{\"code\":0,\"msg\":\"exit\"}");
	}

	static void Record(string name, params object[] args)
	{
		StringBuilder sb = new StringBuilder(name);
		for (int i = 0; i < args.Length; ++i)
		{
			sb.Append(' ');
			object a = args[i];
			if (a is float) sb.Append(((float)a).ToString(CultureInfo.InvariantCulture));
			else if (a is double) sb.Append(((double)a).ToString(CultureInfo.InvariantCulture));
			else sb.Append(a == null ? "null" : a.ToString());
		}
		calls.Add(sb.ToString());
		Debug.Log("UCGameSdk." + sb);
	}

	/// <summary>Queues an answer for the next frame, on the main camera's object.</summary>
	static void Answer(string method, string json)
	{
		mPending.Enqueue(new KeyValuePair<string, string>(method, json));
		Camera cam = Camera.main;
		if (cam == null)
		{
			Debug.LogWarning("UCGameSdk: no main camera, " + method + " waits until there is one");
			return;
		}
		if (cam.gameObject.GetComponent<Dispatcher>() == null) cam.gameObject.AddComponent<Dispatcher>();
	}

	static string Quote(string s)
	{
		if (s == null) return "null";
		StringBuilder sb = new StringBuilder("\"");
		for (int i = 0; i < s.Length; ++i)
		{
			char c = s[i];
			switch (c)
			{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				default:
					if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
					else sb.Append(c);
					break;
			}
		}
		return sb.Append('"').ToString();
	}

	/// <summary>Delivers the queued answers to the main camera's object, one frame after the call.</summary>
	public class Dispatcher : MonoBehaviour
	{
		void Update()
		{
			Camera cam = Camera.main;
			if (cam == null) return;
			int n = mPending.Count;
			for (int i = 0; i < n; ++i)
			{
				KeyValuePair<string, string> m = mPending.Dequeue();
				cam.gameObject.SendMessage(m.Key, m.Value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
