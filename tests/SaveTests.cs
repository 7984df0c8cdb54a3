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
		play.Tap("super04ready.png", 0.2f);
		play.TapItem(play.Board[3, 3]);
		play.Run("wait 65");
		play.Tap("MENU", 2);
		play.Tap("settings.png");
		play.Tap("sound_on.png", 0.2f);
		play.Tap("off.png", 0.2f);
		play.Tap("MENU");
		string saved = File.ReadAllText(Path.Combine(play.Data, "0"));
		Assert.DoesNotContain("coins", saved);

		Play again = new Play(play.Data);
		UserData user = SaveManager.User;
		Assert.Equal(150, user.BestScores[(int)TRoundType.Time]);
		Assert.Equal(150, GameManager.Instance.coins);
		Assert.Equal(1, GameManager.Instance.Level);
		Assert.Equal(150f / 1000, GameManager.Instance.LevelProgress);
		Assert.Equal(0, SuperHitManager.Instance.getSuperHitCount(SuperHitType.ClearCross));
		Assert.True(UIManager.Instance.DarkTheme);
		Assert.Contains("dialog UIDGameBoard (dark)", again.Screen);
		again.Tap("settings.png");
		Assert.Contains("(sound_off.png)", again.Screen);
		Assert.Contains("(on.png)", again.Screen);
	}

	[Fact]
	public void SaveThenLoadRestoresEveryField()
	{
		new Play();
		SuperHitManager.Instance.buySuperHit(SuperHitType.ClearColor, 4);
		UserData u = SaveManager.User;
		u.UserId = "42"; u.BestScores = new[] { 1, 2, 3 }; u.TotalScore = 4; u.Level = 5; u.LevelScore = 6;
		u.Coins = 7; u.RoundsPlayed = 8; u.RateOff = true; u.TutorialDone = true; u.ThemeId = ThemesType.Icons;
		u.DarkOn = true; u.MusicMute = true; u.EffectsMute = true;
		u.RoundData.setSuperHitPercent(SuperHitType.ClearCross, 9);
		u.Save(false, null);

		UserData l = new UserData();
		Assert.True(l.LoadLocal(true));
		Assert.Equal(new object[] { "42", 1, 2, 3, 4, 5, 6, 7, 8, true, true, ThemesType.Icons, true, true, true, 9 },
			new object[] { l.UserId, l.BestScores[0], l.BestScores[1], l.BestScores[2], l.TotalScore, l.Level, l.LevelScore, l.Coins,
				l.RoundsPlayed, l.RateOff, l.TutorialDone, l.ThemeId, l.DarkOn, l.MusicMute, l.EffectsMute,
				l.RoundData.getSuperHitPercent(SuperHitType.ClearCross) });
		Assert.Equal(5, SuperHitManager.Instance.getSuperHitCount(SuperHitType.ClearColor));
	}

	[Fact]
	public void ADamagedFileStartsAFreshPlayer()
	{
		Play play = new Play();
		GameManager.Instance.IncCoins = 500;
		GameManager.Instance.SaveGameData(false);
		File.WriteAllText(Path.Combine(play.Data, "0"), "not a save");
		Play again = new Play(play.Data);
		Assert.Equal(0, GameManager.Instance.coins);
		Assert.Equal(1, GameManager.Instance.Level);
		Assert.Contains("dialog UIDMainMenu", again.Screen);
	}
}
