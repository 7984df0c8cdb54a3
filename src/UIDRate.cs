using UnityEngine;

/// <summary>
/// Rate prompt: Rate now opens the store page, Later only closes, No thanks stops the prompt; every
/// choice then goes back to the start menu.
/// </summary>
public class UIDRate : UIDialog
{
	UIButton				playButton;
	UIButton				playZENButton;
	UIButton				mapButton;
	
	private bool			playButtonPress = false;
	private bool			playZENButtonPress = false;
	private bool  			menuButtonPress = false;
	
	private Vector3 		onScreenPosplay = new Vector3(0,0,0); 
	private Vector3 		outOfScreenPosplay = new Vector3(0,0,0);
	private Vector3 		closeScreenPosplay = new Vector3(0,0,0);

	private Vector3 		onScreenPosplayZEN = new Vector3(0,0,0); 
	private Vector3  		outOfScreenPosplayZEN = new Vector3(0,0,0);
	private Vector3 		closeScreenPosplayZEN = new Vector3(0,0,0);
	private Vector3 		onScreenPosMenu = new Vector3(0,0,0); 
	private Vector3  		outOfScreenPosMenu = new Vector3(0,0,0);
	private Vector3 		closeScreenPosMenu = new Vector3(0,0,0);
	
	public UIDRate(UIToolkit pManager,UIToolkit pBkgManager):base(pManager,pBkgManager)
	{
	}
	
	public override void onInitialize()
	{
				
		UISprite bkg = UIManager.Instance.uiToolkit.addSprite("window.png",0,0,(int)zIndex);
		bkg.setSize(640.0f*UI.scaleUI,640.0f*UI.scaleUI);
		bkg.parentUIObject = this;
		bkg.positionCenter();

		addChild(bkg);


		UIText text = UIManager.Instance.createUIText(UIManager.FontSize.MEDIUM, UIManager.Instance.UIDPauseMenuFntToolkit, "fntNotoSansCJKSCRegular");
		UIText textbb = UIManager.Instance.createUIText(UIManager.FontSize.MEDIUM, UIManager.Instance.UIDPauseMenuFntToolkit, "fntNotoSansCJKSCRegular");
		
		int newzindex = (int)zIndex-20;
		
		playButton = UIButton.create(manager,"mainBtn.png","mainBtn.png",0,0,(int)zIndex-1);
		Definitions.resizeButton(playButton,ButtonBkgType.mainBtn);
		playButton.onTouchUp+=onPlayButton;
		playButton.parentUIObject = this;
		playButton.pixelsFromCenter((int)(playButton.height*0f),0);
		
		addChild(playButton);
		
		playButton.TouchSoundID = "buttonClick";
		
		UITextInstance textInstanceBB = textbb.addTextInstance(LanguageManager.getText("RATEITNOW"),0,0,newzindex);
		loc_texts.Add("RATEITNOW",textInstanceBB);
		textInstanceBB.parentUIObject = playButton;
		textInstanceBB.color = Definitions.COLORTEXT;
		textInstanceBB.positionCenter();
		

		playZENButton = UIButton.create(manager,"mainBtn.png","mainBtn.png",0,0,(int)zIndex-1);
		Definitions.resizeButton(playZENButton,ButtonBkgType.mainBtn);
		playZENButton.onTouchUp+=onPlayZENButton;
		// The buttons are chained, each placed from the top of the one above with a 1.2 height
		// step, so moving playButton moves the stack.
		playZENButton.parentUIObject = playButton;
		playZENButton.pixelsFromTop((int)(playButton.height*1.2f));
		
		addChild(playZENButton);
		
		playZENButton.TouchSoundID = "buttonClick";
		
		
		UITextInstance textInstanceZEN = textbb.addTextInstance(LanguageManager.getText("RATEITLATER"),0,0,newzindex);
		loc_texts.Add("RATEITLATER",textInstanceZEN);
		textInstanceZEN.parentUIObject = playZENButton;
		textInstanceZEN.color = Definitions.COLORTEXT;
		textInstanceZEN.positionCenter();
		

		mapButton = UIButton.create(manager,"mainBtn.png","mainBtn.png",0,0,(int)zIndex-1);
		Definitions.resizeButton(mapButton,ButtonBkgType.mainBtn);
		mapButton.onTouchUp+=onMenuButton;
		mapButton.parentUIObject = playZENButton;
		mapButton.pixelsFromTop((int)(playZENButton.height*1.2f));
		
		addChild(mapButton);
		
		mapButton.TouchSoundID = "buttonClick";
		
		UITextInstance textInstanceMenu = textbb.addTextInstance(LanguageManager.getText("NOTHANKS"),0,0,newzindex);
		loc_texts.Add("NOTHANKS",textInstanceMenu);
		textInstanceMenu.parentUIObject = mapButton;
		textInstanceMenu.color = Definitions.COLORTEXT;
		textInstanceMenu.positionCenter();
		


		UITextInstance textInstance = text.addTextInstance(LanguageManager.getText("LIKEGAME"),0,0,newzindex);
		
		loc_texts.Add("LIKEGAME",textInstance);
		textInstance.parentUIObject = playButton;

		textInstance.color = Definitions.COLORTEXT;
		// The heading text sits 2.6 button heights from playButton's centre, and the two lines
		// below follow it by their own heights.
		textInstance.pixelsFromCenter (-(int)(playButton.height*2.6f),0);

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
		onScreenPos = new Vector3(localPosition.x,localPosition.y,localPosition.z);
		outOfScreenPos = new Vector3(localPosition.x-width/2,localPosition.y,localPosition.z);
		// Closing slides out to the right by half a width, the other way from how it entered.
		closeScreenPosplay = new Vector3(localPosition.x+width/2,localPosition.y,localPosition.z);
	}
	private void onPlayButton(UIButton sender)
	{
		playButtonPress = true;
		// Rate now and No thanks clear IsRateShow; Later leaves it set so the prompt can come
		// back.
		GameManager.Instance.IsRateShow = false;		
		hide();
	}
	protected override void onReturnPress()
	{
		menuButtonPress = true;
		hide();
	}
	private void onPlayZENButton(UIButton sender)
	{
		playZENButtonPress = true;
		hide();
	}
	
	private void onMenuButton(UIButton sender)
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
		
		playButtonPress = false;	
		playZENButtonPress = false;
		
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
		if (Moving)
		{
			return false;	
		}
		
		
		Moving = true;
		
		positionFromTo(0.3f, onScreenPos,closeScreenPosplay,Easing.Back.easeIn).onComplete+=delegate(){onHideAction();};
		
		return false;
	}
	protected override void onHideAction()
	{
		Moving = false;
		
		// The start menu is requested before base.onHideAction, and the store link opens last,
		// after the dialog switch.
		UIDialogsManager.Instance.showDialog(UIDialogsType.PLAYSTART);
		
		
		base.onHideAction();
		
		if (playButtonPress)
		{
			string url = "market://details?id=com.torvitor.mdots";
			Application.OpenURL(url);		
		}
	}
}
