/*
 * Runs a modal prompt that asks the player to connect to Facebook. onInitialize lays out the
 * header texts, a Facebook button and two bottom buttons, Later and Connect, all from one medium
 * text object. Both connect buttons go to onLoginButton, which starts ParseManager's login when no
 * user is logged in; Later sets closeButtonPress instead. Either way the dialog slides out, and
 * onHideAction reads closeButtonPress to choose between restarting the level and reopening the
 * main menu, so the flag must be set before hide is called.
 */
using UnityEngine;

using Easing;

public class UIDLogin : UIDialog
{
	private UITextInstance messText;
	private UITextInstance messBText;
	private UITextInstance titleConvertText;
	private UITextInstance titleConvert1Text;

	private bool closeButtonPress;
	
	private Vector2 gameBoardPos = new Vector2();

	public UIDLogin(UIToolkit pManager, UIToolkit pBkgManager) : base(pManager, pBkgManager)
	{
		
	}

	public override void onInitialize() {

		UIText uiTextPauseMenu = UIManager.Instance.createUIText(UIManager.FontSize.MEDIUM, UIManager.Instance.UIDPauseMenuFntToolkit, Definitions.FNTNOTOSANSCJKSCREGULAR);

		// Labels sit at lower depth values than their buttons, so they draw over them: the bottom
		// buttons use zIndex-1 with labels at zIndex-2, and the Facebook button uses dialogDepth-4
		// with its label at dialogDepth-5.
		int dialogDepth = (int)zIndex - 2;

		///Facebook
		UITextInstance playWithFriedsText = uiTextPauseMenu.addTextInstance(LanguageManager.getText("PLAYWITHFRIENDS"), 0, 0, dialogDepth);
		loc_texts.Add("PLAYWITHFRIENDS", playWithFriedsText);
		playWithFriedsText.parentUIObject = background;
		playWithFriedsText.color = Definitions.COLORTEXT;
		// The three header lines are spaced from the top in multiples of this line's height, 2.4,
		// 3.5 and 4.5. With a 40-pixel line they sit at 96, 140 and 180 pixels.
		playWithFriedsText.pixelsFromTop((int)(playWithFriedsText.height * 2.4f));

		
		titleConvertText = uiTextPauseMenu.addTextInstance(LanguageManager.getText("ATTENTIONLBUPDATED"), 0, 0, dialogDepth);
		loc_texts.Add("ATTENTIONLBUPDATED", titleConvertText);
		titleConvertText.parentUIObject = background;
		titleConvertText.color = Definitions.COLORTEXT;
		titleConvertText.pixelsFromTop((int)(playWithFriedsText.height * 4.5f));
		// Starts hidden; onShow shows it only when the saved user is flagged Converted.
		titleConvertText.hidden = true;

		UITextInstance connect = uiTextPauseMenu.addTextInstance(LanguageManager.getText("CONNECTTOFACEBOOK"), 0, 0, dialogDepth);
		loc_texts.Add("CONNECTTOFACEBOOK", connect);
		connect.parentUIObject = background;
		connect.color = Definitions.COLORTEXT;
		connect.pixelsFromTop((int)(playWithFriedsText.height * 3.5f));

		float offSet = 0;


		///Botones

		UIButton fbButton = UIButton.create(this.manager, "f_button.png", "f_button.png", 0,0, dialogDepth - 4);
		fbButton.onTouchUp += onLoginButton;
		fbButton.parentUIObject = this;
		fbButton.TouchSoundID = "buttonClick";
		// offSet is 0, so the horizontal term is 0 and the button stays horizontally centred,
		// moved vertically by a fifth of its height.
		fbButton.pixelsFromCenter((int)(fbButton.height * 0.2f), -(int)(fbButton.width * offSet));

		addChild(fbButton);
			
		UITextInstance facebookLogin = uiTextPauseMenu.addTextInstance(LanguageManager.getText("CONNECT"), 0, 0, dialogDepth - 5);
		loc_texts.Add("CONNECT", facebookLogin);
		facebookLogin.parentUIObject = fbButton;
		facebookLogin.color = Color.white;
		facebookLogin.pixelsFromCenter((int)(fbButton.height * 0.0f), (int)(fbButton.width * 0.1f));

		//Cerrar Dialog

		UIButton closeButton = UIButton.create(manager, "mainBtnW.png", "mainBtnW.png", 0, 0, (int)zIndex - 1);
		Definitions.resizeButton(closeButton, ButtonBkgType.mainBtn);

		closeButton.onTouchUp += onCloseButton;
		closeButton.parentUIObject = this;

		// Only the width is squeezed to 70 percent; the height keeps the size set by
		// Definitions.resizeButton.
		closeButton.scale = new Vector3(0.7f, 1f, 1f);

		closeButton.pixelsFromBottomRight((int)(closeButton.height * 0.9f), (int) (closeButton.width * 0.2f));

		addChild(closeButton);

		closeButton.TouchSoundID = "buttonClick";

		UITextInstance closeInfo = uiTextPauseMenu.addTextInstance(LanguageManager.getText("LATER"), 0, 0, dialogDepth);
		loc_texts.Add("LATER", closeInfo);
		closeInfo.parentUIObject = closeButton;
		closeInfo.color = Definitions.COLORTEXT;
		closeInfo.pixelsFromCenter((int)(uiTextPauseMenu.LineHeight * 0.0f), 0);

		UIButton loginButton = UIButton.create(manager, "mainBtnW.png", "mainBtnW.png", 0, 0, (int)zIndex - 1);
		Definitions.resizeButton(loginButton, ButtonBkgType.mainBtn);

		loginButton.onTouchUp += onLoginButton;
		loginButton.parentUIObject = this;

		loginButton.scale = new Vector3(0.7f, 1f, 1f);

		// The margins reuse closeButton's size. Both buttons have the same image, resize and
		// scale, so they mirror each other in the bottom corners.
		loginButton.pixelsFromBottomLeft((int)(closeButton.height * 0.9f), (int) (closeButton.width * 0.2f));

		addChild(loginButton);

		loginButton.TouchSoundID = "buttonClick";

		UITextInstance loginInfo = uiTextPauseMenu.addTextInstance(LanguageManager.getText("CONNECT"), 0, 0, dialogDepth);
		// loc_texts already holds the CONNECT key from the Facebook button's label, so this second
		// CONNECT label goes into loc_texts2.
		loc_texts2.Add("CONNECT", loginInfo);
		loginInfo.parentUIObject = loginButton;
		loginInfo.color = Definitions.COLORTEXT;
		loginInfo.pixelsFromCenter((int)(uiTextPauseMenu.LineHeight * 0.0f), 0);

		modal = true;
	}

