/*
 * Shows the in-game pause dialog: four stacked buttons (continue, end level, restart, main menu)
 * plus music and sound-effect toggles. onShow slides the buttons in from the right with staggered
 * durations, shifts the game board left by the dialog width, and switches the HUD to UI mode.
 * onShownAction then reveals the toggles and saves. onHide slides the buttons out and brings the
 * board back, unless the menu button started the hide. onHideAction saves if a toggle changed and
 * runs a pending restart. The Moving flag blocks a show or hide while another is running, and the
 * two press flags carry the chosen button through to the end callbacks.
 */
using UnityEngine;

public class UIDPauseMenu : UIDialog
{
	#region constants

	#endregion
	
	#region members

	//buttons
	private UIButton continueButton;
	private UIButton levelEndButton;
	private UIButton restartButton;
	private UIButton menuButton;

	//sliding animation, tween board items to left
	private OTTweenX itemsMoveTween;

	//state buttons
	private UIStateButton buttonMelody;
	private UIStateButton buttonSfx;
	/// <summary>
	/// Set by either toggle and cleared in onShow. onHideAction reads it to decide whether to save.
	/// </summary>
	private bool stateChanged = false;

	//button press
	private bool restartButtonPress = false;
	private bool menuButtonPress = false;
	
	//button hidden positions
	private Vector3 onScreenPosContinue = new Vector3(0, 0, 0);
	private Vector3 outOfScreenPosContinue = new Vector3(0, 0, 0);
	private Vector3 onScreenPoslevelEnd = new Vector3(0, 0, 0);
	private Vector3 outOfScreenPoslevelEnd = new Vector3(0, 0, 0);
	private Vector3 onScreenPosrestart = new Vector3(0, 0, 0);
	private Vector3 outOfScreenPosrestart = new Vector3(0, 0, 0);
	private Vector3 onScreenPosMenu = new Vector3(0, 0, 0);
	private Vector3 outOfScreenPosMenu = new Vector3(0, 0, 0);
	
	//setup
	public UIDPauseMenu(UIToolkit pManager, UIToolkit pBkgManager) : base(pManager, pBkgManager) { }
	
	private float alphaBkg = 0.7f;
	private float gameButtonY = 1.5f;
	
	/// <summary>
	/// The board position captured in onShow before the shift. onHide slides the board back to this
	/// x.
	/// </summary>
	private Vector2 gameBoardPos = new Vector2(0, 0);
	
	#endregion
	
