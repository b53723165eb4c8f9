// Stand-in for the Unity engine: the host's handle on the player (Engine - not a Unity API: the start
// program and the tests drive frames, input and settings through it), and the static services the
// game reads: Time, Input, Screen, Application, Debug, PlayerPrefs, Caching, with their enums and
// the attributes the scripts carry. Our own code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Engine
	{
		static string sResourcesPath;
		static bool sResourcesPathSet;
		static string sPersistentDataPath;

		// Runs one frame: time advances by deltaTime; pending Start, then Update and LateUpdate on
		// active enabled components (tree order); coroutines; due invokes; end-of-frame Destroy;
		// OnApplicationQuit once after Application.Quit. Input events are seen during this one frame.
		public static void Step(float deltaTime)
		{
			Scene.Step(deltaTime);
		}

		// Clears every scene object (they then compare equal to null), time, input, pending invokes
		// and coroutines, the loaded prefabs, the PlayerPrefs read from the file, the recorded Android
		// calls and QuitRequested. The paths stay as set.
		public static void Reset()
		{
			Scene.Reset();
			Input.Clear();
			Resources.ClearCache();
			PlayerPrefs.Forget();
			AndroidJavaObject.Calls.Clear();
			Application.sQuit = false;
		}

		// The folder Resources.Load reads; by default the game's folder Resources found
		// by walking up from the current directory, then from AppContext.BaseDirectory (null if none).
		public static string ResourcesPath
		{
			get
			{
				if (!sResourcesPathSet)
				{
					sResourcesPath = FindResources(Directory.GetCurrentDirectory()) ?? FindResources(AppContext.BaseDirectory);
					sResourcesPathSet = true;
				}
				return sResourcesPath;
			}
			set
			{
				sResourcesPath = value;
				sResourcesPathSet = true;
				Resources.ClearCache();
			}
		}

		static string FindResources(string start)
		{
			for (DirectoryInfo d = string.IsNullOrEmpty(start) ? null : new DirectoryInfo(start); d != null; d = d.Parent)
			{
				string candidate = Path.Combine(d.FullName, "Resources");
				if (Directory.Exists(candidate)) return candidate;
			}
			return null;
		}

		// What Application.persistentDataPath returns (PlayerPrefs live there too);
		// by default <temp>/UnityEngineStandIn/persistent.
		public static string PersistentDataPath
		{
			get
			{
				if (sPersistentDataPath == null)
				{
					sPersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityEngineStandIn", "persistent");
				}
				return sPersistentDataPath;
			}
			set
			{
				sPersistentDataPath = value;
				PlayerPrefs.Forget();
			}
		}

		// Set by Application.Quit.
		public static bool QuitRequested
		{
			get { return Application.sQuit; }
		}

		// The live root objects of the scene, in creation order.

		// The pointer (mouse or touch) position in screen pixels, origin bottom left.
		public static void SetPointer(float x, float y)
		{
			Input.sMouse = new Vector3(x, y, 0f);
		}

		// Button 0 goes down: GetMouseButtonDown(0) this frame, GetMouseButton(0) until released.
		public static void PressPointer()
		{
			if (!Input.sHeld) Input.sDown = true;
			Input.sHeld = true;
		}

		// Button 0 goes up: GetMouseButtonUp(0) this frame.
		public static void ReleasePointer()
		{
			if (Input.sHeld) Input.sUp = true;
			Input.sHeld = false;
		}

		// A key typed (pressed and released): GetKeyDown and GetKeyUp are true for this frame.
		public static void KeyUp(KeyCode key)
		{
			Input.sKeysDown.Add(key);
			Input.sKeysUp.Add(key);
		}
	}

	public static class Time
	{
		public static float time { get { return (float)Scene.sTime; } }
		public static float deltaTime { get { return Scene.sDeltaTime; } }
		// The frame clock too, so that runs stay repeatable.
	}

	// Input as the host feeds it (Engine.SetPointer/PressPointer/ReleasePointer/KeyUp); the pointer
	// is mouse button 0; there are no touches. Down/up events last until the end of the next frame.
	public static class Input
	{
		internal static Vector3 sMouse;
		internal static bool sHeld;
		internal static bool sDown;
		internal static bool sUp;
		internal static readonly HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> sKeysUp = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return sMouse; } }

		public static bool GetMouseButtonDown(int button) { return button == 0 && sDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && sUp; }
		public static bool GetMouseButton(int button) { return button == 0 && sHeld; }
		public static bool GetKeyDown(KeyCode key) { return sKeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return sKeysUp.Contains(key); }

		internal static void EndFrame()
		{
			sDown = false;
			sUp = false;
			sKeysDown.Clear();
			sKeysUp.Clear();
		}

		internal static void Clear()
		{
			EndFrame();
			sHeld = false;
			sMouse = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		internal static bool sQuit;

		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		// Sets Engine.QuitRequested; OnApplicationQuit goes to every active component at the end of
		// the frame (at once when called outside a frame).
		public static void Quit()
		{
			if (sQuit) return;
			sQuit = true;
			if (!Scene.sInStep && !Scene.sQuitSent) Scene.SendQuit();
		}

		// There are no scenes here: this only logs.
		public static void LoadLevelAdditive(string name)
		{
			Debug.Log("Application.LoadLevelAdditive(\"" + name + "\"): no scenes in this player, nothing loaded");
		}
	}

	public static class Caching
	{
		// Nothing is cached on disk by the stand-in's WWW.
		public static bool CleanCache()
		{
			return true;
		}
	}

	// Writes to stderr: Log as plain lines, the others with a prefix.
	public static class Debug
	{
		static readonly object sLock = new object();

		static void Write(string line)
		{
			lock (sLock)
			{
				Console.Error.WriteLine(line);
			}
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		public static void Log(object message) { Write(Text(message)); }
		public static void Log(object message, Object context) { Write(Text(message)); }
		public static void LogWarning(object message) { Write("Warning: " + Text(message)); }
		public static void LogWarning(object message, Object context) { Write("Warning: " + Text(message)); }
		public static void LogError(object message) { Write("Error: " + Text(message)); }
		public static void LogError(object message, Object context) { Write("Error: " + Text(message)); }
		public static void LogException(Exception exception) { Write("Exception: " + exception); }

		public static void DrawLine(Vector3 start, Vector3 end)
		{
			Write("DrawLine " + start + " " + end);
		}
	}

	// Kept in <persistentDataPath>/playerprefs.txt, one key a line: type (i, f, s), key and value
	// separated by tabs, with \\, \t, \n and \r escaped. Read on first use, written on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> sValues;
		const string FileName = "playerprefs.txt";

		static string FilePath { get { return Path.Combine(Engine.PersistentDataPath, FileName); } }

		internal static void Forget()
		{
			sValues = null;
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (sValues == null)
				{
					sValues = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
						{
							string[] parts = line.Split('\t');
							if (parts.Length != 3) continue;
							string key = Unescape(parts[1]);
							string value = Unescape(parts[2]);
							if (parts[0] == "i")
							{
								int i;
								if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) sValues[key] = i;
							}
							else if (parts[0] == "f")
							{
								float f;
								if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) sValues[key] = f;
							}
							else if (parts[0] == "s")
							{
								sValues[key] = value;
							}
						}
					}
				}
				return sValues;
			}
		}

		static void Write()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string type;
				string value;
				if (kv.Value is int)
				{
					type = "i";
					value = ((int)kv.Value).ToString(CultureInfo.InvariantCulture);
				}
				else if (kv.Value is float)
				{
					type = "f";
					value = ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture);
				}
				else
				{
					type = "s";
					value = (string)kv.Value;
				}
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(Engine.PersistentDataPath);
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		public static void SetInt(string key, int value) { Values[key] = value; Write(); }
		public static void SetFloat(string key, float value) { Values[key] = value; Write(); }
		public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; Write(); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static string GetString(string key) { return GetString(key, string.Empty); }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key)) Write();
		}

		// Every change is already on disk.
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Home = 278,
		Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
			componentMenu = menuName;
		}

		public string componentMenu { get; private set; }
	}
}
