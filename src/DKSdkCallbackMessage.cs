/*
 * Receives JSON callbacks from the SDK as strings, reads callbackType, code and data, and
 * dispatches on callbackType. A successful login stores uid and sid in static fields, shows the
 * loading UI and sends the server login. A logout, or a code that asks for login, hides every
 * shown UI and returns to UI_Begin.
 */
using UnityEngine;
using LitJson;

public class DKSdkCallbackMessage : BaseUI
{
    public const string CALLBACKTYPE_InitSDK = "InitSDK";
    public const string CALLBACKTYPE_Login = "Login";
    public const string CALLBACKTYPE_Pay = "Pay";
    public const string CALLBACKTYPE_LoginOut = "LoginOut";

    /// <summary>
    /// Both stay null until the first successful login callback, and each later success overwrites
    /// them.
    /// </summary>
    public static string uid, sid;

    public void OnDKSdkCallback(string jsonstr)
    {

        print("DKSdkCallbackMessage - OnDKGameSdkCallback message: jsonstr=" + jsonstr);
        // The payload must contain callbackType as a string, code as an int and data; the casts
        // below expect exactly those JSON types.
        JsonData jsonObject = LitJson.JsonMapper.ToObject(jsonstr);

        var callbackType = (string)jsonObject["callbackType"];
        var code = (int)jsonObject["code"];
        var data = jsonObject["data"];

        // Any callbackType not listed here is ignored.
        switch (callbackType)
        {
            case CALLBACKTYPE_InitSDK:
                print("CALLBACKTYPE_InitSDK");
                // For init, data must be a plain JSON string.
                OnInitResult(code, (string)data);
                break;

            case CALLBACKTYPE_Login:
                print("CALLBACKTYPE_Login");
                OnLoginResult(code, data);
                break;

            case CALLBACKTYPE_Pay:
                print("CALLBACKTYPE_Pay");
                OnPayResult(code, data);
                break;
            case CALLBACKTYPE_LoginOut:
                reLogin();
                break;

        }

    }

    private void reLogin()
    {
        // Only Hide is called inside the loop, so the dictionary is not modified while it is being
        // enumerated.
        foreach (string key in DataMng.s_instance.mUI.Keys)
        {
            if (DataMng.s_instance.mUI[key].isShow)
            {
                DataMng.s_instance.mUI[key].Hide();
            }
        }
        // This needs a "UI_Begin" entry in mUI.
        DataMng.s_instance.mUI["UI_Begin"].Show();
    }

    private void OnInitResult(int code, string msg)
    {
        Debug.Log("OnInitResult:code = " + code + ", msg = " + msg);
    }

    private void OnLoginResult(int code, JsonData data)
    {
        Debug.Log("OnLoginResult:code = " + code + ", data = " + data);

        if (code == DKStatusCode.DK_LOGIN_SUCCESS)
        {
            Debug.Log("OnLoginResult:LoginSuccess!");
            uid = (string)data[DKStatusCode.USER_ID];
            var userName = (string)data[DKStatusCode.USER_NAME];
            sid = (string)data[DKStatusCode.USER_SESSIONID];
            Debug.Log("DKSdkCallbackMessage:userId = " + uid + ", userName = " + userName);
            DataMng.s_instance.mUI["UI_Loading"].Show();
            UI_Begin.loginName = uid;
            Base.Log("server连接 baidu==" + UI_Begin.loginName);
            // The server account is the SDK uid with the prefix "baidu_": for example, uid "123"
            // is sent as "baidu_123".
            NetSocket.mSender.Send_Msg_Int_str2(MsgType.ID_User_Login, 0, "baidu_" + uid, "test");
       
        }
        else if (code == DKStatusCode.DK_NEEDLOGIN)
        {
            reLogin();
        }
        else if (code == DKStatusCode.DK_LOGIN_CANCELED)
        {
            // Cancelling only closes the loading screen, and only if it is showing.
            UI_Loading uiLoading = (UI_Loading)DataMng.s_instance.mUI["UI_Loading"];
            if (uiLoading.isShow)
            {
                uiLoading.Hide();
            }
        }
    
    }

    private void OnToolbarResult(int code, string msg)
    {
        Debug.Log("OnToolbarResult:code = " + code + ", msg = " + msg);
    }
    private void OnPayResult(int code, JsonData data)
    {
        Debug.Log("OnPayResult:code = " + code + ", data = " + data);

        // Only orders that need a server check read message and cp_order_id, and they are only
        // logged.
        if (code == DKStatusCode.DK_ORDER_NEED_CHECK)
        {
            var message = (string)data[DKStatusCode.FUNCTION_MESSAGE];
            var orderId = (string)data[DKStatusCode.FUNCTION_ORDER_ID];
            Debug.Log("DKSdkCallbackMessage:message = " + message + ", orderId = " + orderId);
        }
        else if (code == DKStatusCode.DK_ORDER_NOT_CHECK)
        {

        }
    }

}
