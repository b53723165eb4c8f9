// Stand-in for the game server's card requests: the team (ID_Team_Add, ID_Team_Remove), selling
// cards (ID_Card_Sale), levelling a card up by feeding it others (ID_Card_UpLv) and raising its
// star with a material card (ID_Card_UpStar); and the operator's console command "give" (the
// game operator's tool), which hands a player cards or items. Every number comes from the
// player's state and the config tables by the client's own formulas (VGet, UI_CardTeam,
// UI_CardCom), restated here since those read the client's statics.
using System;
using System.Collections.Generic;
using protoNet;

namespace GameServer
{
	public partial class Server
	{
		// ID_Team_Error codes as UI_CardTeam shows them: UI_Card_empty, UI_Bag_no, UI_Card_first.
		const int teamBusy = 1, teamNoCard = 2, teamLeader = 3;
		// ID_Card_Error codes as UI_CardUp shows them: UI_Card_err1, UI_Card_err2, UI_Card_err3.
		const int cardNotMaxLv = 1, cardMaxStar = 2, cardNoMaterial = 3;
		/// <summary>Card fragments, the star-up material of unlike cards.</summary>
		const int fragment = 106;

		partial void RegisterCards()
		{
			handlers[MsgType.ID_Team_Add] = TeamAdd;
			handlers[MsgType.ID_Team_Remove] = TeamRemove;
			handlers[MsgType.ID_Card_Sale] = CardSale;
			handlers[MsgType.ID_Card_UpLv] = CardUpLv;
			handlers[MsgType.ID_Card_UpStar] = CardUpStar;
		}

		/// <summary>
		/// Msg_Int2 {slot 1-5, card id}: the card takes the slot and a card already there is free
		/// again. Refused: ID_Team_Error 2 for a card the player lacks, 1 for a card not free (in the
		/// team or a town); a team over the cost limit is not stored. Every answer ends with the team
		/// (ID_Team_Pos), whose redraw takes the client's loading overlay down.
		/// </summary>
		void TeamAdd(Conn c, byte[] body)
		{
			Msg_Int2 m = Read<Msg_Int2>(body);
			Account a = c.account;
			Msg_Card card;
			int old;
			bool added = false;
			if (!a.cards.TryGetValue(m.state, out card))
			{
				Send(a, MsgType.ID_Team_Error, teamNoCard, m.state);
			}
			else if (card.state != (int)MsgType.SCardEmpty)
			{
				Send(a, MsgType.ID_Team_Error, teamBusy, m.state);
			}
			else if (m.id >= 1 && m.id <= 5 && TeamCost(a, m.id) + CardCost(card) <= MaxCost(a))
			{
				if (a.team.TryGetValue(m.id, out old))
				{
					SetState(a, a.cards[old], MsgType.SCardEmpty);
				}
				a.team[m.id] = card.id;
				SetState(a, card, MsgType.SCardTeam);
				added = true;
			}
			SendTeam(a);
			if (added)
			{
				Send(a, MsgType.ID_Team_Add, m.id, card.id);
			}
		}

		/// <summary>
		/// Msg_Int2 {slot, 0}: the slot's card leaves the team and is free again. Refused:
		/// ID_Team_Error 3 for the leader's slot 1, 2 for an empty slot. Ends with the team.
		/// </summary>
		void TeamRemove(Conn c, byte[] body)
		{
			Msg_Int2 m = Read<Msg_Int2>(body);
			Account a = c.account;
			int id;
			if (m.id == 1)
			{
				Send(a, MsgType.ID_Team_Error, teamLeader, m.id);
			}
			else if (!a.team.TryGetValue(m.id, out id))
			{
				Send(a, MsgType.ID_Team_Error, teamNoCard, m.id);
			}
			else
			{
				a.team.Remove(m.id);
				SetState(a, a.cards[id], MsgType.SCardEmpty);
			}
			SendTeam(a);
		}

