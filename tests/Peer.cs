/*
 * Acts as a second client on the server, exchanging raw frames over TCP. The constructor logs in
 * and blocks until the scene change arrives. A background thread reads frames into got, and Get
 * searches that list while holding the same lock. Dispose closes the connection, and the reading
 * thread then stops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using protoNet;
using Xunit;

// A second player on the same server, speaking the game's frame format through the game's own
// protoSerializer: what another phone would send and get.
public class Peer : IDisposable
{
	readonly TcpClient tcp;
	readonly protoSerializer model = new protoSerializer();
	/// <summary>
	/// Received frames in arrival order, each as its type and its body without header. It is only
	/// touched under a lock, because the reader thread writes to it while Get reads it.
	/// </summary>
	public readonly List<KeyValuePair<MsgType, byte[]>> got = new List<KeyValuePair<MsgType, byte[]>>();

	public Peer(Play play, string login)
	{
		tcp = new TcpClient(play.host, Play.port);
		// The reader starts before the login is sent, so the ID_Change_Scene answer can't arrive
		// before anything is listening.
		new Thread(Receive) { IsBackground = true }.Start();
		Msg_Int_Str2 m = new Msg_Int_Str2();
		m.name = login;
		m.state = "test";
		Send(MsgType.ID_User_Login, m);
		// Blocks until the login is answered. If it isn't within five seconds, the construction
		// fails through Get's assert.
		Get<Msg_Int2>(MsgType.ID_Change_Scene);
	}

	public void Send(MsgType type, object body)
	{
		byte[] frame = GameServer.Server.Frame(type, body);
		tcp.GetStream().Write(frame, 0, frame.Length);
	}

	public void Send(MsgType type, int id, int state)
	{
		Msg_Int2 m = new Msg_Int2();
		m.id = id;
		m.state = state;
		Send(type, m);
	}

	/// <summary>The last frame of that type received, waiting up to five seconds for one.</summary>
	public T Get<T>(MsgType type)
	{
		for (int i = 0; i < 500; i++)
		{
			lock (got)
			{
				for (int j = got.Count - 1; j >= 0; j--)
				{
					if (got[j].Key == type)
					{
						// The newest frame of the type is returned, even one that came before the
						// call, so an earlier answer of the same type can satisfy a later wait.
						return (T)model.Deserialize(new MemoryStream(got[j].Value), null, typeof(T));
					}
				}
			}
			Thread.Sleep(10);
		}
		// Assert.Fail throws, so the return after it is only there for the compiler.
		Assert.Fail("no " + type + " came");
		return default(T);
	}

	void Receive()
	{
		try
		{
			NetworkStream s = tcp.GetStream();
			byte[] head = new byte[2];
			while (Read(s, head))
			{
				// The 2-byte header holds the frame's length, high byte first. A header of 0x00
				// 0x0A reads a 10-byte frame: 2 type bytes and an 8-byte body.
				byte[] frame = new byte[(head[0] << 8) | head[1]];
				Read(s, frame);
				byte[] body = new byte[frame.Length - 2];
				Array.Copy(frame, 2, body, 0, body.Length);
				lock (got)
				{
					got.Add(new KeyValuePair<MsgType, byte[]>((MsgType)((frame[0] << 8) | frame[1]), body));
				}
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Fills the whole buffer across as many reads as needed. It returns false when the stream ends
	/// first, which the loop above takes as the end of the connection.
	/// </summary>
	static bool Read(NetworkStream s, byte[] buf)
	{
		int n = 0;
		while (n < buf.Length)
		{
			int r = s.Read(buf, n, buf.Length - n);
			if (r <= 0)
			{
				return false;
			}
			n += r;
		}
		return true;
	}

	public void Dispose()
	{
		tcp.Close();
	}
}
