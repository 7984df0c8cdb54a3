/*
 * Presents the mode-choice screen, where three play buttons and a menu button slide in from the
 * left. A tap records which button was pressed, then slides all four out. The choice sits in the
 * press flags until the last hide tween finishes. Then onHideAction either sets the game's mode
 * flags and restarts the level, or opens the main menu. afterFullInitialized must run after
 * onInitialize has laid the buttons out, because it captures their resting positions as the tween
 * targets.
 */
using UnityEngine;

public class UIDPlayStart : UIDialog
{
	UIButton				playButton;
	UIButton				playMovesButton;
	UIButton				playZENButton;
	UIButton				menuButton;
	
	/// <summary>
	/// Whichever handler calls hide sets one of these flags, and onHideAction reads them. onShow
	/// clears all four, so a choice from an earlier round never carries into a new one.
	/// </summary>
	private bool			playButtonPress = false;
	private bool			playZENButtonPress = false;
	private bool			playMovesButtonPress = false;
	private bool  			menuButtonPress = false;
	
	/// <summary>
	/// These stay at zero until afterFullInitialized copies each button's laid-out position. Each
	/// off-screen twin is the same point moved left by 1.2 dialog widths.
	/// </summary>
	private Vector3 		onScreenPosplay = new Vector3(0,0,0); 
	private Vector3 		outOfScreenPosplay = new Vector3(0,0,0);
	private Vector3 		onScreenPosplaymoves = new Vector3(0,0,0); 
	private Vector3  		outOfScreenPosplaymoves = new Vector3(0,0,0);
	private Vector3 		onScreenPosplayZEN = new Vector3(0,0,0); 
	private Vector3  		outOfScreenPosplayZEN = new Vector3(0,0,0);
	private Vector3 		onScreenPosMenu = new Vector3(0,0,0); 
	private Vector3  		outOfScreenPosMenu = new Vector3(0,0,0);

	private float gameButtonY = 1.5f;

	private Vector2			gameBoardPos = new Vector2(0,0);
	
	public UIDPlayStart(UIToolkit pManager,UIToolkit pBkgManager):base(pManager,pBkgManager)
	{
	}
	
