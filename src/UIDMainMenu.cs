/*
 * Builds the main menu: a logo, a column of play-mode, score and help buttons, a settings gear and
 * a Facebook connect button, over a full-screen board sprite that stays hidden. Most button
 * handlers set GameManager mode flags and a pressed flag, then hide the dialog. The slide-out ends
 * in onHideAction, which reads those flags to open the next dialog or start the level. The same
 * flags pick the slide direction, and onShow clears them. While the menu is shown and still, the
 * settings gear runs an endless spin-and-wobble animation chain that stops once the menu moves or
 * hides.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using Easing;

public class UIDMainMenu : UIDialog
{
	private UIButton buttonLogin;
    private UIButton buttonLoginG;
	private UITextInstance loginButtonText;
	private List<UIButton> buttonsMenu = new List<UIButton>();
	
	private float buttonLayoutDY = 0;
	private UISprite logoSprite;

	private GameObject theParticle;

	private UIButton buttonOptions;
	private Vector3 outOfScreenPosSettings = Vector3.zero;
	
	private TSound menuMelody;

	private TSound doorOpenS;
	private TSound doorCloseS;
	
	private TSound owl1;
	private TSound owl2;
	private TSound voron;
	
	private bool playPressed;
	private bool settingsPressed;
	private bool scorePressed;
	private bool helpPressed;
	private bool quitPressed;
	
	private bool instantShow;
	/// <summary>
	/// Set after the login prompt has been offered before a game, so the prompt appears at most
	/// once for each menu instance.
	/// </summary>
	private bool loginAfterRateShown;

	/// <summary>
	/// The current gear animation. It is checked so the chain does not start a second animation
	/// while one runs, and onHide stops it.
	/// </summary>
	private UIAnimation settingsAni;

	public UIDMainMenu(UIToolkit pManager, UIToolkit pBkgManager) : base(pManager, pBkgManager)
  	{
  	}

	public override void onInitialize() 
	{

		// Offset from the centre by 0.8 of its own height. Its y offset and height are used later
		// to fit the button column into the remaining space.
		logoSprite = this.manager.addSprite("logo.png", 0, 0, (int)zIndex - 1);
		logoSprite.parentUIObject = this;
		logoSprite.pixelsFromCenter(-(int)(logoSprite.height * 0.8f), 0);
		addChild(logoSprite);
		
		background = bkgManager.addSprite("gameBoard.png", 0, 0, (int)zIndex, true);
		float scaleFactor1 = UI.width / background.width;
		float scaleFactor2 = UI.height / background.height;
		// Taking the larger ratio makes the board cover the whole screen and crop one side. For
		// example, a 540x800 sprite on a 1080x1920 screen gets factors 2 and 2.4 and is scaled by
		// 2.4.
		float scaleFactor = Mathf.Max(scaleFactor1, scaleFactor2);
		background.scale = new Vector3(scaleFactor, scaleFactor, 1f);
		background.parentUIObject = this;
		background.positionCenter();
		addChild(background);
		// Kept as the dialog's background sprite but hidden from view.
		background.hidden = true;

		addUIButtons(background);
	}

	private void addUIButtons(UISprite levelPackBkg)
	{
		//*******************************PLAY MENU BUTTON******************************************//
		int dialogDepth = (int)zIndex - 3;
		
		UIButton playMenuButton = UIButton.create(this.manager, "mainBtn.png", "mainBtn.png", 0, 0, dialogDepth);

		Definitions.resizeButton(playMenuButton, ButtonBkgType.mainBtn);

		playMenuButton.onTouchUp += onPlayMenuButton;
		playMenuButton.parentUIObject = this;
		playMenuButton.TouchSoundID = "buttonClick";
		
		buttonsMenu.Add(playMenuButton);
		
		// Buttons are placed at startY plus index steps from the centre, starting at index 1. The
		// play button therefore sits at -0.7 of a button height.
		float startY = -1.8f * playMenuButton.height;
		float padding = 1.1f * playMenuButton.height;
		int index = 1;
		playMenuButton.pixelsFromCenter((int)(startY + padding * index++), 0);
		addChild(playMenuButton);
		
		UITextInstance playMenuText = UIManager.Instance.uiText63.addTextInstance(LanguageManager.getText("PLAY"), 0, 0, dialogDepth - 1);
		loc_texts.Add("PLAY", playMenuText);
		playMenuText.parentUIObject = playMenuButton;
		playMenuText.color = Color.black;
		playMenuText.positionCenter();

		int maxButtonsMenu = 6;
		// The spare vertical gap per button. It is the dialog height minus the logo's offset and
		// height and the room six buttons need at 1.1 heights each, divided over six. For example,
		// height 1400, logo offset 200, logo height 150 and button height 100 give
		// (1400-200-150-660)/6 = 65.
		buttonLayoutDY = (height - Math.Abs(logoSprite.localPosition.y) - logoSprite.height - playMenuButton.height*1.1f*maxButtonsMenu)/maxButtonsMenu;

		// A crowded screen would give a negative gap. Clamping it to 0 makes the spacing fall back
		// to 1.1 button heights.
		if(buttonLayoutDY < 0)
			buttonLayoutDY = 0;

		//*******************************PLAY MOVE MENU BUTTON******************************************//
		
		UIButton playMenuMoveButton = UIButton.create(this.manager, "mainBtn.png", "mainBtn.png", 0, 0, dialogDepth);
		Definitions.resizeButton(playMenuMoveButton, ButtonBkgType.mainBtn);

		playMenuMoveButton.onTouchUp += onPlayMoveButton;
		playMenuMoveButton.parentUIObject = this;
		playMenuMoveButton.TouchSoundID = "buttonClick";
		// Positions follow startY + (1.1h + dy)*index - dy, so neighbours are 1.1h + dy apart and
		// index 1 lands exactly on the play button. With h = 100 and dy = 65, the play, moves,
		// zen, score and help buttons sit at -70, 105, 280, 455 and 630.
		playMenuMoveButton.pixelsFromCenter((int)(startY + ((playMenuButton.height*1.1f) + buttonLayoutDY)*index++ - buttonLayoutDY), 0);

		addChild(playMenuMoveButton);
		buttonsMenu.Add(playMenuMoveButton);

		UITextInstance playMenuMoveText = UIManager.Instance.uiText63.addTextInstance(LanguageManager.getText("PLAYMOVES"), 0, 0, dialogDepth - 1);
		loc_texts.Add("PLAYMOVES", playMenuMoveText);
		playMenuMoveText.parentUIObject = playMenuMoveButton;
		playMenuMoveText.color = Color.black;
		playMenuMoveText.positionCenter();

		//*******************************PLAY ZEN MENU BUTTON******************************************//
		
		UIButton playMenuZenButton = UIButton.create(this.manager, "mainBtn.png", "mainBtn.png", 0, 0, dialogDepth);
		Definitions.resizeButton(playMenuZenButton, ButtonBkgType.mainBtn);

		playMenuZenButton.onTouchUp += onPlayZenButton;
		playMenuZenButton.parentUIObject = this;
		playMenuZenButton.TouchSoundID = "buttonClick";
		playMenuZenButton.pixelsFromCenter((int)(startY + ( (playMenuButton.height*1.1f) + buttonLayoutDY)*index++ - buttonLayoutDY), 0);

		addChild(playMenuZenButton);
		buttonsMenu.Add(playMenuZenButton);

		UITextInstance playMenuZenText = UIManager.Instance.uiText63.addTextInstance(LanguageManager.getText("PLAYZEN"), 0, 0, dialogDepth - 1);
		loc_texts.Add("PLAYZEN", playMenuZenText);
		playMenuZenText.parentUIObject = playMenuZenButton;
		playMenuZenText.color = Color.black;
		playMenuZenText.positionCenter();

		
		// The settings gear is not part of the column and does not advance index; it sits near the
		// bottom-left corner.
		buttonOptions = UIButton.create(this.manager, "settings.png", "settings.png", 0, 0, dialogDepth-1);
		buttonOptions.onTouchUp += onSettingsButton;
		buttonOptions.parentUIObject = this;
		buttonOptions.pixelsFromBottomLeft((int)(buttonOptions.height * 0.1f), (int)(buttonOptions.width * 0.1f));
		buttonOptions.centerize();
		addChild(buttonOptions);
		buttonOptions.TouchSoundID = "buttonClick";
		buttonsMenu.Add(buttonOptions);
		
		//*******************************MAIN MENU SCORE BUTTON******************************************//

		UIButton scoreButton = UIButton.create(this.manager, "mainBtn.png", "mainBtn.png", 0, 0, dialogDepth - 1);
		Definitions.resizeButton(scoreButton, ButtonBkgType.mainBtn);
		scoreButton.onTouchUp += onScoreButton;
		scoreButton.parentUIObject = this;
		// padding equals the 1.1 button heights used above, so the score and help buttons keep the
		// same spacing as the mode buttons.
		scoreButton.pixelsFromCenter((int)(startY + (padding + buttonLayoutDY)*index++ - buttonLayoutDY), 0);
		addChild(scoreButton);
		buttonsMenu.Add(scoreButton);

		scoreButton.TouchSoundID = "buttonClick";

		UITextInstance scoreTextMenu = UIManager.Instance.uiText63.addTextInstance(LanguageManager.getText("SCORES"), 0, 0, dialogDepth - 1);
		loc_texts.Add("SCORES", scoreTextMenu);
		scoreTextMenu.parentUIObject = scoreButton;
		scoreTextMenu.color = Color.black;
		scoreTextMenu.positionCenter();
		
		//*******************************MAIN MENU HELP BUTTON******************************************//
		
		UIButton helpButton = UIButton.create(this.manager, "mainBtn.png", "mainBtn.png", 0, 0, dialogDepth - 1);
		Definitions.resizeButton(helpButton, ButtonBkgType.mainBtn);
		helpButton.onTouchUp += onHelpButton;
		helpButton.parentUIObject = this;
		helpButton.pixelsFromCenter((int)(startY + (padding + buttonLayoutDY)*index++ - buttonLayoutDY), 0);
		addChild(helpButton);
		buttonsMenu.Add(helpButton);

		helpButton.TouchSoundID = "buttonClick";

		UITextInstance helpTextMenu= UIManager.Instance.uiText63.addTextInstance(LanguageManager.getText("HELP"), 0, 0, dialogDepth - 1);
		loc_texts.Add("HELP", helpTextMenu);
		helpTextMenu.parentUIObject = helpButton;
		helpTextMenu.color = Color.black;
		helpTextMenu.positionCenter();

		//OPCION LOGIN
		buttonLogin = UIButton.create(this.manager, "f_button.png", "f_button.png", 0, 0, dialogDepth - 4);
		buttonLogin.onTouchUp += onLoginButton;
		buttonLogin.parentUIObject = this;
		buttonLogin.TouchSoundID = "buttonClick";
		buttonLogin.scale =  new Vector3(0.9f,0.9f,1f);
		buttonLogin.pixelsFromBottom((int)(buttonLogin.height * 0.1f));
		addChild(buttonLogin);
		
		// The label sits one step in front of the button at dialogDepth-4, as the other labels do.
		loginButtonText = UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("CONNECT"), 0, 0, dialogDepth - 5);
		loc_texts.Add("CONNECT", loginButtonText);
		loginButtonText.parentUIObject = buttonLogin;
		loginButtonText.color = Color.white;
		loginButtonText.pixelsFromCenter((int)(buttonLogin.height * 0), (int)(buttonLogin.width * 0.1f));
	}

	private void onGCButton(UIButton sender) {

	}
	
	/// <summary>
	/// If a user is already logged in, the button just hides itself and its label. Otherwise login
	/// starts, and the button stays until onShow or updateLogin sees the logged-in state.
	/// </summary>
	private void onLoginButton(UIButton sender) {
		if(ParseManager.UserLogged) {
			buttonLogin.HiddenClipped = true;
			loginButtonText.HiddenClipped = true;
		} else {
			ParseManager.Instance.UserLogin();
		}
	}

	public override void afterFullInitialized() {
		onScreenPos = new Vector3(localPosition.x, localPosition.y, localPosition.z);
		// The menu slides in from half a width to the left after a play or score press. Otherwise,
		// for example on first show or after settings or help, it comes from half a width to the
		// right.
		outOfScreenPos = new Vector3(localPosition.x - width / 2, localPosition.y, localPosition.z);
		outOfScreenPosSettings = new Vector3(localPosition.x + width / 2, localPosition.y, localPosition.z);
	}
	
	/// <summary>
	/// Each play handler sets both GameManager mode flags: moves, zen, or neither for the timed
	/// round. The level itself starts later, from onHideAction.
	/// </summary>
	private void onPlayMenuButton(UIButton sender) {
		ParseManager.LogEvent("roundPlay", "Time","UIDMainMenu", "roundState");
		GameManager.Instance.MovesMode = false;
		GameManager.Instance.ZenMode = false;
		playPressed = true;
		hide(false);
	}

	private void onPlayMoveButton(UIButton sender) {
		ParseManager.LogEvent("roundPlay", "Moves","UIDMainMenu", "roundState");
		GameManager.Instance.MovesMode = true;
		GameManager.Instance.ZenMode = false;
		playPressed = true;
		hide(false);
	}

	private void onPlayZenButton(UIButton sender) {
		ParseManager.LogEvent("roundPlay", "ZEN","UIDMainMenu", "roundState");
		GameManager.Instance.MovesMode = false;
		GameManager.Instance.ZenMode = true;
		playPressed = true;
		hide(false);
	}
	
	private void onSettingsButton(UIButton sender) {
		ParseManager.LogEvent("buttonsUI", "settingsPressed","UIDMainMenu", "uiState");
		settingsPressed = true;
		hide(false);
	}

	/// <summary>
	/// Opens the leaderboards directly without hiding the menu, so no pressed flag is involved.
	/// </summary>
	private void onScoreButton(UIButton sender) {
		ParseManager.LogEvent("buttonsUI", "leaderboardsPressed","UIDMainMenu", "uiState");
		GUILeaderboards.Instance.ShowSelectMode();
	}
	
	private void onHelpButton(UIButton sender) {
		helpPressed = true;
		AdManager.Instance.logFlurry("helpPressed");
		ParseManager.LogEvent("buttonsUI", "helpPressed","UIDMainMenu", "uiState");
		hide(false);
	}
	
	private void onCrossPromoButton(UIButton sender) {
		AdManager.Instance.logFlurry("MoreGamesPressed");

		AdManager.Instance.IsAvailableMoreGames();

		AdManager.Instance.gameMoreGames();
	}
	
	/// <summary>
	/// State 0 unmutes and state 1 mutes; any other state is ignored.
	/// </summary>
	private void onSoundStateChange(UIStateButton sender, int state) {
		switch(state) {
		case 0:
			Debug.Log("Sound On");
			SoundManager.Instance.Mute = false;
			break;
		case 1:
			Debug.Log("Sound Off");
			SoundManager.Instance.Mute = true;
			break;
		}
	}
	
	/// <summary>
	/// Restarts the game through GameManager and hides the menu without setting a pressed flag.
	/// </summary>
	private void onRestartButton(UIButton sender) {
		GameManager.Instance.restartGame();
		hide(false);
	}
	
	public override void onShow(bool instant) {
	   // Login visibility is refreshed on each show, because the login may have finished while the
	   // menu was away.
	   buttonLogin.HiddenClipped = ParseManager.UserLogged;
	   loginButtonText.HiddenClipped = ParseManager.UserLogged;

		instantShow = instant;
		if(!instant) {
			Moving = true;

			// The flags still hold the press that hid the menu last time; they are cleared at the
			// end of this method.
			Vector3 newPos = (playPressed || scorePressed) ? outOfScreenPos : outOfScreenPosSettings;
			UIAnimation ani = positionFromTo(0.3f, newPos, onScreenPos, Back.easeOut);	
			ani.onComplete += () => { onShownAction(); };
		} else {
			localPosition = onScreenPos;

			// An instant show skips the slide and does not call onShownAction, so the gear
			// animation is started directly here.
			startAnimation();
		}

		// When coming back after a play press, the main and zen melodies are stopped if the music
		// channel has them.
		if(playPressed)
		{
			TSound sound = SoundManager.Instance.getChannel(SoundManager.TChannelType.music).getSound("mainMelody");
			if(sound != null)
				sound.Stop();

			sound = SoundManager.Instance.getChannel(SoundManager.TChannelType.music).getSound("zenMelody");
			if(sound != null)
				sound.Stop();
		}



		playPressed = false;
		settingsPressed = false;
		helpPressed = false;
		scorePressed = false;
		quitPressed = false;
	}
	
	protected override void onShownAction() {
		// The banner is shown through a coroutine on UIManager after a 0.1 second wait.
		UIManager.instance.StartCoroutine(showBanner());
		
		base.onShownAction();

		// An instant show already started the gear chain in onShow, so here it starts only after a
		// slide.
		if(!instantShow)
		{
		startAnimation();
		}
	}

	private void startAnimation()
	{
		animateButtonsStart();		
	}

	private IEnumerator showBanner() {
		yield return new WaitForSeconds(0.1f);
		AdManager.Instance.showBanner();
		yield return true;
	}

	public override bool onHide() {	
		// Stopping the gear animation first, together with setting Moving, keeps the chain from
		// restarting while the menu slides out.
		if(settingsAni != null)
			settingsAni.stop(true);

		Moving = true;

		Vector3 newPos = (playPressed || scorePressed) ? outOfScreenPos : outOfScreenPosSettings;
		
		UIAnimation ani = positionFromTo(0.2f, onScreenPos, newPos, Back.easeIn);
		ani.onComplete += () => { onHideAction(); };
		return false;
	}
	

	protected override void onHideAction() {
		if(playPressed) {
			// The login prompt replaces starting the level when the player has no total score or
			// is flagged Converted, is not logged in, and has not been prompted yet. For example,
			// on first launch with score 0 while logged out, the prompt appears once, and its
			// Later button starts the level. The next play press goes straight to
			// restartLevel(false).
			if((GameManager.Instance.TotalScore == 0 || SaveManager.User.Converted) && !ParseManager.UserLogged && !loginAfterRateShown) {
				UIDialogsManager.Instance.showDialog(UIDialogsType.LOGIN);
				loginAfterRateShown = true;
			} else {
				GameManager.Instance.restartLevel(false);
			}
		}
		// Login after rate
		
		if(settingsPressed) {
			UIDialogsManager.Instance.showDialog(UIDialogsType.SETTINGS);
		}
		if(helpPressed) {
			UIDialogsManager.Instance.showDialog(UIDialogsType.HELP);
		}
		if(quitPressed) {
			UIDialogsManager.Instance.showDialog(UIDialogsType.QUIT);
		}
		base.onHideAction();
	}
	
	/// <summary>
	/// Acts only while the menu is visible; a hidden menu catches up in onShow.
	/// </summary>
	public void updateLogin() {
		if(!HiddenClipped) {
			buttonLogin.HiddenClipped = ParseManager.UserLogged;
			loginButtonText.HiddenClipped = ParseManager.UserLogged;
		}
	}

	/// <summary>
	/// The gear chain runs as follows. A 2 second 360 degree spin is followed by a wobble of random
	/// 1 to 5 seconds that plays forward and back, then another spin. Each step returns early if
	/// the menu is hidden, moving, or still running an animation, which ends the chain until the
	/// next show.
	/// </summary>
	private void animateButtonsStart() {
		if(HiddenClipped || Moving || (settingsAni != null && settingsAni.running))
			return;
		settingsAni = buttonOptions.eulerAnglesTo(2f, new Vector3(1, 1, buttonOptions.eulerAngles.z + 360), Quartic.easeInOut);
		settingsAni.autoreverse = false;
		settingsAni.onComplete = animateButtonsEnd;
	}
	
	private void animateButtonsEnd() {
		if(HiddenClipped || Moving || (settingsAni != null && settingsAni.running))
			return;
		settingsAni = buttonOptions.eulerAnglesFromTo(UnityEngine.Random.Range(1.0f, 5.0f), new Vector3(1, 1, buttonOptions.eulerAngles.z), new Vector3(1.5f, 1, buttonOptions.eulerAngles.z), Quartic.easeInOut);
		settingsAni.autoreverse = true;
		settingsAni.onComplete = animateButtonsStart;
	}
	
	/// <summary>
	/// A return press hides the menu, and the slide-out then opens the QUIT dialog.
	/// </summary>
	protected override void onReturnPress() {
		quitPressed = true;
		hide(false);
	}
}