	#region standard methods
	
	
	public override void onInitialize() 
	{
		UIText uiT = UIManager.Instance.createUIText(UIManager.FontSize.MEDIUM, UIManager.Instance.UIDPauseMenuFntToolkit, "fntNotoSansCJKSCRegular");
		UITextInstance buttonText;
		
		//continue
		continueButton = UIButton.create(manager, "mainBtn.png", "mainBtn.png", 0, 0, (int)zIndex - 1);
		Definitions.resizeButton(continueButton, ButtonBkgType.mainBtn);
		continueButton.onTouchUp += onContinueButton;
		continueButton.parentUIObject = this;
		// The buttons stack downward from the centre at -1.0, 0.4, 1.8 and 3.0 button heights.
		continueButton.pixelsFromCenter( (int)(-continueButton.height * 1.0f), 0);
		addChild(continueButton);
		continueButton.TouchSoundID = "buttonClick";
		
		// All button labels share this z value, 20 below the dialog's.
		int zin = (int)zIndex - 20;
		buttonText = uiT.addTextInstance(LanguageManager.getText("UNPAUSE"), 0, 0, zin);
		loc_texts.Add("UNPAUSE", buttonText);
		buttonText.parentUIObject = continueButton;
		buttonText.color = Definitions.COLORTEXT;
		buttonText.positionCenter();
		
		//level end
		levelEndButton = UIButton.create(manager, "mainBtn.png", "mainBtn.png", 0, 0, (int)zIndex - 1);
		Definitions.resizeButton(levelEndButton, ButtonBkgType.mainBtn);
		levelEndButton.onTouchUp += onLevelEndButton;
		levelEndButton.parentUIObject = this;
		levelEndButton.pixelsFromCenter( (int)(levelEndButton.height * 0.4f), 0);
		addChild(levelEndButton);
		
		buttonText = uiT.addTextInstance(LanguageManager.getText("EXIT"), 0, 0, zin);
		loc_texts.Add("EXIT", buttonText);
		buttonText.parentUIObject = levelEndButton;
		buttonText.color = Definitions.COLORTEXT;
		buttonText.pixelsFromCenter((int)(uiT.LineHeight * 0.15f), 0);
		
		//restart
		restartButton = UIButton.create(manager, "mainBtn.png", "mainBtn.png", 0, 0, (int)zIndex - 1);
		Definitions.resizeButton(restartButton, ButtonBkgType.mainBtn);
		restartButton.onTouchUp += onRestartButton;
		restartButton.parentUIObject = this;
		restartButton.pixelsFromCenter( (int)(restartButton.height * 1.8f), 0);
		addChild(restartButton);
		restartButton.TouchSoundID = "buttonClick";
		
		buttonText = uiT.addTextInstance(LanguageManager.getText("RESTART"), 0, 0, zin);
		loc_texts.Add("RESTART", buttonText);
		buttonText.parentUIObject = restartButton;
		buttonText.color = Definitions.COLORTEXT;
		buttonText.positionCenter();
		
		//menu
		menuButton = UIButton.create(manager, "mainBtn.png", "mainBtn.png", 0, 0, (int)zIndex - 1);
		Definitions.resizeButton(menuButton, ButtonBkgType.mainBtn);
		menuButton.onTouchUp += onMenuButton;
		menuButton.parentUIObject = this;
		menuButton.pixelsFromCenter( (int)(menuButton.height * 3.0f), 0);
		addChild(menuButton);
		menuButton.TouchSoundID = "buttonClick";
		
		buttonText = uiT.addTextInstance(LanguageManager.getText("MENU"), 0, 0, zin);
		loc_texts.Add("MENU", buttonText);
		buttonText.parentUIObject = menuButton;
		buttonText.color = Definitions.COLORTEXT;
		buttonText.positionCenter();
		
		//melody state button
		string[] melodyStates = { "music_on.png", "music_off.png" };
		string[] melodyStatesDown = { "music_on.png", "music_off.png" };
		string[] sfxStates = { "sound_on.png", "sound_off.png" };
		string[] sfxStatesDown = { "sound_on.png", "sound_off.png" };
		buttonMelody = UIStateButton.create(manager, melodyStates, melodyStatesDown, 0, 0, (int)zIndex - 1);
		buttonMelody.onStateChange +=  onMelodyButton;
		buttonMelody.parentUIObject = this;
		buttonMelody.TouchSoundID = "buttonClick";
		buttonMelody.pixelsFromBottomLeft((int)(buttonMelody.height * 0.1f), (int)(buttonMelody.width * 0.1f));
		addChild(buttonMelody);
		
		// The toggles stay hidden until the slide-in finishes in onShownAction.
		buttonMelody.HiddenClipped = true;
		
		//sfx state button
		buttonSfx = UIStateButton.create(manager, sfxStates, sfxStatesDown, 0, 0, (int)zIndex - 1);
		buttonSfx.onStateChange += onSfxButton;
		buttonSfx.parentUIObject = this;
		buttonSfx.TouchSoundID = "buttonClick";
		buttonSfx.pixelsFromBottomLeft((int)(buttonSfx.height * 1.2f), (int)(buttonSfx.width * 0.1f));
		addChild(buttonSfx);
		
		buttonSfx.HiddenClipped = true;
	}
	
	/// <summary>
	/// State 0 unmutes the music channel and state 1 mutes it; any other state is only logged. The
	/// event name carries the state, for example "music_to_1".
	/// </summary>
	private void onMelodyButton(UIButton sender, int state) 
	{
		if (state == 0)
		{
			SoundManager.Instance.getChannel(SoundManager.TChannelType.MUSIC).Mute = false;
		} 
		else if (state == 1) 
		{
			
			SoundManager.Instance.getChannel(SoundManager.TChannelType.MUSIC).Mute = true;
		}
		
		AdManager.Instance.logFlurry("music_to_" + state);
		ParseManager.LogEvent("buttonsUI", "music_to_" + state, "UIDSettings", "uiState");
		
		stateChanged = true;
	}
	
