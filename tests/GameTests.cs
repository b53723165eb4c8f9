using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using protoNet;
using Xunit;
using Xunit.Abstractions;

// Group I: the bonus games' hub, modes 1-6 and the mid-autumn rewards.
public class GameTests
{
	readonly ITestOutputHelper output;
	public GameTests(ITestOutputHelper output) { this.output = output; }

	static GameServer.Account Player(Play play, string name, int lv)
	{
		GameServer.Account a = play.NewPlayer(name, "btn1");
		a.tutorial = false;
		a.rewardDay = DateTime.Today;
		a.lv = lv;
		foreach (Msg_Card c in a.cards.Values) c.lv = 30;
		play.LogIn();
		play.WaitFor("[UI_Main]");
		return a;
	}

	/// <summary>
	/// One move on the board that lines up three: a piece dragged onto its right or lower
	/// neighbour, as press, drag (the neighbour's screen pixel) and release.
	/// </summary>
	static string[] Move(string shown)
	{
		Dictionary<int, string> b = new Dictionary<int, string>();
		foreach (Match m in Regex.Matches(shown, @"^  (\d\d)/group/bg \((btn\d+)", RegexOptions.Multiline))
		{
			b[int.Parse(m.Groups[1].Value)] = m.Groups[2].Value;
		}
		int from = 11, to = 12;
		foreach (int s in b.Keys)
		{
			foreach (int t in new int[] { s + 1, s + 10 })
			{
				if (b.ContainsKey(t) && b[s] != b[t] && (Lines(b, s, t) || Lines(b, t, s)))
				{
					from = s;
					to = t;
				}
			}
		}
		return new string[] { "press " + from, "drag " + (62.5 + (to % 10 - 1) * 103) + " " + (440 - (to / 10 - 1) * 96), "release", "wait 4" };
	}

	/// <summary>Whether the piece of slot s, moved to slot t (swapped), is three in a line there.</summary>
	static bool Lines(Dictionary<int, string> b, int s, int t)
	{
		string p = b[s];
		Func<int, bool> same = k => k != s && b.ContainsKey(k) && (k == t ? false : b[k] == p) || k == s && b[t] == p;
		return (same(t - 1) && same(t - 2)) || (same(t + 1) && same(t + 2)) || (same(t - 1) && same(t + 1))
			|| (same(t - 10) && same(t - 20)) || (same(t + 10) && same(t + 20)) || (same(t - 10) && same(t + 10));
	}

	[Fact]
	public void Explore()
	{
		using (Play play = new Play("i1"))
		{
			GameServer.Account a = Player(play, "Ivy", 40);
			play.Run("click btnGame", "wait 1");
			output.WriteLine(play.Shown);
			play.Run("click btnEnter#1", "wait 1");
			output.WriteLine(play.Shown);
			play.Run("click btnFight", "wait 1");
			output.WriteLine(play.Shown);
			play.Run("click item(Clone)", "click btnChoose", "wait 1");
			output.WriteLine(play.Shown);
			play.Run("click btnFight", "wait 2");
			output.WriteLine(play.Shown);
			for (int i = 0; i < 20 && !play.Shown.Contains("[UI_Victory]"); i++)
				play.Run(Move(play.Shown));
			play.Wait(2);
			output.WriteLine(play.Shown);
			play.Run("click btnNext2", "wait 2");
			output.WriteLine(play.Shown);
		}
	}
}
