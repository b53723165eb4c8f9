/*
 * Drives the client through its friend, chat, mail and occupation screens as one logged-in player,
 * while Peer objects act as second players that talk straight to the test server. Each test builds
 * a Play scene and makes the scene's player with NewPlayer. It adds peers with Other, and calls
 * Befriend where a friendship is needed. Steps then alternate between UI actions through play.Run
 * and play.WaitFor, and peer sends with blocking peer.Get reads. Assertions check three sides: the
 * text the scene shows, the messages a peer receives and the account state found through
 * play.server.
 */
using System;
using protoNet;
using Xunit;

// Group H: friends, chat and mail between two players (the scene's player and a Peer).
public class SocialTests
{
	/// <summary>
	/// A new account through the tutorial to the main screen; the tutorial's later steps (groups
	/// C-G) are skipped to its last one, whose btnHide2 ends it as the game does.
	/// </summary>
	static GameServer.Account NewPlayer(Play play, string name)
	{
		play.NewPlayer(name, "btn1");
		// The tutorial state is forced straight to e_main_f after the first screens, so a single
		// btnHide2 click ends it. The false isNewPlayer confirms this, and the server account is
		// then found by the id the client now holds.
		UI_Begin.ChangeState(true, DataMng.s_instance.mUI["UI_Main"], UI_Begin.NewPlayerState.e_main_f);
		play.Wait(1);
		play.Run("click btnHide2");
		Assert.False(UI_Begin.isNewPlayer);
		return play.server.Find(UI_MyInfo.selfInfo.id);
	}

	/// <summary>A second player with a nick and a country (so that it is suggested).</summary>
	static Peer Other(Play play, string login, string nick)
	{
		Peer p = new Peer(play, login);
		Msg_Int_Str n = new Msg_Int_Str();
		n.name = nick;
		p.Send(MsgType.ID_MyNick, n);
		p.Send(MsgType.ID_Country, 2, 0);
		// Reading ID_Country_OK blocks until the server has handled both sends, so the peer has a
		// nick and a country before the test goes on.
		p.Get<Msg_Int2>(MsgType.ID_Country_OK);
		return p;
	}

	[Fact]
	public void FriendRequestsAcceptRejectSuggestAndDelete()
	{
		using (Play play = new Play("h1"))
		{
			GameServer.Account me = NewPlayer(play, "Ann");
			using (Peer bob = Other(play, "bob", "Bob"))
			using (Peer cid = Other(play, "cid", "Cid"))
			{
				// Cid asks first, so the request list opens showing Cid. Bob's request arrives
				// while the list is open and must appear without reopening it.
				cid.Send(MsgType.ID_Friend_Want, me.id, 0);
				play.Run("click btnFriend", "click btnwant");
				play.WaitFor("lbName: Cid");
				bob.Send(MsgType.ID_Friend_Want, me.id, 0);
				play.WaitFor("lbName: Bob");
				// btnLeave here rejects the first request, Cid's, so only Bob's stays shown.
				play.Run("click btnLeave");
				play.WaitFor("lbName: Bob");
				Assert.DoesNotContain("Cid", play.Shown);
				// btn1 accepts Bob, and the server reports this to Bob as ID_Friend_Add carrying
				// the accepting player's name.
				play.Run("click btn1");
				play.WaitFor("lbTip: " + Base.GetLocMsg("UI_Tip_addok"));
				Assert.Equal("Ann", bob.Get<Msg_Friend>(MsgType.ID_Friend_Add).name);
				play.Run("click btnfriend");
				play.WaitFor("lbName: Bob");
				// The count label fills %s with friends/limit, which reads 1/20 after one
				// acceptance.
				Assert.Contains("lbCount: " + Base.GetLocMsg("UI_Friend_count").Replace("%s", "1/20"), play.Shown);

				// A search for the id abc is refused with tip_id_error, and that dialog is closed
				// with btnOK before the suggestions list opens.
				play.Run("type Input/Label abc", "click btn5");
				play.WaitFor("txtMsg: " + Base.GetLocMsg("tip_id_error"));
				play.Run("click btnOK", "click btnpush");
				// Suggestions list Cid but not Bob, who is already a friend; btn1 sends Cid a
				// request naming Ann.
				play.WaitFor("lbName: Cid");
				Assert.DoesNotContain("lbName: Bob", play.Shown);
				play.Run("click btn1");
				Assert.Equal("Ann", cid.Get<Msg_Friend>(MsgType.ID_Friend_Want).name);

				// btnLeave in the friend list deletes Bob. Bob is told with the deleter's id, and
				// both accounts' friend lists end empty on the server.
				play.Run("click btnfriend", "click btnLeave");
				play.WaitFor("lbTip: " + Base.GetLocMsg("UI_Tip_delok"));
				Assert.Equal(me.id, bob.Get<Msg_Int2>(MsgType.ID_Friend_Delete).id);
				Assert.Empty(me.friends);
				Assert.Empty(play.server.accounts["bob"].friends);
			}
		}
	}

