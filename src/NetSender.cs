/*
 * Serializes protoNet messages and sends them either over a TCP socket or to the in-process
 * LocalServer. SendPacketData is the single outgoing path: the typed Send_* helpers fill a message
 * object and call it. When NetSocket.isNetMode is false, the object goes to LocalServer, which
 * answers through AddMsg so the reply enters NetSocket's queue as if it had been received. Init
 * must get the socket from NetSocket.OpenConnect before network sends can go out. The DeCode_*
 * helpers turn a received body back into their named type through DePacketData. The two
 * MemoryStreams are reused and reset on every call, so they carry state across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.IO;
using UnityEngine;
using protoNet;

public class NetSender
{
	private Socket _socket;

	/// <summary>
	/// memSerializer is used for every outgoing message and memDeSerializer for every incoming
	/// body; each is cleared before use.
	/// </summary>
	private MemoryStream memSerializer = new MemoryStream();
	private MemoryStream memDeSerializer= new MemoryStream();
	private protoSerializer serializer = new protoSerializer();
	private protoSerializer serializer2 = new protoSerializer();




	public void Init(Socket s)
	{
		_socket = s;


	}
	/// <summary>
	/// Logs bytes as comma-separated decimals; for example {1,255} prints "1,255,".
	/// </summary>
	private void PrintByte(byte[] bt)
	{
		string sss = string.Empty;
		for (int i = 0; i < bt.Length; i++) {
			sss+=bt[i];
			sss+=",";
		}
		Debug.Log (sss);
	}
		
	public void Close()
	{
		memSerializer.Close();
		memDeSerializer.Close();
	}
	public void AddMsg(MsgType type,object value)
	{
		// Clearing both length and position stops bytes from a longer earlier message from
		// trailing this one.
		memSerializer.SetLength(0);
		memSerializer.Position=0;
		serializer.Serialize(memSerializer,value);
		memSerializer.Position=0;
		int tyInt = (int)type;
		int lTXT = (int)memSerializer.Length;

		// The local path adds no header, because the type travels separately as the queued entry's
		// id.
		byte[] packet = new byte[lTXT];
		Array.Copy(memSerializer.ToArray(), 0, packet, 0, lTXT);
		// Queued for NetSocket.Update, which calls NetMsg with the type and these body bytes.
		NetSocket.s_Instance.SendLocal(packet, (int)type);

	}
	/// <summary>
	/// 消息头data
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="value">Value.</param>
	public void SendPacketData(MsgType type,object value)
	{
				
				// In local mode nothing is serialized; LocalServer gets the object itself and may
				// change it.
				if (!NetSocket.isNetMode ) {
						LocalServer.s_instance.AddMsg(type,value);
						return;
				}

				memSerializer.SetLength(0);
				memSerializer.Position=0;
				serializer.Serialize(memSerializer,value);
				memSerializer.Position=0;
				int tyInt = (int)type;
				int lTXT = (int)memSerializer.Length;

				// The header is a 2-byte big-endian length followed by a 2-byte big-endian type,
				// and the length counts the type field and the body. On a little-endian platform,
				// a 10-byte body of type 5 gives len 12, bytes {0,0,0,12} after reversing, and a
				// packet of 00 0C 00 05 plus the body, 14 bytes in all. Only the low 16 bits are
				// kept, so a length above 65535 wraps.
				byte[] len = BitConverter.GetBytes(2 + lTXT);
				byte[] ty = BitConverter.GetBytes(tyInt);
				byte[] packet = new byte[4+lTXT];

				Array.Reverse(len);
				Array.Reverse(ty);
				Array.Copy(len, 2, packet, 0, 2);
				Array.Copy(ty, 2, packet, 2, 2);
				Array.Copy(memSerializer.ToArray(), 0, packet, 4, lTXT);
				try {
						// If the socket is not connected, the packet is dropped without an error
						// and is not counted. Send exceptions are logged and not passed on.
						if (_socket.Connected) {
								// flowByte is a running total of bytes sent here and bytes
								// received in NetSocket.ReceiveCallback.
								NetSocket.flowByte+=packet.Length;
								_socket.Send(packet, 0, packet.Length, 0);
						}
				} catch (System.Exception ex) {
						Base.Log ("@@@@@@@@@@@@@@@@@@@@@ex===="+ex.Message);
				}

	}

	public object DePacketData(byte[] data,Type ty)
	{
		memDeSerializer.SetLength(0);
		memDeSerializer.Position=0;
		memDeSerializer.Write(data,0,data.Length);
		memDeSerializer.Position=0;
		// The body is copied into the reused stream and read back as the given type, so the
		// caller's cast must match ty.
		object o = serializer2.Deserialize(memDeSerializer, null, ty);
		return o;
	}

	/// <summary>
	/// 发送两个int类型
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="state">状态.</param>
	public void Send_Msg_Int2(MsgType mt,int a,int b)
	{

		Msg_Int2 value = new Msg_Int2();
		value.id = a;
		value.state = b;
		SendPacketData (mt, value);
	}
	/// <summary>
	/// The body is the payload after the 4-byte header, as cut out by NetSocket.DecodeData.
	/// </summary>
	public Msg_Int2 DeCode_Msg_Int2(byte[] body)
	{
		Msg_Int2 d = (Msg_Int2)DePacketData (body, typeof(Msg_Int2));
		return d;

	}
	public void Send_Msg_Int3(MsgType mt,int a,int b,int c)
	{
		
		Msg_Int3 value = new Msg_Int3();
		value.x = a;
		value.y = b;
		value.z = c;
		SendPacketData (mt, value);
	}
	public Msg_Int3 DeCode_Msg_Int3(byte[] body)
	{
		Msg_Int3 d = (Msg_Int3)DePacketData (body, typeof(Msg_Int3));
		return d;
		
	}
	public void Send_Msg_Int_str2(MsgType mt, int id, string str, string state)
	{
		Msg_Int_Str2 a = new Msg_Int_Str2 ();
		a.id = id;
		a.name = str;
		a.state = state;
		SendPacketData (mt, a);
	}
	public Msg_Int_Str2 DeCode_Msg_Int_Str2(byte[] body)
	{
		Msg_Int_Str2 d = (Msg_Int_Str2)DePacketData (body, typeof(Msg_Int_Str2));
		return d;
	}
	public void Send_Msg_Int4(MsgType mt,int a,int b,int c,int d)
	{
		
		Msg_Int4 value = new Msg_Int4();
		value.a = a;
		value.b = b;
		value.c = c;
		value.d = d;
		// This overload sets name to an empty string; the other overload takes it from the caller.
		value.name = string.Empty;
		SendPacketData (mt, value);
	}
	
	public void Send_Msg_Int4(MsgType mt,int a,int b,int c,int d,string name)
	{
		
		Msg_Int4 value = new Msg_Int4();
		value.a = a;
		value.b = b;
		value.c = c;
		value.d = d;
		value.name = name;
		SendPacketData (mt, value);
	}
	public Msg_Int4 DeCode_Msg_Int4(byte[] body)
	{
		Msg_Int4 d = (Msg_Int4)DePacketData (body, typeof(Msg_Int4));
		return d;
		
	}

	public void Send_Msg_ReInt2(MsgType mt,List<Msg_Int2> ints)
	{
		Msg_ReInt2 a = new Msg_ReInt2 ();
		// Items are added to a.msg in the list's order; an empty list sends a message with no
		// items.
		for (int i = 0; i < ints.Count; i++) {
			a.msg.Add(ints[i]);
		}
		SendPacketData (mt, a);
	}
	
	public Msg_ReInt2 DeCode_Msg_ReInt2(byte[] body)
	{
		Msg_ReInt2 d = (Msg_ReInt2)DePacketData (body, typeof(Msg_ReInt2));
		return d;
	}




	public void Send_Msg_Int_Str(MsgType mt, int id, string msgStr)
	{
		Msg_Int_Str a = new Msg_Int_Str ();
		a.id = id;
		a.name = msgStr;
		SendPacketData (mt, a);
	}
	public Msg_Int_Str DeCode_Msg_Int_Str(byte[] body)
	{
		Msg_Int_Str d = (Msg_Int_Str)DePacketData (body, typeof(Msg_Int_Str));
		return d;
	}
	
	public Msg_MyInfo DeCode_Msg_MyInfo(byte[] body)
	{
		Msg_MyInfo d = (Msg_MyInfo)DePacketData (body, typeof(Msg_MyInfo));
		return d;
	}
	public Msg_Friend DeCode_Msg_Friend(byte[] body)
	{
		Msg_Friend d = (Msg_Friend)DePacketData (body, typeof(Msg_Friend));
		return d;
	}
	public Msg_WinItem DeCode_Msg_WinItem(byte[] body)
	{
		Msg_WinItem d = (Msg_WinItem)DePacketData (body, typeof(Msg_WinItem));
		return d;
	}
	public void Send_Msg_Mail(MsgType mt,int to,string title,string msgStr)
	{
		Msg_Mail value = new Msg_Mail();
		// Outgoing mail always has id 0, time 0 and type 1; only the recipient, title and text
		// come from the caller.
		value.id = 0;
		value.time = 0;
		value.title = title;
		value.toid = to;
		value.type = 1;
		value.msg = msgStr;
		SendPacketData (mt, value);
	}
	
	public Msg_Mail DeCode_Msg_Mail(byte[] body)
	{
		Msg_Mail d = (Msg_Mail) DePacketData (body, typeof(Msg_Mail));
		return d;
	}
	public Msg_Card DeCode_Msg_Card(byte[] body)
	{
		Msg_Card d = (Msg_Card)DePacketData (body, typeof(Msg_Card));
		return d;
	}
	public Msg_Occupy DeCode_Msg_Occupy(byte[] body)
	{
		Msg_Occupy d = (Msg_Occupy)DePacketData (body, typeof(Msg_Occupy));
		return d;
	}

	
	
	
}
