/*
 * Drives the pause menu, help pages, tutorial, rate prompt and quit dialog through Play, each test
 * on a fresh Play with its own save folder unless it passes one in. Buttons are found by their
 * text in the screen dump, where a newline appears as a backslash and n, so expected texts carry
 * "\\n" or have real newlines replaced by it. "back" opens the pause menu during a round and the
 * quit dialog on the main menu.
 */
using UnityEngine;
using Xunit;

public class PauseHelpTests
{
	[Fact]
	public void PauseStopsTheClockAndExitEndsTheRound()
	{
		Play play = new Play();
		play.StartRound();
		play.Run("back", "wait 1");
		Assert.Contains("dialog UIDPauseMenu", play.Screen);
		play.Run("wait 10");
		play.Tap("CONTINUE");
		// The 10 paused seconds must not count: only the few seconds of taps and waits around the
		// pause come off the clock, leaving it between 56 and 59.
		int clock = play.Clock;
		Assert.InRange(clock, 56, 59);
		play.Run("wait 3");
		// Once running again, 3 seconds of waiting take exactly 3 off.
		Assert.Equal(clock - 3, play.Clock);
		play.Tap("LEVEL\\n 1");
		play.Tap("EXIT", 2);
		Assert.Contains("dialog UIDLevelComplete", play.Screen);
	}

	[Fact]
	public void HelpPagesTurnByArrowAndBySwipe()
	{
		Play play = new Play();
		play.Tap("HELP");
		Assert.Contains("(1 of 11)", play.Screen);
		play.Tap("help_arrow.png");
		Assert.Contains("(2 of 11)", play.Screen);
		// a slight drag settles back on the page the arrow turned to
		play.Run("drag 400 500 440 500", "wait 1");
		Assert.Contains("(2 of 11)", play.Screen);
		// A 300-pixel drag to the left through four points turns on to the next page.
		play.Run("drag 500 500 400 500 300 500 200 500", "wait 1");
		Assert.Contains("(3 of 11)", play.Screen);
		play.Tap("MENU");
		Assert.Contains("dialog UIDMainMenu", play.Screen);
	}

	[Fact]
	public void TutorialStepAcceptsOnlyItsOwnChain()
	{
		Play play = new Play();
		play.Tap("HELP");
		play.Tap("TUTORIAL", 2);
		Assert.Contains(LanguageManager.getText("TUT_STEP1").Replace("\n", "\\n"), play.Screen);
		play.Run("tap 320 900", "wait 1");
		play.Drag(play.Board[3, 2], play.Board[3, 3]);
		// A two-piece chain is not the step's chain and scores nothing; the three pieces in row 3
		// then score 30, ten a piece.
		Assert.Equal(0, play.Score);
		play.Drag(play.Board[3, 2], play.Board[3, 3], play.Board[3, 4]);
		Assert.Equal(30, play.Score);
		Assert.Contains(LanguageManager.getText("TUT_STEP2").Replace("\n", "\\n"), play.Screen);
		play.Run("back", "wait 1");
		play.Tap("EXIT", 2);
		// Leaving through EXIT ends the tutorial and marks it done in SaveManager.User.
		Assert.False(GameManager.Instance.TutorialActive);
		Assert.True(SaveManager.User.TutorialDone);
	}

	[Fact]
	public void ANewPlayersRoundIsTheTutorialUntilItIsDone()
	{
		Play play = new Play();
		string step1 = LanguageManager.getText("TUT_STEP1").Replace("\n", "\\n");
		// tutorialDone false leaves the flag as a new player has it, so the round opens on
		// tutorial step 1.
		play.StartRound(tutorialDone: false);
		Assert.Contains(step1, play.Screen);
		play.Run("tap 320 900", "wait 1");
		play.Drag(play.Board[3, 2], play.Board[3, 3], play.Board[3, 4]);
		play.Run("back", "wait 1");
		// RESTART from the pause menu starts the tutorial over at step 1 even after the first step
		// was played.
		play.Tap("RESTART", 2);
		Assert.Contains(step1, play.Screen);
		play.Run("back", "wait 1");
		play.Tap("EXIT", 2);
		play.Tap("MENU", 3);
		// Once exited, the tutorial counts as done, so the next round is a timed one showing
		// "TIME\n".
		play.StartRound(tutorialDone: false);
		Assert.Contains("\"TIME\\n", play.Screen);

		// A new Play on the same folder reads the flag back from the save, so the round stays a
		// normal one after a restart.
		play = new Play(play.Data);
		play.StartRound(tutorialDone: false);
		Assert.Contains("\"TIME\\n", play.Screen);
	}

	/// <summary>
	/// Waits out a timed round and taps PLAY on the dialog that ends it, which leads to the dialog
	/// each caller checks next.
	/// </summary>
	static void Round(Play play)
	{
		play.Run("wait 65");
		play.Tap("PLAY", 3);
	}

	[Fact]
	public void RatePromptComesAfterRateAfterRoundsUntilRefused()
	{
		Play play = new Play();
		play.StartRound();
		// Rounds 1 to RateAfter - 1 each lead straight to the play-start dialog and round
		// RateAfter brings the rate prompt; with RateAfter 3 the loop plays rounds 1 and 2 and the
		// third round asks.
		for (int i = 1; i < GameManager.Instance.RateAfter; i++) {
			Round(play);
			Assert.Contains("dialog UIDPlayStart", play.Screen);
			play.Tap("PLAY");
		}
		Round(play);
		Assert.Contains("dialog UIDRate", play.Screen);
		// LATER brings the prompt back after the next round; NO, THANKS below stops it for good.
		play.Tap("LATER", 3);
		play.Tap("PLAY");
		Round(play);
		Assert.Contains("dialog UIDRate", play.Screen);
		play.Tap("NO, THANKS", 3);
		Assert.Contains("dialog UIDPlayStart", play.Screen);
		play.Tap("PLAY");
		Round(play);
		Assert.Contains("dialog UIDPlayStart", play.Screen);
	}

	[Fact]
	public void QuitAsksAndYesStopsTheProgram()
	{
		Play play = new Play();
		play.Run("back", "wait 1");
		play.Tap("NO");
		Assert.Contains("dialog UIDMainMenu", play.Screen);
		play.Run("back", "wait 1");
		Assert.Contains("dialog UIDQuit", play.Screen);
		play.Tap("YES");
		Assert.True(Host.QuitRequested);
	}
}
