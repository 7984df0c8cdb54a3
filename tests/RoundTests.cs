/*
 * Plays rounds of each mode through Play, forcing chains by laying chosen colours with Set and
 * dragging over them, and checks scores, refills, clocks, move counts and the dialogs that end a
 * round. Points here are 10 a piece, so two pieces give 20. A wait of 65 seconds is used to
 * outlast a timed round.
 */
using Xunit;

public class RoundTests
{
	[Fact]
	public void TimeRoundScoresRefillsAndEndsInLevelComplete()
	{
		Play play = new Play();
		play.StartRound("PLAY");
		Assert.Contains("\"TIME\\n", play.Screen);
		Assert.Contains("board", play.Screen);
		// Set replaces both cells with blue pieces so the chain does not depend on the random
		// board.
		play.Drag(play.Set(3, 2, ItemType.Blue), play.Set(3, 3, ItemType.Blue));
		Assert.Equal(20, play.Score);
		Assert.Contains("SCORE\\n 20", play.Screen);
		// After the drop every cell must be filled again.
		foreach (Item it in play.Board)
			Assert.NotNull(it);
		play.Run("wait 65");
		string screen = play.Screen;
		Assert.Contains("dialog UIDLevelComplete", screen);
		Assert.Contains("ROUND: 20", screen);
		// The 20 points become both the round's score and the best Time score.
		Assert.Contains("BEST TIME SCORE: 20", screen);
		play.Tap("PLAY", 3);
		Assert.Contains("dialog UIDPlayStart", play.Screen);
		play.Tap("MENU", 3);
		Assert.Contains("dialog UIDMainMenu", play.Screen);
	}

	[Fact]
	public void MovesRoundCountsMovesDownAndEndsAtZero()
	{
		Play play = new Play();
		// Set before StartRound so the new round begins with 2 moves.
		GameManager.Instance.roundMoves = 2;
		play.StartRound("PLAY MOVES");
		Assert.Contains("MOVES\\n 2", play.Screen);
		play.Drag(play.Set(3, 2, ItemType.Red), play.Set(3, 3, ItemType.Red));
		Assert.Contains("MOVES\\n 1", play.Screen);
		// A moves round has no clock, so 30 seconds of waiting leave it running.
		play.Run("wait 30");
		Assert.DoesNotContain("dialog UIDLevelComplete", play.Screen);
		play.Drag(play.Set(5, 2, ItemType.Red), play.Set(5, 3, ItemType.Red));
		// The second chain uses the last move, which ends the round.
		Assert.Contains("dialog UIDLevelComplete", play.Screen);
	}

	[Fact]
	public void ZenRoundHasNoClock()
	{
		Play play = new Play();
		play.StartRound("PLAY ZEN");
		Assert.DoesNotContain("TIME", play.Screen);
		// No white "1" count shows in Zen.
		Assert.DoesNotContain("\"1\" (white)", play.Screen);
		play.Run("wait 90");
		// 90 seconds do not end a Zen round.
		Assert.DoesNotContain("dialog UIDLevelComplete", play.Screen);
		play.Drag(play.Set(3, 2, ItemType.Green), play.Set(3, 3, ItemType.Green));
		Assert.Equal(20, play.Score);

		// the hidden slots and their counts show again in a Time round
		play.Run("back", "wait 1");
		play.Tap("MENU");
		play.StartRound("PLAY");
		Assert.Contains("button \"1\" (white) [super04.png]", play.Screen);
	}

	[Fact]
	public void ChainRules()
	{
		Play play = new Play();
		play.StartRound("PLAY");
		// too short, two colours, not neighbours: nothing drops
		play.Drag(play.Set(3, 2, ItemType.Blue));
		play.Drag(play.Set(3, 3, ItemType.Blue), play.Set(3, 4, ItemType.Red));
		play.Drag(play.Set(1, 1, ItemType.Yellow), play.Set(1, 3, ItemType.Yellow));
		Assert.Equal(0, play.Score);
		// The red piece still at row 3, column 4 shows the two-colour chain stayed on the board.
		Assert.Equal(ItemType.Red, play.Board[3, 4].type);

		// a closed loop doubles the points and its figure gives bonus time
		Item a = play.Set(4, 2, ItemType.Magenta), b = play.Set(4, 3, ItemType.Magenta);
		Item c = play.Set(5, 3, ItemType.Magenta), d = play.Set(5, 2, ItemType.Magenta);
		// Four magenta pieces make 40 points and closing the loop back to a doubles that to 80;
		// the score was still 0 before.
		play.Drag(0.1f, a, b, c, d, a);
		Assert.Equal(80, play.Score);
		Assert.Contains("\"+2\"", play.Screen);
	}

	[Fact]
	public void DialogsShownInstantlyStillClose()
	{
		Play play = new Play();
		play.StartRound("PLAY");
		// show(true) opens each dialog at once; the LATER taps must still close them, leaving the
		// play-start dialog on screen.
		UIDialogsManager.Instance.getDialog(UIDialogsType.LOGIN).show(true);
		play.Tap("LATER", 2);
		Assert.DoesNotContain("dialog UIDLogin", play.Screen);
		UIDialogsManager.Instance.getDialog(UIDialogsType.RATE).show(true);
		play.Tap("LATER", 2);
		Assert.DoesNotContain("dialog UIDRate", play.Screen);
		Assert.Contains("dialog UIDPlayStart", play.Screen);
		UIDialogsManager.Instance.getDialog(UIDialogsType.NEXTLEVEL).show(true);
		// The next-level dialog shown at once must go away on its own within 3 seconds.
		play.Run("wait 3");
		Assert.DoesNotContain("dialog UIDNextLevel", play.Screen);
	}
}