		/// <summary>
		/// Msg_ReInt2 [{card id, 0}...]: each free card of the player's is sold for
		/// VGet.Sale_Card_Get_Money and dropped (ID_Card_Del); a card the player lacks or that is
		/// busy is kept, told once with ID_Team_Error 2 (UI_Bag_no, what the client says of such a
		/// card). Then the gold (ID_Money) and ID_Card_Sale, on which the client draws the list again.
		/// </summary>
		void CardSale(Conn c, byte[] body)
		{
			Msg_ReInt2 m = Read<Msg_ReInt2>(body);
			Account a = c.account;
			bool kept = false;
			foreach (Msg_Int2 i in m.msg)
			{
				Msg_Card card;
				if (a.cards.TryGetValue(i.id, out card) && card.state == (int)MsgType.SCardEmpty)
				{
					a.money += SalePrice(card);
					DropCard(a, card);
				}
				else
				{
					kept = true;
				}
			}
			if (kept)
			{
				Send(a, MsgType.ID_Team_Error, teamNoCard, 0);
			}
			Send(a, MsgType.ID_Money, a.money, 0);
			Send(a, MsgType.ID_Card_Sale, null);
		}

		/// <summary>
		/// Msg_ReInt2 [{fed card id, main card id}...]: the main card gains each fed card's
		/// VGet.Card_Self_Exp and rises a level each time its exp reaches VGet.Card_Up_Exp, up to
		/// VGet.Card_Now_Star_Max_Level (where the exp left is dropped); the fed cards are gone and
		/// the gold taken is the sum of VGet.Eat_Card_Need_Money. Replies: the main card
		/// (ID_Card_Add), ID_Card_UpLv {main id, new level}, the fed cards' ID_Card_Del, ID_Money.
		/// Refused: ID_Card_Error 3 for a fed card missing, busy or the main card itself;
		/// ID_Money_error when the gold is short; a main card at its level cap (the client says
		/// card_full before it would send) gets ID_Card_Error 0, which only ends the waiting.
		/// </summary>
		void CardUpLv(Conn c, byte[] body)
		{
			Msg_ReInt2 m = Read<Msg_ReInt2>(body);
			Account a = c.account;
			Msg_Card main = null;
			List<Msg_Card> fed = new List<Msg_Card>();
			int gold = 0;
			int exp = 0;
			foreach (Msg_Int2 i in m.msg)
			{
				Msg_Card card;
				if (main == null)
				{
					a.cards.TryGetValue(i.state, out main);
				}
				if (main == null || i.state != main.id || !a.cards.TryGetValue(i.id, out card)
					|| card == main || card.state != (int)MsgType.SCardEmpty || fed.Contains(card))
				{
					Send(a, MsgType.ID_Card_Error, cardNoMaterial, i.id);
					return;
				}
				fed.Add(card);
				gold += FeedPrice(card);
				exp += FeedExp(card);
			}
			if (main == null)
			{
				Send(a, MsgType.ID_Card_Error, cardNoMaterial, 0);
				return;
			}
			if (main.lv >= MaxLevel(main))
			{
				Send(a, MsgType.ID_Card_Error, 0, main.id);
				return;
			}
			if (a.money < gold)
			{
				Send(a, MsgType.ID_Money_error, a.money, gold);
				return;
			}
			a.money -= gold;
			main.exp += exp;
			while (main.lv < MaxLevel(main) && main.exp >= UpExp(main))
			{
				main.exp -= UpExp(main);
				main.lv++;
			}
			if (main.lv == MaxLevel(main))
			{
				main.exp = 0;
			}
			Send(a, MsgType.ID_Card_Add, main);
			Send(a, MsgType.ID_Card_UpLv, main.id, main.lv);
			foreach (Msg_Card card in fed)
			{
				DropCard(a, card);
			}
			Send(a, MsgType.ID_Money, a.money, 0);
		}

