/*
 * Owns the TCP connection to the game server and turns its byte stream into typed messages for the
 * main thread. Connecting, receiving and decoding run on socket callback threads, and they append
 * msgData entries to mMsgRecv under _recvLock. Status events such as tip_conn_ok and tip_disconn
 * use the same queue with a null body. Update, on the main thread, hands at most one entry per
 * frame to NetMsg. In local mode, NetSender routes LocalServer replies into the same queue through
 * SendLocal.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// id is the message type number. body is the payload without its header, or null for connection
/// status events.
/// </summary>
public class msgData
{
	public int id;
	public byte[] body;
}





public class NetSocket : Base
{
	
	private enum ConnType
	{
		e_none,
		e_conn,
		e_disConn,
	}
	
	public delegate void GamePacketProc( MsgType id, byte[] data );
	/// <summary>
	/// Entries stay queued while NetMsg is null and are delivered once a handler is assigned.
	/// </summary>
	public GamePacketProc NetMsg;
	
	//ref to client itself
	public static NetSocket s_Instance;
	public static NetSender mSender;
	
	private Socket client;
	
	public string mIP = "192.168.1.53";
	public int mPort = 12710;
	private ConnType nowType;
	public bool isNet;

	private string lostMsg=string.Empty;
	
	private List<msgData> mMsgRecv=new List<msgData>();
	private System.Object _recvLock= new System.Object();
	
	//receive data from server
	private AsyncCallback callbackOnAccpt;
	/// <summary>
	/// The socket receives into this buffer, and its 2048-byte length is also the largest packet
	/// DecodeData accepts.
	/// </summary>
	private byte[] MsgBuffer = new byte[2048];
	private byte[] MsgBuffer_tem = new byte[1024];
	/// <summary>
	/// Collects bytes that have not been decoded yet, including the partial packet carried between
	/// receives.
	/// </summary>
	private MemoryStream m_buff = new MemoryStream(2048);
	
	private float _connectTime;

	/// <summary>
	/// Counts the undecoded bytes carried over. It is also the offset in MsgBuffer where the next
	/// receive writes.
	/// </summary>
	private int lastByte;
	
	public static int flowByte;
	private float flowTime;
	
	/// <summary>
	/// Static, so it applies to every instance. When false, NetSender.SendPacketData goes to
	/// LocalServer instead of the socket.
	/// </summary>
	public static bool isNetMode=true;
	void Awake()
	{
		mSender = new NetSender();
		s_Instance = this.GetComponent<NetSocket>();
		if (isNetMode)
		{
			Application.runInBackground=true;
		}
		// When isNet is false, a fixed address replaces any mIP value set in the Inspector.
		if (!isNet) {
			mIP = "192.168.1.53";
		}
		
	}
	
	/// <summary>
	/// Lets in-process replies join the same queue, so handlers cannot tell them from network
	/// messages.
	/// </summary>
	public void SendLocal(byte[] body,int wantID){
		msgData a = new msgData ();
		a.id = wantID;
		a.body = body;
		lock (_recvLock) { mMsgRecv.Add (a); }
	}
	// Update is called once per frame
	void Update () {
		
		// Count is read outside the lock as a quick check, and the entry is removed inside it. The
		// handler runs while the lock is held, so socket threads that add messages wait. At 60
		// frames per second, 30 queued messages take half a second to drain.
		if (mMsgRecv.Count > 0)
		{
			lock (_recvLock)
			{
				if (NetMsg != null)
				{
            NetMsg((MsgType)mMsgRecv[0].id, mMsgRecv[0].body);

            mMsgRecv.RemoveAt(0);
				}
			}
		}
		
	}
	/// <summary>
	/// Opens the connect.
	/// </summary>

	
	public void OpenConnect()
	{
		// Any earlier socket is closed before a new one replaces it.
		if (client != null)
		{
			client.Close();
		}
		
		client = new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp );
		
		// IPAddress.Parse throws a FormatException when mIP is not a valid address.
		IPEndPoint ieo = new IPEndPoint( IPAddress.Parse(mIP), mPort);
		Base.Log("--------开始连接------port=" + mPort +";;ip="+mIP);
		
		// BeginConnect returns at once, and the result arrives in ConnectCallback on a callback
		// thread.
		client.BeginConnect( ieo, new AsyncCallback( ConnectCallback ), client );
		
		// NetSender gets the socket before the connection is made; sends in the meantime fail its
		// Connected check and are dropped.
		mSender.Init(client);

		
	}
	
	private void ConnectCallback(IAsyncResult ar)
	{
		try
		{
			Socket client = (Socket) ar.AsyncState;
			// A failed attempt leaves Connected false and queues tip_not_server. An exception on
			// this path queues tip_lost_server instead.
			if (client.Connected)
			{
				client.EndConnect(ar);
				nowType = ConnType.e_conn;
				
				
				
				
				Base.Log("--------连接成功------");
				//启动连接开始通讯
				this.client.BeginReceive( MsgBuffer, 0, MsgBuffer.Length, SocketFlags.None,new AsyncCallback( ReceiveCallback ), this.client );
				{
					//初始化数据
					msgData md = new msgData();
					md.id=(int)MsgType.tip_conn_ok;
					md.body =null;
					lock (_recvLock) { mMsgRecv.Add(md); }
				}
			}
			else
			{
				msgData md = new msgData();
				md.id=(int)MsgType.tip_not_server;
				md.body =null;
				lock (_recvLock) { mMsgRecv.Add(md); }
			}
		}
		catch( Exception ex )
		{
			msgData md = new msgData();
			md.id=(int)MsgType.tip_lost_server;
			md.body =null;
			lock (_recvLock) { mMsgRecv.Add(md); }
			Base.Log( "######11 连接错误error " + ex.Message );
		}
	}
	/// <summary>
	/// 接收数据 RecvDataPacket
	/// </summary>
	private void ReceiveCallback(IAsyncResult ar)
	{
		Socket client = (Socket) ar.AsyncState;
		// Receive callbacks after a disconnect are ignored, because only ConnectCallback sets
		// e_conn.
		if(nowType!=ConnType.e_conn)return;
		
		{
			try
			{
				int iRecv= client.EndReceive(ar);

				// A zero-byte receive means the peer closed the connection, so the socket is
				// closed and tip_disconn is queued.
				if (iRecv > 0)
				{
					flowByte+=iRecv;
					// New bytes are appended at m_buff's current position, which DecodeData left
					// just after the carried-over bytes.
					m_buff.Write(MsgBuffer, lastByte, iRecv);
					// Rewinding lets DecodeData read the carried-over bytes and the new bytes from
					// the start.
					m_buff.Position = 0;
					DecodeData(iRecv);
					// The next receive fills MsgBuffer after the carried bytes, so it can take at
					// most 2048 minus lastByte bytes.
					client.BeginReceive(MsgBuffer,lastByte,MsgBuffer.Length-lastByte, SocketFlags.None,new AsyncCallback(ReceiveCallback), client);
				}
				else
				{
					
					client.Close();
					nowType = ConnType.e_disConn;
					msgData md = new msgData();
					md.id=(int)MsgType.tip_disconn;
					md.body =null;
					lock (_recvLock) { mMsgRecv.Add(md); }


					Base.Log ("@@@@@@@@@@@@@@连接断开");
				
				}
			}
			catch(Exception)
			{
				Base.Log("@@@@@@@@@####接收错误 :" + nowType);
				client.Close();
				nowType = ConnType.e_disConn;

				msgData md = new msgData();
				md.id=(int)MsgType.tip_disconn;
				md.body =null;
				lock (_recvLock) { mMsgRecv.Add(md); }

			}
		}
	}

	/// <summary>
	/// packet解析 ExtractPackets
	/// </summary>
	/// <param name="byteRead">Byte read.</param>
	private void DecodeData(int byteRead) {
		{
			int readEd=0;
			int allLength = 0;
			// After this line, lastByte is the total number of undecoded bytes in m_buff.
			lastByte += byteRead;
			while(true)
			{
				// A header needs more than 4 buffered bytes, so a packet with an empty body is
				// decoded only once more bytes follow it.
				if(lastByte>4)
				{
					
					byte[] lenBy =new byte[4];
					byte[] tyBy = new byte[4];
					int lenInt=0;
					int tyInt =0;
					// The two header fields go into the low half of 4-byte arrays and are reversed
					// to little-endian. For example, header 00 0C 00 05 gives length 12 + 2 = 14
					// total bytes and type 5.
					m_buff.Read(lenBy,0,2);
					m_buff.Read(tyBy,0,2);
					Array.Reverse(lenBy,0,2);
					Array.Reverse(tyBy,0,2);
					lenInt=  BitConverter.ToInt32(lenBy,0)+2;
					tyInt =  BitConverter.ToInt32(tyBy,0);
					// A total length outside 4..2048 clears the carried count and throws, and
					// ReceiveCallback then closes the connection.
					if (lenInt < 4 || lenInt > MsgBuffer.Length)
					{
						lastByte = 0;
						throw new IOException("invalid packet length: " + lenInt);
					}
					
					if (lenInt <= lastByte)
					{

						// The body is the total length minus the 4 header bytes; a 14-byte packet
						// has a 10-byte body.
						byte[] readBy = new byte[lenInt-4];
						//得到一段身体长度的数据
						m_buff.Read(readBy, 0, lenInt-4);
						allLength+=lenInt;
						// allLength counts the bytes used in this pass, and lastByte counts those
						// still left.
						lastByte-=lenInt;

						lock (_recvLock)
						{
							msgData md = new msgData();
							md.id=tyInt;
							md.body =readBy;
							mMsgRecv.Add(md);
						}
						
					}
					else
					{
						// The header of the incomplete packet was already read, but the remaining
						// bytes from allLength onward are moved to the front. The next pass reads
						// that header again.
						m_buff.Position = 0;
						m_buff.Write(m_buff.GetBuffer(), allLength, lastByte);
						break;
					}
				}
				else
				{
					// With 4 or fewer bytes left, they are moved to the front and the position
					// ends just after them, ready for the next Write.
					m_buff.Position = 0;
					m_buff.Write(m_buff.GetBuffer(), allLength, lastByte);
					break;
				}
				
			}
	
		}
	}
	
	
	
	void OnApplicationQuit()
	{
		// On quit, a connected socket is closed and the sender's streams are released.
		if (client != null&&client.Connected)
		{
			client.Close();
		}
		
		mSender.Close();
	}
}
