/*
 * Tests for the super hits: what each one clears or adds, how charging resumes after a restart,
 * how spent counts persist and can be bought back, and how a broken settings file is handled. The
 * slot hits are used by tapping their ready image and then a board piece; the others are activated
 * through SuperHitManager by Hit, which turns the score gained into a piece count at 10 points a
 * piece.
 */
using System;
using System.IO;
using Xunit;

public class SuperHitTests
{
	static int Count(Play play, SuperHitType type)
	{
		return SuperHitManager.Instance.getSuperHitCount(type);
	}

	[Fact]
	public void TimePlusAddsFiveSecondsAtOnce()
	{
		Play play = new Play();
		play.StartRound();
		play.Run("wait 13");
		// TimePlus adds 5 to the clock at once and leaves the count at 0, shown as the plain
		// super01 image.
		int before = play.Clock;
		play.Tap("super01ready.png", 0.05f);
		Assert.Equal(before + 5, play.Clock);
		Assert.Equal(0, Count(play, SuperHitType.TimePlus));
		Assert.Contains("[super01.png]", play.Screen);

		// the spent count is saved: it comes back after a restart
		play = new Play(play.Data);
		play.StartRound();
		Assert.Contains("button \"0\" (white) [super01.png]", play.Screen);
	}

	[Fact]
	public void ARestartedRoundChargesAHitAtItsOwnPace()
	{
		Play play = new Play();
		play.StartRound();
		play.Run("wait 3", "back", "wait 1");
		// With 3 s charged before leaving, 7 more makes 10 of the 12 s, still not ready; 2 more
		// reaches 12.
		play.Tap("RESTART", 0.1f);
		// the 12 s charge goes on from what the round saved, one charge at a time
		play.Run("wait 7");
		Assert.DoesNotContain("super01ready.png", play.Screen);
		play.Run("wait 2");
		Assert.Contains("super01ready.png", play.Screen);
	}

	[Fact]
	public void SlotHitsClearTheirShapeAroundTheTappedPiece()
	{
		Play play = new Play();
		play.StartRound();
		play.Run("wait 16");
		play.Tap("super06ready.png", 0.2f);
		play.TapItem(play.Board[3, 3]);
		// ClearSquare scores 90, which is 9 pieces around the tapped one at 10 points each.
		Assert.Equal(90, play.Score);
		Assert.Equal(0, Count(play, SuperHitType.ClearSquare));
		play.Tap("super04ready.png", 0.2f);
		play.TapItem(play.Board[3, 3]);
		// ClearCross adds 130, which is 13 pieces; the board is refilled afterwards, so no cell is
		// empty.
		Assert.Equal(90 + 130, play.Score);
		foreach (Item it in play.Board)
			Assert.NotNull(it);
	}

	// the hits no slot holds, activated through SuperHitManager as the panel does
	static int Hit(Play play, SuperHitType type, int row, int column)
	{
		int before = play.Score;
		Assert.True(SuperHitManager.Instance.getSuperHit(type).activate(true));
		play.TapItem(play.Board[row, column]);
		// For example, a gain of 90 points gives 9 pieces.
		return (play.Score - before) / 10;
	}

	static int CountOf(Play play, ItemType type)
	{
		int n = 0;
		foreach (Item it in play.Board)
			if (it.type == type) n++;
		return n;
	}

	[Fact]
	public void OtherHitsClearColourAndCombination()
	{
		Play play = new Play();
		play.StartRound();
		ItemType t = play.Board[2, 2].type;
		Assert.Equal(CountOf(play, t), Hit(play, SuperHitType.ClearColor, 2, 2));
		Assert.Equal(17, Hit(play, SuperHitType.ClearCombo, 3, 3));
		t = play.Board[3, 3].type;
		// ClearColors clears the 3×3 block (9 pieces) plus every piece of the tapped colour
		// outside that block.
		int outside = CountOf(play, t);
		for (int r = 2; r <= 4; r++)
			for (int c = 2; c <= 4; c++)
				if (play.Board[r, c].type == t) outside--;
		Assert.Equal(outside + 9, Hit(play, SuperHitType.ClearColors, 3, 3));

		// a colour with one piece on the board: the hit clears that one
		play.Run("wait 2");
		// After this the board is all blue except one red piece; a ClearColor bought again clears
		// just that red piece, and no chain is left.
		foreach (Item it in play.Board)
			play.Set(it.row, it.column, ItemType.Blue);
		play.Set(2, 2, ItemType.Red);
		SuperHitManager.Instance.buySuperHit(SuperHitType.ClearColor);
		Assert.Equal(1, Hit(play, SuperHitType.ClearColor, 2, 2));
		Assert.Equal(0, ChainItems.Instance.CountItems);
	}

	[Fact]
	public void AHitWhoseSettingsFailIsLeftOut()
	{
		string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(data, "_app"));
		// The second entry has no "cost", unlike the first; the test expects ClearCross to report
		// -1 while hit 1's slot still appears.
		File.WriteAllText(Path.Combine(data, "_app", "superHits.txt"), "{ \"1\": { \"id\": \"1\", \"time\": \"12\", \"cost\": \"100\", \"count\": \"3\", \"default\": \"1\", \"description\": \"t\" },"
			+ " \"2\": { \"id\": \"4\", \"time\": \"15\", \"count\": \"3\", \"default\": \"1\", \"description\": \"c\" } }");
		Play play = new Play(data);
		Assert.Contains("dialog UIDMainMenu", play.Screen);
		Assert.Equal(-1, Count(play, SuperHitType.ClearCross));
		play.StartRound();
		Assert.Contains("[super01.png]", play.Screen);
	}

	[Fact]
	public void ASpentHitOffersToBuyMoreForItsCost()
	{
		Play play = new Play();
		play.StartRound();
		play.Run("wait 16");
		play.Tap("super04ready.png", 0.2f);
		play.TapItem(play.Board[3, 3]);
		play.Run("wait 16");
		play.Tap("super04ready.png");
		Assert.DoesNotContain("UIDMessage", play.Screen);

		// Without coins, tapping the spent hit offers nothing; with coins it offers a purchase,
		// and confirming adds 3 and takes the 150 cost.
		GameManager.Instance.IncCoins = 1000;
		int coins = GameManager.Instance.coins;
		play.Tap("super04ready.png");
		Assert.Contains("BUY FOR 150", play.Screen);
		play.Tap("OK");
		Assert.Equal(3, Count(play, SuperHitType.ClearCross));
		Assert.Equal(coins - 150, GameManager.Instance.coins);
	}
}