		/// <summary>
		/// Msg_Int2 {main card id, material card id}: the main card gains a star for the material
		/// card, VGet.AddStar_Card_Need_Money gold, its element's stone (Player.num1-num4 by its
		/// star) and, for a material of another kind, VGet.AddStar_Card_Need_Frame fragments - the
		/// costs UI_CardCom shows. Replies: the main card (ID_Card_Add), ID_Card_UpStar {main id,
		/// new star}, then the material's ID_Card_Del (after, as UI_NewCom1 still draws it), each
		/// item's count (ID_Item_Buy, or ID_Item_Delete at none) and ID_Money. Refused:
		/// ID_Card_Error 2 at the card's top star, 1 below its level cap, 3 for a material missing,
		/// busy or of another star rank, or items short; ID_Money_error when the gold is short.
		/// </summary>
		void CardUpStar(Conn c, byte[] body)
		{
			Msg_Int2 m = Read<Msg_Int2>(body);
			Account a = c.account;
			Msg_Card main;
			Msg_Card minor;
			if (!a.cards.TryGetValue(m.id, out main))
			{
				Send(a, MsgType.ID_Card_Error, cardNoMaterial, m.id);
				return;
			}
			ConCard row = tables.cards[main.itemid];
			if (main.star >= row.star)
			{
				Send(a, MsgType.ID_Card_Error, cardMaxStar, main.id);
				return;
			}
			if (main.lv < MaxLevel(main))
			{
				Send(a, MsgType.ID_Card_Error, cardNotMaxLv, main.id);
				return;
			}
			int frames = 0;
			int stone = Stone(row.pro);
			int stones = StoneCount(main.star);
			if (!a.cards.TryGetValue(m.state, out minor))
			{
				Send(a, MsgType.ID_Card_Error, cardNoMaterial, m.state);
				return;
			}
			if (minor.itemid != main.itemid)
			{
				frames = NeedFrames(main);
			}
			if (minor == main || minor.state != (int)MsgType.SCardEmpty || tables.cards[minor.itemid].star != row.star
				|| BagHeld(a, fragment) < frames || BagHeld(a, stone) < stones)
			{
				Send(a, MsgType.ID_Card_Error, cardNoMaterial, m.state);
				return;
			}
			int gold = StarPrice(main);
			if (a.money < gold)
			{
				Send(a, MsgType.ID_Money_error, a.money, gold);
				return;
			}
			a.money -= gold;
			main.star++;
			Send(a, MsgType.ID_Card_Add, main);
			Send(a, MsgType.ID_Card_UpStar, main.id, main.star);
			DropCard(a, minor);
			BagPut(a, fragment, BagHeld(a, fragment) - frames);
			BagPut(a, stone, BagHeld(a, stone) - stones);
			Send(a, MsgType.ID_Money, a.money, 0);
		}

		/// <summary>
		/// The operator's console: "give LOGIN card ITEMID [LEVEL]" adds a card (at level 1, or the
		/// level given up to its cap), "give LOGIN item ITEMID COUNT" adds items, "give LOGIN
		/// tutorial" marks the player's tutorial done (for the next login). An online player is told
		/// as of any new card or item. Returns what was done, or how to ask.
		/// </summary>
		public string Give(string line)
		{
			string[] w = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			int id = 0;
			int n = 1;
			lock (gate)
			{
				Account a;
				if (w.Length < 3 || !accounts.TryGetValue(w[1], out a)
					|| (w.Length > 3 && (!int.TryParse(w[3], out id) || (w.Length > 4 && !int.TryParse(w[4], out n)))))
				{
					return "usage: give LOGIN card ITEMID [LEVEL] | give LOGIN item ITEMID COUNT | give LOGIN tutorial | give LOGIN level LEVEL";
				}
				if (w[2] == "card" && tables.cards.ContainsKey(id))
				{
					Msg_Card card = a.AddCard(id);
					card.lv = Math.Max(1, Math.Min(n, MaxLevel(card)));
					Send(a, MsgType.ID_Card_Add, card);
					return "card " + card.id + ": " + tables.cards[id].name + " lv " + card.lv;
				}
				if (w[2] == "item" && tables.items.ContainsKey(id) && n > 0)
				{
					BagPut(a, id, BagHeld(a, id) + n);
					return "item " + id + ": " + a.bag[id];
				}
				if (w[2] == "tutorial")
				{
					a.tutorial = false;
					return "tutorial done";
				}
				if (w[2] == "level" && id >= 1 && id <= tables.player.maxLv)
				{
					a.lv = id;
					a.exp = id > 1 ? ExpToNext(id - 1) : 0;
					Send(a, MsgType.ID_Level_Up, a.lv, a.exp);
					return "level " + a.lv;
				}
			}
			return "nothing given: no such card or item";
		}

