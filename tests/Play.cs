using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

// The scene as example/ builds it, on the server stand-in in-process, frames stepped by hand.
// Each game start begins from the game's static state as it was before any start.
public class Play : IDisposable
{
	// Each game its own loopback address, since the content server's port 9980 is fixed.
	static int nextHost = 2;
	public readonly string host = "127." + (Environment.ProcessId % 250 + 1) + ".13." + nextHost++;
	public const int port = 12710;
	public readonly string data = Temp("data");
	public readonly string config = Temp("config");
	public GameServer.Server server;
	public Scene scene;

	// The game's socket callbacks run on the thread pool, and a test holds a pool thread while it steps
	// frames: with as few pool threads as cores, a reply could wait for the pool to grow and come after
	// the animation or the wait that should have shown it.
	static Play()
	{
		ThreadPool.SetMinThreads(32, 32);
	}

	public Play(string account)
	{
		Environment.SetEnvironmentVariable("UC_ACCOUNT", account);
		foreach (string f in Directory.GetFiles(GameServer.Content.FindConfig()))
		{
			File.Copy(f, Path.Combine(config, Path.GetFileName(f)));
		}
		server = new GameServer.Server(config);
		server.Start(host, port);
	}

	static string Temp(string what)
	{
		return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cardgame-" + what + "-" + Guid.NewGuid().ToString("N"))).FullName;
	}

	/// <summary>Starts the game: a fresh scene on the same data folder.</summary>
	public void StartGame()
	{
		if (scene != null)
		{
			Application.Quit();
		}
		Statics.Reset();
		Engine.Reset();
		Engine.PersistentDataPath = data;
		Base.isLog = false;
		scene = new Scene(host, port);
		Wait(1);
	}

	public void Run(params string[] commands)
	{
		foreach (string c in commands)
		{
			if (c.StartsWith("wait "))
			{
				Wait(float.Parse(c.Substring(5), System.Globalization.CultureInfo.InvariantCulture));
				continue;
			}
			try
			{
				Assert.True(scene.Command(c), c);
			}
			catch (ArgumentException e)
			{
				throw new ArgumentException(e.Message + ", shown:\n" + Shown);
			}
			Wait(0.5f);
		}
	}

	public void Wait(float seconds)
	{
		for (float t = 0; t < seconds; t += 1f / 30f)
		{
			Engine.Step(1f / 30f);
			Thread.Sleep(10);
		}
	}

	/// <summary>
	/// A new account through the tutorial's first screens (download, login, name, country), on
	/// UI_Main's first hint.
	/// </summary>
	public GameServer.Account NewPlayer(string name, string country)
	{
		StartGame();
		WaitFor("lbMsg: " + Base.GetLocMsg("UI_Update"));
		Run("press", "release");
		Wait(3);
		Run("click btnLogin");
		WaitFor("[UI_GameInfo]");
		Run("click btnNext", "type Input/Label " + name, "click btnOk", "click " + country, "click btnOk");
		WaitFor("pos2/item1");
		Run("press", "release");
		return server.accounts["uc_" + Environment.GetEnvironmentVariable("UC_ACCOUNT")];
	}

	/// <summary>A new account whose tutorial is over, as its last step leaves it, logged in again.</summary>
	public GameServer.Account Returning(string name, string country)
	{
		GameServer.Account a = NewPlayer(name, country);
		a.tutorial = false;
		a.rewardDay = DateTime.Today;
		LogIn();
		WaitFor("[UI_Main]");
		return a;
	}

	/// <summary>Starts the game again and logs in, until the login screen has gone.</summary>
	public void LogIn()
	{
		StartGame();
		Wait(3);
		Run("click btnLogin");
		for (int i = 0; i < 300 && Shown.Contains("[UI_Begin]"); i++)
		{
			Wait(1f / 30f);
		}
		Wait(0.5f);
	}

	/// <summary>Lets the game run until the screen shows the text, ten seconds at most.</summary>
	public void WaitFor(string text)
	{
		for (int i = 0; i < 300 && !Shown.Contains(text); i++)
		{
			Wait(1f / 30f);
		}
		Assert.Contains(text, Shown);
		Wait(0.2f);
	}

	/// <summary>Lets the game run until the screen no longer shows the text, ten seconds at most.</summary>
	public void WaitGone(string text)
	{
		Until(() => !Shown.Contains(text));
		Assert.DoesNotContain(text, Shown);
	}

	/// <summary>Lets the game run until the condition holds, ten seconds at most.</summary>
	public void Until(Func<bool> done)
	{
		for (int i = 0; i < 300 && !done(); i++)
		{
			Wait(1f / 30f);
		}
	}

	public string Shown
	{
		get { return scene.Show(); }
	}

	public void Dispose()
	{
		Application.Quit();
		server.Close();
	}
}

static class Statics
{
	static List<KeyValuePair<FieldInfo, object>> saved;

	public static void Reset()
	{
		if (saved == null)
		{
			saved = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type t in Types())
			{
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsLiteral)
					{
						saved.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
					}
				}
			}
			return;
		}
		foreach (KeyValuePair<FieldInfo, object> p in saved)
		{
			if (!p.Key.IsInitOnly)
			{
				p.Key.SetValue(null, Copy(p.Value));
			}
			else if (p.Value is IEnumerable && !(p.Value is string))
			{
				MethodInfo clear = p.Key.FieldType.GetMethod("Clear", Type.EmptyTypes);
				if (clear != null)
				{
					clear.Invoke(p.Key.GetValue(null), null);
				}
			}
		}
	}

	static IEnumerable<Type> Types()
	{
		foreach (Type t in typeof(BaseUI).Assembly.GetTypes())
		{
			if (!t.ContainsGenericParameters)
			{
				yield return t;
			}
		}
		yield return typeof(UCGameSdk);
	}

	static object Copy(object v)
	{
		if (v is string || v is Array || !(v is IEnumerable))
		{
			return v;
		}
		// A collection is copied, so that a start never sees what an earlier one added.
		foreach (ConstructorInfo c in v.GetType().GetConstructors())
		{
			ParameterInfo[] ps = c.GetParameters();
			if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(v))
			{
				return c.Invoke(new object[] { v });
			}
		}
		return v;
	}
}
