/*
 * Asks the player to rate the game in a window with three stacked choices; the window slides in
 * from the left and out to the right. Rate now and No thanks clear GameManager.IsRateShow, while
 * Later leaves it unchanged. Whichever is chosen, onHideAction opens the PLAYSTART dialog, and
 * only after Rate now does it also open a URL. UIDPlayStart.onShow reads IsRateShow when choosing
 * its entry delay.
 */
using UnityEngine;

public class UIDRate : UIDialog
{
	UIButton				rateButton;
	UIButton				laterButton;
	UIButton				noThanksButton;
	
	/// <summary>
	/// Only rateButtonPress is read after the hide; onShow resets all three.
	/// </summary>
	private bool			rateButtonPress = false;
	private bool			laterButtonPress = false;
	private bool  			menuButtonPress = false;
	
	private Vector3 		onScreenPosRate = new Vector3(0,0,0); 
	private Vector3 		outOfScreenPosRate = new Vector3(0,0,0);
	/// <summary>
	/// This exit target lies half a width to the right, so the dialog leaves on the opposite side
	/// from where it enters.
	/// </summary>
	private Vector3 		closeScreenPos = new Vector3(0,0,0);

	private Vector3 		onScreenPosLater = new Vector3(0,0,0); 
	private Vector3  		outOfScreenPosLater = new Vector3(0,0,0);
	private Vector3 		closeScreenPosLater = new Vector3(0,0,0);
	private Vector3 		onScreenPosNoThanks = new Vector3(0,0,0); 
	private Vector3  		outOfScreenPosNoThanks = new Vector3(0,0,0);
	private Vector3 		closeScreenPosNoThanks = new Vector3(0,0,0);
	
	public UIDRate(UIToolkit pManager,UIToolkit pBkgManager):base(pManager,pBkgManager)
	{
	}
	
