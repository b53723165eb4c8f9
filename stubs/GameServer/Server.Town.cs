// Stand-in for the game server's town: upgrade (ID_Town_Up), tax (ID_Town_Get, ID_Town_Time),
// raids on other players' towns (ID_Walk_New/Get/Num/Error), the occupation a won raid or map duel
// leaves (ID_Walk_Win, ID_Occupy_*) and its release (ID_Walk_Release). Numbers come from the ConTown
// row and the client's own formulas (UI_Town.SetUpCity, VGet).
using System;
using System.Collections.Generic;
using protoNet;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>Raids a day: the "/20" UI_Town.SetMyState shows beside ID_Walk_Num.</summary>
		const int raidsADay = 20;
		/// <summary>An occupation's length in seconds, as UI_Town counts ID_Occupy_Add down.</summary>
		const int occupySeconds = 7200;
		public readonly List<Occupation> occupations = new List<Occupation>();
		readonly Random townRandom = new Random();

		partial void RegisterTown()
		{
			handlers[MsgType.ID_Town_Up] = TownUp;
			handlers[MsgType.ID_Town_Get] = TownGet;
			handlers[MsgType.ID_Walk_New] = WalkNew;
			handlers[MsgType.ID_Walk_Win] = WalkWin;
			handlers[MsgType.ID_Walk_Release] = WalkRelease;
			// UI_TownGo btnAdd's friend request, passed on to the rival; group H's friends code
			// registers after this and takes the request over.
			onLogin.Add(TownLogin);
		}

		/// <summary>What UI_Town needs before it shows (mGet), the raids left and the occupations.</summary>
		void TownLogin(Account a)
		{
			TownDay(a);
			Send(a, MsgType.ID_Town_Get, a.taxFree, TaxRmb(), Income(a.townLv));
			Send(a, MsgType.ID_Town_Time, TaxWait(a), 0);
			Send(a, MsgType.ID_Walk_Num, raidsADay - a.raids, 0);
			foreach (Occupation o in occupations)
			{
				int elapsed = (int)(DateTime.Now - o.start).TotalSeconds;
				if (o.occupier == a)
				{
					OccupyAdd(a, o.owner, o, elapsed);
				}
				else if (o.owner == a)
				{
					OccupyAdd(a, o.occupier, o, elapsed);
					OccupyGet(o, elapsed);
				}
			}
		}

		/// <summary>A new day gives the free collections and the raids again.</summary>
		void TownDay(Account a)
		{
			if (a.townDay != DateTime.Today)
			{
				a.townDay = DateTime.Today;
				a.taxFree = 0;
				a.taxPaid = 0;
				a.raids = 0;
			}
		}

		/// <summary>The town's tax: getBase + lv² × getC, as UI_Town.SetUpCity shows it.</summary>
		int Income(int townLv)
		{
			return tables.town.getBase + townLv * townLv * tables.town.getC;
		}

		/// <summary>Seconds until the next collection: getCD after the last one.</summary>
		int TaxWait(Account a)
		{
			double left = tables.town.getCD - (DateTime.Now - a.taxAt).TotalSeconds;
			return left > 0 ? (int)Math.Ceiling(left) : 0;
		}

		/// <summary>A collection beyond the free ones costs a whole cooldown's worth: a gem a minute.</summary>
		int TaxRmb()
		{
			return tables.town.getCD / 60;
		}

		/// <summary>
		/// Msg_Int2 {0, 0}. The town may not pass the player's level (error 1); the cost is
		/// useBase + useBase × (lv / 5), as UI_Town.SetUpCity shows it (error 2 when short).
		/// </summary>
		void TownUp(Conn c, byte[] body)
		{
			Account a = c.account;
			int cost = tables.town.useBase + tables.town.useBase * (a.townLv / 5);
			if (a.townLv + 1 > a.lv)
			{
				Send(a, MsgType.ID_Town_Error, 1, 0);
				return;
			}
			if (a.money < cost)
			{
				Send(a, MsgType.ID_Town_Error, 2, 0);
				return;
			}
			a.money -= cost;
			a.townLv++;
			Send(a, MsgType.ID_Money, a.money, 0);
			Send(a, MsgType.ID_Town_Up, a.townLv, 0);
		}

		/// <summary>
		/// Msg_Int2 {0, 0}: collect the tax. The first getCount a day are free; later ones cost
		/// TaxRmb gems, getCount of them at most (error 3). Collecting within the cooldown costs a
		/// gem for each minute left. Short of gems: error 2, the client's shortfall tip.
		/// </summary>
		void TownGet(Conn c, byte[] body)
		{
			Account a = c.account;
			TownDay(a);
			bool free = a.taxFree < tables.town.getCount;
			if (!free && a.taxPaid >= tables.town.getCount)
			{
				Send(a, MsgType.ID_Town_Error, 3, 0);
				return;
			}
			int rmb = (free ? 0 : TaxRmb()) + (TaxWait(a) + 59) / 60;
			if (a.rmb < rmb)
			{
				Send(a, MsgType.ID_Town_Error, 2, 0);
				return;
			}
			if (rmb > 0)
			{
				a.rmb -= rmb;
				Send(a, MsgType.ID_Gift_Rmb, a.rmb, 0);
			}
			if (free)
			{
				a.taxFree++;
			}
			else
			{
				a.taxPaid++;
			}
			a.taxAt = DateTime.Now;
			int gold = Income(a.townLv);
			a.money += gold;
			Send(a, MsgType.ID_Town_Get, a.taxFree, TaxRmb(), gold);
			Send(a, MsgType.ID_Town_Time, TaxWait(a), 0);
			Send(a, MsgType.ID_Money, a.money, 0);
		}

		/// <summary>A town with a running occupation can't be raided.</summary>
		bool Occupied(Account owner)
		{
			foreach (Occupation o in occupations)
			{
				if (o.owner == owner && (DateTime.Now - o.start).TotalSeconds < occupySeconds)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Msg_Int2 {0, 0}: find a rival. A random other player; one without a team or whose town
		/// is occupied gets error 1 (the client asks again) while a fitting one exists. None
		/// fitting, or no raids left: an empty list (2, 3). Found: ID_Walk_Get, then 2, each team
		/// card as 4 (its slot) and ID_Walk_New, then 3; the raid counts (ID_Walk_Num).
		/// </summary>
		void WalkNew(Conn c, byte[] body)
		{
			Account a = c.account;
			TownDay(a);
			List<Account> others = new List<Account>();
			bool anyFits = false;
			foreach (Account o in accounts.Values)
			{
				if (o != a)
				{
					others.Add(o);
					anyFits |= Fits(o);
				}
			}
			if (!anyFits || a.raids >= raidsADay)
			{
				Send(a, MsgType.ID_Walk_Error, 2, 0);
				Send(a, MsgType.ID_Walk_Error, 3, 0);
				return;
			}
			Account rival = others[townRandom.Next(others.Count)];
			if (!Fits(rival))
			{
				Send(a, MsgType.ID_Walk_Error, 1, 0);
				return;
			}
			a.raids++;
			Send(a, MsgType.ID_Walk_Num, raidsADay - a.raids, 0);
			Msg_Int4 get = new Msg_Int4();
			get.a = rival.id;
			get.b = rival.lv;
			get.name = rival.nick;
			Send(a, MsgType.ID_Walk_Get, get);
			Send(a, MsgType.ID_Walk_Error, 2, 0);
			foreach (KeyValuePair<int, int> slot in rival.team)
			{
				Send(a, MsgType.ID_Walk_Error, 4, slot.Key);
				Send(a, MsgType.ID_Walk_New, rival.cards[slot.Value]);
			}
			Send(a, MsgType.ID_Walk_Error, 3, 0);
		}

		bool Fits(Account rival)
		{
			return rival.team.Count > 0 && !Occupied(rival);
		}

		/// <summary>
		/// Msg_Int4 {rival id, own card id, 0, 0, rival name}: a won raid or map duel stations the
		/// card in the rival's town. Errors (ID_Occupy_Error): 2 no such player, 1 already
		/// occCount towns held, 4 the town is occupied, 5 a card that isn't free to go
		/// (not the player's, a slot placeholder over 4000, or already stationed).
		/// </summary>
		void WalkWin(Conn c, byte[] body)
		{
			Account a = c.account;
			Msg_Int4 m = Read<Msg_Int4>(body);
			Account owner = Find(m.a);
			Msg_Card card;
			int held = 0;
			foreach (Occupation o in occupations)
			{
				held += o.occupier == a ? 1 : 0;
			}
			int error = 0;
			if (owner == null || owner == a)
			{
				error = 2;
			}
			else if (held >= tables.town.occCount)
			{
				error = 1;
			}
			else if (Occupied(owner))
			{
				error = 4;
			}
			else if (!a.cards.TryGetValue(m.b, out card) || m.b > 4000 || card.state == 2)
			{
				error = 5;
			}
			if (error != 0)
			{
				Send(a, MsgType.ID_Occupy_Error, error, 0);
				return;
			}
			card = a.cards[m.b];
			Occupation occ = new Occupation();
			occ.occupier = a;
			occ.owner = owner;
			occ.card = card.id;
			occ.cardState = card.state;
			occ.start = DateTime.Now;
			occupations.Add(occ);
			card.state = 2;
			Send(a, MsgType.ID_Card_Add, card);
			OccupyAdd(a, owner, occ, 0);
			OccupyAdd(owner, a, occ, 0);
			OccupyGet(occ, 0);
		}

		/// <summary>The occupation as a row of to's list: the other side and the stationed card.</summary>
		void OccupyAdd(Account to, Account other, Occupation o, int elapsed)
		{
			Msg_Int4 m = new Msg_Int4();
			m.a = other.id;
			m.b = o.card;
			m.c = elapsed;
			m.name = other.nick;
			Send(to, MsgType.ID_Occupy_Add, m);
			Send(to, MsgType.ID_Occupy_Friend, TownFriend(other, o.occupier.cards[o.card]));
		}

		/// <summary>The owner learns who holds the town (ID_Occupy_Get) and with which card.</summary>
		void OccupyGet(Occupation o, int elapsed)
		{
			Msg_Int4 m = new Msg_Int4();
			m.a = o.occupier.id;
			m.b = o.card;
			m.c = Math.Max(0, occupySeconds - elapsed);
			m.name = o.occupier.nick;
			Send(o.owner, MsgType.ID_Occupy_Get, m);
			Send(o.owner, MsgType.ID_Occupy_Card, o.occupier.cards[o.card]);
		}

		/// <summary>
		/// Msg_Int3 {the other side's id, card id, 1 or 2}, from either side's list. 1 while the
		/// occupation runs asks first (ID_Release_Ask); 2, or an ended one, releases: the card is
		/// free again, both lists drop the row (ID_Occupy_Release), the owner's town is empty
		/// (ID_Occupy_GetNull). An unknown row: error 2.
		/// </summary>
		void WalkRelease(Conn c, byte[] body)
		{
			Account a = c.account;
			Msg_Int3 m = Read<Msg_Int3>(body);
			Occupation occ = null;
			foreach (Occupation o in occupations)
			{
				if (o.card == m.y && ((o.occupier == a && o.owner.id == m.x) || (o.owner == a && o.occupier.id == m.x)))
				{
					occ = o;
				}
			}
			if (occ == null)
			{
				Send(a, MsgType.ID_Occupy_Error, 2, 0);
				return;
			}
			if (m.z == 1 && (DateTime.Now - occ.start).TotalSeconds < occupySeconds)
			{
				Send(a, MsgType.ID_Release_Ask, null);
				return;
			}
			occupations.Remove(occ);
			Msg_Card card = occ.occupier.cards[occ.card];
			card.state = occ.cardState;
			Send(occ.occupier, MsgType.ID_Card_Add, card);
			Send(occ.occupier, MsgType.ID_Occupy_Release, occ.owner.id, occ.card);
			Send(occ.owner, MsgType.ID_Occupy_Release, occ.occupier.id, occ.card);
			Send(occ.owner, MsgType.ID_Occupy_GetNull, occ.owner.id, occ.owner.nick);
		}

		/// <summary>
		/// A player as Msg_Friend: power is the team's, as VGet.MyAtk sums it; the card is the
		/// given one (a stationed card) or the team's first.
		/// </summary>
		Msg_Friend TownFriend(Account p, Msg_Card card)
		{
			Msg_Friend f = Profile(p);
			if (card != null)
			{
				f.card = card;
			}
			return f;
		}

		/// <summary>
		/// A card's power, as VGet.CardFight: atk × baseAtk + hp × baseHp + re × baseRe, each of
		/// VGet.Card_Atk/Hp/Re = base × star + lv × add × (int)(lv / 10 + 1).
		/// </summary>
		public int CardPower(Msg_Card card)
		{
			ConCard cc = tables.cards[card.itemid];
			float t = card.lv / 10.0f + 1;
			int atk = (int)(cc.baseAtt * card.star + card.lv * cc.addAtt * (int)t);
			int hp = (int)(cc.baseHp * card.star + card.lv * cc.addHp * (int)t);
			int re = (int)(cc.baseRe * card.star + card.lv * cc.addRe * (int)t);
			float get = atk * tables.player.baseAtk + hp * tables.player.baseHp + re * tables.player.baseRe;
			return (int)get;
		}
	}
}