		void SetState(Account a, Msg_Card card, MsgType state)
		{
			card.state = (int)state;
			Send(a, MsgType.ID_Card_Add, card);
		}

		void DropCard(Account a, Msg_Card card)
		{
			a.cards.Remove(card.id);
			Send(a, MsgType.ID_Card_Del, card.id, 0);
		}

		/// <summary>The cost of the team's cards but the one in the given slot (UI_CardTeam.myMaxCost).</summary>
		int TeamCost(Account a, int slot)
		{
			int cost = 0;
			foreach (KeyValuePair<int, int> p in a.team)
			{
				if (p.Key != slot)
				{
					cost += CardCost(a.cards[p.Value]);
				}
			}
			return cost;
		}

		/// <summary>The team's cost limit, as UI_CardTeam.GetMaxCost counts it.</summary>
		int MaxCost(Account a)
		{
			return tables.player.baseCost + (int)(a.lv * 7f / 8f) * 2;
		}

		/// <summary>VGet.Card_Cost: the template's cost times the template's star.</summary>
		int CardCost(Msg_Card card)
		{
			ConCard cc = tables.cards[card.itemid];
			return cc.cost * cc.star;
		}

		/// <summary>VGet.Card_Now_Star_Max_Level.</summary>
		int MaxLevel(Msg_Card card)
		{
			return 30 + (card.star - 1) * tables.cards[card.itemid].addStar;
		}

		/// <summary>VGet.Sale_Card_Get_Money.</summary>
		int SalePrice(Msg_Card card)
		{
			float get = card.star * card.lv * card.lv + tables.cards[card.itemid].saleMoney * card.lv;
			return (int)get;
		}

		/// <summary>VGet.Eat_Card_Need_Money: the gold to feed this card to another.</summary>
		int FeedPrice(Msg_Card card)
		{
			float get = card.lv * card.lv * (card.lv + card.star) + tables.cards[card.itemid].comMoney * card.lv;
			return (int)get;
		}

		/// <summary>VGet.Card_Self_Exp: the exp this card gives when fed.</summary>
		int FeedExp(Msg_Card card)
		{
			float get = tables.cards[card.itemid].selfExp + card.lv * (card.star + card.lv) * card.lv + card.exp;
			return (int)get;
		}

		/// <summary>VGet.Card_Up_Exp: the exp the card needs for its next level.</summary>
		int UpExp(Msg_Card card)
		{
			float get = tables.cards[card.itemid].upExp + card.lv * card.lv * (card.star + card.star * card.star);
			return (int)get;
		}

		/// <summary>VGet.AddStar_Card_Need_Money.</summary>
		int StarPrice(Msg_Card card)
		{
			float get = tables.cards[card.itemid].addMoney * card.star * card.star;
			return (int)get;
		}

		/// <summary>VGet.AddStar_Card_Need_Frame: fragments for a material of another kind.</summary>
		int NeedFrames(Msg_Card card)
		{
			float get = tables.player.baseFrame + card.star * card.star * tables.player.baseFrame;
			return (int)get;
		}

		/// <summary>The element stone of a card's pro, as UI_CardCom.SetMinorCard names it.</summary>
		static int Stone(int pro)
		{
			int[] stones = { 0, 110, 111, 114, 112, 113 };
			return pro >= 1 && pro <= 5 ? stones[pro] : 0;
		}

		/// <summary>The stones a star-up from this star takes (Player.num1-num4, as UI_CardCom shows).</summary>
		int StoneCount(int star)
		{
			int[] num = { 0, tables.player.num1, tables.player.num2, tables.player.num3, tables.player.num4 };
			return star >= 1 && star <= 4 ? num[star] : 0;
		}
	}
}
