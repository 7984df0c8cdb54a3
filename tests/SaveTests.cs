/*
 * Checks what the save folder of a Play keeps: a second Play built on the same folder reloads it,
 * so state set in the first must come back in the second. The save file is named "0" inside that
 * folder; a file that is not a save gives a fresh player, and a second SaveManager must not take
 * the first one's place.
 */
using System.IO;
using Xunit;

public class SaveTests
{
	[Fact]
	public void ProgressAndSettingsSurviveARestart()
	{
		Play play = new Play();
		play.StartRound();
		play.Drag(play.Set(3, 2, ItemType.Blue), play.Set(3, 3, ItemType.Blue));
		play.Run("wait 16");
		// Tapping the ready button and then an item spends the super hit, and the ClearCross count
		// is expected back as 0.
		play.Tap("super04ready.png", 0.2f);
		play.TapItem(play.Board[3, 3]);
		// The round ends with 150 points, the number the restart checks as best score, coins,
		// total score and 150/1000 of the level.
		play.Run("wait 65");
		play.Tap("MENU", 2);
		play.Tap("settings.png");
		play.Tap("sound_on.png", 0.2f);
		play.Tap("music_on.png", 0.2f);
		play.Tap("off.png", 0.2f);
		play.Tap("THEMES");
		play.Run("click ThemesDlgIconsButton", "click ThemesDlgOKButton");
		play.Tap("MENU");
		string saved = File.ReadAllText(Path.Combine(play.Data, "0"));
		// The file must not hold the word "coins", yet the coins come back as 150 after the
		// restart.
		Assert.DoesNotContain("coins", saved);

		Play again = new Play(play.Data);
		UserData user = SaveManager.User;
		Assert.Equal(150, user.BestScores[(int)TRoundType.Time]);
		Assert.Equal(150, GameManager.Instance.coins);
		Assert.Equal(new[] { 150, 1 }, new[] { user.TotalScore, user.RoundsPlayed });
		Assert.Equal(ThemesType.Icons, UIManager.Instance.Theme);
		Assert.Equal(1, GameManager.Instance.Level);
		Assert.Equal(150f / 1000, GameManager.Instance.LevelProgress);
		Assert.Equal(0, SuperHitManager.Instance.getSuperHitCount(SuperHitType.ClearCross));
		// Tapping off.png in settings turned on the dark theme, which the game board shows at once
		// after the restart.
		Assert.True(UIManager.Instance.DarkTheme);
		Assert.Contains("dialog UIDGameBoard (dark)", again.Screen);
		again.Tap("settings.png");
		Assert.Contains("(sound_off.png)", again.Screen);
		Assert.Contains("(music_off.png)", again.Screen);
		Assert.Contains("(on.png)", again.Screen);
	}

	[Fact]
	public void ADamagedFileStartsAFreshPlayer()
	{
		Play play = new Play();
		GameManager.Instance.IncCoins = 500;
		GameManager.Instance.SaveGameData(false);
		// The save written with 500 coins is overwritten, and the new Play must start at 0 coins
		// and level 1 on the main menu.
		File.WriteAllText(Path.Combine(play.Data, "0"), "not a save");
		Play again = new Play(play.Data);
		Assert.Equal(0, GameManager.Instance.coins);
		Assert.Equal(1, GameManager.Instance.Level);
		Assert.Contains("dialog UIDMainMenu", again.Screen);
	}

	[Fact]
	public void ASecondSaveManagerDestroyedLeavesTheFirst()
	{
		Play play = new Play();
		// A SaveManager made by name and destroyed at once must leave SaveManager.User, and the
		// 500 coins saved after it come back in the next Play.
		UnityEngine.Object.Destroy(UnityEngine.ScriptableObject.CreateInstance("SaveManager"));
		Assert.NotNull(SaveManager.User);
		GameManager.Instance.IncCoins = 500;
		GameManager.Instance.SaveGameData(false);
		new Play(play.Data);
		Assert.Equal(500, GameManager.Instance.coins);
	}
}
