/*
 * Shows a quit confirmation over a full-screen board image. Yes quits the application, and No
 * slides the dialog away and returns to the main menu. The dialog moves as a whole:
 * afterFullInitialized records its resting position and a point half a width to the left, and
 * onShow and onHide tween between the two.
 */
using UnityEngine;

public class UIDQuit : UIDialog
{
	public UIDQuit(UIToolkit pManager,UIToolkit pBkgManager):base(pManager,pBkgManager)
	{
	}
	
	public override void onInitialize()
	{
		background = bkgManager.addSprite("gameBoard.png",0,0,(int)zIndex,true);

		float screenScaleX = UI.width/background.width;
		float screenScaleY = UI.height/background.height;
		
		// Taking the larger ratio makes the board cover the screen on both axes and overflow on
		// the other. For a 1080x1920 screen and a 600x800 image, the ratios 1.8 and 2.4 give 2.4,
		// which makes the image 1440x1920.
		float screenScale = Mathf.Max(screenScaleX,screenScaleY);
		
		background.scale = new Vector3(screenScale,screenScale,1.0f);
		
		background.parentUIObject = this;
		background.positionCenter();
		
		addChild(background);
		background.hidden = true;

		addUIButtons(background);

	}

	private void addUIButtons(UISprite levelPackBkg)
	{


		int newzindex = (int)zIndex;
		
		// quitBtn is a plain sprite rather than a button, and it is hidden. Its size is what
		// places the Yes and No buttons below.
		UISprite quitBtn = manager.addSprite("mainBtn.png",0,0,(int)zIndex-1);
		Definitions.resizeButton(quitBtn,ButtonBkgType.mainBtn);
		quitBtn.parentUIObject = this;
		quitBtn.pixelsFromCenter((int)(-quitBtn.height),0);
		
		addChild(quitBtn);
		quitBtn.hidden = true;
		
		UITextInstance textInstance = UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("QUITGAME"),0,0,newzindex-1);	
		loc_texts.Add("QUITGAME",textInstance);
		textInstance.parentUIObject = quitBtn;
		textInstance.color = Definitions.COLORTEXT;
		textInstance.positionCenter();

		texts.Add(textInstance);
		
		UIButton yesbutton = UIButton.create(manager,"scoreBkg.png","scoreBkg.png",0,0,newzindex);
		Definitions.resizeButton(yesbutton,ButtonBkgType.scoreBkg);
		yesbutton.onTouchUp+=onQuitButton;
		yesbutton.parentUIObject = this;
		
		yesbutton.TouchSoundID = "buttonClick";
		
		// Yes and No sit one anchor height from the centre, each half an anchor width to one side:
		// Yes on the positive x offset, No on the negative.
		yesbutton.pixelsFromCenter((int)(quitBtn.height),(int)(quitBtn.width*0.5f));
		
		addChild(yesbutton);
		
		UITextInstance yesTextInstance = UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("YES"),0,0,newzindex-1);
		loc_texts.Add("YES",yesTextInstance);
		yesTextInstance.parentUIObject = yesbutton;
		yesTextInstance.color = Definitions.COLORTEXT;
		yesTextInstance.positionCenter();
		
		UIButton nobutton = UIButton.create(manager,"scoreBkg.png","scoreBkg.png",0,0,newzindex);
		Definitions.resizeButton(nobutton,ButtonBkgType.scoreBkg);
		nobutton.onTouchUp+=onCloseButton;
		nobutton.parentUIObject = this;
		
		nobutton.TouchSoundID = "buttonClick";
		
		nobutton.pixelsFromCenter((int)(quitBtn.height),(int)(-quitBtn.width*0.5f));

		addChild(nobutton);
		
		UITextInstance noTextInstance = UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("NO"),0,0,newzindex-1);	
		loc_texts.Add("NO",noTextInstance);
		noTextInstance.parentUIObject = nobutton;
		noTextInstance.color = Definitions.COLORTEXT;
		noTextInstance.positionCenter();
	}
	
	public override void afterFullInitialized()
	{
		onScreenPos = new Vector3(localPosition.x,localPosition.y,localPosition.z);
		outOfScreenPos = new Vector3(localPosition.x-width/2,localPosition.y,localPosition.z);
	}
	
	private void onQuitButton(UIButton sender)
	{
		Application.Quit();
		
	}
	
	private void onCloseButton(UIButton sender)
	{
		hide();
	
	}
	

	
	public override void onShow(bool instant)
	{

		// AdManager.gameExit is called on every show, instant or not, before any movement.
		AdManager.Instance.gameExit();

		if (!instant)
		{
			Moving = true;
			positionFromTo(0.3f,outOfScreenPos,onScreenPos,Easing.Back.easeOut).onComplete+=delegate(){onShownAction();};
		}
		else
		{
			// The instant path neither sets Moving nor calls onShownAction.
			localPosition = onScreenPos;	
		}
		
	}
	public override bool onHide()
	{
		// There is no Moving check here, so each call starts its own slide and hooks its own
		// onHideAction.
		Moving = true;
		positionFromTo(0.2f,onScreenPos,outOfScreenPos,Easing.Back.easeIn).onComplete+=delegate(){onHideAction();};
		return false;
	}
	protected override void onHideAction()
	{
		
		// Closing through No, or any other hide, always leads back to the main menu.
		UIDialogsManager.Instance.showDialog(UIDialogsType.MAINMENU);
		base.onHideAction();
	}
}
