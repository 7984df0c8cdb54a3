/*
 * Shows a general message box. Its text, title, button layout and OK callback are read from
 * UIDialogsManager each time it opens. onShow copies those values through updateData, shows the
 * fade and slides the box in from the right. OK or Cancel slides it out again, and only an OK
 * press runs the manager's MessageOKPress callback, after the base hide action.
 */
using UnityEngine;

public class UIDMessage : UIDialog 
{
	private UIButton okButton;
	private UITextInstance okButtonText;
	
	private UIButton cancelButton;
	private UITextInstance cancelButtonText;
	
	private UITextInstance infoTitle;
	private UITextInstance infoText;

	private UISprite itemSprite;
	
	/// <summary>
	/// Set only by OK and cleared on each show and after the callback, so a Cancel press does not
	/// fire the callback.
	/// </summary>
	private bool okPressed;

	public UIDMessage(UIToolkit pManager, UIToolkit pBkgManager) : base(pManager, pBkgManager) 
    {
    }

	public override void onInitialize()
	{
		UIText uiTextPauseMenu = UIManager.Instance.createUIText(UIManager.FontSize.MEDIUM, UIManager.Instance.UIDPauseMenuFntToolkit, Definitions.FNTNOTOSANSCJKSCREGULAR);
		// A second text object with the same font settings; it holds the message body and supplies
		// LineHeight for the button labels.
		UIText dialogText = UIManager.Instance.createUIText(UIManager.FontSize.MEDIUM, UIManager.Instance.UIDPauseMenuFntToolkit, Definitions.FNTNOTOSANSCJKSCREGULAR);

		okButton = UIButton.create(this.manager, "mainBtnW.png", "mainBtnW.png", 0, 0, (int)zIndex - 1);
		Definitions.resizeButton(okButton, ButtonBkgType.mainBtnSm);

		okButton.onTouchUp += onOKButton;
		okButton.parentUIObject = this;
		okButton.pixelsFromBottom((int)(okButton.height * 0.9f));

		addChild(okButton);

		okButtonText = uiTextPauseMenu.addTextInstance(LanguageManager.getText("OK"), 0, 0, (int)zIndex - 2);
		loc_texts.Add("OK", okButtonText);
		okButtonText.parentUIObject = okButton;
		okButtonText.color = Definitions.COLORTEXT;
		okButtonText.pixelsFromCenter((int)(dialogText.LineHeight * 0.0f), 0);

		cancelButton = UIButton.create(this.manager, "mainBtnW.png", "mainBtnW.png", 0, 0, (int)zIndex - 1);
		Definitions.resizeButton(cancelButton, ButtonBkgType.mainBtnSm);
		
		cancelButton.onTouchUp += onCancelButton;
		cancelButton.parentUIObject = this;
		cancelButton.pixelsFromBottomRight((int)(cancelButton.height * 0.9f), (int) (cancelButton.width * 0.2f));
		
		addChild(cancelButton);

		
		cancelButtonText = uiTextPauseMenu.addTextInstance(LanguageManager.getText("CANCEL"), 0, 0, (int)zIndex - 2);
		loc_texts.Add("CANCEL", cancelButtonText);
		cancelButtonText.parentUIObject = cancelButton;
		cancelButtonText.color = Definitions.COLORTEXT;
		cancelButtonText.pixelsFromCenter((int)(dialogText.LineHeight * 0.0f), 0);

		// Placeholder text; updateData replaces the title and message before each showing. The
		// title sits a fifth of the background height from the top.
		infoTitle = uiTextPauseMenu.addTextInstance("0", 0, 0, (int)zIndex - 3);
		infoTitle.parentUIObject = background;
		infoTitle.color = Definitions.COLORTEXT;
		infoTitle.pixelsFromTop((int)(background.height * 0.2f));

		infoText = dialogText.addTextInstance("0", 0, 0, (int)zIndex - 3);
		infoText.parentUIObject = background;
		infoText.color = Definitions.COLORTEXT;
		infoText.pixelsFromCenter(-(int)infoText.height * 0, 0);
	}

	public override void afterFullInitialized() {
		onScreenPos = new Vector3(localPosition.x, localPosition.y, localPosition.z);

		// The off-screen point is half the screen width to the right, used both as the start of
		// the slide in and the end of the slide out.
		outOfScreenPos = new Vector3(localPosition.x + UI.width / 2, localPosition.y, localPosition.z);
	}
	
	private void onOKButton(UIButton sender) {
		okPressed = true;
		hide(false);
	}

	private void onCancelButton(UIButton sender) {
		hide(false);
	}

	/// <summary>
	/// okBtn decides whether OK is shown. okMode picks a single centred OK instead of an OK-left,
	/// Cancel-right pair.
	/// </summary>
	public void updateData(string msg, string title, bool okBtn, bool okMode)
	{

		okButton.HiddenClipped = !okBtn;
		okButtonText.HiddenClipped = !okBtn;
		infoText.text = msg;
		infoTitle.text = title;

		// Without OK, okMode is forced on, so Cancel hides too. okBtn false gives a box with no
		// buttons; okBtn true with okMode false gives both buttons.
		okMode |= !okBtn;

		if(okMode)
			okButton.pixelsFromBottom((int)(okButton.height * 0.9f));
		else
			okButton.pixelsFromBottomLeft((int)(okButton.height * 0.9f), (int) (okButton.width * 0.2f));
		
		okButton.HiddenClipped = !okBtn;
		okButtonText.HiddenClipped = !okBtn;
		cancelButton.HiddenClipped = okMode;
		cancelButtonText.HiddenClipped = okMode;
	}
	
	public override void onShow(bool instant) {
		okPressed = false;
		updateData(UIDialogsManager.Instance.MessageText, UIDialogsManager.Instance.MessageTitle, UIDialogsManager.Instance.MessageOKButton, UIDialogsManager.Instance.MessageOKMode);
		Moving = true;
		UIDialogsManager.Instance.showDialog(UIDialogsType.FADE);
		UIAnimation ani = positionFromTo(0.3f, outOfScreenPos, onScreenPos, Easing.Back.easeOut);	
		ani.onComplete += () => { onShownAction(); };
	}

	public override bool onHide() {
		// The fade is shown in onShow and hidden here with no theme test.
		UIDialogsManager.Instance.hideDialog(UIDialogsType.FADE);
		Moving = true;
		UIAnimation ani = positionFromTo(0.3f, onScreenPos, outOfScreenPos, Easing.Back.easeIn);
		ani.onComplete += () => { onHideAction(); };
		return false;
	}
	
	/// <summary>
	/// base.onHideAction runs before the callback, so the callback acts after this box has finished
	/// hiding.
	/// </summary>
	protected override void onHideAction() {
		base.onHideAction();
		if(okPressed && UIDialogsManager.Instance.MessageOKPress != null) {
			UIDialogsManager.Instance.MessageOKPress();
		}
		okPressed = false;
	}
	
	/// <summary>
	/// Moves the box from the centre by the dialog ad height. It then recomputes the slide
	/// endpoints from the new position, so both slides end where the box now sits.
	/// </summary>
	public override void updateLayout() {
		this.pixelsFromCenter(-GameBoardManager.Instance.AdForDialogHeight, 0);
		endUpdates();
		afterFullInitialized();
	}
}
