/*
 * Checks the client's network layer: frames sent through NetSocket.mSender and read back by the
 * NetMsg handler, a frame split across several socket reads, the answer given in local mode, and
 * saved encrypted text. Every decoded message is added to the ids and bodies lists, which
 * StepUntil polls while stepping the engine. Parallel runs are turned off for the whole assembly,
 * since NetSocket.isNetMode, NetSocket.mSender and the engine are static and shared by all facts.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using protoNet;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Group A: the frame format both ways, local mode and the saved text.
public class NetTests
{
	/// <summary>
	/// ids and bodies are filled in step, so ids[i] and bodies[i] belong to the same message.
	/// </summary>
	List<MsgType> ids = new List<MsgType>();
	List<byte[]> bodies = new List<byte[]>();

	NetSocket NewSocket()
	{
		// Resets the engine before each socket is made, so objects from an earlier fact are not
		// stepped again.
		Engine.Reset();
		NetSocket net = new GameObject("NetSocket").AddComponent<NetSocket>();
		net.NetMsg += (id, body) => { ids.Add(id); bodies.Add(body); };
		return net;
	}

	void StepUntil(int count)
	{
		// Gives up after 500 rounds of 5 ms sleep plus a 0.02 s engine step. The count is then
		// asserted exactly, so an extra message fails just as a missing one does.
		for (int i = 0; i < 500 && ids.Count < count; i++)
		{
			Thread.Sleep(5);
			Engine.Step(0.02f);
		}
		Assert.Equal(count, ids.Count);
	}

	[Fact]
	public void FrameSentComesBackDecoded()
	{
		TcpListener echo = new TcpListener(IPAddress.Loopback, 0);
		echo.Start();
		// The echo thread sends every byte back unchanged, so the client reads and decodes its own
		// frames.
		new Thread(() =>
		{
			using (Socket s = echo.AcceptSocket())
			{
				byte[] buf = new byte[4096];
				int n;
				while ((n = s.Receive(buf)) > 0)
				{
					s.Send(buf, n, SocketFlags.None);
				}
			}
		}) { IsBackground = true }.Start();
		NetSocket.isNetMode = true;
		NetSocket net = NewSocket();
		net.isNet = true;
		net.mIP = "127.0.0.1";
		net.mPort = ((IPEndPoint)echo.LocalEndpoint).Port;
		net.OpenConnect();
		StepUntil(1);
		// tip_conn_ok is the first message, so the frames sent afterwards are at indexes 1 and 2.
		Assert.Equal(MsgType.tip_conn_ok, ids[0]);

		NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Card_Sale, 300, 7);
		NetSocket.mSender.Send_Msg_Int_str2(MsgType.ID_User_Login, 0, "baidu_9", "test");
		StepUntil(3);
		Assert.Equal(MsgType.ID_Card_Sale, ids[1]);
		Msg_Int2 a = NetSocket.mSender.DeCode_Msg_Int2(bodies[1]);
		Assert.Equal(300, a.id);
		Assert.Equal(7, a.state);
		Assert.Equal(MsgType.ID_User_Login, ids[2]);
		// The login body is decoded by type with DePacketData, which has no helper of its own for
		// this message shape.
		Msg_Int_Str2 b = (Msg_Int_Str2)NetSocket.mSender.DePacketData(bodies[2], typeof(Msg_Int_Str2));
		Assert.Equal("baidu_9", b.name);
		Assert.Equal("test", b.state);
		echo.Stop();
	}

	[Fact]
	public void FrameSplitOverThreeReceivesComesBackWhole()
	{
		Msg_Int2 sale = new Msg_Int2();
		sale.id = 300;
		sale.state = 7;
		Msg_Int_Str2 login = new Msg_Int_Str2();
		login.name = "baidu_9";
		login.state = "test";
		// Both frames are built with the server's framer, so the client is read against the format
		// the server writes.
		byte[] first = GameServer.Server.Frame(MsgType.ID_Card_Sale, sale);
		byte[] second = GameServer.Server.Frame(MsgType.ID_User_Login, login);
		TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		new Thread(() =>
		{
			using (Socket s = server.AcceptSocket())
			{
				// After the connect, the first frame and 3 bytes of the second, then 3 more, then the rest.
				Thread.Sleep(300);
				byte[] head = new byte[first.Length + 3];
				Array.Copy(first, head, first.Length);
				Array.Copy(second, 0, head, first.Length, 3);
				s.Send(head);
				Thread.Sleep(300);
				s.Send(second, 3, 3, SocketFlags.None);
				Thread.Sleep(300);
				s.Send(second, 6, second.Length - 6, SocketFlags.None);
				// The socket stays open for a second so the client can read the last part before
				// the connection closes.
				Thread.Sleep(1000);
			}
		}) { IsBackground = true }.Start();
		NetSocket net = NewSocket();
		net.isNet = true;
		net.mIP = "127.0.0.1";
		net.mPort = ((IPEndPoint)server.LocalEndpoint).Port;
		net.OpenConnect();
		StepUntil(3);
		Assert.Equal(MsgType.ID_Card_Sale, ids[1]);
		Assert.Equal(MsgType.ID_User_Login, ids[2]);
		Msg_Int_Str2 b = (Msg_Int_Str2)NetSocket.mSender.DePacketData(bodies[2], typeof(Msg_Int_Str2));
		Assert.Equal("baidu_9", b.name);
		Assert.Equal("test", b.state);
		server.Stop();
	}

	[Fact]
	public void LocalModeAnswersTest()
	{
		NetSocket.isNetMode = false;
		try
		{
			NetSocket net = NewSocket();
			net.gameObject.AddComponent<LocalServer>();
			Engine.Step(0.02f);
			NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Test, 1, 2);
			StepUntil(1);
			Assert.Equal(MsgType.ID_Test, ids[0]);
			Msg_Int2 a = NetSocket.mSender.DeCode_Msg_Int2(bodies[0]);
			// Local mode answers 1 and 2 with 11 and 22, so the reply must come from the
			// LocalServer component, not from an echo.
			Assert.Equal(11, a.id);
			Assert.Equal(22, a.state);
		}
		finally
		{
			// isNetMode is static, so it is set back to true even when an assert fails, and the
			// other facts keep running in net mode.
			NetSocket.isNetMode = true;
		}
	}

	[Fact]
	public void SavedTextReadsBackThenIsGone()
	{
		Engine.Reset();
		// The text includes a non-ASCII dash, so the round trip also covers characters that take
		// more than one byte.
		LocalServer.AESSave("note", "gold 300 – ok");
		Assert.Equal("gold 300 – ok", LocalServer.AESRead("note"));
		LocalServer.AESDelete("note");
		// Reading the key after deleting it gives an empty string.
		Assert.Equal(string.Empty, LocalServer.AESRead("note"));
	}
}
