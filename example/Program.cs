using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// Starts the game as the engine would: settings from the environment, the scene, then the frame
/// loop, taking one typed command a line from stdin until quit.
/// GAME_SERVER  host:port of the game server (default 127.0.0.1:12710; its content server is host:9980)
/// GAME_DATA    the data folder, Application.persistentDataPath (default ./data)
/// GAME_LOG     1 to print the game's log on stderr (default 0)
/// </summary>
public static class Program
{
	const float frame = 1f / 30f;

	public static int Main()
	{
		string server = Environment.GetEnvironmentVariable("GAME_SERVER") ?? "127.0.0.1:12710";
		string[] hp = server.Split(':');
		Engine.PersistentDataPath = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA") ?? "data");
		Base.isLog = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
		Scene scene = new Scene(hp[0], int.Parse(hp[1]));

		Queue<string> lines = new Queue<string>();
		Thread reader = new Thread(() =>
		{
			string l;
			while ((l = Console.ReadLine()) != null)
			{
				lock (lines)
				{
					lines.Enqueue(l);
				}
			}
			lock (lines)
			{
				lines.Enqueue("quit");
			}
		});
		reader.IsBackground = true;
		reader.Start();

		float busyUntil = 0;
		while (!Engine.QuitRequested)
		{
			Engine.Step(frame);
			Thread.Sleep((int)(frame * 1000));
			string line = null;
			lock (lines)
			{
				if (Time.time >= busyUntil && lines.Count > 0)
				{
					line = lines.Dequeue();
				}
			}
			if (line == null)
			{
				continue;
			}
			Console.WriteLine("> " + line);
			// Each command gets half a second for the game and the server to answer.
			busyUntil = Time.time + 0.5f;
			string[] w = line.Trim().Split(' ');
			try
			{
				if (w[0] == "wait")
				{
					busyUntil = Time.time + float.Parse(w[1]);
				}
				else if (w[0] == "show")
				{
					Console.Write(scene.Show());
				}
				else if (!scene.Command(line))
				{
					Console.WriteLine("unknown command: " + w[0]);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
		return 0;
	}
}
