// Stand-in for the game's server: TCP, the game's frame format ([u16 length = body+2][u16 MsgType]
// [protobuf body], big-endian), bodies written and read by the game's own protoSerializer. Players
// are kept in memory by login name; each request is answered from the player's state and the
// config tables. One frame a write.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using protoNet;

namespace GameServer
{
	public class Conn
	{
		public Socket socket;
		public Account account;
	}

	public partial class Server
	{
		TcpListener listener;
		Content content;
		static readonly protoSerializer model = new protoSerializer();
		readonly object gate = new object();
		readonly Dictionary<MsgType, Action<Conn, byte[]>> handlers = new Dictionary<MsgType, Action<Conn, byte[]>>();
		public readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		public readonly Tables tables;
		/// <summary>What each group pushes at login, after the player's info, cards and team.</summary>
		readonly List<Action<Account>> onLogin = new List<Action<Account>>();

		public Server(string configDir)
		{
			tables = new Tables(configDir);
			content = new Content(configDir);
			RegisterLogin();
			RegisterAdventure();
			RegisterCards();
			RegisterShop();
			RegisterHub();
			RegisterTown();
			RegisterSocial();
			RegisterGames();
		}

		partial void RegisterAdventure();
		partial void RegisterCards();
		partial void RegisterShop();
		partial void RegisterHub();
		partial void RegisterTown();
		partial void RegisterSocial();
		partial void RegisterGames();

		/// <summary>The player with that id, online or not; null if none.</summary>
		public Account Find(int id)
		{
			foreach (Account a in accounts.Values)
			{
				if (a.id == id)
				{
					return a;
				}
			}
			return null;
		}

		/// <summary>
		/// Starts the game server, and the content server the first time.
		/// </summary>
		public void Start(string host, int port)
		{
			if (!content.running)
			{
				content.Start(host);
			}
			listener = new TcpListener(IPAddress.Parse(host), port);
			listener.Start();
			new Thread(Accept) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Stops the game server and drops every connection; the content server goes on.
		/// </summary>
		public void Stop()
		{
			listener.Stop();
			lock (gate)
			{
				foreach (Account a in accounts.Values)
				{
					if (a.conn != null)
					{
						a.conn.socket.Close();
					}
				}
			}
		}

		public void Close()
		{
			Stop();
			content.Stop();
		}

		void Accept()
		{
			while (true)
			{
				Socket s;
				try
				{
					s = listener.AcceptSocket();
				}
				catch (Exception)
				{
					return;
				}
				Conn c = new Conn();
				c.socket = s;
				new Thread(() => Receive(c)) { IsBackground = true }.Start();
			}
		}

		void Receive(Conn c)
		{
			try
			{
				byte[] head = new byte[2];
				while (ReadAll(c.socket, head))
				{
					byte[] frame = new byte[(head[0] << 8) | head[1]];
					if (!ReadAll(c.socket, frame))
					{
						break;
					}
					MsgType type = (MsgType)((frame[0] << 8) | frame[1]);
					byte[] body = new byte[frame.Length - 2];
					Array.Copy(frame, 2, body, 0, body.Length);
					Action<Conn, byte[]> h;
					lock (gate)
					{
						if (handlers.TryGetValue(type, out h))
						{
							h(c, body);
							HubAfter(c, type, body);
						}
						else
						{
							Console.WriteLine("no handler for " + type);
						}
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("connection closed: " + e.Message);
			}
			lock (gate)
			{
				if (c.account != null && c.account.conn == c)
				{
					c.account.conn = null;
				}
			}
			c.socket.Close();
		}

		static bool ReadAll(Socket s, byte[] buf)
		{
			int got = 0;
			while (got < buf.Length)
			{
				int n = s.Receive(buf, got, buf.Length - got, SocketFlags.None);
				if (n <= 0)
				{
					return false;
				}
				got += n;
			}
			return true;
		}

		public T Read<T>(byte[] body)
		{
			return (T)model.Deserialize(new MemoryStream(body), null, typeof(T));
		}

		/// <summary>One frame: the length of type and body, the type (2 bytes each, high byte first), the body.</summary>
		public static byte[] Frame(MsgType type, object body)
		{
			MemoryStream ms = new MemoryStream();
			model.Serialize(ms, body);
			byte[] b = ms.ToArray();
			byte[] frame = new byte[4 + b.Length];
			frame[0] = (byte)((b.Length + 2) >> 8);
			frame[1] = (byte)(b.Length + 2);
			frame[2] = (byte)((int)type >> 8);
			frame[3] = (byte)type;
			Array.Copy(b, 0, frame, 4, b.Length);
			return frame;
		}

		/// <summary>
		/// One frame to the player, if online. A reply the client reads no body from still gets one
		/// (an empty Msg_Int2): the client decodes a frame only once more than its 4-byte head is in.
		/// </summary>
		public void Send(Account to, MsgType type, object body)
		{
			if (to == null || to.conn == null)
			{
				return;
			}
			try
			{
				to.conn.socket.Send(Frame(type, body ?? new Msg_Int2()));
				// The client's receive buffer copes with whole frames: give it each on its own.
				Thread.Sleep(2);
			}
			catch (Exception e)
			{
				Console.WriteLine("send failed: " + e.Message);
			}
		}

		public void Send(Account to, MsgType type, int id, int state)
		{
			Msg_Int2 m = new Msg_Int2();
			m.id = id;
			m.state = state;
			Send(to, type, m);
		}

		public void Send(Account to, MsgType type, int id, string name)
		{
			Msg_Int_Str m = new Msg_Int_Str();
			m.id = id;
			m.name = name;
			Send(to, type, m);
		}

		public void Send(Account to, MsgType type, int x, int y, int z)
		{
			Msg_Int3 m = new Msg_Int3();
			m.x = x;
			m.y = y;
			m.z = z;
			Send(to, type, m);
		}
	}
}
