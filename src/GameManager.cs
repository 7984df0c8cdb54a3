/*
 * Runs the game's start-up and each round. Start builds the singletons in a fixed order and loads
 * the saved player. restartLevel begins a round in time, moves or Zen mode, and Update counts the
 * clock down until levelTimeOver closes the round, saves and shows the level-complete dialog. Each
 * dropped chain calls chainDrop, which turns newly gained score into coins, uses up a move, and
 * moves level progress on. The tutorial is a Zen round with fixed steps, each laying one colour on
 * set cells and accepting only the chain of matching length and shape.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The game's start and round flow: joins the managers at start, runs the clock or the moves of a
/// round, keeps the score, coins and level, and ends the round into the level-complete dialog.
/// </summary>
public class GameManager : MonoBehaviour
{
	private static GameManager instance = null;
	public static GameManager Instance { get { return instance; } }

	public float roundTime = 60;
	public int roundMoves = 30;
	public int levelPoints = 1000;
	public int RateAfter = 3;

	/// <summary>
	/// Seconds left in time mode, moves left in moves mode.
	/// </summary>
	private float timeLeft;
	/// <summary>
	/// ScoreRound as of the last chainDrop, so that the next drop can count only what it added.
	/// </summary>
	private int scoreCounted;
	/// <summary>
	/// Starts true, so Update does nothing until restartLevel starts a round.
	/// </summary>
	private bool gameOver = true;
	private TSound mainMelody;
	private TSound zenMelody;

	// tutorial steps: the message key and the cells (row, column) of the chain to draw
	private static readonly string[] tutorialKeys = { "TUT_STEP1", "TUT_STEP2", "TUT_STEP3" };
	/// <summary>
	/// Flat row,column pairs. A path of 8 entries (4 cells) is drawn as a closed loop, and
	/// checkChainTutorial relies on that length rule.
	/// </summary>
	private static readonly int[][] tutorialPaths = {
		new int[] { 3,2, 3,3, 3,4 },
		new int[] { 2,2, 2,3, 3,4, 4,3, 4,2 },
		new int[] { 2,2, 2,3, 3,3, 3,2 },
	};
	private int tutorialStep;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		Definitions.Initialize();
		ScriptableObject.CreateInstance<SuperHitManager>();
		// Definitions is initialised and the SuperHitManager created before the super hits are
		// loaded from their JSON text.
		SuperHitManager.Instance.loadItemsData(MiniJsonExtensions.hashtableFromJson(Definitions.loadTextFile("superHits", "levels/superHits")));
		UIManager.Instance.InitializeUI();
		new ChainItems().Initialize();
		ChainItems.Instance.initializeSound();
		ChainItems.Instance.initializeRays();
		mainMelody = SoundManager.Instance.createSound("mainMelody", SoundManager.TChannelType.Music, true);
		zenMelody = SoundManager.Instance.createSound("zenMelody", SoundManager.TChannelType.Music, true);

		// After InitializeUI, because applying the user data sets the UI theme and panels.
		loadUserData();

		AdManager.Instance.startLoadSettings();
		StartCoroutine(adsStart());

		Loader.Instance.gameLoaded();
		UIDialogsManager.Instance.showDialog(UIDialogsType.MAINMENU);
		UIManager.Instance.onUIMode(true);
		Loader.Instance.checkThemesShown();
	}

	private IEnumerator adsStart()
	{
		// The game-start ad waits until the ad settings have loaded, checking once each frame.
		while (!AdManager.Instance.SettingsLoaded)
			yield return null;
		AdManager.Instance.gameStart(Level);
	}

	// the saved player of slot 0: super hits (defaults first, a saved player's replace them), then
	// the settings
	public void loadUserData()
	{
		SuperHitManager.Instance.restartGame();
		SaveManager.LoadInitData();
		applyUserData();
	}

	// theme, dark theme and mutes of the loaded player
	private void applyUserData()
	{
		UserData user = SaveManager.User;
		UIManager.Instance.Theme = user.ThemeId;
		UIManager.Instance.DarkTheme = user.DarkOn;
		UIDialogsManager.Instance.onThemeChanged();
		SoundManager.Instance.getChannel(SoundManager.TChannelType.Music).Mute = user.MusicMute;
		SoundManager.Instance.getChannel(SoundManager.TChannelType.Sound).Mute = user.EffectsMute;
		UIManager.coins = coins;
		UIManager.Instance.panelTop.LevelProgress = LevelProgress;
	}

	void Update()
	{
		if (gameOver || TutorialActive)
			return;
		if (MovesMode) {
			// A moves round ends only once the moves are used up and the board has finished
			// refilling, so the last drop's pieces settle first.
			if (timeLeft <= 0 && !GameBoardManager.Instance.IsMovingItems)
				levelTimeOver();
		} else if (!ZenMode && !UIDialogsManager.Instance.isModalDialogShown) {
			timeLeft -= Time.deltaTime;
			// Shows whole seconds rounded up, so 59.2 shows as 60, and 0 is shown only when the
			// round ends.
			UIManager.Instance.panelTop.TimeRound = Mathf.CeilToInt(timeLeft);
			if (timeLeft <= 0)
				levelTimeOver();
		}
	}

	//---------------------------
	// round flow
	//---------------------------
	public bool MovesMode { get; set; }
	public bool ZenMode { get; set; }
	public bool isGameOver { get { return gameOver; } }

	public void restartLevel(bool instant)
	{
		// a player who has not done the tutorial starts it, as its forced start does
		if (!TutorialActive && !SaveManager.User.TutorialDone) {
			TutorialActivateForce();
			return;
		}
		gameOver = false;
		ScoreRound = 0;
		scoreCounted = 0;
		// The same counter holds moves or seconds, depending on the mode.
		timeLeft = MovesMode ? roundMoves : roundTime;
		ChainItems.Instance.resetChain(true);
		SuperHitManager.Instance.restartLevel();
		GameBoardManager.Instance.newBoard();
		UIManager.Instance.panelTop.TimeRound = (int)timeLeft;
		// Zen has no clock
		UIManager.Instance.panelTop.timeMini.HiddenClipped = ZenMode;
		UIManager.Instance.panelTop.timeText.HiddenClipped = ZenMode;
		UIManager.Instance.panelTop.LevelProgress = LevelProgress;
		UIManager.Instance.onGameMode(instant);
		UIManager.Instance.panelBottom.LoadRoundData(SaveManager.User.RoundData);
		stopRoundSounds();
		(ZenMode ? zenMelody : mainMelody).Play(true);
		// The tutorial step is laid out after newBoard, over the fresh pieces.
		if (TutorialActive)
			tutorialStepStart();
	}

	// new game: the progress and the super hits start again
	public void restartGame()
	{
		SaveManager.Instance.ClearUserData();
		SuperHitManager.Instance.restartGame();
		applyUserData();
		SaveGameData(true);
	}

	public void levelTimeOver()
	{
		if (gameOver)
			return;
		gameOver = true;
		UserData user = SaveManager.User;
		int mode = (int)RoundType;
		// Best scores are kept per mode, indexed by the round type's number, e.g. a time round
		// scoring 900 over a best of 800 replaces it.
		if (ScoreRound > user.BestScores[mode])
			user.BestScores[mode] = ScoreRound;
		user.TotalScore += ScoreRound;
		user.RoundsPlayed++;
		// The saved round data is cleared, so the next round starts without the finished round's
		// panel state.
		user.RoundData = new UserData.TRoundData();
		ChainItems.Instance.resetChain(true);
		SuperHitManager.Instance.restartLevel();
		stopRoundSounds();
		UIManager.Instance.onUIMode(false);
		UIDialogsManager.Instance.showDialog(UIDialogsType.LEVELCOMPLETE);
		// Passes cloud true; SaveGameData still uploads only while the player is logged in.
		SaveGameData(true);
	}

	public void stopRoundSounds()
	{
		mainMelody.Stop();
		zenMelody.Stop();
	}

	// a chain (or a super hit) was dropped: one move
	public void chainDrop()
	{
		// Coins equal the score gained since the last drop: with ScoreRound 150 and scoreCounted
		// 100, 50 coins are added.
		int gained = ScoreRound - scoreCounted;
		scoreCounted = ScoreRound;
		IncCoins = gained;
		if (MovesMode && !TutorialActive) {
			// Each drop uses one move outside the tutorial, and the super hits advance by a move.
			timeLeft--;
			UIManager.Instance.panelTop.TimeRound = (int)timeLeft;
			SuperHitManager.Instance.moveUpdate();
			UIManager.Instance.panelBottom.updateSuperHitsMove();
		}
		if (TutorialActive) {
			tutorialStep++;
			if (tutorialStep < tutorialKeys.Length)
				tutorialStepStart();
			else
				tutorialEnd();
		} else if (!ZenMode) {
			SaveManager.User.LevelScore += gained;
			// The level target grows with the level (levelPoints × Level). At level 2 with 1950
			// points, a drop of 100 reaches 2050 ≥ 2000, leaving 50 and level 3. At most one level
			// is gained per drop.
			if (SaveManager.User.LevelScore >= LevelTarget) {
				SaveManager.User.LevelScore -= LevelTarget;
				SaveManager.User.Level++;
				UIDialogsManager.Instance.showDialog(UIDialogsType.NEXTLEVEL);
			}
		}
	}

	public void addRoundTime(float time)
	{
		// Adds seconds (or moves) and shows the amount added on the top panel.
		timeLeft += time;
		UIManager.Instance.panelTop.TimeRound = Mathf.CeilToInt(timeLeft);
		UIManager.Instance.panelTop.addedTime = (int)time;
	}

	public void SaveGameData(bool cloud)
	{
		UserData user = SaveManager.User;
		user.ThemeId = UIManager.Instance.Theme;
		user.DarkOn = UIManager.Instance.DarkTheme;
		user.MusicMute = SoundManager.Instance.getChannel(SoundManager.TChannelType.Music).Mute;
		user.EffectsMute = SoundManager.Instance.getChannel(SoundManager.TChannelType.Sound).Mute;
		// The bottom panel's round state is saved only while a round is running.
		if (!gameOver)
			UIManager.Instance.panelBottom.SaveRoundData(user.RoundData);
		// Uploads only when asked and the player is logged in; otherwise it saves locally.
		SaveManager.SaveData(cloud && ParseManager.UserLogged);
	}

	public void onThemeChanged()
	{
		GameBoardManager.Instance.updateTheme();
	}

	//---------------------------
	// score, coins, level
	//---------------------------
	private int scoreRound;
	public int ScoreRound {
		get { return scoreRound; }
		set { scoreRound = value; UIManager.Instance.ScoreRound = value; }
	}

	public int coins { get { return SaveManager.User.Coins; } }
	public int IncCoins {
		set {
			SaveManager.User.Coins += value;
			UIManager.coins = SaveManager.User.Coins;
		}
	}

	public int TotalScore { get { return SaveManager.User.TotalScore; } }
	public int Level { get { return SaveManager.User.Level; } }
	private int LevelTarget { get { return levelPoints * Level; } }
	/// <summary>
	/// The fraction of the current level's target already scored, e.g. 500 of 1000 gives 0.5.
	/// </summary>
	public float LevelProgress { get { return (float)SaveManager.User.LevelScore / LevelTarget; } }
	public string LevelProgressText { get { return SaveManager.User.LevelScore + " / " + LevelTarget; } }

	private TRoundType RoundType { get { return ZenMode ? TRoundType.Zen : (MovesMode ? TRoundType.Moves : TRoundType.Time); } }
	public string ModeName { get { return LanguageManager.getText(ZenMode ? "ZEN" : (MovesMode ? "MOVES" : "TIME")); } }
	public int ModeBestScore { get { return SaveManager.User.BestScores[(int)RoundType]; } }

	// the rate prompt comes after RateAfter rounds until it is rated or refused
	public bool IsRateShow {
		// The prompt shows once the player has finished RateAfter rounds, unless it was turned
		// off; setting the property false turns it off.
		get { return !SaveManager.User.RateOff && SaveManager.User.RoundsPlayed >= RateAfter; }
		set { SaveManager.User.RateOff = !value; }
	}

	//---------------------------
	// tutorial
	//---------------------------
	public bool TutorialActive { get; private set; }

	/// <summary>
	/// Valid only while tutorialStep indexes tutorialKeys, i.e. during the tutorial's steps.
	/// </summary>
	public string TutorialMessage { get { return LanguageManager.getText(tutorialKeys[tutorialStep]); } }

	public void TutorialActivateForce()
	{
		TutorialActive = true;
		tutorialStep = 0;
		MovesMode = false;
		// The tutorial is a Zen round, so no clock or move count can end it.
		ZenMode = true;
		restartLevel(false);
	}

	public void TutorialDisable(bool done)
	{
		if (!TutorialActive)
			return;
		TutorialActive = false;
		ChainItems.Instance.clearTutorialLine();
		// The NEXTLEVEL dialog is hidden because the tutorial shows its step messages in it.
		UIDialogsManager.Instance.hideDialog(UIDialogsType.NEXTLEVEL);
		if (done)
			SaveManager.User.TutorialDone = true;
	}

	// only the chain the step draws is accepted
	public bool checkChainTutorial(int count, bool closed)
	{
		if (!TutorialActive)
			return true;
		int[] path = tutorialPaths[tutorialStep];
		// The chain must have as many pieces as the path has cells, and be closed exactly when the
		// path is the 8-entry loop.
		bool loop = path.Length == 8;
		return count == path.Length / 2 && closed == loop;
	}

	private void tutorialStepStart()
	{
		ChainItems.Instance.clearTutorialLine();
		StartCoroutine(tutorialStepBoard());
	}

	// waits for the board and the step's message box to settle, then lays the step's pieces in one
	// colour and draws its path
	private IEnumerator tutorialStepBoard()
	{
		// Waits until no pieces are falling and the message dialog has stopped moving, so the
		// pieces read below are in their cells.
		while (GameBoardManager.Instance.IsMovingItems || UIDialogsManager.Instance.getDialog(UIDialogsType.NEXTLEVEL).Moving)
			yield return null;
		int[] path = tutorialPaths[tutorialStep];
		// The step number picks the colour, so step 0 uses the first ItemType.
		ItemType type = (ItemType)tutorialStep;
		for (int i = 0; i < path.Length; i += 2) {
			Item item = GameBoardManager.Instance.Items[path[i], path[i + 1]];
			// Only pieces of another colour are replaced.
			if (item.type != type) {
				item.clearItem(true);
				GameBoardManager.Instance.createAndAddItem(path[i], path[i + 1], type);
			}
		}
		for (int i = 0; i < path.Length; i += 2)
			ChainItems.Instance.addTutorialPoint(GameBoardManager.Instance.Items[path[i], path[i + 1]].ScreenPosition);
		// A loop path returns to its first cell to close the drawn line.
		if (path.Length == 8)
			ChainItems.Instance.addTutorialPoint(GameBoardManager.Instance.Items[path[0], path[1]].ScreenPosition);
		UIDialogsManager.Instance.showDialog(UIDialogsType.NEXTLEVEL);
	}

	private void tutorialEnd()
	{
		TutorialDisable(true);
		stopRoundSounds();
		UIManager.Instance.onUIMode(false);
		UIDialogsManager.Instance.showDialog(UIDialogsType.MAINMENU);
		// Saves locally only.
		SaveGameData(false);
	}
}
