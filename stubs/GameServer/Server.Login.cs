// Login, reconnect and the tutorial's first requests.
using System;
using System.Collections.Generic;
using protoNet;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>The two cards each country gives, as UI_ChoiceForces shows them.</summary>
		static readonly Dictionary<int, int[]> countryCards = new Dictionary<int, int[]>
		{
			{ 1, new int[] { 1033, 2016 } },
			{ 2, new int[] { 1029, 2008 } },
			{ 3, new int[] { 1012, 2025 } },
			{ 4, new int[] { 1035, 2031 } },
		};
		const int startMoney = 1000;
		const int startRmb = 100;
		const string password = "test";

		void RegisterLogin()
		{
			handlers[MsgType.ID_User_Login] = Login;
			handlers[MsgType.ID_Use_Name] = UseName;
			handlers[MsgType.ID_MyNick] = (c, body) =>
			{
				Msg_Int_Str m = Read<Msg_Int_Str>(body);
				c.account.nick = m.name;
				Send(c.account, MsgType.ID_MyNick, c.account.id, m.name);
			};
			handlers[MsgType.ID_Country] = Country;
			handlers[MsgType.ID_First_Load] = (c, body) => c.account.tutorial = false;
		}

		/// <summary>
		/// Msg_Int_Str2 {0, login name, password}. Refused: code 1 for a bad name or password,
		/// 2 when the account is already playing on another connection.
		/// </summary>
		void Login(Conn c, byte[] body)
		{
			Msg_Int_Str2 m = Read<Msg_Int_Str2>(body);
			Account a;
			if (string.IsNullOrEmpty(m.name) || m.state != password)
			{
				Refuse(c, 1);
				return;
			}
			if (accounts.TryGetValue(m.name, out a) && a.conn != null && a.conn != c && a.conn.socket.Connected)
			{
				Refuse(c, 2);
				return;
			}
			if (a == null)
			{
				a = new Account();
				a.id = 10001 + accounts.Count;
				a.login = m.name;
				a.money = startMoney;
				a.rmb = startRmb;
				a.ap = MaxAp(a);
				foreach (ConCard card in tables.cards.Values)
				{
					if (card.star == 1 && a.cards.Count < 3)
					{
						a.AddCard(card.id);
					}
				}
				accounts[m.name] = a;
			}
			a.conn = c;
			c.account = a;
			Send(a, MsgType.ID_Use_Name, a.id, a.login);
			if (a.tutorial)
			{
				Send(a, MsgType.ID_First_Load, null);
			}
			Send(a, MsgType.ID_MyInfo, a.Info());
			foreach (Msg_Card card in a.cards.Values)
			{
				Send(a, MsgType.ID_Card_Add, card);
			}
			SendTeam(a);
			for (int tier = 1; tier <= 3; tier++)
			{
				Send(a, MsgType.ID_Scene_Now, tier, a.sceneId[tier], a.scenePass[tier]);
			}
			Send(a, MsgType.ID_Country_OK, a.country, 0);
			Send(a, MsgType.ID_Max_AP, MaxAp(a), 0);
			Send(a, MsgType.ID_AP, a.ap, a.ap > 0 ? 0 : 1);
			foreach (Action<Account> push in onLogin)
			{
				push(a);
			}
			Send(a, MsgType.ID_Change_Scene, null);
		}

		void Refuse(Conn c, int code)
		{
			Account stranger = new Account();
			stranger.conn = c;
			Send(stranger, MsgType.ID_User_Login, code, 0);
		}

		/// <summary>
		/// A reconnect: the connection takes up the named account again.
		/// </summary>
		void UseName(Conn c, byte[] body)
		{
			Msg_Int_Str2 m = Read<Msg_Int_Str2>(body);
			Account a;
			if (!accounts.TryGetValue(m.name, out a) || m.state != password)
			{
				Refuse(c, 1);
				return;
			}
			a.conn = c;
			c.account = a;
			Send(a, MsgType.ID_Use_Name, a.id, a.login);
		}

		void Country(Conn c, byte[] body)
		{
			Msg_Int2 m = Read<Msg_Int2>(body);
			Account a = c.account;
			int[] given;
			if (a.country < 0 && countryCards.TryGetValue(m.id, out given))
			{
				a.country = m.id;
				a.team.Clear();
				foreach (int itemid in given)
				{
					Msg_Card card = a.AddCard(itemid);
					a.team[a.team.Count + 1] = card.id;
					card.state = (int)MsgType.SCardTeam;
					Send(a, MsgType.ID_Card_Add, card);
				}
				SendTeam(a);
			}
			Send(a, MsgType.ID_Country_OK, a.country, 0);
		}

		public void SendTeam(Account a)
		{
			Msg_ReInt2 m = new Msg_ReInt2();
			foreach (KeyValuePair<int, int> p in a.team)
			{
				Msg_Int2 i = new Msg_Int2();
				i.id = p.Key;
				i.state = p.Value;
				m.msg.Add(i);
			}
			Send(a, MsgType.ID_Team_Pos, m);
		}

		/// <summary>The player's AP cap, as the client's VGet.Player_AP counts it.</summary>
		public int MaxAp(Account a)
		{
			return 100 + tables.player.ap * a.lv;
		}
	}
}