	private void onSfxButton(UIButton sender, int state) 
	{
		if (state == 0) 
		{
			SoundManager.Instance.getChannel(SoundManager.TChannelType.FX1).Mute = false;
		}
		else if (state == 1) 
		{
			SoundManager.Instance.getChannel(SoundManager.TChannelType.FX1).Mute = true;
		}
		
		AdManager.Instance.logFlurry("sfx_to_" + state);
		ParseManager.LogEvent("buttonsUI", "sfx_to_" + state, "UIDSettings", "uiState");
		
		stateChanged = true;
	}
	
	public override void afterFullInitialized()
	{
		// Each hidden position is the button's resting position plus 1.2 dialog widths on x. For
		// example, a width of 1080 moves each button 1296 px.
		float shiftPos = width * 1.2f;
		
		//save _onScreenPos and _outOfScreenPos, on-init they only get set if this dialog is modal
		onScreenPosContinue = continueButton.localPosition;
		outOfScreenPosContinue = new Vector3(onScreenPosContinue.x + shiftPos, onScreenPosContinue.y, onScreenPosContinue.z);
		
		onScreenPoslevelEnd = levelEndButton.localPosition;
		outOfScreenPoslevelEnd = new Vector3(onScreenPoslevelEnd.x + shiftPos, onScreenPoslevelEnd.y, onScreenPoslevelEnd.z);
		
		onScreenPosrestart = restartButton.localPosition;
		outOfScreenPosrestart = new Vector3(onScreenPosrestart.x + shiftPos, onScreenPosrestart.y, onScreenPosrestart.z);
		
		onScreenPosMenu = menuButton.localPosition;
		outOfScreenPosMenu = new Vector3(onScreenPosMenu.x + shiftPos, onScreenPosMenu.y, onScreenPosMenu.z);
	}
	
	private void onContinueButton(UIButton sender)
	{
		onReturnPress();
	}
	
	/// <summary>
	/// Ignored after game over. Otherwise it returns the HUD to game mode before hiding.
	/// </summary>
	protected override void onReturnPress()
	{
		if (GameManager.Instance.isGameOver) {
			return;
		}
		
		ParseManager.LogEvent("buttonsUI", "returnPressed", "UIDPauseMenu", "uiState");
		
		UIManager.Instance.onGameMode(false);
		
		hide(false);
	}
	
	private void onLevelEndButton(UIButton sender)
	{
		ParseManager.LogEvent("buttonsUI", "levelEndPressed", "UIDPauseMenu", "uiState");
		
		// This path sets neither press flag, so onHide slides the board back and reshows the
		// tutorial box.
		GameManager.Instance.TutorialDisable(true);
		GameManager.Instance.levelTimeOver();
		
		hide(false);
	}
	
	private void onRestartButton(UIButton sender)
	{
		ParseManager.LogEvent("buttonsUI", "restartPressed", "UIDPauseMenu", "uiState");
		
		// The restart itself is deferred to onHideAction, so it only runs after the buttons have
		// slid out.
		restartButtonPress = true;
		
		hide(true);
	}
	
	private void onMenuButton(UIButton sender)
	{
		ParseManager.LogEvent("buttonsUI", "menuPressed", "UIDPauseMenu", "uiState");
		
		// Set before hide, so that onHide leaves the board shifted and does not bring the tutorial
		// box back.
		menuButtonPress = true;
		
		GameManager.Instance.TutorialDisable(true);
		
		GameManager.Instance.stopRoundSounds();
		
		UIDialogsManager.Instance.showDialog(UIDialogsType.MAINMENU);
		
		hide(true);
	}
	
