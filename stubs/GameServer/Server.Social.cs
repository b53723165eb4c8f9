// Stand-in for the game server's social part (group H): friends and friend requests, suggestions,
// greetings and friend points, world / private / horn chat, the chat shield, player profiles,
// mail between players, system compensation mail, the chat's item cheat, and the friends screen's
// view of the player's cards occupying other towns. It routes what one player sends another
// among the players it holds; an offline player gets what is kept for them at the next login.
using System;
using System.Collections.Generic;
using protoNet;

namespace GameServer
{
	public partial class Server
	{
		int nextMail = 1;
		/// <summary>Friend points a greeting to a friend earns the one who greets.</summary>
		const int helloPoints = 10;
		/// <summary>What one horn broadcast costs in premium currency (the item table has no horn).</summary>
		const int hornRmb = 5;
		/// <summary>The compensation a maintenance sends: one "Compensation Gift" (MallItem 903).</summary>
		const int compensationItem = 903;

		partial void RegisterSocial()
		{
			handlers[MsgType.ID_Friend_Want] = FriendWant;
			handlers[MsgType.ID_Friend_Add] = FriendAccept;
			handlers[MsgType.ID_Friend_Reject] = (c, body) =>
			{
				int id = Read<Msg_Int2>(body).id;
				c.account.friendWants.Remove(id);
				Send(c.account, MsgType.ID_Want_Delete, id, 0);
			};
			handlers[MsgType.ID_Friend_Delete] = FriendDelete;
			handlers[MsgType.ID_Friend_Push] = FriendSuggest;
			handlers[MsgType.ID_Player_Info] = (c, body) =>
			{
				int id = Read<Msg_Int2>(body).id;
				Account a = Find(id);
				if (a == null)
				{
					Send(c.account, MsgType.ID_Player_Error, id, 0);
					return;
				}
				Send(c.account, MsgType.ID_Player_Info, Profile(a));
			};
			handlers[MsgType.ID_Talk_World] = TalkWorld;
			handlers[MsgType.ID_Talk_Broadcast] = TalkBroadcast;
			handlers[MsgType.ID_Talk_Target] = TalkTarget;
			handlers[MsgType.ID_Shield] = (c, body) => c.account.shield = Read<Msg_Int2>(body).id == 1;
			handlers[MsgType.ID_Mail] = MailSend;
			handlers[MsgType.ID_Mail_Read] = (c, body) =>
			{
				Mail mail;
				if (c.account.mails.TryGetValue(Read<Msg_Int2>(body).id, out mail))
				{
					mail.read = true;
				}
			};
			handlers[MsgType.ID_Mail_Delete] = MailDelete;
			handlers[MsgType.ID_BuChang] = Compensate;
			handlers[MsgType.ID_TestAdd] = (c, body) =>
			{
				Msg_Int2 m = Read<Msg_Int2>(body);
				if (tables.items.ContainsKey(m.id) && m.state > 0)
				{
					BagPut(c.account, m.id, BagHeld(c.account, m.id) + m.state);
				}
			};
			handlers[MsgType.ID_Want_OccInfo] = (c, body) =>
			{
				int owner = Read<Msg_Int2>(body).id;
				Occupation o = occupations.Find(x => x.occupier == c.account && x.owner.id == owner);
				if (o == null)
				{
					Send(c.account, MsgType.ID_Player_Error, owner, 0);
					return;
				}
				Send(c.account, MsgType.ID_Want_OccInfo, TownFriend(o.owner, c.account.cards[o.card]));
			};
			onLogin.Add(SocialLogin);
			// A reconnect (after a maintenance, say) gets the mail that came while it was away.
			Action<Conn, byte[]> useName = handlers[MsgType.ID_Use_Name];
			handlers[MsgType.ID_Use_Name] = (c, body) =>
			{
				useName(c, body);
				if (c.account != null)
				{
					PushMail(c.account, false);
				}
			};
		}

		void SocialLogin(Account a)
		{
			a.seen = DateTime.Now;
			foreach (int id in a.friends)
			{
				Send(a, MsgType.ID_Friend_Add, Profile(Find(id)));
			}
			foreach (int id in a.friendWants)
			{
				Send(a, MsgType.ID_Friend_Want, Profile(Find(id)));
			}
			PushMail(a, true);
			Send(a, MsgType.ID_Friend_point, a.friendPoints, 0);
		}

		/// <summary>What the client shows of a player: level, team power, leader card, friends, last online.</summary>
		public Msg_Friend Profile(Account a)
		{
			Msg_Friend f = new Msg_Friend();
			f.id = a.id;
			f.name = a.nick;
			f.lv = a.lv;
			f.sign = a.sign;
			f.nowfriend = a.friends.Count;
			f.uptime = a.conn != null ? 0 : (int)(DateTime.Now - a.seen).TotalSeconds;
			f.townlv = a.townLv;
			foreach (int id in a.team.Values)
			{
				f.power += CardPower(a.cards[id]);
			}
			f.card = a.team.Count > 0 ? a.cards[a.team[1]] : new List<Msg_Card>(a.cards.Values)[0];
			return f;
		}

