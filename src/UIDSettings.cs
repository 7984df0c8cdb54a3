/*
 * Builds the settings screen on top of UIDialog and keeps its controls in step with sound, theme
 * and login state. onInitialize adds a hidden full-screen background and then lays out two-state
 * toggles, menu buttons and localized labels. The toggle and theme handlers change live state, log
 * an event and set stateChanged. onShow copies the current state into the toggles and slides the
 * dialog in. onHide only starts the slide out, and onHideAction runs when it ends: it saves if
 * anything changed and then opens either the main menu or the tutorial.
 */
using UnityEngine;

public class UIDSettings : UIDialog
{
	/// <summary>
	/// Each handler treats state 0 as "on" (unmuted, or dark theme enabled) and state 1 as "off",
	/// in the same order as the image names given to create.
	/// </summary>
	UIStateButton buttonMelody;
	UIStateButton buttonSfx;
	UIStateButton buttonDark;
	UIButton buttonThemes;
	UIButton buttonClose;
	UIButton buttonLanguage;
	UITextInstance languageButtonText;
	UIButton buttonLogout;
	UIButton buttonReset;
	UIButton buttonPolicy;
	UITextInstance resetButtonText;
	UITextInstance policyButtonText;
	UITextInstance logoutButtonText;
	/// <summary>
	/// Set by the music, sfx, dark and theme handlers and cleared at the end of onShow.
	/// onHideAction reads it to decide whether game data is saved.
	/// </summary>
	bool stateChanged = false;
	/// <summary>
	/// Cleared in onShow and set only by onTutorialButton. When true, onHideAction starts the
	/// tutorial instead of reopening the main menu.
	/// </summary>
	bool tutorialButtonPress = false;

	public UIDSettings( UIToolkit pManager, UIToolkit pBkgManager )
		: base( pManager, pBkgManager )
	{
	}

	public override void onInitialize ()
	{
		// The larger of the two ratios is used so the sprite covers the whole screen. For a
		// 1080x1920 screen and a 1080x1080 sprite the ratios are 1 and about 1.78, so 1.78 is used
		// and the width overflows.
		background = bkgManager.addSprite( "gameBoard.png", 0, 0, (int)this.zIndex);
		float scaleX = UI.width / background.width;
		float scaleY = UI.height / background.height;
		float myscale = Mathf.Max(scaleX, scaleY);
		background.scale = new Vector3(myscale, myscale, 1);
		background.parentUIObject = this;
		background.positionCenter();
		addChild( background );
		// The sprite stays a child for layout but is hidden, so the dialog draws no board image of
		// its own.
		background.hidden = true;
		addUIButtons( background );
	}