	public override void onInitialize()
	{
		UIText text = UIManager.Instance.createUIText(UIManager.FontSize.MEDIUM, UIManager.Instance.UIDPauseMenuFntToolkit, "fntNotoSansCJKSCRegular");


		playButton = UIButton.create(manager,"mainBtn.png","mainBtn.png",0,0,(int)zIndex-1);
		Definitions.resizeButton(playButton,ButtonBkgType.mainBtn);
		playButton.onTouchUp+=onPlayButton;
		playButton.parentUIObject = this;
		// Buttons are offset from the dialog centre in steps of 1.4 button heights: -1.0, 0.4, 1.8
		// and 3.2. With a 100 px button that gives -100, 40, 180 and 320.
		playButton.pixelsFromCenter((int)(-playButton.height*1f),0);
		
		addChild(playButton);
		
		playButton.TouchSoundID = "buttonClick";
		
		// Labels use zIndex - 20, which is 19 units past the buttons' zIndex - 1, so the label
		// layer and the button layer keep a fixed order.
		int newzindex = (int)zIndex-20;
		
		UITextInstance textInstance = text.addTextInstance(LanguageManager.getText("PLAY"),0,0,newzindex);
		loc_texts.Add("PLAY",textInstance);
		textInstance.parentUIObject = playButton;
		textInstance.color = Definitions.COLORTEXT;
		textInstance.positionCenter();

		playMovesButton = UIButton.create(manager,"mainBtn.png","mainBtn.png",0,0,(int)zIndex-1);
		Definitions.resizeButton(playMovesButton,ButtonBkgType.mainBtn);
		playMovesButton.onTouchUp+=onPlayMovesButton;
		playMovesButton.parentUIObject = this;
		playMovesButton.pixelsFromCenter((int)(playMovesButton.height*0.4f),0);
		
		addChild(playMovesButton);
		
		playMovesButton.TouchSoundID = "buttonClick";
		
		UITextInstance textInstanceMoves = text.addTextInstance(LanguageManager.getText("PLAYMOVES"),0,0,newzindex);
		loc_texts.Add("PLAYMOVES",textInstanceMoves);
		textInstanceMoves.parentUIObject = playMovesButton;
		textInstanceMoves.color = Definitions.COLORTEXT;
		textInstanceMoves.positionCenter();

		playZENButton = UIButton.create(manager,"mainBtn.png","mainBtn.png",0,0,(int)zIndex-1);
		Definitions.resizeButton(playZENButton,ButtonBkgType.mainBtn);
		playZENButton.onTouchUp+=onPlayZENButton;
		playZENButton.parentUIObject = this;
		playZENButton.pixelsFromCenter((int)(playZENButton.height*1.8f),0);
		
		addChild(playZENButton);
		
		playZENButton.TouchSoundID = "buttonClick";
		
		
		UITextInstance textInstanceZEN = text.addTextInstance(LanguageManager.getText("PLAYZEN"),0,0,newzindex);
		loc_texts.Add("PLAYZEN",textInstanceZEN);
		textInstanceZEN.parentUIObject = playZENButton;
		textInstanceZEN.color = Definitions.COLORTEXT;
		textInstanceZEN.positionCenter();

		menuButton = UIButton.create(manager,"mainBtn.png","mainBtn.png",0,0,(int)zIndex-1);
		Definitions.resizeButton(menuButton,ButtonBkgType.mainBtn);
		menuButton.onTouchUp+=onMenuButton;
		menuButton.parentUIObject = this;
		menuButton.pixelsFromCenter((int)(menuButton.height*3.2f),0);
		
		addChild(menuButton);
		
		menuButton.TouchSoundID = "buttonClick";
		
		UITextInstance textInstanceMenu = text.addTextInstance(LanguageManager.getText("MENU"),0,0,newzindex);
		loc_texts.Add("MENU",textInstanceMenu);
		textInstanceMenu.parentUIObject = menuButton;
		textInstanceMenu.color = Definitions.COLORTEXT;
		// Unlike the other three labels, MENU is not centred on its button but offset from the
		// button centre by 0.15 of the font's line height.
		textInstanceMenu.pixelsFromCenter((int)(text.LineHeight*0.15f),0);
	}
	public override void afterFullInitialized()
	{
		// By this point localPosition already holds where the pixelsFromCenter calls in
		// onInitialize placed each button, so it can serve as the on-screen target.
		float space = width*1.2f;

		onScreenPosplay = playButton.localPosition;
		outOfScreenPosplay = new Vector3(onScreenPosplay.x-space,onScreenPosplay.y,onScreenPosplay.z);

		onScreenPosplaymoves = playMovesButton.localPosition;
		outOfScreenPosplaymoves = new Vector3(onScreenPosplaymoves.x-space,onScreenPosplaymoves.y,onScreenPosplaymoves.z);

		onScreenPosplayZEN = playZENButton.localPosition;
		outOfScreenPosplayZEN = new Vector3(onScreenPosplayZEN.x-space,onScreenPosplayZEN.y,onScreenPosplayZEN.z);

		onScreenPosMenu = menuButton.localPosition;
		outOfScreenPosMenu = new Vector3(onScreenPosMenu.x-space,onScreenPosMenu.y,onScreenPosMenu.z);
	}
	private void onPlayButton(UIButton sender)
	{
		// Each play handler logs which mode was started (Time, Moves or ZEN), sets its flag and
		// hides. The mode itself is applied only after the slide-out, in onHideAction.
		ParseManager.LogEvent("roundPlay", "Time", "UIDPlayStart", "roundState");
		playButtonPress = true;
		hide();
	
	}
	protected override void onReturnPress()
	{
		// The return action counts as choosing the menu, so onHideAction goes to the main menu.
		menuButtonPress = true;
		hide();
	}
	