		/// <summary>How many friends a player may have: VGet.Player_Friend, baseFriend + lv / 2.</summary>
		int FriendCap(Account a)
		{
			return tables.player.baseFriend + a.lv / 2;
		}

		/// <summary>
		/// A friend request. No such player (or oneself): ID_Friend_Search, nothing found. Either
		/// list full: ID_Friend_Error 1. Else the request waits in the other's requests.
		/// </summary>
		void FriendWant(Conn c, byte[] body)
		{
			Account me = c.account;
			int id = Read<Msg_Int2>(body).id;
			Account to = Find(id);
			if (to == null || to == me)
			{
				Send(me, MsgType.ID_Friend_Search, id, 0);
				return;
			}
			if (me.friends.Contains(to.id))
			{
				return;
			}
			if (me.friends.Count >= FriendCap(me) || to.friends.Count >= FriendCap(to))
			{
				Send(me, MsgType.ID_Friend_Error, to.id, 1);
				return;
			}
			if (!to.friendWants.Contains(me.id))
			{
				to.friendWants.Add(me.id);
			}
			Send(to, MsgType.ID_Friend_Want, Profile(me));
		}

		/// <summary>Accepting a request: both become friends, the request goes. A full list: ID_Friend_Error 1.</summary>
		void FriendAccept(Conn c, byte[] body)
		{
			Account me = c.account;
			int id = Read<Msg_Int2>(body).id;
			Account from = Find(id);
			if (from != null && me.friendWants.Contains(id) && !me.friends.Contains(id))
			{
				if (me.friends.Count >= FriendCap(me) || from.friends.Count >= FriendCap(from))
				{
					Send(me, MsgType.ID_Friend_Error, id, 1);
					return;
				}
				me.friends.Add(id);
				from.friends.Add(me.id);
				if (from.friendWants.Remove(me.id))
				{
					Send(from, MsgType.ID_Want_Delete, me.id, 0);
				}
				Send(me, MsgType.ID_Friend_Add, Profile(from));
				Send(from, MsgType.ID_Friend_Add, Profile(me));
			}
			me.friendWants.Remove(id);
			Send(me, MsgType.ID_Want_Delete, id, 0);
		}

		/// <summary>Ends a friendship on both sides; not a friend: ID_Friend_Error 2.</summary>
		void FriendDelete(Conn c, byte[] body)
		{
			Account me = c.account;
			int id = Read<Msg_Int2>(body).id;
			if (!me.friends.Remove(id))
			{
				Send(me, MsgType.ID_Friend_Error, id, 2);
				return;
			}
			Account other = Find(id);
			other.friends.Remove(me.id);
			Send(me, MsgType.ID_Friend_Delete, id, 0);
			Send(other, MsgType.ID_Friend_Delete, me.id, 0);
		}

		/// <summary>Up to ten players who are not yet friends: online first, then the nearest in level.</summary>
		void FriendSuggest(Conn c, byte[] body)
		{
			Account me = c.account;
			List<Account> all = new List<Account>();
			foreach (Account a in accounts.Values)
			{
				if (a != me && a.country >= 0 && !me.friends.Contains(a.id))
				{
					all.Add(a);
				}
			}
			all.Sort((x, y) =>
			{
				int on = (y.conn != null).CompareTo(x.conn != null);
				return on != 0 ? on : Math.Abs(x.lv - me.lv).CompareTo(Math.Abs(y.lv - me.lv));
			});
			for (int i = 0; i < all.Count && i < 10; i++)
			{
				Send(me, MsgType.ID_Friend_Push, Profile(all[i]));
			}
			Send(me, MsgType.ID_Friend_PushOver, null);
		}

		/// <summary>A world line "tag#text" to every player online, save those who shield world chat.</summary>
		void TalkWorld(Conn c, byte[] body)
		{
			string text = Read<Msg_Int_Str>(body).name;
			if (string.IsNullOrEmpty(text) || text.IndexOf('#') < 0)
			{
				return;
			}
			foreach (Account a in accounts.Values)
			{
				if (a == c.account || !a.shield)
				{
					Send(a, MsgType.ID_Talk_World, Line(c.account.id, c.account.nick, text));
				}
			}
		}

		/// <summary>A horn: costs hornRmb (ID_Gift_Rmb, the new total); too little: ID_Talk_Error 1.</summary>
		void TalkBroadcast(Conn c, byte[] body)
		{
			Account me = c.account;
			string text = Read<Msg_Int_Str>(body).name;
			if (me.rmb < hornRmb)
			{
				Send(me, MsgType.ID_Talk_Error, 1, text);
				return;
			}
			me.rmb -= hornRmb;
			Send(me, MsgType.ID_Gift_Rmb, me.rmb, 0);
			foreach (Account a in accounts.Values)
			{
				Send(a, MsgType.ID_Talk_Broadcast, Line(me.id, me.nick, text));
			}
		}