	/// <summary>Makes the peer a friend of the scene's player through a request the player accepts.</summary>
	static void Befriend(Play play, Peer p, GameServer.Account me, string login)
	{
		p.Send(MsgType.ID_Friend_Want, me.id, 0);
		// The pause lets the client receive the request. The acceptance is then sent straight
		// through NetSocket with the peer's server id rather than through the UI.
		play.Wait(0.5f);
		NetSocket.mSender.Send_Msg_Int2(MsgType.ID_Friend_Add, play.server.accounts[login].id, 0);
		// Reading the peer's ID_Friend_Add confirms the friendship exists, and the last pause lets
		// the client's own list catch up.
		p.Get<Msg_Friend>(MsgType.ID_Friend_Add);
		play.Wait(0.5f);
	}

	[Fact]
	public void GreetingEarnsPointsOnceACooldownAndProfilesOpen()
	{
		using (Play play = new Play("h2"))
		{
			GameServer.Account me = NewPlayer(play, "Ann");
			using (Peer bob = Other(play, "bob", "Bob"))
			using (Peer cid = Other(play, "cid", "Cid"))
			{
				Befriend(play, bob, me, "bob");
				// Cid's pending request gives the request list an entry for the profile checks
				// below.
				cid.Send(MsgType.ID_Friend_Want, me.id, 0);
				play.Run("click btnFriend");
				play.WaitFor("lbName: Bob");
				// Greeting a friend earns 10 friend points and reaches Bob as a mail titled
				// #hello#. A second greeting right after is refused with a tip naming 10, and the
				// points stay at 10.
				play.Run("click btn1");
				play.WaitFor("lbTip: " + Base.GetLocMsg("friendPoint") + "+10");
				Assert.Equal("#hello#", bob.Get<Msg_Mail>(MsgType.ID_Mail).title);
				play.Run("click btn1");
				play.WaitFor("lbTip: " + Base.GetLocMsg("UI_FriendTalk").Replace("%s", "10"));
				Assert.Equal(10, me.friendPoints);

				// Each list opens its own profile view: UI_PlayerInfo1 from friends,
				// UI_PlayerInfo2 from requests and UI_PlayerInfo3 from suggestions. In
				// UI_PlayerInfo2, btnAdd accepts Cid and empties friendWants.
				play.Run("click btnInfo");
				play.WaitFor("[UI_PlayerInfo1]");
				Assert.Contains("lbName: [fff000]" + Base.GetLocMsg("UI_name") + "[-]Bob", play.Shown);
				play.Run("click btnExit", "click btnwant", "click btnInfo");
				play.WaitFor("[UI_PlayerInfo2]");
				play.Run("click btnAdd");
				Assert.Empty(me.friendWants);
				play.Run("click btnExit", "click btnpush");
				play.WaitFor("lbName: Cid");
				play.Run("click btnIcon");
				play.WaitFor("[UI_PlayerInfo3]");
				Assert.Contains("[-]Cid", play.Shown);
			}
		}
	}

