/*
 * Plays background music and sound effects from the Resources "music/" folder and keeps their
 * settings in PlayerPrefs. Start publishes the static instance, writes default settings on first
 * launch, and restores the on/off state and volume. Music plays through a looping AudioSource on
 * bgTrans. Effects go through NGUITools.PlaySound at the stored effect volume.
 */
using UnityEngine;

public class MusicMng : Base
{
	public Transform bgTrans;

	AudioSource bgAudio;

	public static MusicMng s_instance;

	bool isOpenBg;

	bool isOpenEff;

	void Start ()
	{
		bgAudio = bgTrans.GetComponent<AudioSource> ();

		bgAudio.loop = true;

		s_instance = this.GetComponent<MusicMng> ();
		// PlayerPrefs.GetInt returns 0 for a missing key, so any value other than 9 counts as
		// first launch.
		int first = PlayerPrefs.GetInt ("firstS");
		if (first != 9)
		{
			PlayerPrefs.SetFloat ("bgVolume", 1.0f);
			PlayerPrefs.SetInt ("bg_sound", 1);
			PlayerPrefs.SetInt ("eff_sound", 1);
			PlayerPrefs.SetInt ("firstS", 9);
			isOpenBg = true;
			Log("set first");
		}

		int bgS = PlayerPrefs.GetInt ("bg_sound");

		int effS = PlayerPrefs.GetInt ("eff_sound");


		if (bgS == 1)
			isOpenBg = true;
		if (effS == 1)
			isOpenEff = true;

		// isOpenBg is already true here, so OpenBg returns without playing; music starts when
		// PlayBg gives it a clip.
		if (bgS == 1)
		{
			OpenBg();
			float big = PlayerPrefs.GetFloat ("bgVolume");
			bgAudio.volume = big;
		}
		else
		{
			StopBg();
		}
	}

	public void OpenBg()
	{
		// Repeat calls do nothing, and the choice is saved for the next launch.
		if (isOpenBg)
			return;
		bgAudio.Play ();
		PlayerPrefs.SetInt ("bg_sound", 1);
		isOpenBg = true;
	}

	public void StopBg()
	{
		if (!isOpenBg)
			return;
		bgAudio.Stop ();
		PlayerPrefs.SetInt ("bg_sound",0);
		isOpenBg = false;
	}

	public void SetSoundBg(float big)
	{
		bgAudio.volume = big;
		PlayerPrefs.SetFloat ("bgVolume", big);
	}

	public void SetEffBg(float big)
	{
		// Only stored; PlayEffect reads it on each call, with 1 as the default.
		PlayerPrefs.SetFloat ("effVolume", big);
	}

	public void OpenEff()
	{
		PlayerPrefs.SetInt ("eff_sound", 1);
		isOpenEff = true;
	}

	public void StopEff()
	{
		PlayerPrefs.SetInt ("eff_sound", 0);
		isOpenEff = false;
	}




	public void PlayBg(string bgName)
	{
		AudioClip ac = Resources.Load ("music/" + bgName) as AudioClip;
		if (ac == null)
		{
			LogError("找不到背景音源="+bgName);
		}
		bgAudio.clip = ac;

		// With music turned off, the new clip waits on the stopped source.
		if (isOpenBg) 
			bgAudio.Play ();
		else
			bgAudio.Stop();
	}

	public void PlayEffect(string effName)
	{
		if (!isOpenEff)
			return;
		AudioClip ac = Resources.Load ("music/" + effName) as AudioClip;
		if (ac == null)
		{
			LogError("找不到音源="+effName);
		}
		NGUITools.PlaySound (ac, PlayerPrefs.GetFloat ("effVolume", 1f));
	}

}
