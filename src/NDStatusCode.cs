#region NDGameSDK Transfer parameters
/// <summary>
/// Status code.
/// </summary>
public class NDStatusCode 
{
	//Normal flag bit
	public const int FLAG_NORMAL = 0;
	//Forced to close the flag
	public const int FLAG_FORCE_CLOSE = 1;
	
	/// <summary>
	/// Operation success.
	/// </summary>
	public const int ND_COM_PLATFORM_SUCCESS = 0;
	/// <summary>
	/// Login failed.
	/// </summary>
	public const int ND_COM_PLATFORM_ERROR_LOGIN_FAIL = -102;
	/// <summary>
	/// Operation Cancelled
	/// </summary>
	public const int ND_COM_PLATFORM_ERROR_CANCEL = -12;
	/// <summary>
    /// Payment failure 
	/// </summary>
	public const int ND_COM_PLATFORM_ERROR_PAY_FAILURE = -18003;
	/// <summary>
	/// Cancel the purchase operation
	/// </summary>
	public const int ND_COM_PLATFORM_ERROR_PAY_CANCEL = -18004;
	/// <summary>
	/// SMS send success
	/// </summary>
	public const int ND_COM_PLATFORM_ERROR_PAY_ASYN_SMS_SENT = -6004;
	/// <summary>
	/// Payment request submitted
	/// </summary>
	public const int ND_COM_PLATFORM_ERROR_PAY_REQUEST_SUBMITTED = -4004;
	/// <summary>
	/// Payment request error
	/// </summary>
	public const int ND_COM_PLATFORM_ERROR_PAY_REQUEST_ERROR_ARGS = -20122;
}
#endregion
