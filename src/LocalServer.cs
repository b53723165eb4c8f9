/*
 * Holds two Unity components. MyMove slides its object from x = -700 to 0, holds there for
 * waitTime seconds, slides on to x = 700, and then calls MyMoveOver on the BaseUI given to
 * SetStart. LocalServer answers messages in place of a remote server when NetSocket.isNetMode is
 * false. NetSender.SendPacketData hands it the message object, and it replies through
 * NetSender.AddMsg, which queues the reply on NetSocket for dispatch in Update. It also keeps
 * strings in PlayerPrefs as Base64 of their UTF-8 bytes.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using protoNet;

	
public class MyMove : Base
{
	/// <summary>
	/// Phases run in order e_moveL, e_wait, e_moveL2 and back to e_none; e_none is the default, so
	/// nothing moves until SetStart is called.
	/// </summary>
	private enum MType
	{
		e_none=0,
		e_moveL=1,
		e_wait,
		e_moveL2,
		
	}
	
	public float speed=600;
	public float waitTime=1;
	
	private Transform mTrans;
	private MType nowType;
	private float _waitTime;
	private BaseUI call;
	/// <summary>
	/// Caches the transform on the first call, then restarts the sequence from the left edge.
	/// Calling it again mid-motion also restarts it.
	/// </summary>
	public void SetStart(BaseUI ui)
	{
		if (mTrans == null)
		{
			mTrans = transform;
		}
		call = ui;
		nowType = MType.e_moveL;
		mTrans.localPosition = new Vector3(-700,0,0);
	}
	
	// Update is called once per frame
	void Update () {
		if (nowType == MType.e_none) {
			return;
		}
		if (nowType == MType.e_moveL) {
			if (mTrans.localPosition.x < 0)
			{
				// At speed 600 and about 60 frames per second this is about 10 units a frame, so
				// the 700-unit trip takes about 1.17 s. The last step can overshoot past 0, and
				// the else branch snaps it back to exactly 0.
				mTrans.localPosition += new Vector3(Time.deltaTime*speed,0,0);
			}
			else{
				mTrans.localPosition = new Vector3(0,0,0);
				nowType = MType.e_wait;
				_waitTime=waitTime;
			}
		}
		else if(nowType==MType.e_wait){
			_waitTime-=Time.deltaTime;
			// The countdown must pass below zero, so the second slide starts on the frame after
			// waitTime seconds have run out.
			if(_waitTime<0){
				nowType=MType.e_moveL2;
			}
		}
		else if(nowType==MType.e_moveL2){
			if (mTrans.localPosition.x < 700)
			{
				mTrans.localPosition += new Vector3(Time.deltaTime*speed,0,0);
			}
			else{
				// Setting e_none first means the callback fires once per SetStart, even though
				// Update keeps running.
				nowType = MType.e_none;
				if(call!=null){
					call.MyMoveOver ();
				}
			}
		}
	}
	
}


public class LocalServer : Base {
	public static LocalServer s_instance;
	
	
	static byte[] _key1 = new byte[16] {
		0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
		0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	
	static byte[] Key = new byte[16] {
		0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
		0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	
	// Use this for initialization
	void Start () {
		// s_instance is only set in Start, so a local-mode send made before then finds it null.
		s_instance = GetComponent<LocalServer>();
	}
	public void AddMsg(MsgType type,object value)
	{
		switch (type) {
			case MsgType.ID_Test:
			{
			// Only ID_Test gets an answer; other types are ignored. The received object is changed
			// in place to id 11 and state 22 and sent back, so the sender's own instance changes
			// too.
			Msg_Int2 a = (Msg_Int2)value;
			Log("server get "+a.id);
			a.id = 11;
			a.state=22;
			SendData(MsgType.ID_Test,a);
			}
			break;
		
		}
		
	}
	
	void SendData(MsgType type, object value)
	{
		// The reply is serialized by NetSender.AddMsg and queued through NetSocket.SendLocal.
		// NetSocket.Update then delivers it to NetMsg like a network message.
		NetSocket.mSender.AddMsg(type,value);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	
	
	
	/// <summary>
	/// 将字符串以Base64编码后保存
	/// </summary>
	/// <param name="id">存储读取的ID</param>
	/// <param name="plainText">要保存的字符串</param>
	/// <returns>编码后的字符串</returns>
	public static string AESSave(string id, string plainText)
	{
		SymmetricAlgorithm rijndael = Rijndael.Create();
		byte[] data = Encoding.UTF8.GetBytes(plainText);
		// The stored and returned value is only the Base64 of the UTF-8 bytes; for example "ab"
		// becomes "YWI=".
		string value = System.Convert.ToBase64String(data);
		PlayerPrefs.SetString (id, value);
		return value;
	}
	
	/// <summary>
	/// 读取保存的数据并进行Base64解码
	/// </summary>
	/// <param name="id">存储读取的ID</param>
	/// <returns>解码后的字符串</returns>
	public static string AESRead(string id)
	{
		string s = PlayerPrefs.GetString(id);
		// PlayerPrefs returns an empty string for a missing key, so an unknown id yields
		// string.Empty without decoding. Stored text that is not valid Base64 makes
		// FromBase64String throw a FormatException.
		if(string.IsNullOrEmpty(s))
			return string.Empty;
		byte[] data = System.Convert.FromBase64String(s);
		// Any NUL characters in the decoded text are removed before it is returned.
		return Encoding.UTF8.GetString(data).Replace("\0", string.Empty);
	}
	
	public static void AESDelete(string id)
	{
		PlayerPrefs.DeleteKey (id);
	}
	
	
	
	
	
}
