// Stand-in for the content server: /cardGame/version.txt and /cardGame/packet.txt, the bundle of
// the config tables (a zip, one entry a table, named after the file without its extension).
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading;

namespace GameServer
{
	public class Content
	{
		public const int Port = 9980;
		HttpListener listener;
		string dir;

		public Content(string configDir)
		{
			dir = configDir;
		}

		/// <summary>
		/// The game's Config folder, found by walking up from here.
		/// </summary>
		public static string FindConfig()
		{
			foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string p = Path.Combine(d.FullName, "Config");
					if (Directory.Exists(p))
					{
						return p;
					}
				}
			}
			throw new DirectoryNotFoundException("Config");
		}

		public bool running
		{
			get { return listener != null && listener.IsListening; }
		}

		public void Start(string host)
		{
			listener = new HttpListener();
			listener.Prefixes.Add("http://" + host + ":" + Port + "/cardGame/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				string file = Path.GetFileName(ctx.Request.Url.AbsolutePath);
				byte[] data = null;
				if (file == "version.txt")
				{
					data = File.ReadAllBytes(Path.Combine(dir, "version.txt"));
				}
				else if (file == "packet.txt")
				{
					data = Packet();
				}
				if (data == null)
				{
					ctx.Response.StatusCode = 404;
				}
				else
				{
					ctx.Response.OutputStream.Write(data, 0, data.Length);
				}
				ctx.Response.Close();
			}
		}

		byte[] Packet()
		{
			MemoryStream ms = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				foreach (string f in Directory.GetFiles(dir))
				{
					ZipArchiveEntry e = zip.CreateEntry(Path.GetFileNameWithoutExtension(f));
					using (Stream s = e.Open())
					{
						byte[] b = File.ReadAllBytes(f);
						s.Write(b, 0, b.Length);
					}
				}
			}
			return ms.ToArray();
		}
	}
}
