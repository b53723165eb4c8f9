// Stand-in for the game's server and content server: a console program on one loopback address.
// GAME_HOST  the address to listen on (default 127.0.0.1): TCP GAME_PORT (default 12710), HTTP 9980
// Typed on its stdin: "restart" stops the game server, dropping every connection, and starts it
// again 6 seconds later, keeping the players (a maintenance: each gets a compensation mail);
// "give ..." hands a player cards or items, ends its tutorial or sets its level (Server.Give); "quit" ends it.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main()
		{
			string host = Environment.GetEnvironmentVariable("GAME_HOST") ?? "127.0.0.1";
			int port = int.Parse(Environment.GetEnvironmentVariable("GAME_PORT") ?? "12710");
			Server server = new Server(Content.FindConfig());
			server.Start(host, port);
			Console.WriteLine("game server on " + host + ":" + port + ", content on http://" + host + ":" + Content.Port + "/cardGame/");
			string line;
			while ((line = Console.ReadLine()) != "quit")
			{
				if (line == null)
				{
					Thread.Sleep(Timeout.Infinite);
				}
				else if (line.StartsWith("give "))
				{
					Console.WriteLine(server.Give(line));
				}
				else if (line == "restart")
				{
					server.Stop();
					Thread.Sleep(6000);
					server.Start(host, port);
					server.Maintenance(DateTime.Now);
					Console.WriteLine("listening again");
				}
			}
			server.Close();
			return 0;
		}
	}
}
