using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's part of the game's scene: the root objects with the components and inspector values
/// the scene would hold, and the player's typed commands as taps, keys and the screen's picture.
/// </summary>
public class Scene
{
	public Transform uiRoot;
	GameObject pressed;

	public Scene(string ip, int port)
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		GameObject root = new GameObject("UI Root");
		root.AddComponent<Camera>();
		uiRoot = root.transform;
		// NGUI's UIRoot: the screen's 960 pixels are the 2 units its camera sees.
		uiRoot.localScale = Vector3.one * (2f / 960f);

		GameObject mng = new GameObject("DataMng");
		mng.AddComponent<DataMng>().mUITrans = uiRoot;
		NetSocket net = new GameObject("NetSocket").AddComponent<NetSocket>();
		net.isNet = true;
		net.mIP = ip;
		net.mPort = port;
		new GameObject("LocalServer").AddComponent<LocalServer>();
		new GameObject("PlatformServer").AddComponent<PlatformServer>();
		GameObject bg = new GameObject("bgMusic");
		bg.AddComponent<AudioSource>();
		GameObject music = new GameObject("MusicMng");
		music.AddComponent<MusicMng>().bgTrans = bg.transform;
		new GameObject("EffectMng").AddComponent<EffectMng>();
		GameObject map = new GameObject("UI_MapControl");
		GameObject tex = new GameObject("Texture");
		tex.transform.parent = map.transform;
		tex.AddComponent<UITexture>();
		// A step of the walk's animation takes 0.3 s (the inspector's passTime).
		map.AddComponent<UI_MapControl>().passTime = 0.3f;

		// One controller for each screen; DataMng registers them under their class names.
		foreach (Type t in typeof(BaseUI).Assembly.GetTypes())
		{
			if (t.IsSubclassOf(typeof(BaseUI)) && !t.IsAbstract && t != typeof(FirstLoad))
			{
				// The broadcast ticker is an object of the scene's UI with its own nodes.
				GameObject go = t == typeof(UI_Broadcast) ? (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI_Prefab/UI_Broadcast")) : new GameObject(t.Name);
				if (t == typeof(UI_Broadcast))
				{
					go.transform.parent = uiRoot;
					go.transform.localPosition = Vector3.zero;
					go.transform.localScale = Vector3.one;
				}
				go.AddComponent(t);
			}
		}
		// The merge effect's speeds as its inspector holds them (pixels a second; the light grows a tenth).
		UI_NewCom1 com = (UI_NewCom1)UnityEngine.Object.FindObjectOfType(typeof(UI_NewCom1));
		com.speed = 400;
		com.speed2 = 800;
		// The fight's power numbers rise and fall 300 pixels a second (the inspector's upSpeed).
		((UI_Hit2)UnityEngine.Object.FindObjectOfType(typeof(UI_Hit2))).upSpeed = 300;
		new GameObject("FirstLoad").AddComponent<FirstLoad>();
	}

	/// <summary>
	/// Runs one typed command; false for a word it does not know.
	/// </summary>
	public bool Command(string line)
	{
		string[] w = line.Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
		{
			return true;
		}
		string arg = w.Length > 1 ? line.Trim().Substring(w[0].Length).Trim() : null;
		switch (w[0])
		{
			case "click":
				GameObject tapped = Find(arg);
				Collider box = tapped.GetComponent<Collider>();
				if (box != null && !box.enabled)
				{
					throw new ArgumentException(arg + " can't be tapped now");
				}
				tapped.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
				break;
			case "press":
				if (arg != null)
				{
					// The finger goes down on the object: the pointer first moves onto it.
					pressed = Find(arg);
					Vector3 at = ScreenPoint(pressed.transform.position);
					Engine.SetPointer(at.x, at.y);
				}
				Engine.PressPointer();
				if (arg != null)
				{
					pressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				}
				break;
			case "release":
				if (arg != null || pressed != null)
				{
					GameObject go = arg != null ? Find(arg) : pressed;
					go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				}
				pressed = null;
				Engine.ReleasePointer();
				break;
			case "drag":
				float x = float.Parse(w[1]);
				float y = float.Parse(w[2]);
				Vector3 from = Input.mousePosition;
				Engine.SetPointer(x, y);
				if (pressed != null)
				{
					pressed.SendMessage("OnDrag", new Vector2(x - from.x, y - from.y), SendMessageOptions.DontRequireReceiver);
				}
				break;
			case "type":
				Find(w[1]).GetComponent<UILabel>().text = w.Length > 2 ? w[2] : string.Empty;
				break;
			case "toggle":
				Find(w[1]).GetComponent<UIToggle>().value = w[2] == "on";
				break;
			case "slide":
				Find(w[1]).GetComponent<UISlider>().value = float.Parse(w[2]);
				break;
			case "key":
				Engine.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				return false;
		}
		return true;
	}