	public override void onInitialize()
	{
				
		// The background window is 640x640 scaled by UI.scaleUI, and it is added on the shared
		// uiToolkit rather than this dialog's manager.
		UISprite bkg = UIManager.Instance.uiToolkit.addSprite("window.png",0,0,(int)zIndex);
		bkg.setSize(640.0f*UI.scaleUI,640.0f*UI.scaleUI);
		bkg.parentUIObject = this;
		bkg.positionCenter();

		addChild(bkg);


		// text draws only the LIKEGAME heading. textbb draws the button labels and the two lines
		// under the heading. Both are created with the same font settings.
		UIText text = UIManager.Instance.createUIText(UIManager.FontSize.MEDIUM, UIManager.Instance.UIDPauseMenuFntToolkit, "fntNotoSansCJKSCRegular");
		UIText textbb = UIManager.Instance.createUIText(UIManager.FontSize.MEDIUM, UIManager.Instance.UIDPauseMenuFntToolkit, "fntNotoSansCJKSCRegular");
		
		int newzindex = (int)zIndex-20;
		
		rateButton = UIButton.create(manager,"mainBtn.png","mainBtn.png",0,0,(int)zIndex-1);
		Definitions.resizeButton(rateButton,ButtonBkgType.mainBtn);
		rateButton.onTouchUp+=onRateButton;
		rateButton.parentUIObject = this;
		// With a zero offset rateButton sits at the dialog centre, and the rest of the stack and
		// the heading are placed relative to it.
		rateButton.pixelsFromCenter((int)(rateButton.height*0f),0);
		
		addChild(rateButton);
		
		rateButton.TouchSoundID = "buttonClick";
		
		UITextInstance textInstanceRate = textbb.addTextInstance(LanguageManager.getText("RATEITNOW"),0,0,newzindex);
		loc_texts.Add("RATEITNOW",textInstanceRate);
		textInstanceRate.parentUIObject = rateButton;
		textInstanceRate.color = Definitions.COLORTEXT;
		textInstanceRate.positionCenter();
		

		laterButton = UIButton.create(manager,"mainBtn.png","mainBtn.png",0,0,(int)zIndex-1);
		Definitions.resizeButton(laterButton,ButtonBkgType.mainBtn);
		laterButton.onTouchUp+=onLaterButton;
		// The buttons are chained, each placed from the top of the one above with a 1.2 height
		// step, so moving rateButton moves the stack.
		laterButton.parentUIObject = rateButton;
		laterButton.pixelsFromTop((int)(rateButton.height*1.2f));
		
		addChild(laterButton);
		
		laterButton.TouchSoundID = "buttonClick";
		
		
		UITextInstance textInstanceLater = textbb.addTextInstance(LanguageManager.getText("RATEITLATER"),0,0,newzindex);
		loc_texts.Add("RATEITLATER",textInstanceLater);
		textInstanceLater.parentUIObject = laterButton;
		textInstanceLater.color = Definitions.COLORTEXT;
		textInstanceLater.positionCenter();
		

		noThanksButton = UIButton.create(manager,"mainBtn.png","mainBtn.png",0,0,(int)zIndex-1);
		Definitions.resizeButton(noThanksButton,ButtonBkgType.mainBtn);
		noThanksButton.onTouchUp+=onNoThanksButton;
		noThanksButton.parentUIObject = laterButton;
		noThanksButton.pixelsFromTop((int)(laterButton.height*1.2f));
		
		addChild(noThanksButton);
		
		noThanksButton.TouchSoundID = "buttonClick";
		
		UITextInstance textInstanceNoThanks = textbb.addTextInstance(LanguageManager.getText("NOTHANKS"),0,0,newzindex);
		loc_texts.Add("NOTHANKS",textInstanceNoThanks);
		textInstanceNoThanks.parentUIObject = noThanksButton;
		textInstanceNoThanks.color = Definitions.COLORTEXT;
		textInstanceNoThanks.positionCenter();
		


		UITextInstance textInstance = text.addTextInstance(LanguageManager.getText("LIKEGAME"),0,0,newzindex);
		
		loc_texts.Add("LIKEGAME",textInstance);
		textInstance.parentUIObject = rateButton;

		textInstance.color = Definitions.COLORTEXT;
		// The heading text sits 2.6 button heights from rateButton's centre, and the two lines
		// below follow it by their own heights.
		textInstance.pixelsFromCenter (-(int)(rateButton.height*2.6f),0);

		texts.Add(textInstance);

		UITextInstance textInstance2 = textbb.addTextInstance(LanguageManager.getText("PLEASERATE"),0,0,newzindex);
		
		loc_texts.Add("PLEASERATE",textInstance2);
		textInstance2.parentUIObject = textInstance;		
		
		textInstance2.color = Definitions.COLORTEXT;
		textInstance2.pixelsFromTop ((int)(textInstance.height*1.0f),0);
		
		texts.Add(textInstance2);

		UITextInstance textInstance3 = textbb.addTextInstance(LanguageManager.getText("THANKSSUPPORT"),0,0,newzindex);
		
		loc_texts.Add("THANKSSUPPORT",textInstance3);
		textInstance3.parentUIObject = textInstance2;		
		
		textInstance3.color = Definitions.COLORTEXT;
		textInstance3.pixelsFromTop ((int)(textInstance2.height),0);
		
		texts.Add(textInstance3);


	}
	public override void afterFullInitialized()
	{
		// For a 640 px wide dialog at x, it enters from x - 320 and leaves to x + 320.
		onScreenPos = new Vector3(localPosition.x,localPosition.y,localPosition.z);
		outOfScreenPos = new Vector3(localPosition.x-width/2,localPosition.y,localPosition.z);
		closeScreenPos = new Vector3(localPosition.x+width/2,localPosition.y,localPosition.z);
	}
	private void onRateButton(UIButton sender)
	{
		rateButtonPress = true;
		// Rate now and No thanks clear IsRateShow; Later and the return action leave it as it was.
		GameManager.Instance.IsRateShow = false;		
		hide();
	}
	protected override void onReturnPress()
	{
		// Return sets the same flag as No thanks but does not clear IsRateShow.
		menuButtonPress = true;
		hide();
	}
	private void onLaterButton(UIButton sender)
	{
		laterButtonPress = true;
		hide();
	}
	
	private void onNoThanksButton(UIButton sender)
	{
		menuButtonPress = true;
		GameManager.Instance.IsRateShow = false;		
		hide();
	}
	
	public override void onShow(bool instant)
	{
		if (Moving)
		{
			return;	
		}
		Moving = true;
		
		menuButtonPress = false;
		
		rateButtonPress = false;	
		laterButtonPress = false;
		
		// Moving is set above even for an instant show; with no tween to clear it, that path calls
		// onShownAction itself, since onHide refuses while Moving is true.
		if (!instant)
		{
			Moving = true;
			positionFromTo(0.3f,outOfScreenPos,onScreenPos,Easing.Back.easeOut).onComplete+=delegate(){onShownAction();};
		}
		else
		{
			localPosition = onScreenPos;	
			onShownAction();
		}
		
	}
	public override bool onHide()
	{
		// A hide requested while a slide is still running is dropped.
		if (Moving)
		{
			return false;	
		}
		
		
		Moving = true;
		
		positionFromTo(0.3f, onScreenPos,closeScreenPos,Easing.Back.easeIn).onComplete+=delegate(){onHideAction();};
		
		return false;
	}
	protected override void onHideAction()
	{
		Moving = false;
		
		// Every exit, including return and No thanks, goes to PLAYSTART. The URL is opened only
		// for Rate now, and only after base.onHideAction has run.
		UIDialogsManager.Instance.showDialog(UIDialogsType.PLAYSTART);
		
		
		base.onHideAction();
		
		if (rateButtonPress)
		{
			string url = "market://details?id=com.torvitor.mdots";
			Application.OpenURL(url);		
		}
	}
}