	private void addUIButtons( UISprite levelPackBkg )
	{
		// Buttons sit at zIndex-3. Toggles and labels use layer-1, one step away from the button
		// backgrounds, so they do not share a depth with them.
		int layer = (int)this.zIndex - 3;

		string[] melodyBkgNames = new string[] { "music_on.png", "music_off.png" };
		string[] melodyIconNames = new string[] { "music_on.png", "music_off.png" };

		string[] sfxBkgNames = new string[] { "sound_on.png", "sound_off.png" };
		string[] sfxIconNames = new string[] { "sound_on.png", "sound_off.png" };

		buttonMelody = UIStateButton.create( this.manager, melodyBkgNames, melodyIconNames, 0, 0, layer-1 );
		buttonMelody.onStateChange += onMelodyButton;
		buttonMelody.parentUIObject = this;
		buttonMelody.TouchSoundID = "buttonClick";
		// The melody toggle's height is the vertical unit for the top rows. With a height of 100,
		// both sound toggles get a first offset of -350, and their second offsets are minus and
		// plus their own width.
		float bph = buttonMelody.height * 1f;
		buttonMelody.pixelsFromCenter( (int)(-bph * 3.5f), -(int)(buttonMelody.width * 1f));
		addChild( buttonMelody );

		buttonSfx = UIStateButton.create(this.manager, sfxBkgNames, sfxIconNames, 0, 0, layer-1);
		buttonSfx.onStateChange += onSfxButton;
		buttonSfx.parentUIObject = this;
		buttonSfx.TouchSoundID = "buttonClick";
		buttonSfx.pixelsFromCenter( (int)(-bph * 3.5f), (int)(buttonSfx.width * 1f));
		addChild( buttonSfx );

		string[] darkNames = new string[] { "on.png", "off.png"};
		buttonDark = UIStateButton.create(this.manager, darkNames, darkNames, 0, 0, layer-1);
		buttonDark.onStateChange += onDarkButton;
		buttonDark.parentUIObject = this;
		buttonDark.TouchSoundID = "buttonClick";
		// This is a second row at 2.6 heights, sharing the sfx toggle's second offset.
		buttonDark.pixelsFromCenter( -(int)(bph * 2.6f), (int)(buttonSfx.width * 1f));
		addChild(buttonDark);

		UITextInstance darkThemeText = UIManager.Instance.uiText63.addTextInstance(LanguageManager.getText("DARK"), 0, 0, layer - 1 );
		// Registering under the localization key lets the base onLanguageChanged reload this
		// label. Dictionary.Add throws on a repeated key, so each key is used once in this method.
		loc_texts.Add("DARK", darkThemeText);
		darkThemeText.parentUIObject = buttonDark;
		darkThemeText.color = Definitions.COLORTEXT;
		darkThemeText.pixelsFromLeft( -(int)(buttonMelody.width * 2.3f));
		// Only labels added to texts are recolored by the base onThemeChanged. The button captions
		// are not added.
		texts.Add( darkThemeText );

		buttonThemes = UIButton.create(manager, "mainBtn.png", "mainBtn.png", 0, 0, layer);
		Definitions.resizeButton( buttonThemes, ButtonBkgType.mainBtn );
		buttonThemes.onTouchUp += onThemesButton;
		buttonThemes.parentUIObject = this;
		buttonThemes.TouchSoundID = "buttonClick";
		// The main buttons are stacked from the bottom in steps of 1.2 of their own height (7.8,
		// 6.6, 5.4, 4.2). With a height of 80 that gives 624, 528, 432 and 336 pixels.
		buttonThemes.pixelsFromBottom((int)(buttonThemes.height * 7.8f));
		addChild(buttonThemes);

		UITextInstance buttonThemesText = UIManager.Instance.uiText63.addTextInstance(LanguageManager.getText("THEMES"), 0, 0, layer - 1 );
		loc_texts.Add("THEMES", buttonThemesText);
		buttonThemesText.parentUIObject = buttonThemes;
		buttonThemesText.color = Definitions.COLORTEXT;
		buttonThemesText.positionCenter();

		buttonLanguage = UIButton.create(manager, "mainBtn.png", "mainBtn.png", 0, 0, layer);
		Definitions.resizeButton( buttonLanguage, ButtonBkgType.mainBtn );
		buttonLanguage.onTouchUp += onLanguageButton;
		buttonLanguage.parentUIObject = this;
		buttonLanguage.TouchSoundID = "buttonClick";
		buttonLanguage.pixelsFromBottom((int)(buttonLanguage.height * 6.6f));
		addChild(buttonLanguage);

		languageButtonText = UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("LANGUAGE"), 0, 0, layer - 1);
		loc_texts.Add("LANGUAGE", languageButtonText);
		languageButtonText.parentUIObject = buttonLanguage;
		languageButtonText.color = Definitions.COLORTEXT;
		languageButtonText.positionCenter();

		buttonPolicy = UIButton.create(manager, "mainBtn.png", "mainBtn.png", 0, 0, layer);
		Definitions.resizeButton( buttonPolicy, ButtonBkgType.mainBtn );
		buttonPolicy.onTouchUp += onPolicyButton;
		buttonPolicy.parentUIObject = this;
		buttonPolicy.TouchSoundID = "buttonClick";
		buttonPolicy.pixelsFromBottom((int)(buttonPolicy.height * 5.4f));
		addChild(buttonPolicy);

