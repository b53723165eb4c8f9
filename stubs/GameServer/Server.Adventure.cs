// Group C, adventure and battle: the stand-in for the game server's stages (enter, walk with its
// drops and AP, helpers, the won fight's rewards, the boss opening the next stage, the revive).
// Numbers come from the map rows and the player, with the client's own formulas where it shows them.
using System;
using System.Collections.Generic;
using protoNet;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>An AP comes back every so many seconds, up to the cap.</summary>
		public const int apSeconds = 300;
		/// <summary>A revive costs this many gems per AP of the stage's step.</summary>
		const int reviveGemsPerAp = 10;
		/// <summary>The helpers listed, at least: the stand-in fills up with heroes of the card table.</summary>
		const int helperCount = 3;
		// Scene_Drop codes the client knows (UI_MapGo.NetData). A step with nothing is an AP drop of 0,
		// which the client shows as nothing (a code it does not know would leave its buttons hidden).
		const int dropExp = 102, dropMoney = 103, dropCard = 104, dropPlayer = 106, dropMonster = 108, dropAp = 109, dropApEmpty = 68;
		/// <summary>Draws a step's drop; a test may set its own.</summary>
		public Random adventureRandom = new Random();

		partial void RegisterAdventure()
		{
			handlers[MsgType.ID_Scene_Enter] = SceneEnter;
			handlers[MsgType.ID_Scene_Go] = SceneGo;
			handlers[MsgType.ID_Game_Friend] = GameFriend;
			handlers[MsgType.ID_Win_Pve] = WinPve;
			handlers[MsgType.ID_Scene_Pass] = ScenePass;
			handlers[MsgType.ID_Buy_HP] = BuyHp;
			// The AP that came back while away.
			onLogin.Add(a =>
			{
				int before = a.ap;
				if (CountAp(a) != before)
				{
					Send(a, MsgType.ID_AP, a.ap, 0);
				}
			});
		}

		/// <summary>Adds the AP that came back since it was last counted; the player's AP.</summary>
		public int CountAp(Account a)
		{
			int back = (int)((DateTime.UtcNow - a.apTime).TotalSeconds / apSeconds);
			if (a.ap >= MaxAp(a))
			{
				a.apTime = DateTime.UtcNow;
			}
			else if (back > 0)
			{
				a.ap = Math.Min(MaxAp(a), a.ap + back);
				a.apTime = a.apTime.AddSeconds(back * apSeconds);
			}
			return a.ap;
		}

		/// <summary>The map tier of a chapter id: 1 normal (1xx), 2 great (2xx), 3 evil (3xx).</summary>
		static int Tier(int mapId)
		{
			return mapId / 100;
		}

		/// <summary>
		/// Msg_Int2 {map, stage}: a stage the player has open (an earlier chapter, or up to the open
		/// stage of the current one); anything further enters the furthest open stage of that tier.
		/// </summary>
		void SceneEnter(Conn c, byte[] body)
		{
			Msg_Int2 m = Read<Msg_Int2>(body);
			Account a = c.account;
			int tier = Tier(m.id);
			Map map;
			if (tier < 1 || tier > 3 || !tables.maps.TryGetValue(m.id, out map))
			{
				return;
			}
			bool open = m.state >= 1 && m.state <= map.count
				&& (m.id < a.sceneId[tier] || (m.id == a.sceneId[tier] && m.state <= a.scenePass[tier]));
			a.walkMap = open ? m.id : a.sceneId[tier];
			a.walkPass = open ? m.state : a.scenePass[tier];
			a.walkStep = 0;
			a.walkMonster = false;
			a.bossBeaten = false;
			Send(a, MsgType.ID_Scene_Enter, a.walkMap, a.walkPass);
		}

		/// <summary>AP a step of the stage costs, as the client's VGet.Get_Walk_Ap shows it.</summary>
		static int WalkAp(Map map, int pass)
		{
			return pass / 2 + map.ap;
		}

		/// <summary>The stage's monsters' attack, as UI_FightPVE.Monster_atk counts it.</summary>
		static int MonsterAtk(Map map, int pass)
		{
			return (int)(map.baseAtt + pass * map.addAtt);
		}

		/// <summary>The stage's monsters' hp, as UI_FightPVE.Monster_hp counts it.</summary>
		static int MonsterHp(Map map, int pass)
		{
			return (int)(map.baseHp + pass * pass * map.addHp);
		}

		/// <summary>
		/// A step of the walk: Q ID_Scene_Go; R ID_Scene_Go (the step), ID_AP, ID_Scene_Drop. With no AP
		/// left only ID_AP {0, 1}; with too little for the step ID_Scene_Drop {68}. The step that reaches
		/// the stage's walk meets its boss; before that the server draws the drop.
		/// </summary>
		void SceneGo(Conn c, byte[] body)
		{
			Account a = c.account;
			Map map;
			if (!tables.maps.TryGetValue(a.walkMap, out map))
			{
				return;
			}
			int cost = WalkAp(map, a.walkPass);
			if (CountAp(a) == 0)
			{
				Send(a, MsgType.ID_AP, 0, 1);
				return;
			}
			if (a.ap < cost)
			{
				Send(a, MsgType.ID_Scene_Drop, dropApEmpty, 0);
				return;
			}
			a.ap -= cost;
			a.walkStep++;
			Send(a, MsgType.ID_Scene_Go, null);
			int kind;
			int value = 0;
			if (a.walkStep >= map.walk)
			{
				kind = dropMonster;
			}
			else
			{
				kind = DrawDrop(a, map, out value);
			}
			a.walkMonster = kind == dropMonster;
			Send(a, MsgType.ID_AP, a.ap, 0);
			Send(a, MsgType.ID_Scene_Drop, kind, value);
		}

		/// <summary>
		/// What a step finds: a monster (3 in 10), exp, gold, AP back, a card of the stage's monsters,
		/// another player (when there is one) or nothing (AP 0); sends what comes with it and gives the value.
		/// </summary>
		int DrawDrop(Account a, Map map, out int value)
		{
			value = 0;
			int roll = adventureRandom.Next(10);
			if (roll < 3)
			{
				return dropMonster;
			}
			if (roll == 3)
			{
				value = WalkAp(map, a.walkPass) * 2 + a.lv;
				GainExp(a, value);
				return dropExp;
			}
			if (roll == 4)
			{
				value = MonsterAtk(map, a.walkPass) / 2;
				a.money += value;
				Send(a, MsgType.ID_Money, a.money, 0);
				return dropMoney;
			}
			if (roll == 5)
			{
				value = Math.Min(WalkAp(map, a.walkPass), MaxAp(a) - a.ap);
				a.ap += value;
				return dropAp;
			}
			if (roll == 6)
			{
				string[] list = map.monsterList.Split(',');
				int itemid = int.Parse(list[adventureRandom.Next(list.Length)].Split('#')[1]);
				Msg_Card card = a.AddCard(itemid);
				Send(a, MsgType.ID_Card_Add, card);
				value = card.id;
				return dropCard;
			}
			if (roll == 7)
			{
				List<Account> others = Others(a);
				if (others.Count > 0)
				{
					Account met = others[adventureRandom.Next(others.Count)];
					Send(a, MsgType.Drop_Player, Helper(met));
					value = met.id;
					return dropPlayer;
				}
			}
			return dropAp;
		}

		/// <summary>Every other player who has a team.</summary>
		List<Account> Others(Account a)
		{
			List<Account> others = new List<Account>();
			foreach (Account o in accounts.Values)
			{
				if (o != a && o.team.Count > 0)
				{
					others.Add(o);
				}
			}
			return others;
		}

		/// <summary>A player as a helper: name, level, sign and the leader card with its attack.</summary>
		Msg_Friend Helper(Account o)
		{
			Msg_Friend f = new Msg_Friend();
			f.id = o.id;
			f.name = string.IsNullOrEmpty(o.nick) ? o.login : o.nick;
			f.lv = o.lv;
			f.sign = o.sign;
			f.card = o.cards[o.team[1]];
			f.power = CardAtk(f.card);
			return f;
		}

		/// <summary>A card's attack, as the client's VGet.Card_Atk counts it.</summary>
		int CardAtk(Msg_Card card)
		{
			ConCard cc = tables.cards[card.itemid];
			float t = card.lv / 10.0f + 1;
			return (int)(cc.baseAtt * card.star + card.lv * cc.addAtt * (int)t);
		}

		/// <summary>
		/// Q ID_Game_Friend; R an ID_Game_Friend (Msg_Friend) per helper, then ID_Game_FriendOver. The
		/// helpers are the other players; while they are fewer than helperCount, the stand-in adds the
		/// card table's heroes (ids under 2000, most stars first) at the player's level, id = card id.
		/// </summary>
		void GameFriend(Conn c, byte[] body)
		{
			Account a = c.account;
			List<Msg_Friend> list = new List<Msg_Friend>();
			foreach (Account o in Others(a))
			{
				list.Add(Helper(o));
			}
			List<ConCard> heroes = new List<ConCard>();
			foreach (ConCard cc in tables.cards.Values)
			{
				if (cc.id < 2000)
				{
					heroes.Add(cc);
				}
			}
			heroes.Sort((x, y) => x.star != y.star ? y.star - x.star : x.id - y.id);
			for (int i = 0; list.Count < helperCount && i < heroes.Count; i++)
			{
				Msg_Friend f = new Msg_Friend();
				f.id = heroes[i].id;
				f.name = heroes[i].name;
				f.lv = a.lv;
				f.card = new Msg_Card();
				f.card.id = heroes[i].id;
				f.card.itemid = heroes[i].id;
				f.card.star = heroes[i].star;
				f.card.lv = a.lv;
				f.power = CardAtk(f.card);
				list.Add(f);
			}
			foreach (Msg_Friend f in list)
			{
				Send(a, MsgType.ID_Game_Friend, f);
			}
			Send(a, MsgType.ID_Game_FriendOver, null);
		}

		/// <summary>
		/// Q ID_Win_Pve {0, 2 tutorial / 1 hard / 0 normal}, after a fight with a monster met on the
		/// walk (or the tutorial's); R ID_Money, ID_Level_Up, for a boss ID_Gift_Rmb and ID_Card_Add,
		/// then ID_Win_Pve (Msg_WinItem). Gold is the monsters' attack and exp a tenth of their hp
		/// (UI_FightPVE's formulas), the boss's (map's addFightBoss / addHpBoss) for a boss, doubled
		/// for hard; a boss also gives gems (the stage number) and its card. A win with no fight
		/// pending gives nothing.
		/// </summary>
		void WinPve(Conn c, byte[] body)
		{
			Msg_Int2 m = Read<Msg_Int2>(body);
			Account a = c.account;
			Msg_WinItem win = new Msg_WinItem();
			Map map;
			if (tables.maps.TryGetValue(a.walkMap, out map) && (a.walkMonster || (m.state == 2 && a.tutorial)))
			{
				bool boss = a.walkStep >= map.walk;
				float money = MonsterAtk(map, a.walkPass);
				float exp = MonsterHp(map, a.walkPass) / 10;
				if (boss)
				{
					money *= map.addFightBoss;
					exp *= map.addHpBoss;
					win.rmb = a.walkPass;
					Msg_Card card = a.AddCard(map.bossID);
					Send(a, MsgType.ID_Card_Add, card);
					Msg_Int2 got = new Msg_Int2();
					got.id = card.itemid;
					got.state = card.id;
					win.cards.Add(got);
					a.bossBeaten = true;
				}
				if (m.state == 1)
				{
					money *= 2;
					exp *= 2;
				}
				win.money = (int)money;
				win.exp = (int)exp;
				a.walkMonster = false;
				a.money += win.money;
				a.rmb += win.rmb;
				Send(a, MsgType.ID_Money, a.money, 0);
				if (win.rmb > 0)
				{
					Send(a, MsgType.ID_Gift_Rmb, a.rmb, 0);
				}
				GainExp(a, win.exp);
			}
			Send(a, MsgType.ID_Win_Pve, win);
		}

		/// <summary>
		/// Q ID_Scene_Pass {map, stage} once its boss is beaten: the furthest open stage of the tier
		/// opens the next one (or the next chapter's first); R ID_Scene_Now {tier, chapter, stages open}.
		/// </summary>
		void ScenePass(Conn c, byte[] body)
		{
			Msg_Int2 m = Read<Msg_Int2>(body);
			Account a = c.account;
			int tier = Tier(m.id);
			if (!a.bossBeaten || m.id != a.walkMap || m.state != a.walkPass)
			{
				return;
			}
			a.bossBeaten = false;
			if (m.id == a.sceneId[tier] && m.state == a.scenePass[tier])
			{
				if (m.state < tables.maps[m.id].count)
				{
					a.scenePass[tier]++;
				}
				else if (tables.maps.ContainsKey(m.id + 1))
				{
					a.sceneId[tier] = m.id + 1;
					a.scenePass[tier] = 1;
				}
			}
			Send(a, MsgType.ID_Scene_Now, tier, a.sceneId[tier], a.scenePass[tier]);
		}

		/// <summary>
		/// Q ID_Buy_HP after a lost fight: a revive costs reviveGemsPerAp gems per AP of the stage's
		/// step; R ID_Gift_Rmb and ID_Buy_HP {1, gems left}, or ID_Buy_HP {0, gems} when short.
		/// </summary>
		void BuyHp(Conn c, byte[] body)
		{
			Account a = c.account;
			Map map;
			int cost = reviveGemsPerAp * (tables.maps.TryGetValue(a.walkMap, out map) ? WalkAp(map, a.walkPass) : 1);
			if (a.rmb < cost)
			{
				Send(a, MsgType.ID_Buy_HP, 0, a.rmb);
				return;
			}
			a.rmb -= cost;
			Send(a, MsgType.ID_Gift_Rmb, a.rmb, 0);
			Send(a, MsgType.ID_Buy_HP, 1, a.rmb);
		}
	}
}
