/*
 * Checks where ads appear by counting the "Ad shown" lines the game writes to the Play's log.
 * WithServerSettings puts a JSON ad configuration into ParseConfig.ServerValues, builds a Play
 * while it is there and clears it afterwards, so each test decides what its own start sees and the
 * next test starts without it. Tests that skip it run on the ranking bundled with the game.
 */
using System.Text.RegularExpressions;
using Parse;
using Xunit;

public class AdTests
{
	// the server's ad settings: ranks per network for Loader, Round, Exit, MoreGames and the show limit
	static Play WithServerSettings(string ranks, string extra = "")
	{
		// Each array under "r" is keyed by a network number and holds the five values named above
		// in that order; extra is placed just before "r", so it must end with a comma.
		ParseConfig.ServerValues["adSettings"] = "{\"adsOn\":\"1\",\"iadsOn\":\"0\",\"step\":\"2\",\"stepStart\":\"0\"," + extra + "\"r\":{" + ranks + "}}";
		try {
			return new Play();
		} finally {
			// Clearing in finally keeps the static values from leaking into later tests even when
			// building the Play throws.
			ParseConfig.ServerValues.Clear();
		}
	}

	static int Shown(Play play, string network)
	{
		// The network text goes into the pattern as it is and matches anywhere, so a shorter name
		// also counts the lines of longer names that begin with it.
		return Regex.Matches(play.Log.ToString(), "Ad shown: " + network).Count;
	}

	[Fact]
	public void WithoutServerSettingsTheBundledRankingShowsChartboostAtStart()
	{
		Play play = new Play();
		Assert.Equal(1, Shown(play, "Chartboost interstitial"));
		Assert.Equal(0, Shown(play, "Heyzap"));
	}

	[Fact]
	public void TheHighestRankWithFillShowsFirst()
	{
		// Only the network keyed "1" has the top Loader rank, 49 against 30 and 19, so it alone is
		// expected to show at start.
		Play play = WithServerSettings("\"0\":[\"19\",\"0\",\"0\",\"0\",\"9\"],\"1\":[\"49\",\"0\",\"0\",\"0\",\"9\"],\"2\":[\"30\",\"0\",\"0\",\"0\",\"9\"]");
		Assert.Equal(1, Shown(play, "Heyzap"));
		Assert.Equal(0, Shown(play, "Chartboost"));
		Assert.Equal(0, Shown(play, "AdBuddiz"));
	}

	[Fact]
	public void TheShowLimitStopsANetwork()
	{
		Play play = WithServerSettings("\"0\":[\"59\",\"59\",\"59\",\"0\",\"0\"]");
		Assert.Equal(1, Shown(play, "Chartboost interstitial"));
		// The count must stay at 1 after the quit dialog opens, although the Exit rank is 59.
		play.Run("back", "wait 2");
		Assert.Contains("dialog UIDQuit", play.Screen);
		Assert.Equal(1, Shown(play, "Chartboost interstitial"));
	}

	[Fact]
	public void RoundAdsComeEveryStepFromTheMinimumLevel()
	{
		Play play = WithServerSettings("\"0\":[\"0\",\"59\",\"0\",\"0\",\"100\"]", "\"minLevelAdsShow\":\"2\",");
		// With step 2 and a minimum level of 2, level 1 gives false; from level 2 the calls go
		// true, false, true, and the expected count of 2 matches the two true calls.
		Assert.False(AdManager.Instance.nextLevel(1));
		Assert.True(AdManager.Instance.nextLevel(2));
		Assert.False(AdManager.Instance.nextLevel(2));
		Assert.True(AdManager.Instance.nextLevel(2));
		Assert.Equal(2, Shown(play, "Chartboost interstitial"));
	}

	[Fact]
	public void TheBannerLiftsTheBottomPanel()
	{
		Play play = new Play();
		play.StartRound();
		Assert.Equal(100, GameBoardManager.Instance.AdHeight);
		// Reads the y of the super01.png button from its screen line "[super01.png] at x y".
		int withBanner = int.Parse(Regex.Match(play.Screen, "\\[super01.png\\] at \\d+ (\\d+)").Groups[1].Value);
		AdManager.Instance.hideBanner();
		// The short wait lets the layout follow the hidden banner before the second reading.
		play.Run("wait 0.1");
		int without = int.Parse(Regex.Match(play.Screen, "\\[super01.png\\] at \\d+ (\\d+)").Groups[1].Value);
		// the panel fills what the board leaves: above the 100 pixels of banner, or down to the edge
		Assert.Equal((100 + (960 - 636 - 100) / 4), withBanner);
		Assert.Equal((960 - 636) / 4, without);
	}
}
