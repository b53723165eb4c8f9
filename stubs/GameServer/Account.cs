// A player of the server stand-in, kept in memory by login name. Each group of requests keeps
// its own part of the player's state in its own file (Account.<Group>.cs).
using System.Collections.Generic;
using protoNet;

namespace GameServer
{
	public partial class Account
	{
		public int id;
		public string login;
		public string nick = string.Empty;
		public string sign = string.Empty;
		public int lv = 1;
		public int exp;
		public int money;
		public int rmb;
		public int country = -1;
		public int ap;
		public bool tutorial = true;
		public int nextCard = 1;
		public readonly Dictionary<int, Msg_Card> cards = new Dictionary<int, Msg_Card>();
		/// <summary>Team position (from 1) to card id.</summary>
		public readonly SortedDictionary<int, int> team = new SortedDictionary<int, int>();
		/// <summary>Per map tier (1 normal, 2 great, 3 evil): the chapter id and the stages open in it.</summary>
		public readonly int[] sceneId = new int[] { 0, 101, 201, 301 };
		public readonly int[] scenePass = new int[] { 0, 1, 1, 1 };
		public Conn conn;

		public Msg_Card AddCard(int itemid)
		{
			Msg_Card c = new Msg_Card();
			c.id = nextCard++;
			c.itemid = itemid;
			c.lv = 1;
			c.star = 1;
			c.state = (int)MsgType.SCardEmpty;
			cards[c.id] = c;
			return c;
		}

		public Msg_MyInfo Info()
		{
			Msg_MyInfo m = new Msg_MyInfo();
			m.id = id;
			m.money = money;
			m.rmb = rmb;
			m.nick = nick;
			m.sign = sign;
			m.lv = lv;
			m.exp = exp;
			m.itemid = team.Count > 0 ? cards[team[1]].itemid : 0;
			m.townlv = townLv;
			return m;
		}
	}
}