		/// <summary>A private line, echoed to its sender; the other offline: ID_Talk_Error 0.</summary>
		void TalkTarget(Conn c, byte[] body)
		{
			Msg_Int_Str2 m = Read<Msg_Int_Str2>(body);
			Account to = Find(m.id);
			if (to == null || to.conn == null)
			{
				Send(c.account, MsgType.ID_Talk_Error, 0, m.name);
				return;
			}
			Send(to, MsgType.ID_Talk_Target, Line(c.account.id, c.account.nick, m.state));
			Send(c.account, MsgType.ID_Talk_Target, Line(to.id, c.account.nick, m.state));
		}

		static Msg_Int_Str2 Line(int id, string name, string text)
		{
			Msg_Int_Str2 m = new Msg_Int_Str2();
			m.id = id;
			m.name = name;
			m.state = text;
			return m;
		}

		/// <summary>
		/// A player's mail; "#hello#" is a greeting, which to a friend earns friend points
		/// (ID_Friend_point, the new total). A player cannot send a system mail ("#sys#").
		/// </summary>
		void MailSend(Conn c, byte[] body)
		{
			Msg_Mail m = Read<Msg_Mail>(body);
			Account me = c.account;
			Account to = Find(m.toid);
			if (to == null || m.title == "#sys#" || string.IsNullOrEmpty(m.title))
			{
				return;
			}
			Deliver(to, 1, m.title, m.msg ?? string.Empty, me);
			if (m.title == "#hello#" && me.friends.Contains(to.id))
			{
				me.friendPoints += helloPoints;
				Send(me, MsgType.ID_Friend_point, me.friendPoints, 0);
			}
		}

		/// <summary>Puts a mail in the inbox and, if its owner is online, sends it as new.</summary>
		public void Deliver(Account to, int type, string title, string msg, Account from)
		{
			Mail mail = new Mail();
			mail.id = nextMail++;
			mail.type = type;
			mail.title = title;
			mail.msg = msg;
			mail.from = from;
			mail.sent = DateTime.Now;
			to.mails[mail.id] = mail;
			PushMail(to, false);
		}

		/// <summary>The mail not yet sent to the client (all of it at a login), with the unread ids first.</summary>
		void PushMail(Account a, bool all)
		{
			if (a.conn == null)
			{
				return;
			}
			List<string> unread = new List<string>();
			foreach (Mail mail in a.mails.Values)
			{
				if (!mail.read && (all || !mail.pushed))
				{
					unread.Add("" + mail.id);
				}
			}
			if (unread.Count > 0)
			{
				Send(a, MsgType.ID_Mail_New, unread.Count, string.Join("|", unread));
			}
			foreach (Mail mail in a.mails.Values)
			{
				if (all || !mail.pushed)
				{
					Msg_Mail m = new Msg_Mail();
					m.id = mail.id;
					m.type = mail.type;
					m.title = mail.title;
					m.msg = mail.msg;
					m.time = (int)(DateTime.Now - mail.sent).TotalSeconds;
					m.from = mail.from != null ? mail.from.nick : "System";
					m.fromid = mail.from != null ? mail.from.id : 0;
					m.toid = a.id;
					Send(a, MsgType.ID_Mail, m);
					mail.pushed = true;
				}
			}
		}

		/// <summary>Deletes a mail; a compensation mail goes only when claimed.</summary>
		void MailDelete(Conn c, byte[] body)
		{
			int id = Read<Msg_Int2>(body).id;
			Mail mail;
			if (c.account.mails.TryGetValue(id, out mail) && mail.title != "#sys#")
			{
				c.account.mails.Remove(id);
				Send(c.account, MsgType.ID_Mail_Delete, id, 0);
			}
		}

		/// <summary>
		/// After a maintenance every player gets a system mail "time|count|item" (as UI_ReadMail
		/// shows it: %a the time, %b the count, %c the item's name) to claim.
		/// </summary>
		public void Maintenance(DateTime at)
		{
			lock (gate)
			{
				foreach (Account a in accounts.Values)
				{
					Deliver(a, 2, "#sys#", at.ToString("MM-dd HH:mm") + "|1|" + compensationItem, null);
				}
			}
		}

		/// <summary>
		/// Claims the compensation of system mail z, as the mail says (x its item, y its count): the
		/// item into the bag (ID_Item_Buy, the new total), ID_BuChang {count, item}, and the mail is
		/// deleted.
		/// </summary>
		void Compensate(Conn c, byte[] body)
		{
			Msg_Int3 m = Read<Msg_Int3>(body);
			int id = m.z;
			Mail mail;
			if (!c.account.mails.TryGetValue(id, out mail) || mail.title != "#sys#")
			{
				return;
			}
			string[] part = mail.msg.Split('|');
			int count = int.Parse(part[1]);
			int item = int.Parse(part[2]);
			if (m.x != item || m.y != count)
			{
				return;
			}
			BagPut(c.account, item, BagHeld(c.account, item) + count);
			Send(c.account, MsgType.ID_BuChang, count, item);
			c.account.mails.Remove(id);
			Send(c.account, MsgType.ID_Mail_Delete, id, 0);
		}
	}
}