	/// <summary>
	/// The screen pixel where the UI camera sees a world position (its ScreenPointToRay reversed).
	/// </summary>
	Vector3 ScreenPoint(Vector3 world)
	{
		Camera cam = uiRoot.GetComponent<Camera>();
		Vector3 d = (world - cam.transform.position) * (Screen.height / 2f / cam.orthographicSize);
		return new Vector3(d.x + Screen.width / 2f, d.y + Screen.height / 2f, 0f);
	}

	/// <summary>
	/// The shown object of that name, or whose path ends with it; the last shown screen first.
	/// NAME#N is the N-th of them in that screen (rows of a list share their name).
	/// </summary>
	public GameObject Find(string name)
	{
		int hash = name.LastIndexOf('#');
		int nth = hash > 0 ? int.Parse(name.Substring(hash + 1)) : 1;
		name = hash > 0 ? name.Substring(0, hash) : name;
		for (int i = uiRoot.childCount - 1; i >= 0; i--)
		{
			int left = nth;
			Transform found = Find(uiRoot.GetChild(i), name, string.Empty, ref left);
			if (found != null)
			{
				return found.gameObject;
			}
		}
		throw new ArgumentException("nothing shown is named " + name);
	}

	Transform Find(Transform tr, string name, string path, ref int left)
	{
		if (!tr.gameObject.activeSelf)
		{
			return null;
		}
		path = path + "/" + tr.name;
		if ((tr.name == name || path.EndsWith("/" + name)) && --left == 0)
		{
			return tr;
		}
		for (int i = 0; i < tr.childCount; i++)
		{
			Transform found = Find(tr.GetChild(i), name, path, ref left);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The renderer's stand-in: each shown screen with its active labels' text and sprites' names.
	/// </summary>
	public string Show()
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < uiRoot.childCount; i++)
		{
			Transform view = uiRoot.GetChild(i);
			StringBuilder v = new StringBuilder();
			if (view.gameObject.activeSelf)
			{
				Describe(view, string.Empty, v);
			}
			// The ticker is listed only while it shows a message.
			if (view.gameObject.activeSelf && (v.Length > 0 || view.GetComponent<UI_Broadcast>() == null))
			{
				sb.Append("[" + view.name.Replace("(Clone)", "") + "]\n").Append(v);
			}
		}
		return sb.ToString();
	}

	void Describe(Transform tr, string path, StringBuilder sb)
	{
		for (int i = 0; i < tr.childCount; i++)
		{
			Transform c = tr.GetChild(i);
			if (!c.gameObject.activeSelf)
			{
				continue;
			}
			string p = path + c.name;
			UILabel lb = c.GetComponent<UILabel>();
			if (lb != null && !string.IsNullOrEmpty(lb.text))
			{
				sb.Append("  " + p + ": " + lb.text.Replace("\n", "\\n") + "\n");
			}
			UISprite sp = c.GetComponent<UISprite>();
			if (sp != null && !string.IsNullOrEmpty(sp.spriteName))
			{
				sb.Append("  " + p + " (" + sp.spriteName + ")\n");
			}
			Describe(c, p + "/", sb);
		}
	}
}
