// Group H's part of a player of the server stand-in: friends, requests, mail, chat settings.
using System;
using System.Collections.Generic;
using protoNet;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>Friends by id, both ways: a friendship is in each player's set.</summary>
		public readonly List<int> friends = new List<int>();
		/// <summary>Ids of the players who asked this one to be a friend, oldest first.</summary>
		public readonly List<int> friendWants = new List<int>();
		/// <summary>The inbox by mail id; a mail stays until deleted (a claimed compensation is deleted).</summary>
		public readonly SortedDictionary<int, Mail> mails = new SortedDictionary<int, Mail>();
		/// <summary>World chat shielded (UI_Chat btnShield): other players' world lines are not sent.</summary>
		public bool shield;
		/// <summary>When the player last logged in; "last online" of an offline player counts from it.</summary>
		public DateTime seen = DateTime.Now;
	}

	/// <summary>One mail in an inbox.</summary>
	public class Mail
	{
		public int id;
		/// <summary>1 from a player, 2 from the system.</summary>
		public int type;
		public string title;
		public string msg;
		public Account from;
		public DateTime sent;
		public bool read;
		/// <summary>Sent to the client since its login.</summary>
		public bool pushed;
	}
}
