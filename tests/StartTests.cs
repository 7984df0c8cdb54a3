/*
 * Tests for game start: the themes dialog is shown on the first start for a data directory and not
 * on later starts, and an update message must be confirmed before the main menu appears.
 */
using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartShowsMainMenuAndThemesOnce()
	{
		Play play = new Play(skipThemes: false);
		Assert.Contains("loader button ThemesDlgOKButton", play.Screen);
		play.Run("click ThemesDlgOKButton");
		string screen = play.Screen;
		foreach (string b in new[] { "\"PLAY\"", "\"PLAY MOVES\"", "\"PLAY ZEN\"", "\"SCORES\"", "\"HELP\"", "\"CONNECT\"", "(settings.png)" })
			Assert.Contains("button " + b, screen);
		Assert.DoesNotContain("ThemesDlg", screen);
		Assert.Contains("fps \"60.00 FPS\"", screen);
		Assert.DoesNotContain("Exception", play.Log.ToString());
		play.Tap("HELP");
		Assert.Contains("dialog UIDHelp", play.Screen);

		// Reusing the same data directory is a second start, so the themes dialog stays hidden.
		Play again = new Play(play.Data, skipThemes: false);
		Assert.DoesNotContain("ThemesDlg", again.Screen);
	}

	[Fact]
	public void UpdateMessageWaitsForItsOK()
	{
		string data = Path.Combine(Path.GetTempPath(), "game-test-upd-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		// An empty file named "0" in a fresh data directory makes start show the message box
		// first.
		File.WriteAllText(Path.Combine(data, "0"), "");
		Play play = new Play(data, skipThemes: false);
		Assert.Contains("loader button MsgBoxButton", play.Screen);
		Assert.DoesNotContain("dialog UIDMainMenu", play.Screen);
		// The message OK, a wait and the themes OK are all needed before the main menu shows.
		play.Run("click MsgBoxButton", "wait 3", "click ThemesDlgOKButton");
		Assert.Contains("dialog UIDMainMenu", play.Screen);
	}
}