	[Fact]
	public void ChatWorldHornPrivateShieldShownCardsAndCheat()
	{
		using (Play play = new Play("h3"))
		{
			GameServer.Account me = NewPlayer(play, "Ann");
			// Bob is kept out of a using block because disposing him partway through is what takes
			// the whisper target offline.
			Peer bob = Other(play, "bob", "Bob");
			Befriend(play, bob, me, "bob");
			play.Run("click btnChat");
			Msg_Int_Str line = new Msg_Int_Str();
			// World lines carry a world# or card# prefix; card# lists card ids split by |, here
			// 1033 and 2016.
			line.name = "world#look";
			bob.Send(MsgType.ID_Talk_World, line);
			line.name = "card#1033|2016";
			bob.Send(MsgType.ID_Talk_World, line);
			play.WaitFor("展示了");
			// Clicking the shown-cards line, the second chat entry, opens a view naming both
			// cards.
			play.Run("click ChatWindow/New Game Object#2");
			play.WaitFor("lbName: " + DataMng.mCardDic[2016].name);
			Assert.Contains("lbName: " + DataMng.mCardDic[1033].name, play.Shown);
			play.Run("click btnExit", "type Input/Label hello all", "click btnSend");
			play.WaitFor("[FFF000]Ann[-]:hello all");
			// Bob receives Ann's line with its world# prefix in state.
			Assert.Equal("world#hello all", bob.Get<Msg_Int_Str2>(MsgType.ID_Talk_World).state);

			int rmb = me.rmb;
			// With the checkbox on, the line goes out as a horn. It costs 5 rmb, taken on both the
			// server account and the client's own info, and it shows in NList as a system line.
			play.Run("toggle Checkbox on", "type Input/Label big news", "click btnSend");
			play.WaitFor("NList/Label: " + Base.GetLocMsg("system") + ":big news");
			Assert.Equal(rmb - 5, me.rmb);
			Assert.Equal(rmb - 5, UI_MyInfo.selfInfo.rmb);

			// Shield on sets the server account's shield flag, so Bob's next world line is not
			// shown; the one-second wait gives it time to arrive if it were going to.
			play.Run("click btnShield");
			Assert.Contains("btnShield/Label: " + Base.GetLocMsg("UI_Chat_yes"), play.Shown);
			line.name = "world#anyone?";
			bob.Send(MsgType.ID_Talk_World, line);
			play.Wait(1);
			Assert.True(me.shield);
			Assert.DoesNotContain("anyone?", play.Shown);

			// btnWho lists players, and its first item is Bob, the only other one; btnChat then
			// makes him the whisper target. Bob gets ID_Talk_Target with Ann's id and the text.
			play.Run("click btnself", "click btnWho", "click NList1/UIGrid/Item(Clone)", "click btnChat");
			play.Run("type Input/Label psst", "click btnSend");
			play.WaitFor("Ann" + Base.GetLocMsg("talk_to") + "psst");
			Assert.Contains("ChatWindow/New Game Object: Ann" + Base.GetLocMsg("talk_to") + "psst\n", play.Shown);
			Msg_Int_Str2 got = bob.Get<Msg_Int_Str2>(MsgType.ID_Talk_Target);
			Assert.Equal(me.id, got.id);
			Assert.Equal("psst", got.state);
			// A world line clicked makes its sender the one whispered to.
			play.Run("click btnworld", "click ChatWindow/New Game Object", "click btnself");
			play.Run("type Input/Label back to you", "click btnSend");
			play.WaitFor("Ann" + Base.GetLocMsg("talk_to") + "back to you");
			Assert.Equal("back to you", bob.Get<Msg_Int_Str2>(MsgType.ID_Talk_Target).state);
			// Once Bob disconnects, a whisper to him fails with UI_Chat_err.
			bob.Dispose();
			play.Wait(0.5f);
			play.Run("type Input/Label still there?", "click btnSend");
			play.WaitFor("lbTip: " + Base.GetLocMsg("UI_Chat_err"));

			// The @add:item,count chat line puts 3 of item 101 into both the server bag and the
			// client's bag list.
			play.Run("type Input/Label @add:101,3", "click btnSend");
			play.Until(() => UI_Bag.mBagList.ContainsKey(101));
			Assert.Equal(3, me.bag[101]);
			Assert.Equal(3, UI_Bag.mBagList[101]);
		}
	}