		policyButtonText = UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("POLICY"), 0, 0, layer - 1);
		loc_texts.Add("POLICY", policyButtonText);
		policyButtonText.parentUIObject = buttonPolicy;
		policyButtonText.color = Definitions.COLORTEXT;
		// Both offsets evaluate to zero, so the caption sits at the button's centre.
		policyButtonText.pixelsFromCenter( (int)(buttonPolicy.height * 0), 0);

		buttonReset = UIButton.create(manager, "mainBtn.png", "mainBtn.png", 0, 0, layer);
		Definitions.resizeButton( buttonReset, ButtonBkgType.mainBtn );
		buttonReset.onTouchUp += onResetButton;
		buttonReset.parentUIObject = this;
		buttonReset.TouchSoundID = "buttonClick";
		buttonReset.pixelsFromBottom((int)(buttonReset.height * 4.2f));
		addChild(buttonReset);

		resetButtonText = UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("RESETSCORE"), 0, 0, layer - 1);
		loc_texts.Add("RESETSCORE", resetButtonText);
		resetButtonText.parentUIObject = buttonReset;
		resetButtonText.color = Definitions.COLORTEXT;
		resetButtonText.pixelsFromCenter( (int)(buttonReset.height * 0), 0);
	
		// The logout button uses its own sprite and is not resized, so its 3.2-height offset is
		// measured in that sprite's height.
		buttonLogout = UIButton.create(manager, "f_button.png", "f_button.png", 0, 0, layer);
		buttonLogout.onTouchUp += onLogoutButton;
		buttonLogout.parentUIObject = this;
		buttonLogout.TouchSoundID = "buttonClick";
		buttonLogout.pixelsFromBottom((int)(buttonLogout.height * 3.2f));
		addChild(buttonLogout);


		logoutButtonText = UIManager.Instance.uiTextButton.addTextInstance( LanguageManager.getText("LOGOUT"), 0, 0, layer - 1);
		loc_texts.Add("LOGOUT", logoutButtonText);
		logoutButtonText.parentUIObject = buttonLogout;
		logoutButtonText.color = Color.white;
		// This caption is shifted sideways by a tenth of the button width and is drawn white,
		// unlike the other captions.
		logoutButtonText.pixelsFromCenter( (int)(buttonLogout.height * 0), (int)(buttonLogout.width * 0.1f));

		buttonClose = UIButton.create(manager, "mainBtn.png", "mainBtn.png", 0, 0, layer);
		Definitions.resizeButton( buttonClose, ButtonBkgType.mainBtn );
		buttonClose.onTouchUp += onCloseButton;
		buttonClose.parentUIObject = this;
		buttonClose.TouchSoundID = "buttonClick";
		buttonClose.pixelsFromBottom((int)(buttonClose.height * 0.5f));
		addChild( buttonClose );

		UITextInstance menuButtonText = UIManager.Instance.uiTextButton.addTextInstance( LanguageManager.getText("MENU"), 0, 0, layer - 1 );
		loc_texts.Add("MENU", menuButtonText);
		menuButtonText.parentUIObject = buttonClose;
		menuButtonText.color = Definitions.COLORTEXT;
		menuButtonText.positionCenter();
		// The scale is applied after the caption is centred.
		buttonClose.scale = new Vector3(1.2f, 1.2f, 1);

		UITextInstance appVersionText = UIManager.Instance.uiTextButton.addTextInstance( LanguageManager.getText("VER"), 0f, 0f, layer - 1 );
		loc_texts.Add("VER", appVersionText);
		appVersionText.parentUIObject = buttonClose;
		appVersionText.alignMode = UITextAlignMode.Center;
		appVersionText.color = Definitions.COLORTEXT;
		// The version label hangs off the close button, 0.7 of its height from its centre, and is
		// drawn at 70% size.
		appVersionText.pixelsFromCenter(-(int)(buttonClose.height * 0.7f), 0 );
		appVersionText.scale = new Vector3(0.7f, 0.7f, 1);
		texts.Add( appVersionText );

		UITextInstance optionsText = UIManager.Instance.uiText63.addTextInstance( LanguageManager.getText("OPTIONS"), 0f, 0f, layer - 1 );
		loc_texts.Add("OPTIONS", optionsText);
		optionsText.parentUIObject = buttonClose;
		optionsText.color = Definitions.COLORTEXT;
		// The title is placed from the dialog's own height, at 85% of it, rather than from the
		// button's height.
		optionsText.pixelsFromTop( -(int)(height * 0.85f) );
		texts.Add( optionsText );

		// This mirrored arrow is held only in a local variable and shares onCloseButton with the
		// close button.
		UIButton buttonMainMenu = UIButton.create(manager, "help_arrow.png", "help_arrow.png", 0, 0, layer);
		buttonMainMenu.MirrorH = true;
		buttonMainMenu.onTouchUp += onCloseButton;
		buttonMainMenu.parentUIObject = this;
		buttonMainMenu.TouchSoundID = "buttonClick";
		buttonMainMenu.pixelsFromBottomLeft((int)(buttonClose.height * 0.5f), 0);
		addChild(buttonMainMenu);
	}

	public override void afterFullInitialized ()
	{
		// The current position becomes the resting place, and the hidden place is half the width
		// to the left (x minus 540 for a width of 1080). Until this runs, both stay at the base's
		// zero vectors and the slides move nowhere.
		onScreenPos = new Vector3( localPosition.x, localPosition.y, localPosition.z);
		outOfScreenPos = new Vector3( localPosition.x - width / 2, localPosition.y, localPosition.z);
	}

	void onMelodyButton( UIButton sender, int state )
	{
		// Any state other than 0 or 1 changes nothing, but it is still logged and still marks the
		// dialog as changed.
		if (state == 0)
		{
			SoundManager.Instance.getChannel(SoundManager.TChannelType.Music).Mute = false;
		}
		else if (state == 1)
		{
			SoundManager.Instance.getChannel(SoundManager.TChannelType.Music).Mute = true;
		}
		AdManager.Instance.logFlurry ("music_to_" + state.ToString ());
		ParseManager.LogEvent ("buttonsUI", "music_to_" + state.ToString (), (typeof(UIDSettings)).Name, "uiState");

		stateChanged = true;
	}

	void onSfxButton( UIButton sender, int state )
	{
		if (state == 0)
		{
			SoundManager.Instance.getChannel(SoundManager.TChannelType.Effect).Mute = false;
		}
		else if (state == 1)
		{
			SoundManager.Instance.getChannel(SoundManager.TChannelType.Effect).Mute = true;
		}
		AdManager.Instance.logFlurry( "sfx_to_" + state.ToString() );
		ParseManager.LogEvent("buttonsUI", "sfx_to_" + state.ToString(), (typeof(UIDSettings)).Name, "uiState");

		stateChanged = true;
	}

	void onDarkButton( UIButton sender, int state )
	{
		if (state == 0)
		{
			// Here state 0 turns dark mode on, which matches onShow mapping DarkTheme to state 0.
			UIManager.Instance.DarkTheme = true;
		}
		else if (state == 1)
		{
			UIManager.Instance.DarkTheme = false;
		}
		// This only updates the user data in memory. It is written out in onHideAction, through
		// SaveGameData, because stateChanged is set.
		SaveManager.User.DarkOn = UIManager.Instance.DarkTheme;
		AdManager.Instance.logFlurry( "dark_to_" + state.ToString() );
		ParseManager.LogEvent("buttonsUI", "dark_to_" + state.ToString(), (typeof(UIDSettings)).Name, "uiState");
		stateChanged = true;
	}

    void onThemesButton( UIButton sender  )
    {
		ParseManager.LogEvent("buttonsUI", "Themes", (typeof(UIDSettings)).Name, "uiState");
		// onThemeChanged is passed as the callback that records the chosen theme.
		Loader.Instance.OpenThemesDlg(onThemeChanged);  
    }
    /// <summary>
    /// Copies UIManager's current theme into the saved user data and logs it. Unlike the base
    /// onThemeChanged, it does not recolor texts.
    /// </summary>
    public void onThemeChanged()
    {
        SaveManager.User.ThemeId = UIManager.Instance.Theme;
        AdManager.Instance.logFlurry("blind_to_" + UIManager.Instance.Theme.ToString());
        ParseManager.LogEvent("buttonsUI", "blind_to_" + UIManager.Instance.Theme.ToString(), (typeof(UIDSettings)).Name, "uiState");
        stateChanged = true;
    }

	/// <summary>
	/// State 0 enables zen mode and state 1 disables it. Unlike the other toggles, it does not set
	/// stateChanged, so it never triggers a save.
	/// </summary>
	void onZenButton( UIButton sender, int state )
	{
		if (state == 0)
		{
			GameManager.Instance.ZenMode = true;
		}
		else if ( state == 1)
		{
			GameManager.Instance.ZenMode = false;
		}
	}

	void onPolicyButton( UIButton sender)
	{
		var url = LanguageManager.getText("POLICYURL");
		// The page address comes from the localized text, so it can differ by language.
		Application.OpenURL( url );
		hide (false);
	}

	void onResetButton( UIButton sender )
	{
		string textPrompt = string.Empty;
		// A logged-in user is asked to confirm a progress reset. Anyone else is offered a login
		// first. In both cases the dialog hides right after the prompt is shown.
		if(ParseManager.UserLogged)
		{
			textPrompt = LanguageManager.getText("RESETPROGRESSTXT");
			UIDialogsManager.Instance.showMsgDlg( textPrompt, LanguageManager.getText("RESETPROGRESS"), true, false, ParseManager.Instance.ResetProgress);
			ParseManager.LogEvent("buttonsUI", "ResetLogged", (typeof(UIDSettings)).Name, "uiState");
		}
		else
		{
			textPrompt = LanguageManager.getText("FACEBOOKLOGINTXT");
			UIDialogsManager.Instance.showMsgDlg( textPrompt, LanguageManager.getText("FACEBOOKLOGIN"), true, false, UserLoginFb);
			ParseManager.LogEvent("buttonsUI", "ResetUnlogged", (typeof(UIDSettings)).Name, "uiState");
		}

		hide (false);
	}
	/// <summary>
	/// Always returns true, whatever UserLogin does.
	/// </summary>
	public bool UserLoginFb()
	{
		ParseManager.Instance.UserLogin ();
		return true;
	}

	void onLanguageButton( UIButton sender  )
    {
		ParseManager.LogEvent("buttonsUI", "Language", (typeof(UIDSettings)).Name, "uiState");
		Loader.Instance.OpenLangDlg(UIDialogsManager.Instance.onLanguageChanged);
    }

	void onCloseButton(UIButton sender)
	{
		hide(false);
	}

	void onTutorialButton(UIButton sender)
	{
		ParseManager.LogEvent("buttonsUI", "TutorialStart", (typeof(UIDSettings)).Name, "uiState");
		tutorialButtonPress = true;
		hide (false);
	}

	void onLogoutButton(UIButton sender)
	{
		string textPrompt = string.Empty;
		// No prompt appears when nobody is logged in. onShow also hides this button in that case.
		if(ParseManager.UserLogged)
		{
			textPrompt = LanguageManager.getText("LOGOUTFBTEXT");
			UIDialogsManager.Instance.showMsgDlg( textPrompt, LanguageManager.getText("LOGOUT"), true, false, UserLogout);
			ParseManager.LogEvent("buttonsUI", "FBLogout", (typeof(UIDSettings)).Name, "uiState");
		}
		hide (false);
	}
	public bool UserLogout()
	{
		ParseManager.Instance.UserLogout ();
		return true;
	}

	public override void onShow(bool instant)
	{
		tutorialButtonPress = false;

		// The logout button and its caption are shown only while a user is logged in.
		buttonLogout.HiddenClipped = !ParseManager.UserLogged;
		logoutButtonText.HiddenClipped = !ParseManager.UserLogged;

		// The toggles are re-synced from live state on each show, so they reflect changes made
		// elsewhere.
		buttonDark.state = UIManager.Instance.DarkTheme ? 0 : 1;
		if (SoundManager.Instance.getChannel(SoundManager.TChannelType.Music).Mute)
		{
			buttonMelody.state = 1;
		}
		else
		{
			buttonMelody.state = 0;
		}
		if (SoundManager.Instance.getChannel(SoundManager.TChannelType.Effect).Mute)
		{
			buttonSfx.state = 1;
		}
		else
		{
			buttonSfx.state = 0;
		}

		if (instant == false)
		{
			// Moving makes the base ignore new touches until onShownAction clears it at the end of
			// the 0.3 s slide.
			Moving = true;
			UIAnimation moveAction = this.positionFromTo(0.3f, outOfScreenPos, onScreenPos, Easing.Back.easeOut);
			moveAction.onComplete += ()=>{ onShownAction(); };
		}
		else
		{
			localPosition = onScreenPos;
		}
		// The flag is cleared after the toggles are assigned, so only changes made while the
		// dialog is open lead to a save.
		stateChanged = false;
	}

	public override bool onHide()
	{
		Moving = true;

		UIAnimation moveAction = this.positionFromTo(0.2f, onScreenPos, outOfScreenPos, Easing.Back.easeIn);
		
		moveAction.onComplete += ()=>{ onHideAction(); };
		
		// Returning false stops the base hide from finishing at once. onHideAction runs when the
		// 0.2 s slide completes, and hide(true) skips the slide entirely.
		return false;
	}

	protected override void onHideAction()
	{
		if ( stateChanged )
		{
			// Data is saved only when a handler has set stateChanged during this showing.
			GameManager.Instance.SaveGameData( false );
		}
		if ( !tutorialButtonPress )
		{
			UIDialogsManager.Instance.showDialog( UIDialogsType.MAINMENU );
		}
		else
		{
			GameManager.Instance.TutorialActivateForce();
		}
		// The base call comes last. It clears Moving and sets HiddenClipped, which tells
		// UIDialogsManager the dialog is gone.
		base.onHideAction();
	}
}
