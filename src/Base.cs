using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of the game's components: logging, the text table and pointer input.
/// </summary>
public class Base : MonoBehaviour
{
	public static bool isLog = true;
	static Dictionary<string, string> mText;

	public static void Log(string msg)
	{
		if (isLog)
		{
			Debug.Log(msg);
		}
	}

	public static void LogError(string msg)
	{
		Debug.LogError(msg);
	}

	/// <summary>
	/// Text of the key from the table Resources/text (one "key=text" a line, \n for a line break).
	/// A key with no text comes back as itself.
	/// </summary>
	public static string GetLocMsg(string id)
	{
		if (mText == null)
		{
			mText = new Dictionary<string, string>();
			TextAsset ta = Resources.Load("text") as TextAsset;
			if (ta != null)
			{
				foreach (string line in ta.text.Split('\n'))
				{
					int i = line.IndexOf('=');
					if (i > 0)
					{
						mText[line.Substring(0, i).Trim()] = line.Substring(i + 1).TrimEnd('\r').Replace("\\n", "\n");
					}
				}
			}
		}
		if (id == null)
		{
			return string.Empty;
		}
		string text;
		if (mText.TryGetValue(id, out text))
		{
			return text;
		}
		return id;
	}

	public static bool Input_CheckPressDown()
	{
		return Input.GetMouseButtonDown(0);
	}

	public static bool Input_CheckPressUp()
	{
		return Input.GetMouseButtonUp(0);
	}

	public static Vector2 Input_GetPressPos()
	{
		return Input.mousePosition;
	}
}
