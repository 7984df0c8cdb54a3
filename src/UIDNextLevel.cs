/*
 * Shows the level-change dialog: a congratulations title with the new level number, or the
 * tutorial message while a tutorial runs. onInitialize builds the texts once. onShow sets the
 * background scale, fills the texts through updateData and slides the dialog in, then
 * onShownAction starts a two-second timer outside the tutorial that hides it again. A touch also
 * hides it. onHide slides it back to outOfScreenPos, and onHideAction clears the Moving flag at
 * the end of that slide. Both slides use onScreenPos and outOfScreenPos, which
 * afterFullInitialized captures from the placed position.
 */
using UnityEngine;

public class UIDNextLevel : UIDialog
{
	private UITextInstance titleText = null;
	private UITextInstance titleTextt = null;
	private UITextInstance messText = null;
	private UITextInstance messBText = null;
	private UITextInstance tutorialText = null;
	private UISprite witch = null;
	private TSound myGod = null;
    private UIAnimation closeAni = null;
	
	private float defaultScale                  = 1.0f;
	private Vector2 gameBoardPos                = new Vector2(0, 0);

	public UIDNextLevel(UIToolkit pManager, UIToolkit pBkgManager) : base(pManager, pBkgManager)
	{
	}

	public override void onInitialize()
	{
		UIText colorsText18  = UIManager.Instance.createUIText(UIManager.FontSize.MEDIUM, 
                                                  UIManager.Instance.UIDPauseMenuFntToolkit, "fntNotoSansCJKSCRegular");
        UIText colorsText11  = UIManager.Instance.createUIText(UIManager.FontSize.MEDIUM, 
                                                  UIManager.Instance.UIDPauseMenuFntToolkit, "fntNotoSansCJKSCRegular");
        
        // All three texts share one depth, two below the dialog's zIndex.
        int textIndex = (int)zIndex-2;
        tutorialText  = colorsText11.addTextInstance(string.Empty, 0, 0, textIndex);
        tutorialText.parentUIObject = background;
        tutorialText.color = Definitions.COLORTEXT;
        tutorialText.pixelsFromCenter(-(int)(background.height*0.0f), (int)(background.width*0.0f));

        titleText  = colorsText18.addTextInstance(LanguageManager.getText ("CONGRATULATIONS"), 0, 0, textIndex);
		// Registered in loc_texts under its language key, though updateData rewrites the text on
		// every show anyway.
		loc_texts.Add("CONGRATULATIONS", titleText);
        titleText.parentUIObject = background;
        titleText.color = Definitions.COLORTEXT;
        titleText.pixelsFromCenter(-(int)(background.height*0.1f), (int)(background.width*0.0f));

        messText  = colorsText18.addTextInstance(LanguageManager.getText ("NEXTLEVEL") + " ", 0, 0, textIndex);
		loc_texts.Add("NEXTLEVEL", messText);
        // Parenting to the title, with an offset of one title height from the top, keeps the
        // message placed under the title wherever the title is moved.
        messText.parentUIObject = titleText;
        messText.color = Definitions.COLORTEXT;
        messText.pixelsFromTop(((int)(titleText.height*1.0f)));
        
        modal = false;
		// The background's horizontal scale as built; onShow puts it back on every show.
		defaultScale = background.scale.x;
    }

    override public void onTouchBegan(UITouchWrapper touch, Vector2 touchPos)
	{
        hide(false);
		base.onTouchBegan (touch, touchPos);
    }

	override public void afterFullInitialized()
	{
        onScreenPos = new Vector3(localPosition.x, localPosition.y, localPosition.z);
        // The hidden spot is 1.3 dialog heights higher on the y axis. For example, a height of 200
        // starts the slide 260 units above the shown position.
        outOfScreenPos = new Vector3(localPosition.x, localPosition.y + height*1.3f, localPosition.z);
	}

	private void onCloseButton(UIButton sender)
	{
        hide(false);
	}

	override public void onShow(bool instant = true)
    {
        // A show requested while a slide is still running is ignored.
        if (Moving) return;
        Moving = true;
        Vector3 titleDisplacement = Vector3.zero;
        if(!GameManager.Instance.TutorialActive)
        {
            background.scale = new Vector3(defaultScale, 
                                           background.scale.y, background.scale.z);
            titleDisplacement = new Vector3(0, 0, 0);
            
        }
        else 
        {
            background.scale = new Vector3(defaultScale * 1.0f, 
                                          background.scale.y, background.scale.z);
            // In a tutorial the slide target is raised by a quarter of onScreenPos.y, so 400 adds
            // 100. Only the animated path uses this shift; an instant show goes straight to
            // onScreenPos.
            titleDisplacement = new Vector3(0, onScreenPos.y * 0.25f, 0); 
        }
        
        updateData();
        float animationTime = 0.4f;
        if (!instant)
        {
            Moving = true;
            // A 0.3 s back-eased slide from the hidden spot to the target, which may be shifted.
            UIAnimation animation = this.positionFromTo(0.3f, outOfScreenPos, titleDisplacement + onScreenPos, Easing.Back.easeOut);
            animation.onComplete += () => { onShownAction(); };
        }
        else 
        {
            // An instant show snaps into place and ends as the slide would, through onShownAction.
            this.localPosition = onScreenPos;
            onShownAction();
        }
    }

	public void updateData()
	{
        if (!GameManager.Instance.TutorialActive)
        {
            titleText.text = LanguageManager.getText("CONGRATULATIONS");
            messText.text = LanguageManager.getText ("NEXTLEVEL") 
                          + " " + (GameManager.Instance.Level).ToString() + " !!!";
            tutorialText.text = string.Empty;
            // Outside the tutorial, the round event is logged each time the texts are filled, so
            // once per show.
            ParseManager.LogEvent ("nextRound", 
                                   GameManager.Instance.Level.ToString(), "Game", "gameState");
        }
        else
        {
            // In a tutorial only the tutorial text is visible, and the title and message are
            // blanked.
            tutorialText.text = GameManager.Instance.TutorialMessage;
            titleText.text = string.Empty;
            messText.text  = string.Empty;
        }
	}

	override protected void onShownAction()
	{
        FlurryManager.Instance.logEvent ("nextLevel " + GameManager.Instance.Level.ToString());
        if (!GameManager.Instance.TutorialActive)
        {
            // Scaling from one to one changes nothing visible. The two-second animation serves
            // only as a timer whose completion hides the dialog.
            closeAni = messText.scaleFromTo(2.0f, Vector3.one, Vector3.one, Easing.Linear.easeIn);
            closeAni.onComplete = animateClose;
        }
        base.onShownAction();
    }
    
    private void animateClose()
    {
        hide(false);        
    }

	override public bool onHide()
    {
        // The method returns false in both cases; the hide completes later through onHideAction
        // when the slide ends.
        if (Moving) return false;
        Moving = true;
        UIAnimation animation = this.positionFromTo(0.3f, onScreenPos, outOfScreenPos,
        Easing.Back.easeIn);
        animation.onComplete += () => { onHideAction(); };
        return false;
    }

    override protected void onHideAction()
    {
        // Clearing Moving here is what lets the next onShow or onHide run.
        Moving = false;
        base.onHideAction();
	}
}