	private void onPlayMovesButton(UIButton sender)
	{
		ParseManager.LogEvent("roundPlay", "Moves", "UIDPlayStart", "roundState");
		playMovesButtonPress = true;
		hide();
	
	}
	private void onPlayZENButton(UIButton sender)
	{
		ParseManager.LogEvent("roundPlay", "ZEN", "UIDPlayStart", "roundState");
		playZENButtonPress = true;
		hide();
	
	}

	private void onMenuButton(UIButton sender)
	{
		menuButtonPress = true;
		hide();
	
	}
	
	public override void onShow(bool instant)
	{
		// A show requested while a slide is still running is dropped.
		if (Moving)
		{
			return;	
		}

		Moving = true;
		
		menuButtonPress = false;

		playButtonPress = false;	
		playMovesButtonPress = false;	
		playZENButtonPress = false;
		
		// The instant argument is not consulted, so the slide always runs. Entry waits 0.4 s, or
		// 1.4 s when IsRateShow is false and AdManager.nextLevel returns true for the current
		// level.
		float delay = 0.4f;

		if (!GameManager.Instance.IsRateShow && AdManager.Instance.nextLevel(GameManager.Instance.Level))
		{
			delay = 1.4f;
		}	

		playButton.positionFromTo(delay,outOfScreenPosplay,onScreenPosplay,Easing.Back.easeOut); 
		playMovesButton.positionFromTo(delay+0.1f,outOfScreenPosplaymoves,onScreenPosplaymoves,Easing.Back.easeOut); 
		playZENButton.positionFromTo(delay+0.2f,outOfScreenPosplayZEN,onScreenPosplayZEN,Easing.Back.easeOut); 
		// Only the last tween (menu, delay + 0.3 s) carries the completion callback, so
		// onShownAction fires once all four buttons have arrived.
		menuButton.positionFromTo(delay+0.3f,outOfScreenPosMenu,onScreenPosMenu,Easing.Back.easeOut).onComplete+=delegate(){onShownAction();}; 
		
	}
	public override bool onHide()
	{
		if (Moving)
		{
			return false;	
		}

		// The top panel's clock is shown as the dialog starts leaving, before the buttons move.
		UIManager.Instance.panelTop.ClockShow(0.3f);

		Moving = true;
		
		
		float delay = 0.3f;

		playButton.positionFromTo(delay, onScreenPosplay,outOfScreenPosplay,Easing.Back.easeIn); 
		playMovesButton.positionFromTo(delay+0.1f, onScreenPosplaymoves,outOfScreenPosplaymoves,Easing.Back.easeIn); 
		playZENButton.positionFromTo(delay+0.2f, onScreenPosplayZEN,outOfScreenPosplayZEN,Easing.Back.easeIn); 
		// As in onShow, the menu button's tween finishes last and is the one that triggers
		// onHideAction.
		menuButton.positionFromTo(delay+0.3f, onScreenPosMenu,outOfScreenPosMenu,Easing.Back.easeIn).onComplete+=delegate(){onHideAction();};
		
		
	
		return false;
	}
	protected override void onHideAction()
	{
		Moving = false;

		// Press flags map onto modes: PLAY leaves both MovesMode and ZenMode false, PLAYMOVES sets
		// only MovesMode, and PLAYZEN sets only ZenMode. If no play flag is set, the hide came
		// from MENU or the return key.
		if (playButtonPress || playMovesButtonPress || playZENButtonPress)
		{
			GameManager.Instance.MovesMode = playMovesButtonPress;
			GameManager.Instance.ZenMode = playZENButtonPress;

			GameManager.Instance.restartLevel(false);
		}
		else
		{
			UIDialogsManager.Instance.showDialog(UIDialogsType.MAINMENU);
		}

		base.onHideAction();
	}
}
