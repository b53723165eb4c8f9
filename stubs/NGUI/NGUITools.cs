// Stand-in for NGUI's NGUITools: the helpers the game calls (PlaySound, RandomRange), plus the
// change notification that UISlider and UIToggle share.
// PlaySound has nothing audible to do: it plays the clip on an AudioSource (the engine stand-in's,
// which is silent) and records the clip's name in playedSounds, so a test can see what would sound.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	/// <summary>Names of the clips PlaySound was given, oldest first.</summary>
	public static readonly List<string> playedSounds = new List<string>();

	static AudioSource mSource;

	/// <summary>Plays a UI sound once at the volume; null clip plays nothing and gives null.</summary>
	public static AudioSource PlaySound(AudioClip clip, float volume = 1f)
	{
		if (clip == null) return null;
		playedSounds.Add(clip.name);
		if (mSource == null)
		{
			GameObject go = new GameObject();
			go.name = "NGUITools.PlaySound";
			mSource = go.AddComponent<AudioSource>();
		}
		mSource.clip = clip;
		mSource.volume = volume;
		mSource.loop = false;
		mSource.Play();
		return mSource;
	}

	/// <summary>A random whole number from min to max, both included.</summary>
	public static int RandomRange(int min, int max)
	{
		if (max <= min) return min;
		return Random.Range(min, max + 1);
	}

	/// <summary>
	/// Sends functionName(arg) to receiver, or when receiver is null to the sender's object and each
	/// of its parents; nothing when functionName is empty. Used by UISlider and UIToggle.
	/// </summary>
	internal static void Notify(Component sender, GameObject receiver, string functionName, object arg)
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (receiver != null)
		{
			receiver.SendMessage(functionName, arg, SendMessageOptions.DontRequireReceiver);
			return;
		}
		Transform t = sender.transform;
		while (t != null)
		{
			t.gameObject.SendMessage(functionName, arg, SendMessageOptions.DontRequireReceiver);
			t = t.parent;
		}
	}
}
