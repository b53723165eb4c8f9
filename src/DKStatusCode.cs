/// <summary>
/// Constants shared with DKSdkCallbackMessage: integer codes compared against each callback's code,
/// and the key names used to read fields from its data object.
/// </summary>
public class DKStatusCode
{
    public const int DK_LOGIN_SUCCESS = 1021;  //登录成功
    public const int DK_NEEDLOGIN = 1004;		//需要登录
    public const int DK_LOGIN_CANCELED = 1106;  //取消登录

    public const int DK_CHANGE_USER = 2005;    //账号切换

    public const int DK_ORDER_NEED_CHECK = 0;      //需要服务器检查

    public const int DK_ORDER_NOT_CHECK = -1;      //不需要服务器检查

    public const string FUNCTION_STATE_CODE = "state_code";

    public const string USER_NAME = "user_name";    //账号名

    public const string USER_ID = "user_id";        //账号Id

    public const string USER_SESSIONID = "user_sessionid";      //登录sessionId

    public const string FUNCTION_MESSAGE = "message";       //支付哪些功能信息

    public const string FUNCTION_ORDER_ID = "cp_order_id";  //订单

}
