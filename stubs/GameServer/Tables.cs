// The server stand-in's copy of the config tables: the same files the content server packs,
// keyed as the client's DataMng keys them.
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace GameServer
{
	public class Tables
	{
		public readonly Dictionary<int, ConCard> cards = new Dictionary<int, ConCard>();
		public readonly Dictionary<int, ConSkill> skills = new Dictionary<int, ConSkill>();
		public readonly Dictionary<int, Map> maps = new Dictionary<int, Map>();
		public readonly Dictionary<int, MallItem> items = new Dictionary<int, MallItem>();
		public readonly Dictionary<int, Task> tasks = new Dictionary<int, Task>();
		public readonly Dictionary<int, ConGame> games = new Dictionary<int, ConGame>();
		public readonly Dictionary<int, ConPay> pays = new Dictionary<int, ConPay>();
		public readonly Dictionary<int, ConBox> boxes = new Dictionary<int, ConBox>();
		public readonly Dictionary<int, PlayerData> levels = new Dictionary<int, PlayerData>();
		public readonly Dictionary<int, CalraVik1> calraVik1 = new Dictionary<int, CalraVik1>();
		public readonly Dictionary<int, CalraVik2> calraVik2 = new Dictionary<int, CalraVik2>();
		public readonly Dictionary<int, CalraVik3> calraVik3 = new Dictionary<int, CalraVik3>();
		public readonly Dictionary<int, CalraVik4> calraVik4 = new Dictionary<int, CalraVik4>();
		public readonly Dictionary<int, CalraVik5> calraVik5 = new Dictionary<int, CalraVik5>();
		public readonly CalraVik6 calraVik6;
		public readonly global::Player player;
		public readonly ConTown town;
		string dir;

		public Tables(string configDir)
		{
			dir = configDir;
			Fill(cards, "ConCard", r => r.id);
			Fill(skills, "ConSkill", r => r.id);
			Fill(maps, "Map", r => r.id);
			Fill(items, "MallItem", r => r.id);
			Fill(tasks, "Task", r => r.taskId);
			Fill(games, "ConGame", r => r.id);
			Fill(pays, "ConPay", r => r.id);
			Fill(boxes, "ConBox", r => r.id);
			Fill(levels, "PlayerData", r => r.lv);
			Fill(calraVik1, "CalraVik1", r => r.roundId);
			Fill(calraVik2, "CalraVik2", r => r.roundId);
			Fill(calraVik3, "CalraVik3", r => r.roundId);
			Fill(calraVik4, "CalraVik4", r => r.roundId);
			Fill(calraVik5, "CalraVik5", r => r.roundId);
			calraVik6 = Rows<CalraVik6>("CalraVik6")[0];
			player = Rows<global::Player>("Player")[0];
			town = Rows<ConTown>("ConTown")[0];
		}

		List<T> Rows<T>(string name)
		{
			return JsonMapper.ToObject<List<T>>(File.ReadAllText(Path.Combine(dir, name + ".json")));
		}

		void Fill<T>(Dictionary<int, T> dic, string name, System.Func<T, int> key)
		{
			foreach (T row in Rows<T>(name))
			{
				dic[key(row)] = row;
			}
		}
	}
}
