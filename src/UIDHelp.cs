/*
 * A help dialog that slides in from the left over a screen-filling background and lets the player
 * page through a UIDHelpPages panel with two arrow buttons. onInitialize builds the sprites and
 * buttons, and afterFullInitialized records the two positions that onShow and onHide animate
 * between. The tutorialButtonPress flag is cleared on each show, set by the tutorial button, and
 * read in onHideAction to decide whether closing returns to the main menu or forces the tutorial.
 * onShow, the arrow handlers and updateArrows all read helpPages, which is not assigned in this
 * class.
 */
using UnityEngine;

public class UIDHelp : UIDialog
{
    //================================================
    // FIELDS:
    //================================================
    public UIButton leftArrow;
    public UIButton rightArrow;

    public UIDHelpPages helpPages;

    private UITextInstance titleText;

    /// <summary>
    /// Decides in onHideAction whether to start the tutorial instead of reopening the main menu.
    /// </summary>
    private bool tutorialButtonPress = false;

    //================================================
    // METHODS:
    //================================================
    public UIDHelp(UIToolkit pManager, UIToolkit pBkgManager)
        : base(pManager, pBkgManager)
    {

    }

    public override void onInitialize()
    {
        background = bkgManager.addSprite("gameBoard.png", 0, 0, (int)zIndex, true);

        float scaleX = UI.width / background.width;
        float scaleY = UI.height / background.height;
        // Taking the larger ratio makes the background cover the whole screen, cropping one axis
        // instead of leaving bars; if the screen is twice the image's width but 1.5 times its
        // height, the factor is 2.
        float scale = Mathf.Max(scaleX, scaleY);
        background.scale = new Vector3(scale, scale, 1f);

        background.parentUIObject = this;
        background.positionCenter();

        addChild(background);
        background.hidden = true;

        addUIButtons(background);
    }

    private void addUIButtons(UISprite levelPackBkg)
    {
        int zIndex = (int)this.zIndex;

        // A hidden sprite one step behind the buttons, used only as an anchor so the title text
        // can be centred on it 0.3 of its height below the top.
        UISprite infoPlaceholder = UIManager.Instance.uiToolkit.addSprite("mainBtn.png", 0, 0, (int)this.zIndex - 1);
        Definitions.resizeButton(infoPlaceholder, ButtonBkgType.mainBtn);
        infoPlaceholder.parentUIObject = this;
        infoPlaceholder.pixelsFromTop((int)(infoPlaceholder.height * 0.3f));
        addChild(infoPlaceholder);
        infoPlaceholder.hidden = true;

        titleText = UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("HELP_T"), 0f, 0f, zIndex - 1);
        loc_texts.Add("HELP_T", titleText);
        titleText.parentUIObject = infoPlaceholder;
        titleText.color = Definitions.COLORTEXT;
        titleText.positionCenter();
        texts.Add(titleText);

        UIButton tutorial = UIButton.create(UIManager.Instance.uiToolkit, "mainBtn.png", "mainBtn.png", 0, 0, zIndex);
        Definitions.resizeButton(tutorial, ButtonBkgType.mainBtn);
        tutorial.onTouchUp += onTutorialButton;
        tutorial.parentUIObject = this;
        tutorial.TouchSoundID = "buttonClick";
        // Placed 1.75 button heights above the bottom so it stacks above the close button, which
        // sits 0.4 heights above the bottom.
        tutorial.pixelsFromBottom((int)((tutorial.height) * 1.75f));
        addChild(tutorial);