	public override void onShow(bool instant)
	{
		//zap labels information
		UIManager.Instance.chain.clearLabels();
		//zap rays
		ChainItems.Instance.clearRays();
		
		// Labels and rays are cleared before this guard, so a show blocked by Moving still clears
		// them.
		if (Moving ){ return; }
		Moving = true;
		
		menuButtonPress = false;
		restartButtonPress = false;
		
		float time = 0.4f;

			continueButton.positionFromTo(time, outOfScreenPosContinue, onScreenPosContinue, Easing.Back.easeOut);
			levelEndButton.positionFromTo(time + 0.1f, outOfScreenPoslevelEnd, onScreenPoslevelEnd, Easing.Back.easeOut);
			restartButton.positionFromTo(time + 0.2f, outOfScreenPosrestart, onScreenPosrestart, Easing.Back.easeOut);
			// The menu button has the longest duration, so its completion marks the end of the
			// staggered slide-in.
			UIAnimation ani = menuButton.positionFromTo(time + 0.3f, outOfScreenPosMenu, onScreenPosMenu, Easing.Back.easeOut);

		// The menu tween finishes last, at 0.7 s, so onShownAction fires only after all four
		// buttons have landed.
		ani.onComplete += () => {
			onShownAction();
		};

		//shift game board
		stopGameBoardTween();
		gameBoardPos = GameBoardManager.Instance.gameBoardItems.position;

		// Moves the board relative to where it is now, by minus one dialog width over 0.4 s.
		itemsMoveTween = new OTTweenX(GameBoardManager.Instance.gameBoardItems, time, OTEasing.Linear).TweenAdd(OTTweenX.TweenType.Position, new Vector2(-width, 0));
		
		//shift tutorial box if active
		if (GameManager.Instance.TutorialActive) {
			// The tutorial box is hidden while paused, and onHide shows it again.
			UIDialogsManager.Instance.hideDialog(UIDialogsType.NEXTLEVEL);
		}
		
		//hide button 
		buttonMelody.HiddenClipped = true;
		buttonSfx.HiddenClipped = true;

		// Starts a fresh toggle tracking for this showing.
		stateChanged = false;

		//show all hud (HUD, all panels)
		UIManager.Instance.onUIMode(false);
	}

	protected override void onShownAction()
	{
		buttonMelody.HiddenClipped = false;
		buttonSfx.HiddenClipped = false;
		
		//save game data
		GameManager.Instance.SaveGameData(true);
		
		base.onShownAction();
	}

	private void stopGameBoardTween()
	{
		if (itemsMoveTween != null && itemsMoveTween.isRunning)
		{
			itemsMoveTween.Stop(true);
		}
	}
	
	public override bool onHide()
	{
		// A hide requested during a slide is refused.
		if (Moving) { return false; }
		Moving = true;
		
		float time = 0.3f;

			continueButton.positionFromTo(time, onScreenPosContinue, outOfScreenPosContinue, Easing.Back.easeIn);
			levelEndButton.positionFromTo(time + 0.1f, onScreenPoslevelEnd, outOfScreenPoslevelEnd, Easing.Back.easeIn);
			restartButton.positionFromTo(time + 0.2f, onScreenPosrestart, outOfScreenPosrestart, Easing.Back.easeIn);
			// The hide durations run from 0.3 to 0.6 s; the menu button's finishes last and
			// triggers onHideAction.
			UIAnimation ani = menuButton.positionFromTo(time + 0.3f, onScreenPosMenu, outOfScreenPosMenu, Easing.Back.easeIn);

		ani.onComplete += () => {
			onHideAction();
		};

		//unshift game board
		stopGameBoardTween();
		
		if (!menuButtonPress) {
	
			// Snaps the board to one width left of its saved spot, then slides it back over 0.5 s.
			// For example, with a saved x of 0 and a width of 1080, the board starts at -1080 and
			// ends at 0.
			GameBoardManager.Instance.gameBoardItems.position = new Vector2(gameBoardPos.x - width, GameBoardManager.Instance.gameBoardItems.position.y);

			itemsMoveTween = new OTTweenX(GameBoardManager.Instance.gameBoardItems, time + 0.2f, OTEasing.Linear).Tween(OTTweenX.TweenType.Position, new Vector2(gameBoardPos.x, GameBoardManager.Instance.gameBoardItems.position.y));
			
			//unshift tutorial box if active
			if (GameManager.Instance.TutorialActive) {
				UIDialogsManager.Instance.showDialog(UIDialogsType.NEXTLEVEL);
			}
		}
		
		//hide button
		buttonMelody.HiddenClipped = true;
		buttonSfx.HiddenClipped = true;
		
		return false;
	}
	
	protected override void onHideAction()
	{

		// Saves again only if a sound toggle changed while the menu was open.
		if (stateChanged) {
			GameManager.Instance.SaveGameData(false);
		}

		Moving = false;
		// Stops the board tween in case the buttons finish sliding before the board does.
		stopGameBoardTween();
		
		//restart action
		if (restartButtonPress)
		{
			GameManager.Instance.TutorialDisable(false);
			GameManager.Instance.restartLevel(true);
		}
		
		base.onHideAction();
	}
	#endregion
}
