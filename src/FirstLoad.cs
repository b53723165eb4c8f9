/*
 * Startup screen that makes sure a config asset bundle is stored locally and current before moving
 * on. Start builds the server URL and runs StartInit if the network is reachable; otherwise it
 * shows a message whose answer returns through CallBackMsg, which either retries Start or presses
 * the quit dialog's OK button. StartInit compares the version stored in the cached packet.txt
 * bundle with the server's version.txt. If they match, it loads the cached bundle and changes
 * scene; if not, DownLoad fetches, saves and loads a new bundle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class FirstLoad : BaseUI
{
	private string netPath = string.Empty;
	
	
	private void Start()
	{
		netPath = "http://" + NetSocket.s_Instance.mIP + ":9980/cardGame/";
		
		// An address starting with this prefix uses a fixed URL instead of port 9980.
		if (NetSocket.s_Instance.mIP.IndexOf("192.168") == 0)
		{
			netPath = "http://192.168.1.53/cardGame/";		
		}
		Log("net path==" + netPath);
		
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			string msg = GetLocMsg("not_update");
			UI_Msg2.s_instance.ShowMsg(this, 1, msg);
		}
		else
		{
			StartCoroutine(StartInit());
		}
	}
	
	public override void CallBackMsg(int id, bool isYes)
	{
		base.CallBackMsg(id, isYes);
		if (!isYes)
		{
			UI_MsgQuit ui = (UI_MsgQuit)DataMng.s_instance.mUI["UI_MsgQuit"];
			ui.NClick("btnOk");
		}
		else
		{
			Start();	
		}
	}
	
	System.Collections.IEnumerator DownLoad()
	{
		Log("1111");
		UI_Update ui = (UI_Update)DataMng.s_instance.mUI["UI_Update"];
		ui.Show();
		string path = Application.persistentDataPath;
		Log("============");
		WWW down = new WWW(netPath + "packet.txt");
		yield return down;
		Log("---------" + down.isDone);
		if (down.error != null)
		{
			UI_Msg2.s_instance.ShowMsg(this, 1, GetLocMsg("not_update"));
			yield break;
		}
		// The bytes are saved before loading, so the next start finds packet.txt and takes the
		// version-check path.
		File.WriteAllBytes(path + "/packet.txt", down.bytes);
		Log("===1111=========");
		DataMng.s_instance.LoadConfig(down.assetBundle);
		down.assetBundle.Unload(false);
		Log("===2222=========");
		ui.Over();
	}
	
	System.Collections.IEnumerator StartInit()
	{
		string path = Application.persistentDataPath;
		Log("path---" + path);
			
	    if (!Directory.Exists(path))		// 创建存储路径
	    {
	        Directory.CreateDirectory(path);
	        yield return new WaitForSeconds(0.1f);
	    }			
		
		if (!File.Exists(path + "/packet.txt"))
		{
			// 线上
			StartCoroutine(DownLoad());
		}
		else
		{	
			string verPath = netPath + "version.txt";
			Log("pp=" + verPath);
			WWW netVer = new WWW(netPath + "version.txt");
			yield return netVer;
			Log("dl net ver===" + netVer.text);
			int net;
			if (!int.TryParse(netVer.text, out net))
			{
				UI_Msg2.s_instance.ShowMsg(this, 1, GetLocMsg("not_update"));
				yield break;
			}
			
			byte[] allbyte = File.ReadAllBytes(path + "/packet.txt");
			Log("00000");
			AssetBundleCreateRequest bu = AssetBundle.CreateFromMemory(allbyte);
			int i = 0;
			// Polls the bundle load up to 30 times, 0.1 s apart (about three seconds); if it is
			// still unfinished, the bundle is downloaded again.
			while (i < 30)
            {
                yield return new WaitForSeconds(0.1f);
                if (bu.isDone)
                {
                    break;
                }
                i++;
            }
			
            if (bu.isDone)
			{
				Log("1111111111111");
                TextAsset nowVersion = bu.assetBundle.Load("version") as TextAsset;
				Log("22222");
				int now = int.Parse(nowVersion.text);
				UI_Begin.version = now;
				Log("text ==now=" + now + "==netVer=" + net);
				if (now == net)
				{
					DataMng.s_instance.LoadConfig(bu.assetBundle);
					if (!UI_FightGame.synolinTest)
					{
						DataMng.s_instance.ChangeScene(DataMng.SceneType.e_login);
					}
				}
				else
				{
					// The stale cached bundle is unloaded together with its loaded assets before
					// the download replaces it.
					bu.assetBundle.Unload(true);
					StartCoroutine(DownLoad());
				}
			}
			else
			{
				StartCoroutine(DownLoad());
			}
		}
	}
}
