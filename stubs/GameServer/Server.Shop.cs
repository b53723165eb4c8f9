// Group E's requests of the server stand-in: the recruiter's card draws and the list of players'
// recent draws, the shop (daily discount stock, buying), the bag (using and selling items), gift
// packs and redeem codes. Prices come from the shop table (MallItem) and the box table (ConBox);
// no table prices a draw or says what opening a gift gives, so those are the stand-in's own below.
using System;
using System.Collections.Generic;
using protoNet;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>Cards a player may hold (the client's UI_CardNum "/60").</summary>
		const int bagCards = 60;
		/// <summary>Gems a draw costs (btn1; btn3 and btnAgain draw eleven for eleven times this).</summary>
		const int drawRmb = 5;
		/// <summary>Card fragments (item 106) a draw costs: "10 fragments recruit a card".</summary>
		const int fragmentItem = 106, drawFragments = 10;
		/// <summary>Friend points a draw costs: what one Friendship Badge (107) gives.</summary>
		const int drawPoints = 50;
		/// <summary>Recruit Ticket: "One free premium recruit"; a Gems draw takes one before any Gems.</summary>
		const int recruitTicket = 909;
		/// <summary>How many recent draws the recruiter's list shows.</summary>
		const int recentMax = 20;
		/// <summary>The redeem codes the server holds, each giving one Redeem Gift (901), once a player.</summary>
		static readonly Dictionary<string, int> codes = new Dictionary<string, int> { { "WELCOME", 901 } };

		const int useAp = 1, useBuff = 2, usePoints = 3, useGold = 4, useExp = 5, useGift = 6;
		/// <summary>
		/// What using an item gives, as its function text in the shop table says: {kind, amount(s)}.
		/// A buff is UI_MyInfo.Buff's number; gold is a range; a gift gives gold and fragments.
		/// Other items (fragments, stones, charm, ticket, mooncake) cannot be used.
		/// </summary>
		static readonly Dictionary<int, int[]> itemUses = new Dictionary<int, int[]>
		{
			{ 101, new int[] { useAp, 20 } },
			{ 102, new int[] { useAp, 100 } },
			{ 103, new int[] { useBuff, 2 } },
			{ 104, new int[] { useBuff, 3 } },
			{ 105, new int[] { useBuff, 7 } },
			{ 107, new int[] { usePoints, 50 } },
			{ 108, new int[] { useGold, 1000, 3000 } },
			{ 109, new int[] { useExp, 500 } },
			{ 901, new int[] { useGift, 2000, 20 } },
			{ 903, new int[] { useGold, 1000, 1000 } },
			{ 904, new int[] { useGold, 5000, 5000 } },
			{ 905, new int[] { useGold, 5000, 5000 } },
			{ 906, new int[] { useGold, 5000, 5000 } },
		};

		/// <summary>Every player's draws, newest first, as the recruiter lists them.</summary>
		readonly List<Msg_Friend> recentDraws = new List<Msg_Friend>();
		readonly Random shopRandom = new Random();

		partial void RegisterShop()
		{
			handlers[MsgType.ID_Gift_Rmb] = (c, body) => Recruit(c.account, MsgType.ID_Gift_Rmb, 1);
			handlers[MsgType.ID_Gift_Rmb11] = (c, body) => Recruit(c.account, MsgType.ID_Gift_Rmb11, 11);
			handlers[MsgType.ID_Gift_Frame] = (c, body) => Recruit(c.account, MsgType.ID_Gift_Frame, 1);
			handlers[MsgType.ID_Gift_Point] = (c, body) => Recruit(c.account, MsgType.ID_Gift_Point, 1);
			handlers[MsgType.ID_GetLB_Card] = (c, body) =>
			{
				foreach (Msg_Friend f in recentDraws)
				{
					Send(c.account, MsgType.ID_GetLB_Card, f);
				}
				Send(c.account, MsgType.ID_GetLB_Card_Over, null);
			};
			handlers[MsgType.ID_Item_Buy] = (c, body) => ShopBuy(c.account, Read<Msg_Int3>(body));
			handlers[MsgType.ID_Item_Use] = (c, body) => BagUse(c.account, Read<Msg_Int2>(body).id);
			handlers[MsgType.ID_Item_Sale] = (c, body) => BagSale(c.account, Read<Msg_Int2>(body).id);
			handlers[MsgType.ID_Recharge] = (c, body) => PackBuy(c.account, Read<Msg_Int2>(body).id);
			handlers[MsgType.ID_Exchange] = (c, body) => CodeRedeem(c.account, Read<Msg_Int_Str>(body).name);
			onLogin.Add(ShopLogin);
		}

		/// <summary>At login: the bag (ID_Item_Buy, each total), friend points, the discount stock.</summary>
		void ShopLogin(Account a)
		{
			foreach (KeyValuePair<int, int> p in a.bag)
			{
				Send(a, MsgType.ID_Item_Buy, p.Key, p.Value);
			}
			Send(a, MsgType.ID_Gift_Point, a.friendPoints, 0);
			foreach (MallItem m in tables.items.Values)
			{
				if (Discounted(m))
				{
					SendStock(a, m);
				}
			}
		}

		/// <summary>
		/// A draw of n cards. Refused with ID_Gift_Error: 4 the cards would not fit, 3 too few Gems,
		/// 2 too few fragments, 1 too few friend points. Else the cost is taken and its new total
		/// sent (ID_Gift_Rmb, the ticket's or fragments' ID_Item_Buy/ID_Item_Delete, ID_Gift_Point),
		/// then each new card (ID_Card_Add) and ID_Gift {card id, card kind} for each, in draw order.
		/// </summary>
		void Recruit(Account a, MsgType kind, int n)
		{
			if (a.cards.Count + n > bagCards)
			{
				Send(a, MsgType.ID_Gift_Error, 4, 0);
				return;
			}
			int maxStar = 5;
			if (kind == MsgType.ID_Gift_Frame)
			{
				if (BagHeld(a, fragmentItem) < drawFragments)
				{
					Send(a, MsgType.ID_Gift_Error, 2, 0);
					return;
				}
				BagPut(a, fragmentItem, BagHeld(a, fragmentItem) - drawFragments);
				maxStar = 3;
			}
			else if (kind == MsgType.ID_Gift_Point)
			{
				if (a.friendPoints < drawPoints)
				{
					Send(a, MsgType.ID_Gift_Error, 1, 0);
					return;
				}
				a.friendPoints -= drawPoints;
				Send(a, MsgType.ID_Gift_Point, a.friendPoints, 0);
				maxStar = 2;
			}
			else if (kind == MsgType.ID_Gift_Rmb && BagHeld(a, recruitTicket) > 0)
			{
				BagPut(a, recruitTicket, BagHeld(a, recruitTicket) - 1);
			}
			else
			{
				if (a.rmb < drawRmb * n)
				{
					Send(a, MsgType.ID_Gift_Error, 3, 0);
					return;
				}
				a.rmb -= drawRmb * n;
				Send(a, MsgType.ID_Gift_Rmb, a.rmb, 0);
			}
			Msg_ReInt2 gift = new Msg_ReInt2();
			for (int i = 0; i < n; i++)
			{
				Msg_Card card = a.AddCard(RecruitPick(maxStar));
				card.state = (int)MsgType.SCardEmpty;
				Send(a, MsgType.ID_Card_Add, card);
				Msg_Int2 one = new Msg_Int2();
				one.id = card.id;
				one.state = card.itemid;
				gift.msg.Add(one);
				Msg_Friend shown = new Msg_Friend();
				shown.id = a.id;
				shown.name = a.nick;
				shown.lv = a.lv;
				shown.sign = DateTime.Now.ToString("MM-dd HH:mm");
				shown.card = card;
				recentDraws.Insert(0, shown);
			}
			if (recentDraws.Count > recentMax)
			{
				recentDraws.RemoveRange(recentMax, recentDraws.Count - recentMax);
			}
			Send(a, MsgType.ID_Gift, gift);
		}

		/// <summary>A card kind of at most maxStar stars; each star fewer is one share likelier.</summary>
		int RecruitPick(int maxStar)
		{
			List<int> pool = new List<int>();
			foreach (ConCard c in tables.cards.Values)
			{
				for (int w = c.star; w <= maxStar; w++)
				{
					pool.Add(c.id);
				}
			}
			return pool[shopRandom.Next(pool.Count)];
		}

		/// <summary>On the discount tab: discounted, limited, priced, and not a gift (as UI_Shop.SetItem lists).</summary>
		static bool Discounted(MallItem m)
		{
			return m.discount < 100 && m.creditNum > 0 && ForSale(m);
		}

		/// <summary>Sold in the shop at all: priced, and not the gifts 901-903 or the packs from 910.</summary>
		static bool ForSale(MallItem m)
		{
			return (m.price > 0 || m.rmb > 0) && !(m.id >= 901 && m.id <= 903) && m.id < 910;
		}

		/// <summary>ID_Shop {item, left today, discount %}.</summary>
		void SendStock(Account a, MallItem m)
		{
			Send(a, MsgType.ID_Shop, m.id, m.creditNum - ShopBought(a, m.id), m.discount);
		}

		/// <summary>Discount units of an item bought today.</summary>
		int ShopBought(Account a, int id)
		{
			int bought;
			if (a.shopDay != DateTime.Today)
			{
				a.shopDay = DateTime.Today;
				a.shopBought.Clear();
			}
			a.shopBought.TryGetValue(id, out bought);
			return bought;
		}

		/// <summary>
		/// Msg_Int3 {item, 1 full price or 2 discount, count}: paid in Gold if the item has a Gold
		/// price, else in Gems; a discount buys one at (int)(price * discount%), as UI_Shop shows it.
		/// R ID_Money or ID_Gift_Rmb (new total), for a discount the new ID_Shop, and ID_Item_Buy
		/// {item, new count}. Refused: ID_Item_Error 1 not sold (or none left today), ID_Money_error
		/// too little Gold or Gems, ID_Item_Error 2 (which the client shows no text for) a count below 1.
		/// </summary>
		void ShopBuy(Account a, Msg_Int3 m)
		{
			MallItem item;
			if (!tables.items.TryGetValue(m.x, out item) || !ForSale(item))
			{
				Send(a, MsgType.ID_Item_Error, 1, 0);
				return;
			}
			bool discount = m.y == 2;
			int count = discount ? 1 : m.z;
			int price = item.price > 0 ? item.price : item.rmb;
			if (discount)
			{
				if (!Discounted(item) || ShopBought(a, item.id) >= item.creditNum)
				{
					Send(a, MsgType.ID_Item_Error, 1, 0);
					return;
				}
				// UI_Shop.SetItem's discount price.
				price = (int)(price * item.discount * 0.01f);
			}
			if (count < 1)
			{
				Send(a, MsgType.ID_Item_Error, 2, 0);
				return;
			}
			int cost = price * count;
			if (item.price > 0)
			{
				if (a.money < cost)
				{
					Send(a, MsgType.ID_Money_error, null);
					return;
				}
				a.money -= cost;
				Send(a, MsgType.ID_Money, a.money, 0);
			}
			else
			{
				if (a.rmb < cost)
				{
					Send(a, MsgType.ID_Money_error, null);
					return;
				}
				a.rmb -= cost;
				Send(a, MsgType.ID_Gift_Rmb, a.rmb, 0);
			}
			if (discount)
			{
				a.shopBought[item.id] = ShopBought(a, item.id) + 1;
				SendStock(a, item);
			}
			BagPut(a, item.id, BagHeld(a, item.id) + count);
		}

		/// <summary>
		/// Uses one of an item held: what it gives (ID_AP with ID_Item_Get 6, ID_Buff, ID_Gift_Point,
		/// ID_Money, ID_Item_Get 3 with ID_Level_Up, or a gift's gold and fragments), the item's new
		/// count, then ID_Item_Use listing the items it gave. Refused: ID_Item_Error 3 not held or not
		/// usable, 4 an AP potion while AP is full.
		/// </summary>
		void BagUse(Account a, int id)
		{
			int[] use;
			if (BagHeld(a, id) < 1 || !itemUses.TryGetValue(id, out use))
			{
				Send(a, MsgType.ID_Item_Error, 3, 0);
				return;
			}
			Msg_ReInt2 gave = new Msg_ReInt2();
			if (use[0] == useAp)
			{
				if (a.ap >= MaxAp(a))
				{
					Send(a, MsgType.ID_Item_Error, 4, 0);
					return;
				}
				a.ap = Math.Min(MaxAp(a), a.ap + use[1]);
				Send(a, MsgType.ID_AP, a.ap, 0);
				Send(a, MsgType.ID_Item_Get, 6, use[1]);
			}
			else if (use[0] == useBuff)
			{
				AddBuff(a, use[1]);
			}
			else if (use[0] == usePoints)
			{
				a.friendPoints += use[1];
				Send(a, MsgType.ID_Friend_point, a.friendPoints, 0);
			}
			else if (use[0] == useGold)
			{
				a.money += shopRandom.Next(use[1], use[2] + 1);
				Send(a, MsgType.ID_Money, a.money, 0);
			}
			else if (use[0] == useExp)
			{
				ShopExp(a, use[1]);
			}
			else if (use[0] == useGift)
			{
				a.money += use[1];
				Send(a, MsgType.ID_Money, a.money, 0);
				BagPut(a, fragmentItem, BagHeld(a, fragmentItem) + use[2]);
				Msg_Int2 one = new Msg_Int2();
				one.id = fragmentItem;
				one.state = use[2];
				gave.msg.Add(one);
			}
			BagPut(a, id, BagHeld(a, id) - 1);
			Send(a, MsgType.ID_Item_Use, gave);
		}

		/// <summary>Sells one of an item held for its sale price: ID_Money, then its new count.
		/// Refused: ID_Item_Error 1 not held or not sellable.</summary>
		void BagSale(Account a, int id)
		{
			MallItem item;
			if (BagHeld(a, id) < 1 || !tables.items.TryGetValue(id, out item) || item.sale <= 0)
			{
				Send(a, MsgType.ID_Item_Error, 1, 0);
				return;
			}
			a.money += item.sale;
			Send(a, MsgType.ID_Money, a.money, 0);
			BagPut(a, id, BagHeld(a, id) - 1);
		}

		/// <summary>
		/// A gift pack (UI_Shop2: 902, 910-912) at its discount price in Gems, as UI_Shop2 shows it:
		/// ID_Gift_Rmb, its cards (ID_Card_Add), gold (ID_Money), exp, items (ID_Item_Buy), then
		/// ID_Recharge 3. Refused: ID_Recharge 1 the player never paid for Gems, 2 too few Gems.
		/// </summary>
		void PackBuy(Account a, int id)
		{
			ConBox box;
			MallItem item;
			if (!tables.boxes.TryGetValue(id, out box) || !tables.items.TryGetValue(id, out item) || a.paid <= 0)
			{
				Send(a, MsgType.ID_Recharge, 1, 0);
				return;
			}
			// UI_Shop2.SetRecharge's price.
			int price = (int)(item.rmb * item.discount * 0.01f);
			if (a.rmb < price)
			{
				Send(a, MsgType.ID_Recharge, 2, 0);
				return;
			}
			a.rmb -= price;
			Send(a, MsgType.ID_Gift_Rmb, a.rmb, 0);
			for (int i = 0; i < box.cardCount; i++)
			{
				Msg_Card card = a.AddCard(box.cardID);
				card.state = (int)MsgType.SCardEmpty;
				Send(a, MsgType.ID_Card_Add, card);
			}
			a.money += box.money;
			Send(a, MsgType.ID_Money, a.money, 0);
			ShopExp(a, box.exp);
			for (int i = 0; i < box.items.Count; i++)
			{
				if (box.items[i] != 0)
				{
					int n = shopRandom.Next(box.mins[i], box.maxs[i] + 1);
					BagPut(a, box.items[i], BagHeld(a, box.items[i]) + n);
				}
			}
			Send(a, MsgType.ID_Recharge, 3, 0);
		}

		/// <summary>A redeem code: its gift into the bag (ID_Item_Buy) and ID_Exchange 2; ID_Exchange 1
		/// a code this player used already, 3 no such code.</summary>
		void CodeRedeem(Account a, string code)
		{
			int gift;
			code = (code ?? string.Empty).Trim().ToUpperInvariant();
			if (!codes.TryGetValue(code, out gift))
			{
				Send(a, MsgType.ID_Exchange, 3, 0);
				return;
			}
			if (!a.codesUsed.Add(code))
			{
				Send(a, MsgType.ID_Exchange, 1, 0);
				return;
			}
			BagPut(a, gift, BagHeld(a, gift) + 1);
			Send(a, MsgType.ID_Exchange, 2, 0);
		}

		int BagHeld(Account a, int item)
		{
			int n;
			return a.bag.TryGetValue(item, out n) ? n : 0;
		}

		/// <summary>Sets an item's count and tells the client: ID_Item_Buy {item, count}, or ID_Item_Delete at 0.</summary>
		void BagPut(Account a, int item, int count)
		{
			if (count > 0)
			{
				a.bag[item] = count;
				Send(a, MsgType.ID_Item_Buy, item, count);
			}
			else
			{
				a.bag.Remove(item);
				Send(a, MsgType.ID_Item_Delete, item, 0);
			}
		}

		/// <summary>Exp from an item or a pack: ID_Item_Get 3 (the client's "Exp +n"), then the exp
		/// and any level it brings.</summary>
		void ShopExp(Account a, int exp)
		{
			Send(a, MsgType.ID_Item_Get, 3, exp);
			GainExp(a, exp);
		}
	}
}