	/// <summary>
	/// Shared by the Facebook button and the bottom Connect button. Login is started only when no
	/// user is logged in. The dialog hides in both cases, and because closeButtonPress stays false,
	/// onHideAction then shows the main menu.
	/// </summary>
	private void onLoginButton(UIButton sender) {
		ParseManager.LogEvent("buttonsUI", "FBLogin","UIDLogin", "uiState");
		if(ParseManager.UserLogged) {
		} else {
			ParseManager.Instance.UserLogin();
		}
		hide(false);
	}

	/// <summary>
	/// The flag tells onHideAction to restart the level instead of returning to the main menu.
	/// </summary>
	private void onCloseButton(UIButton sender) {
		ParseManager.LogEvent("buttonsUI", "Later","UIDLogin", "uiState");
		closeButtonPress = true;
		hide(false);
	}

	/// <summary>
	/// The laid-out position becomes the on-screen spot. A point one dialog width to the right is
	/// where the slide starts and ends.
	/// </summary>
	public override void afterFullInitialized() {
		onScreenPos = new Vector3(localPosition.x, localPosition.y, localPosition.z);
		outOfScreenPos = new Vector3(localPosition.x + width, localPosition.y, localPosition.z);
	}

		
	public override void onShow(bool instant) {	
		// A show request made while a slide is running is ignored.
		if(Moving) return;
		Moving = true;
		
		titleConvertText.hidden = (SaveManager.User.Converted ? false : true);

		// Cleared on each show so that a Later press from an earlier showing does not carry into
		// this one.
		closeButtonPress = false;
		if(!instant) {
			Moving = true;

			UIAnimation ani = positionFromTo(0.3f, outOfScreenPos, onScreenPos, Back.easeOut);	
			ani.onComplete += () => { onShownAction(); };
			
		} else {
			localPosition = onScreenPos;
			onShownAction();
		}
		// The full-screen fade is used only with the light theme. onHide hides it under the same
		// test, which keeps the two in step.
		if(!UIManager.Instance.DarkTheme) {
			UIDialogsManager.Instance.showDialog(UIDialogsType.FADE);
		}
	}
	
	protected override void onShownAction() {
		base.onShownAction();
	}
	
	public override bool onHide() {		
		// A hide requested during a slide does nothing. Otherwise the 0.3 second slide to the
		// off-screen point ends in onHideAction.
		if(Moving) return false;
		Moving = true;
		
		UIAnimation ani = positionFromTo(0.3f, onScreenPos, outOfScreenPos, Back.easeIn);
		ani.onComplete += () => { onHideAction(); };
		
		if(!UIManager.Instance.DarkTheme) {
			UIDialogsManager.Instance.hideDialog(UIDialogsType.FADE);
		}
		return false;
	}
	
	protected override void onHideAction() {
		// Later starts the level through restartLevel(false). A connect press reopens the main
		// menu dialog instead.
		if(closeButtonPress) {
			GameManager.Instance.restartLevel(false);
		} else {
			UIDialogsManager.Instance.showDialog(UIDialogsType.MAINMENU);
		}
		// Cleared before the base hide action runs, so the next show or hide is not refused by the
		// Moving guards.
		Moving = false;
		base.onHideAction();
	}
}
