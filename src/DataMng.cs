using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds every screen by name and the config tables that LoadConfig reads from the content
/// bundle: one JSON array of rows per table, the asset named after the row class.
/// </summary>
public class DataMng : Base
{
	public enum SceneType
	{
		e_login,
		e_main
	}

	public static DataMng s_instance;

	public static Dictionary<int, ConCard> mCardDic = new Dictionary<int, ConCard>();
	public static Dictionary<int, PlayerData> mPlayerData = new Dictionary<int, PlayerData>();
	public static Dictionary<int, MallItem> mMallDic = new Dictionary<int, MallItem>();
	public static Dictionary<int, ConSkill> mSkill = new Dictionary<int, ConSkill>();
	public static Dictionary<int, Map> mMapDic = new Dictionary<int, Map>();
	public static Player mPlayer = new Player();
	public static Dictionary<int, Task> mTaskDic = new Dictionary<int, Task>();
	public static Dictionary<int, ConGame> mGameDic = new Dictionary<int, ConGame>();
	public static Dictionary<int, CalraVik1> mCalraVik1 = new Dictionary<int, CalraVik1>();
	public static Dictionary<int, CalraVik2> mCalraVik2 = new Dictionary<int, CalraVik2>();
	public static Dictionary<int, CalraVik3> mCalraVik3 = new Dictionary<int, CalraVik3>();
	public static Dictionary<int, CalraVik4> mCalraVik4 = new Dictionary<int, CalraVik4>();
	public static Dictionary<int, CalraVik5> mCalraVik5 = new Dictionary<int, CalraVik5>();
	/// <summary>
	/// The hp of every enemy in game 6, from the CalraVik6 row.
	/// </summary>
	public static int mCalraVik6;
	public static Dictionary<int, ConPay> mPay = new Dictionary<int, ConPay>();
	public static ConTown mConTown = new ConTown();
	public static Dictionary<int, ConBox> mBoxDic = new Dictionary<int, ConBox>();
	public static Dictionary<int, Story> mStoryDic = new Dictionary<int, Story>();

	public Dictionary<string, BaseUI> mUI = new Dictionary<string, BaseUI>();
	public Transform mUITrans;

	void Awake()
	{
		s_instance = GetComponent<DataMng>();
	}

	/// <summary>
	/// Every screen controller of the scene is registered under its name, the class name where the
	/// scene gives none.
	/// </summary>
	void Start()
	{
		foreach (BaseUI ui in FindObjectsOfType(typeof(BaseUI)))
		{
			if (string.IsNullOrEmpty(ui.uiName))
			{
				ui.uiName = ui.GetType().Name;
			}
			mUI[ui.uiName] = ui;
		}
	}

	/// <summary>
	/// Hides every shown screen, then opens the login screen, or the game: the tutorial for a new
	/// player, else the main screen.
	/// </summary>
	public void ChangeScene(SceneType type)
	{
		foreach (BaseUI ui in mUI.Values)
		{
			if (ui.isShow)
			{
				ui.Hide();
			}
		}
		if (type == SceneType.e_login)
		{
			mUI["UI_Begin"].Show();
		}
		else if (UI_Begin.isNewPlayer)
		{
			UI_Begin.ChangeState(false, mUI["UI_Begin"], UI_Begin.NewPlayerState.e_gameInfo);
		}
		else
		{
			mUI["UI_Main"].Show();
		}
	}

	public void LoadConfig(AssetBundle bundle)
	{
		mCardDic = Table<ConCard>(bundle, "ConCard", r => r.id);
		mPlayerData = Table<PlayerData>(bundle, "PlayerData", r => r.lv);
		mMallDic = Table<MallItem>(bundle, "MallItem", r => r.id);
		mSkill = Table<ConSkill>(bundle, "ConSkill", r => r.id);
		mMapDic = Table<Map>(bundle, "Map", r => r.id);
		mPlayer = Rows<Player>(bundle, "Player")[0];
		mTaskDic = Table<Task>(bundle, "Task", r => r.taskId);
		mGameDic = Table<ConGame>(bundle, "ConGame", r => r.id);
		mCalraVik1 = Table<CalraVik1>(bundle, "CalraVik1", r => r.roundId);
		mCalraVik2 = Table<CalraVik2>(bundle, "CalraVik2", r => r.roundId);
		mCalraVik3 = Table<CalraVik3>(bundle, "CalraVik3", r => r.roundId);
		mCalraVik4 = Table<CalraVik4>(bundle, "CalraVik4", r => r.roundId);
		mCalraVik5 = Table<CalraVik5>(bundle, "CalraVik5", r => r.roundId);
		mCalraVik6 = Rows<CalraVik6>(bundle, "CalraVik6")[0].bossHp;
		mPay = Table<ConPay>(bundle, "ConPay", r => r.id);
		mConTown = Rows<ConTown>(bundle, "ConTown")[0];
		mBoxDic = Table<ConBox>(bundle, "ConBox", r => r.id);
		mStoryDic = Table<Story>(bundle, "Story", r => r.id);
		Log("config loaded: cards " + mCardDic.Count + ", maps " + mMapDic.Count);
	}

	static List<T> Rows<T>(AssetBundle bundle, string name)
	{
		TextAsset ta = bundle.Load(name) as TextAsset;
		return JsonMapper.ToObject<List<T>>(ta.text);
	}

	static Dictionary<int, T> Table<T>(AssetBundle bundle, string name, System.Func<T, int> key)
	{
		Dictionary<int, T> dic = new Dictionary<int, T>();
		foreach (T row in Rows<T>(bundle, name))
		{
			dic[key(row)] = row;
		}
		return dic;
	}
}
