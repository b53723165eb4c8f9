// Stand-in for the Unity engine: assets and downloads - Resources.Load (views, text, blank
// placeholders), TextAsset, Texture/Texture2D, AudioClip, Font, Material, Shader, AssetBundle
// (a zip of named text assets) and WWW (a real HTTP GET). Our own code.
//
// Resources.Load(path) reads <Engine.ResourcesPath>/<path>.txt. A file whose first line is "#view"
// is a view and becomes a GameObject tree, a prefab outside the scene (the format is described in
// ViewLoader below); any other file is a TextAsset. A missing file gives a blank placeholder,
// never null: a blank Texture2D under "bg/" and "Card/", a blank AudioClip under "music/", an empty
// GameObject prefab named after the last part of the path otherwise. Loads are cached per path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();

		internal static void ClearCache()
		{
			sCache.Clear();
		}

		public static Object Load(string path)
		{
			if (path == null) return null;
			path = path.Replace('\\', '/').Trim().Trim('/');
			Object found;
			if (sCache.TryGetValue(path, out found) && !ReferenceEquals(found, null) && !found.mDestroyed) return found;
			found = LoadFile(path);
			sCache[path] = found;
			return found;
		}

		static Object LoadFile(string path)
		{
			string lastPart = path.Substring(path.LastIndexOf('/') + 1);
			string root = Engine.ResourcesPath;
			string file = root == null ? null : Path.Combine(root, path + ".txt");
			if (file != null && File.Exists(file))
			{
				byte[] bytes = File.ReadAllBytes(file);
				string text = Text.Decode(bytes);
				string firstLine = text;
				int nl = text.IndexOf('\n');
				if (nl >= 0) firstLine = text.Substring(0, nl);
				if (firstLine.Trim() == "#view")
				{
					return ViewLoader.Parse(text, path);
				}
				return new TextAsset(lastPart, text, bytes);
			}
			if (path.StartsWith("bg/", StringComparison.Ordinal) || path.StartsWith("Card/", StringComparison.Ordinal))
			{
				Texture2D tex = new Texture2D(1, 1);
				tex.name = lastPart;
				return tex;
			}
			if (path.StartsWith("music/", StringComparison.Ordinal))
			{
				return new AudioClip(lastPart);
			}
			Debug.LogWarning("Resources.Load: no file for \"" + path + "\", using an empty object");
			return new GameObject(lastPart, false);
		}
	}

	static class Text
	{
		// UTF-8 text without its byte order mark.
		internal static string Decode(byte[] bytes)
		{
			string s = Encoding.UTF8.GetString(bytes);
			return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
		}
	}

	// View file format (a prefab as text):
	//   The first line is "#view". Blank lines and lines starting with '#' are ignored. Every other
	//   line is one node: <path> [Component ...] [key=value ...], tokens separated by whitespace; a
	//   token holding spaces is written in double quotes, with \" \\ (and \n for a new line) escapes
	//   inside. The path is slash-separated from the root: the first node is the root ("UI_Main"),
	//   the others below it ("UI_Main/bg/btnFight"); a parent comes before its children and sibling
	//   order is file order. Every line makes a new node; when two siblings share a name, a later
	//   path (or @path) names the last one made.
	//   A token without '=' is a component type, found by simple name in the loaded assemblies
	//   (NGUI_Btn, UIData, UILabel, BoxCollider, Camera...); components are added in order.
	//   Keys: pos=x,y,z (localPosition)  scale=x,y,z  rot=x,y,z (euler angles)  active=0|1
	//   layer=Name (LayerMask.NameToLayer)  tag=Name, and Type.member=value, which sets a public or
	//   private instance field or settable property of the node's component of type Type (or a type
	//   derived from it). The value is read by the member's type: int, float, bool (true/false/1/0),
	//   string, an enum by name, Vector2/Vector3/Vector4/Color/Rect/Quaternion as comma lists,
	//   arrays and List<T> as a|b|c (an empty value is an empty list), @path (the full path from
	//   the root) for a GameObject, Transform or Component in the same view, and for other assets
	//   (Texture, AudioClip...) a Resources path. Members are set after every node exists.
	//   No message is sent to a view: Awake and the rest come when it is instantiated into the scene.
	static class ViewLoader
	{
		sealed class Assignment
		{
			public GameObject node;
			public string key;
			public string value;
			public int line;
		}

		static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();

		internal static GameObject Parse(string text, string resourcePath)
		{
			Dictionary<string, GameObject> nodes = new Dictionary<string, GameObject>();
			List<Assignment> assignments = new List<Assignment>();
			GameObject root = null;
			string rootName = null;
			string[] lines = text.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i].Trim();
				if (line.Length == 0 || line[0] == '#') continue;
				string where = resourcePath + ".txt:" + (i + 1);
				List<string> tokens = Tokenize(line, where);
				if (tokens.Count == 0) continue;
				string path = tokens[0].Trim('/');
				GameObject node;
				{
					int slash = path.LastIndexOf('/');
					if (root == null)
					{
						if (slash >= 0)
						{
							Debug.LogError(where + ": the first node must be the root, not \"" + path + "\"");
							continue;
						}
						node = new GameObject(path, false);
						root = node;
						rootName = path;
					}
					else
					{
						GameObject parent;
						if (slash < 0 || !nodes.TryGetValue(path.Substring(0, slash), out parent))
						{
							Debug.LogError(where + ": no parent node for \"" + path + "\" (root is \"" + rootName + "\")");
							continue;
						}
						node = new GameObject(path.Substring(slash + 1), false);
						node.transform.SetParentKeepLocal(parent.transform);
					}
					nodes[path] = node;
				}
				for (int t = 1; t < tokens.Count; t++)
				{
					string token = tokens[t];
					int eq = token.IndexOf('=');
					if (eq < 0)
					{
						Type type = FindComponentType(token);
						if (type == null)
						{
							Debug.LogError(where + ": unknown component type \"" + token + "\"");
							continue;
						}
						if (type == typeof(Transform)) continue;
						node.CreateComponent(type);
						continue;
					}
					string key = token.Substring(0, eq);
					string value = token.Substring(eq + 1);
					if (!SetNodeValue(node, key, value, where))
					{
						Assignment a = new Assignment();
						a.node = node;
						a.key = key;
						a.value = value;
						a.line = i + 1;
						assignments.Add(a);
					}
				}
			}
			if (root == null)
			{
				Debug.LogError(resourcePath + ".txt: a view without nodes");
				string name = resourcePath.Substring(resourcePath.LastIndexOf('/') + 1);
				return new GameObject(name, false);
			}
			foreach (Assignment a in assignments)
			{
				SetMember(a.node, a.key, a.value, nodes, resourcePath + ".txt:" + a.line);
			}
			return root;
		}

		static List<string> Tokenize(string line, string where)
		{
			List<string> tokens = new List<string>();
			StringBuilder sb = new StringBuilder();
			bool inQuotes = false;
			bool any = false;
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (inQuotes)
				{
					if (c == '\\' && i + 1 < line.Length)
					{
						char n = line[++i];
						sb.Append(n == 'n' ? '\n' : n);
					}
					else if (c == '"')
					{
						inQuotes = false;
					}
					else
					{
						sb.Append(c);
					}
				}
				else if (c == '"')
				{
					inQuotes = true;
					any = true;
				}
				else if (char.IsWhiteSpace(c))
				{
					if (any || sb.Length > 0) tokens.Add(sb.ToString());
					sb.Length = 0;
					any = false;
				}
				else
				{
					sb.Append(c);
				}
			}
			if (inQuotes) Debug.LogError(where + ": unclosed quote");
			if (any || sb.Length > 0) tokens.Add(sb.ToString());
			return tokens;
		}

		// pos/scale/rot/active/layer/tag; false for a Type.member key (set later).
		static bool SetNodeValue(GameObject node, string key, string value, string where)
		{
			try
			{
				switch (key)
				{
					case "pos":
						node.transform.localPosition = (Vector3)ParseValue(value, typeof(Vector3), null, null);
						return true;
					case "scale":
						node.transform.localScale = (Vector3)ParseValue(value, typeof(Vector3), null, null);
						return true;
					case "rot":
						node.transform.localEulerAngles = (Vector3)ParseValue(value, typeof(Vector3), null, null);
						return true;
					case "active":
						node.mActiveSelf = (bool)ParseValue(value, typeof(bool), null, null);
						return true;
					case "layer":
						int layer = LayerMask.NameToLayer(value);
						if (layer < 0) throw new FormatException("no layer " + value);
						node.layer = layer;
						return true;
					case "tag":
						node.tag = value;
						return true;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(where + ": bad value for " + key + ": " + e.Message);
				return true;
			}
			if (key.IndexOf('.') <= 0)
			{
				Debug.LogError(where + ": unknown key \"" + key + "\"");
				return true;
			}
			return false;
		}

		static void SetMember(GameObject node, string key, string value, Dictionary<string, GameObject> nodes, string where)
		{
			int dot = key.IndexOf('.');
			string typeName = key.Substring(0, dot);
			string memberName = key.Substring(dot + 1);
			Component target = null;
			foreach (Component c in node.mComponents)
			{
				for (Type t = c.GetType(); t != null && target == null; t = t.BaseType)
				{
					if (t.Name == typeName || t.FullName == typeName) target = c;
				}
				if (target != null) break;
			}
			if (target == null)
			{
				Debug.LogError(where + ": node \"" + node.name + "\" has no " + typeName + " component");
				return;
			}
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(memberName, flags);
				if (f != null)
				{
					try
					{
						f.SetValue(target, ParseValue(value, f.FieldType, nodes, where));
					}
					catch (Exception e)
					{
						Debug.LogError(where + ": cannot set " + key + "=" + value + ": " + Inner(e).Message);
					}
					return;
				}
				PropertyInfo p = t.GetProperty(memberName, flags);
				if (p != null && p.GetSetMethod(true) != null && p.GetIndexParameters().Length == 0)
				{
					try
					{
						p.SetValue(target, ParseValue(value, p.PropertyType, nodes, where));
					}
					catch (Exception e)
					{
						Debug.LogError(where + ": cannot set " + key + "=" + value + ": " + Inner(e).Message);
					}
					return;
				}
			}
			Debug.LogError(where + ": " + target.GetType().Name + " has no settable member \"" + memberName + "\"");
		}

		static Exception Inner(Exception e)
		{
			return e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
		}

		static float[] Floats(string value, int min, int max)
		{
			string[] parts = value.Split(',');
			if (parts.Length < min || parts.Length > max)
			{
				throw new FormatException("expected " + min + (max > min ? ".." + max : "") + " numbers in \"" + value + "\"");
			}
			float[] f = new float[max];
			for (int i = 0; i < parts.Length; i++) f[i] = float.Parse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
			return f;
		}

		static object ParseValue(string value, Type type, Dictionary<string, GameObject> nodes, string where)
		{
			CultureInfo inv = CultureInfo.InvariantCulture;
			if (type == typeof(string)) return value;
			if (type == typeof(int)) return int.Parse(value, NumberStyles.Integer, inv);
			if (type == typeof(float)) return float.Parse(value, NumberStyles.Float, inv);
			if (type == typeof(double)) return double.Parse(value, NumberStyles.Float, inv);
			if (type == typeof(long)) return long.Parse(value, NumberStyles.Integer, inv);
			if (type == typeof(bool))
			{
				if (value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
				if (value == "0" || value.Equals("false", StringComparison.OrdinalIgnoreCase)) return false;
				throw new FormatException("not a bool: \"" + value + "\"");
			}
			if (type.IsEnum) return Enum.Parse(type, value, true);
			if (type == typeof(Vector2))
			{
				float[] f = Floats(value, 2, 2);
				return new Vector2(f[0], f[1]);
			}
			if (type == typeof(Vector3))
			{
				float[] f = Floats(value, 2, 3);
				return new Vector3(f[0], f[1], f[2]);
			}
			if (type == typeof(Vector4))
			{
				float[] f = Floats(value, 4, 4);
				return new Vector4(f[0], f[1], f[2], f[3]);
			}
			if (type == typeof(Rect))
			{
				float[] f = Floats(value, 4, 4);
				return new Rect(f[0], f[1], f[2], f[3]);
			}
			if (type == typeof(Color))
			{
				string[] parts = value.Split(',');
				float[] f = Floats(value, 3, 4);
				return new Color(f[0], f[1], f[2], parts.Length == 4 ? f[3] : 1f);
			}
			if (type == typeof(Quaternion))
			{
				float[] f = Floats(value, 3, 3);
				return Quaternion.Euler(f[0], f[1], f[2]);
			}
			if (type.IsArray)
			{
				Type e = type.GetElementType();
				string[] parts = value.Length == 0 ? new string[0] : value.Split('|');
				Array arr = Array.CreateInstance(e, parts.Length);
				for (int i = 0; i < parts.Length; i++) arr.SetValue(ParseValue(parts[i], e, nodes, where), i);
				return arr;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type e = type.GetGenericArguments()[0];
				System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
				if (value.Length > 0)
				{
					foreach (string part in value.Split('|')) list.Add(ParseValue(part, e, nodes, where));
				}
				return list;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (value.Length == 0 || value == "null") return null;
				if (value[0] == '@')
				{
					GameObject go;
					string p = value.Substring(1).Trim('/');
					if (nodes == null || !nodes.TryGetValue(p, out go))
					{
						throw new FormatException("no node \"" + p + "\" in this view");
					}
					if (type == typeof(GameObject) || type == typeof(Object)) return go;
					if (type == typeof(Transform)) return go.transform;
					Component c = go.GetComponent(type);
					if (c == null) throw new FormatException("node \"" + p + "\" has no " + type.Name);
					return c;
				}
				Object asset = Resources.Load(value);
				if (asset != null && !type.IsInstanceOfType(asset))
				{
					throw new FormatException("resource \"" + value + "\" is a " + asset.GetType().Name + ", not a " + type.Name);
				}
				return asset;
			}
			return Convert.ChangeType(value, type, inv);
		}

		// A component type by simple (or full) name over all loaded assemblies.
		internal static Type FindComponentType(string name)
		{
			Type found;
			if (sTypes.TryGetValue(name, out found) && found != null) return found;
			found = null;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = asm.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t == null || (t.Name != name && t.FullName != name)) continue;
					if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericTypeDefinition) continue;
					found = t;
					break;
				}
				if (found != null) break;
			}
			sTypes[name] = found;
			return found;
		}
	}

	public class TextAsset : Object
	{
		readonly string mText;
		readonly byte[] mBytes;

		internal TextAsset(string name, string text, byte[] bytes)
		{
			this.name = name;
			mText = text;
			mBytes = bytes;
		}

		public string text { get { return mText; } }
		public byte[] bytes { get { return mBytes; } }

		public override string ToString()
		{
			return mText;
		}
	}

	public class Texture : Object
	{
		internal int mWidth;
		internal int mHeight;

		public virtual int width { get { return mWidth; } set { mWidth = value; } }
		public virtual int height { get { return mHeight; } set { mHeight = value; } }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			mWidth = width;
			mHeight = height;
		}
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip(string name)
		{
			this.name = name;
		}
	}

	public sealed class Font : Object
	{
		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}
	}

	public sealed class Shader : Object
	{
		Shader(string name)
		{
			this.name = name;
		}

		public static Shader Find(string name)
		{
			return new Shader(name);
		}
	}

	public class Material : Object
	{
		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : string.Empty;
		}

		public Shader shader { get; set; }
	}

	// A bundle is a zip archive of named text assets: the entry name is the asset name, with or
	// without an extension ("version", "cards.json"...). Load("x") finds "x" or "x.<ext>" (also
	// inside a folder of the zip) and returns a TextAsset.
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> mEntries = new Dictionary<string, byte[]>();
		readonly List<Object> mLoaded = new List<Object>();
		bool mUnloaded;

		AssetBundle()
		{
		}

		internal static AssetBundle FromBytes(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				Debug.LogError("AssetBundle: no data");
				return null;
			}
			try
			{
				AssetBundle bundle = new AssetBundle();
				using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry entry in zip.Entries)
					{
						if (entry.FullName.EndsWith("/")) continue;
						using (Stream s = entry.Open())
						using (MemoryStream ms = new MemoryStream())
						{
							s.CopyTo(ms);
							bundle.mEntries[entry.FullName] = ms.ToArray();
						}
					}
				}
				return bundle;
			}
			catch (Exception e)
			{
				Debug.LogError("AssetBundle: the data is not a bundle (" + e.Message + ")");
				return null;
			}
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			AssetBundleCreateRequest request = new AssetBundleCreateRequest();
			request.mBundle = FromBytes(binary);
			request.mDone = true;
			return request;
		}

		static bool Matches(string entry, string name)
		{
			if (entry == name) return true;
			string file = entry.Substring(entry.LastIndexOf('/') + 1);
			if (file == name) return true;
			int dot = file.LastIndexOf('.');
			return dot > 0 && file.Substring(0, dot) == name
				|| entry.LastIndexOf('.') > 0 && entry.Substring(0, entry.LastIndexOf('.')) == name;
		}

		public bool Contains(string name)
		{
			foreach (string entry in mEntries.Keys)
			{
				if (Matches(entry, name)) return true;
			}
			return false;
		}

		public Object Load(string name)
		{
			if (mUnloaded)
			{
				Debug.LogError("AssetBundle.Load(\"" + name + "\"): the bundle was unloaded");
				return null;
			}
			byte[] data = null;
			if (!mEntries.TryGetValue(name, out data))
			{
				foreach (KeyValuePair<string, byte[]> kv in mEntries)
				{
					if (Matches(kv.Key, name))
					{
						data = kv.Value;
						break;
					}
				}
			}
			if (data == null) return null;
			TextAsset asset = new TextAsset(name.Substring(name.LastIndexOf('/') + 1), Text.Decode(data), data);
			mLoaded.Add(asset);
			return asset;
		}

		public Object Load(string name, Type type)
		{
			Object o = Load(name);
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}

		// Unload(true) also destroys the assets loaded from it.
		public void Unload(bool unloadAllLoadedObjects)
		{
			mUnloaded = true;
			if (unloadAllLoadedObjects)
			{
				foreach (Object o in mLoaded) o.mDestroyed = true;
			}
			mLoaded.Clear();
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle mBundle;

		internal AssetBundleCreateRequest()
		{
		}

		public AssetBundle assetBundle { get { return mBundle; } }
	}

	// An HTTP GET (file:// URLs read the file), started at once and finished in the background.
	// `yield return www` resumes when isDone. bytes, text and assetBundle wait for the end.
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient sClient = CreateClient();

		readonly string mUrl;
		readonly Task mTask;
		byte[] mBytes = new byte[0];
		volatile string mError;
		AssetBundle mBundle;
		bool mBundleMade;

		static HttpClient CreateClient()
		{
			HttpClient client = new HttpClient();
			client.Timeout = TimeSpan.FromSeconds(30);
			return client;
		}

		public WWW(string url)
		{
			mUrl = url;
			mTask = Task.Run(Fetch);
		}

		async Task Fetch()
		{
			try
			{
				if (mUrl.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					mBytes = File.ReadAllBytes(new Uri(mUrl).LocalPath);
					return;
				}
				using (HttpResponseMessage response = await sClient.GetAsync(mUrl).ConfigureAwait(false))
				{
					mBytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
					{
						mError = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				mBytes = new byte[0];
				mError = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		void Wait()
		{
			try
			{
				mTask.Wait();
			}
			catch (AggregateException)
			{
			}
		}

		public string url { get { return mUrl; } }
		public bool isDone { get { return mTask.IsCompleted; } }
		public float progress { get { return mTask.IsCompleted ? 1f : 0f; } }

		// null while downloading and after a success.
		public string error { get { return mTask.IsCompleted ? mError : null; } }

		public byte[] bytes
		{
			get
			{
				Wait();
				return mBytes;
			}
		}

		public string text
		{
			get
			{
				Wait();
				return Text.Decode(mBytes);
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				Wait();
				if (!mBundleMade)
				{
					mBundleMade = true;
					mBundle = mError == null ? AssetBundle.FromBytes(mBytes) : null;
				}
				return mBundle;
			}
		}

		public void Dispose()
		{
		}
	}
}
