/*
 * Tests for signing in, per-user save slots, reset and the leaderboards, driven through the Play
 * harness with a faked sign-in and a faked score server. SignedIn writes the fake user id, name
 * and friend list into static FB fields, then builds a Play and taps CONNECT, so these fields must
 * be set before the tap. Passing an earlier play's Data to a new Play starts again on the same
 * saved files, which is how a second user or a later session is simulated on one device.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Parse;
using Xunit;

public class SignInTests
{
	/// <summary>
	/// The display name is derived from the id, so "1001" signs in as "Name1001", which is the row
	/// the leaderboard test looks for.
	/// </summary>
	static Play SignedIn(string id, string data = null, params string[] friends)
	{
		FB.TestUserId = id;
		FB.TestUserName = "Name" + id;
		FB.TestFriends = friends;
		Play play = new Play(data);
		play.Tap("CONNECT", 2);
		return play;
	}

	[Fact]
	public void SignInHidesConnectAndLogoutBringsItBack()
	{
		Play play = SignedIn("1001");
		Assert.True(ParseManager.UserLogged);
		Assert.DoesNotContain("CONNECT", play.Screen);
		play.Tap("settings.png");
		play.Tap("LOG OUT");
		play.Tap("OK");
		Assert.False(ParseManager.UserLogged);
		Assert.Contains("button \"CONNECT\"", play.Screen);

		// With no fake user id the next CONNECT fails, and the test expects an Error message
		// dialog while the user stays signed out.
		FB.TestUserId = null;
		play.Tap("CONNECT", 2);
		Assert.Contains("dialog UIDMessage", play.Screen);
		Assert.Contains("\"Error\"", play.Screen);
		Assert.False(ParseManager.UserLogged);
	}

	[Fact]
	public void AnotherUserOnTheDeviceGetsItsOwnSlotAndResetStartsAgain()
	{
		Play play = SignedIn("1001");
		// User 1001's 100 coins, the setting tapped next and the spent TimePlus hit are all
		// checked again when 1001 signs back in.
		GameManager.Instance.IncCoins = 100;
		play.Tap("settings.png");
		play.Tap("off.png", 0.2f);
		play.Tap("MENU");
		play.StartRound();
		play.Run("wait 16");
		// This spends 1001's TimePlus hit, so 1001 later has 0 while the new user 1002 starts with
		// 1.
		play.Tap("super01ready.png", 0.05f);

		// the player who signs in plays with their own hits, theme and coins
		Play other = SignedIn("1002", play.Data);
		Assert.Equal("1002", SaveManager.User.UserId);
		Assert.Equal(0, GameManager.Instance.coins);
		Assert.Equal(1, SuperHitManager.Instance.getSuperHitCount(SuperHitType.TimePlus));
		Assert.DoesNotContain("(dark)", other.Screen);
		// The second user's data lives in a file named "1" inside the shared data directory.
		Assert.True(File.Exists(Path.Combine(play.Data, "1")));
		// Reset takes 1002's 30 coins back to 0, while 1001 still has 100 afterwards, so reset
		// touched only the signed-in user's slot.
		GameManager.Instance.IncCoins = 30;
		other.Tap("settings.png");
		other.Tap("RESET");
		other.Tap("OK");
		Assert.Equal(0, GameManager.Instance.coins);

		Play again = SignedIn("1001", play.Data);
		Assert.Equal(100, GameManager.Instance.coins);
		Assert.Equal(0, SuperHitManager.Instance.getSuperHitCount(SuperHitType.TimePlus));
		Assert.Contains("(dark)", again.Screen);
	}

	[Fact]
	public void SignedOutResetOffersTheSignIn()
	{
		// The id is set but CONNECT is never tapped; confirming reset is what signs the user in.
		FB.TestUserId = "1003";
		Play play = new Play();
		play.Tap("settings.png");
		play.Tap("RESET");
		play.Tap("OK", 2);
		Assert.True(ParseManager.UserLogged);
	}

	static void Score(string fbId, string lb, int value, int daysAgo)
	{
		ParseObject s = new ParseObject("Score");
		s["fbId"] = fbId; s["name"] = "P" + fbId; s["lb"] = lb; s["value"] = value; s["date"] = ParseClient.Now.AddDays(-daysAgo);
		s.SaveAsync();
	}

	/// <summary>
	/// Only the seeded players' rows are counted, since their names start with "P"; the signed-in
	/// "Name1001" row is not.
	/// </summary>
	static int Rows(Play play)
	{
		return play.Screen.Split('\n').Count(l => l.StartsWith("leaderboard Label \"P"));
	}

	[Fact]
	public void LeaderboardPagesAndFiltersTheServersScoresAfterThePickerIsClosed()
	{
		// Thirty scores are seeded: ids "90" to "929" with values 100 to 129, the first ten dated
		// one day back and the rest twenty. So "929" (129) leads the all-time board and "99" (109)
		// leads the weekly one.
		ParseClient.Reset();
		for (int i = 0; i < 30; i++)
			Score("9" + i, "Time", 100 + i, i < 10 ? 1 : 20);
		// Only "90" is a friend, so the friends board shows one seeded row.
		Play play = SignedIn("1001", null, "90");
		// the board picker closed unused (back, X) leaves no trace on the next board
		play.Tap("SCORES");
		play.Run("back", "wait 1");
		Assert.DoesNotContain("Exception", play.Log.ToString());
		play.Tap("SCORES");
		play.Tap("X");
		play.StartRound();
		play.Drag(play.Set(3, 2, ItemType.Blue), play.Set(3, 3, ItemType.Blue));
		play.Run("wait 65");
		// the level-complete dialog's friends board, and the posts through the sign-in service
		play.Tap("fb_friends.png");
		Assert.Equal(1, Rows(play));
		Assert.Contains("\"P90\"", play.Screen);
		Assert.Contains("\"Name1001\"", play.Screen);
		play.Tap("X");
		foreach (string post in new[] { "SHARE", "INVITE", "CHALLENGE" })
			play.Tap(post);
		// Each of the three posts writes one request or feed line to the log.
		Assert.Equal(3, Regex.Matches(play.Log.ToString(), "Facebook (request|feed)").Count);
		Assert.False(UIDialogsManager.Instance.ExternalModalDialogShown);
		play.Tap("MENU", 2);
		play.Tap("SCORES");
		play.Tap("TIME");
		Assert.Contains("leaderboard Label \"P929\"", play.Screen);
		// Scrolling far down reaches the end of the loaded page, where MORE appears.
		GUILeaderboards.Instance.scrollPosition.y = 100000;
		play.Run("wait 0.1");
		Assert.Contains("\"MORE\"", play.Screen);
		play.Tap("MORE");
		GUILeaderboards.Instance.scrollPosition.y = 100000;
		play.Run("wait 0.1");
		Assert.Contains("\"Name1001\"", play.Screen);
		Assert.Contains("\"20\"", play.Screen);

		GUILeaderboards.Instance.scrollPosition.y = 0;
		// The weekly filter keeps only the ten recent scores, which fit on one page, so no MORE
		// appears.
		play.Tap("THIS WEEK");
		Assert.Contains("\"P99\"", play.Screen);
		Assert.DoesNotContain("\"P929\"", play.Screen);
		GUILeaderboards.Instance.scrollPosition.y = 100000;
		play.Run("wait 0.1");
		Assert.Contains("\"Name1001\"", play.Screen);
		Assert.DoesNotContain("\"MORE\"", play.Screen);
	}
}