        UITextInstance tutorialText = UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("TUTORIAL"), 0f, 0f, zIndex - 1);
        loc_texts.Add("TUTORIAL", tutorialText);
        tutorialText.parentUIObject = tutorial;
        tutorialText.color = Definitions.COLORTEXT;
        tutorialText.positionCenter();
        tutorial.scale = new Vector3(1f, 1f, 1f);

        UIButton closeBtn = UIButton.create(UIManager.Instance.uiToolkit, "mainBtn.png", "mainBtn.png", 0, 0, zIndex);
        Definitions.resizeButton(closeBtn, ButtonBkgType.mainBtn);
        closeBtn.onTouchUp += onCloseButton;
        closeBtn.parentUIObject = this;
        closeBtn.TouchSoundID = "buttonClick";
        closeBtn.pixelsFromBottom((int)((closeBtn.height) * 0.4f));
        addChild(closeBtn);

        UITextInstance closeText = UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("MENU"), 0f, 0f, zIndex - 1);
		loc_texts.Add("MENU", closeText);
        closeText.parentUIObject = closeBtn;
        closeText.color = Definitions.COLORTEXT;
        closeText.positionCenter();
		closeBtn.scale = new Vector3(1.2f,1.2f,1);

        // The arrows use this dialog's own manager rather than the shared toolkit; the left one is
        // the same image mirrored horizontally, and both sit 1.3 of their height above the bottom
        // corners.
        leftArrow = UIButton.create(this.manager, "help_arrow.png", "help_arrow.png", 0, 0, zIndex);
        leftArrow.MirrorH = true;
        leftArrow.onTouchUp += onLeftButton;
        leftArrow.parentUIObject = this;
        leftArrow.TouchSoundID = "buttonClick";
        leftArrow.pixelsFromBottomLeft((int)((leftArrow.height) * 1.3f), 0);
        addChild(leftArrow);

        rightArrow = UIButton.create(this.manager, "help_arrow.png", "help_arrow.png", 0, 0, zIndex);
        rightArrow.onTouchUp += onRightButton;
        rightArrow.parentUIObject = this;
        rightArrow.TouchSoundID = "buttonClick";
        rightArrow.pixelsFromBottomRight((int)((rightArrow.height) * 1.3f), 0);
        addChild(rightArrow);
    }

    public override void afterFullInitialized()
    {
        onScreenPos = new Vector3(localPosition.x, localPosition.y, localPosition.z);
        // The off-screen point is half the dialog's width to the left of its resting place, so
        // showing slides it right into view and hiding slides it back left.
        outOfScreenPos = new Vector3(localPosition.x - width / 2f, localPosition.y, localPosition.z);
    }

    private void onCloseButton(UIButton sender)
    {
        ParseManager.LogEvent("buttonsUI", "helpPageClose_" + helpPages.CurrentPage.ToString(), "UIDHelp", "uiState");
        hide(false);
    }

    private void onTutorialButton(UIButton sender)
    {
        ParseManager.LogEvent("buttonsUI", "TutorialStart " + GameManager.Instance.Level, "UIDMenu", "uiState");
        tutorialButtonPress = true;
        hide(false);
    }

    private void onLeftButton(UIButton sender)
    {
        helpPages.onLeftArrowButton(sender);
        // Refreshed before logging so the arrows and title already reflect the new page.
        updateArrows();
        ParseManager.LogEvent("buttonsUI", "helpPageLeft_" + helpPages.CurrentPage.ToString(), "UIDHelp", "uiState");
    }

    private void onRightButton(UIButton sender)
    {
        helpPages.onRightArrowButton(sender);
        updateArrows();
        ParseManager.LogEvent("buttonsUI", "helpPageRight_" + helpPages.CurrentPage.ToString(), "UIDHelp", "uiState");
    }

    public void updateArrows()
    {
        // An arrow is clipped whenever helpPages reports no further page in that direction.
        leftArrow.HiddenClipped = !helpPages.isLeftArrowButton();
        rightArrow.HiddenClipped = !helpPages.isRightArrowButton();
        // For page 2 of 5 this gives the localized title followed by "(2 ", the localized "OF"
        // text, and " 5)".
        titleText.text = LanguageManager.getText("HELP_T") + " (" + helpPages.CurrentPage.ToString() + " " + LanguageManager.getText("OF") + " " +  helpPages.MaxPage.ToString() + ")";
    }

    public override void onShow(bool instant)
    {
        // Reset on every show so a tutorial choice from an earlier visit cannot carry over, and
        // the pages always restart at the first one.
        tutorialButtonPress = false;
        helpPages.setHelpPage(0);
        updateArrows();

        if (!instant)
        {
            // Both the dialog and the pages are marked as moving for the 0.3 second slide;
            // onShownAction clears the pages' flag when it finishes, while the instant path
            // neither sets the flags nor calls onShownAction here.
            Moving = true;
            helpPages.Moving = true;

            UIAnimation animation = this.positionFromTo(0.3f, outOfScreenPos, onScreenPos, Easing.Back.easeOut);
            animation.onComplete += () => { onShownAction();  };
        }
        else
        {
            this.localPosition = onScreenPos;
        }

        helpPages.HiddenClipped = false;
    }

    protected override void onShownAction()
    {
        helpPages.Moving = false;
        base.onShownAction();
    }

    public override bool onHide()
    {
        Moving = true;
        helpPages.Moving = true;

        // The slide out lasts 0.2 seconds, and only when it completes does onHideAction hide the
        // pages and pick the next screen.
        UIAnimation animation = this.positionFromTo(0.2f, onScreenPos, outOfScreenPos, Easing.Back.easeIn);
        animation.onComplete += () => { onHideAction();  };

        return false;
    }

    protected override void onHideAction()
    {
        helpPages.Moving = false;
        helpPages.HiddenClipped = true;

        // Without the tutorial button the dialog hands control back to the main menu; otherwise it
        // forces the tutorial to start.
        if (!tutorialButtonPress)
        {
            UIDialogsManager.Instance.showDialog(UIDialogsType.MAINMENU);
        }
        else
        {
            GameManager.Instance.TutorialActivateForce();
        }

        base.onHideAction();
    }
}
