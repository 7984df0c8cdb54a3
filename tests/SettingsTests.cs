/*
 * Changes settings through the dialogs and checks that they show at once and, where a second Play
 * is built on the same folder, that they were saved. Dialog buttons with no text on screen are
 * pressed by object name with the "click" command.
 */
using Xunit;

public class SettingsTests
{
	[Fact]
	public void LanguageChangesEveryTextAndIsKeptForTheNextStart()
	{
		Play play = new Play();
		play.Tap("settings.png");
		play.Tap("LANGUAGE");
		// RU is picked and confirmed; every text, even the menu button tapped next, is then
		// Russian.
		play.Run("click LangDlgRUButton", "click LangDlgOKButton");
		Assert.Contains("\"НАСТРОЙКИ\"", play.Screen);
		play.Tap("МЕНЮ");
		Assert.Contains("button \"ИГРАТЬ\"", play.Screen);

		new Play(play.Data);
		Assert.Equal("RU", LanguageManager.getLanguageID());
		Assert.Equal("ИГРАТЬ", LanguageManager.getText("PLAY"));
		// A key with no text comes back as itself; after DE is set below, PLAY gives the English
		// word.
		Assert.Equal("NO_SUCH_KEY", LanguageManager.getText("NO_SUCH_KEY"));
		LanguageManager.Instance.setLanguage("DE");
		Assert.Equal("PLAY", LanguageManager.getText("PLAY"));
	}

	[Fact]
	public void MuteTogglesSilenceTheirChannelAndShowTheirState()
	{
		Play play = new Play();
		play.Tap("settings.png");
		play.Tap("music_on.png", 0.2f);
		play.Tap("MENU");
		play.Tap("settings.png");
		Assert.Contains("(music_off.png)", play.Screen);
		play.Tap("MENU");

		// a muted channel is silent; the pause menu's toggle (shown on) turns it off, then on
		play.StartRound();
		// Music was muted in settings, so the melody is silent when the round starts.
		TSound melody = SoundManager.Instance.getChannel(SoundManager.TChannelType.Music).getSound("mainMelody");
		Assert.False(melody.isPlaying);
		play.Run("back", "wait 1");
		play.Tap("music_on.png", 0.2f);
		// After these two taps the melody plays; each later tap flips it, and it still plays after
		// CONTINUE.
		play.Tap("music_off.png", 0.2f);
		Assert.True(melody.isPlaying);
		play.Tap("music_on.png", 0.2f);
		Assert.False(melody.isPlaying);
		play.Tap("music_off.png", 0.2f);
		play.Tap("CONTINUE");
		Assert.True(melody.isPlaying);

		// the pause menu's effects toggle is the settings' effects channel
		play.Run("back", "wait 1");
		play.Tap("sound_on.png", 0.2f);
		// Tapping the pause menu's effects toggle mutes the Effect channel.
		Assert.True(SoundManager.Instance.getChannel(SoundManager.TChannelType.Effect).Mute);
	}

	[Fact]
	public void ThemeChangesThePiecesAndDarkThemeTheBoard()
	{
		Play play = new Play();
		play.Tap("settings.png");
		play.Tap("THEMES");
		play.Run("click ThemesDlgBallsButton", "click ThemesDlgOKButton");
		// off.png turns on the dark theme, which also turns the OPTIONS title white.
		play.Tap("off.png", 0.2f);
		Assert.Contains("dialog UIDGameBoard (dark)", play.Screen);
		Assert.Contains("\"OPTIONS\" (white)", play.Screen);
		play.Tap("MENU");
		play.StartRound();
		// With the Balls theme the round's pieces are "balls_prot" items.
		Assert.Contains("pieces like item", play.Screen);
		Assert.Contains("balls_prot", play.Screen);
		Assert.Equal(ThemesType.Balls, SaveManager.User.ThemeId);
	}
}