	[Fact]
	public void MailReadReplyDeleteAndClaimCompensation()
	{
		using (Play play = new Play("h4"))
		{
			GameServer.Account me = NewPlayer(play, "Ann");
			using (Peer bob = Other(play, "bob", "Bob"))
			{
				// A type 1 mail with a plain title is a player's mail, and its list entry shows
				// the mail_new icon until it is opened.
				Msg_Mail m = new Msg_Mail();
				m.toid = me.id;
				m.type = 1;
				m.title = "Hi";
				m.msg = "Team up?";
				bob.Send(MsgType.ID_Mail, m);
				play.Run("click btnMail");
				play.WaitFor("lbTitle: " + Base.GetLocMsg("mail_title") + "Hi");
				Assert.Contains("icon (mail_new)", play.Shown);
				play.Run("click btnOpen");
				play.WaitFor("lbContent: Team up?");
				// Opening the mail marks it read on the server account.
				Assert.True(me.mails[1].read);
				// A reply with an empty title and content is refused with UI_mail_error; once
				// filled in, it reaches Bob with Ann as the sender.
				play.Run("click btn2", "click btnSend");
				play.WaitFor("lbTip: " + Base.GetLocMsg("UI_mail_error"));
				play.Run("type inputTitle/Label Re", "type inputContent/Label Sure", "click btnSend");
				Msg_Mail reply = bob.Get<Msg_Mail>(MsgType.ID_Mail);
				Assert.Equal("Sure", reply.msg);
				Assert.Equal("Ann", reply.from);
				play.WaitFor("lbFrom: " + Base.GetLocMsg("mail_from") + "Bob");
				// btn1 in the opened mail deletes it, which leaves the list empty.
				play.Run("click btnOpen", "click btn1");
				play.WaitFor("[UI_MailList]");
				Assert.DoesNotContain("lbTitle", play.Shown);

				// A call for help read after a player's mail: its buttons do not delete it.
				m.title = "#help#";
				m.msg = string.Empty;
				bob.Send(MsgType.ID_Mail, m);
				play.WaitFor("lbTitle: " + Base.GetLocMsg("mail_title") + Base.GetLocMsg("UI_Town_M1"));
				play.Run("click btnOpen", "click btn1", "wait 0.5");
				Assert.Contains("lbContent: " + Base.GetLocMsg("UI_Town_MM"), play.Shown);
				Assert.Single(me.mails);
				play.Run("click btnExit");
				// Closing the mail shows the read icon, and only btnDelete removes it.
				play.WaitFor("isRead (mail_read)");
				play.Run("click btnDelete");
				play.WaitGone("lbTitle");
			}

			// Maintenance at a fixed time sends Ann a compensation mail whose content shows that
			// time as 05-01 08:30.
			play.server.Maintenance(new DateTime(2024, 5, 1, 8, 30, 0));
			play.WaitFor("lbTitle: " + Base.GetLocMsg("mail_title") + Base.GetLocMsg("UI_Mail_sys0"));
			// An unclaimed compensation mail is not deleted: btnDelete only shows UI_Mail_sys6.
			play.Run("click btnDelete");
			play.WaitFor("lbTip: " + Base.GetLocMsg("UI_Mail_sys6"));
			play.Run("click btnOpen");
			play.WaitFor("lbContent: Compensation (05-01 08:30): Compensation Gift x1.");
			// Claiming with btn2 puts one of item 903 into the bag and removes the mail.
			play.Run("click btn2");
			play.WaitFor("txtMsg: Compensation received: Compensation Gift x1.");
			Assert.Equal(1, me.bag[903]);
			Assert.Empty(me.mails);
			Assert.Contains("[UI_MailList]", play.Shown);
		}
	}

	[Fact]
	public void OccupiedTownShowsItsOwnerAndReleasesAfterAsking()
	{
		using (Play play = new Play("h5"))
		{
			GameServer.Account me = NewPlayer(play, "Ann");
			using (Peer bob = Other(play, "bob", "Bob"))
			{
				// Builds an occupation that is already running: the card at team[2] is stationed
				// in Bob's town, started 200 seconds ago so the countdown has already run down.
				GameServer.Occupation stay = new GameServer.Occupation();
				stay.occupier = me;
				stay.owner = play.server.accounts["bob"];
				stay.card = me.team[2];
				// The card's state is saved so the release can be checked to restore it; 2 is the
				// state a stationed card shows.
				stay.cardState = me.cards[stay.card].state;
				stay.start = DateTime.Now.AddSeconds(-200);
				play.server.occupations.Add(stay);
				me.cards[stay.card].state = 2;
				me.rewardDay = DateTime.Today;
				// The game is restarted and logged in again, so the client learns of the
				// occupation through login.
				play.StartGame();
				play.Wait(3);
				play.Run("click btnLogin");
				play.WaitFor("[UI_Main]");
				play.Run("click btnFriend", "click btnoccupy");
				play.WaitFor("lbName: Bob");
				play.WaitFor("lbTime: 1:56:");
				play.Run("click btnInfo");
				play.WaitFor("[UI_PlayerInfo4]");
				play.Run("click btnExit");
				play.WaitFor("lbName: Bob");
				// btnLeave asks before releasing. After OK, the server drops the occupation, the
				// client's card regains its saved state and Bob leaves the list.
				play.Run("click btnLeave");
				play.WaitFor("txtMsg: " + Base.GetLocMsg("UI_Town_ask"));
				play.Run("click btnOK");
				play.Until(() => play.server.occupations.Count == 0 && UI_Bag.mCardList[stay.card].state == stay.cardState);
				Assert.Empty(play.server.occupations);
				Assert.Equal(stay.cardState, UI_Bag.mCardList[stay.card].state);
				play.WaitGone("lbName: Bob");
			}
		}
	}
}
