// The server stand-in's copy of the config tables: the same files the content server packs.
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace GameServer
{
	public class Tables
	{
		public readonly Dictionary<int, ConCard> cards = new Dictionary<int, ConCard>();
		public readonly Dictionary<int, Map> maps = new Dictionary<int, Map>();
		public readonly global::Player player;

		public Tables(string dir)
		{
			foreach (ConCard c in Rows<ConCard>(dir, "ConCard"))
			{
				cards[c.id] = c;
			}
			foreach (Map m in Rows<Map>(dir, "Map"))
			{
				maps[m.id] = m;
			}
			player = Rows<global::Player>(dir, "Player")[0];
		}

		static List<T> Rows<T>(string dir, string name)
		{
			return JsonMapper.ToObject<List<T>>(File.ReadAllText(Path.Combine(dir, name + ".json")));
		}
	}
}
