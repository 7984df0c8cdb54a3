/*
 * Builds one instance of every UI dialog, keyed by UIDialogsType, and passes layout, theme,
 * language, visibility and back-press events on to them. Initialize runs once, after
 * UIManager.Instance has its toolkits and GameBoardManager.Instance exists. Each dialog goes
 * through the same steps in order: it is constructed with two toolkits, sized and given a depth,
 * positioned, given its starting HiddenClipped state, registered, and then finished with
 * afterFullInitialized. The modal state combines a flag recomputed from the registered dialogs
 * with an external flag that ConnectingCloud sets while a login message is shown. The message
 * dialog takes its text, title, button flags and OK callback from properties that showMsgDlg fills
 * in.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Keys for the dialog dictionary. MAXDIALOGS is 18, the count of the entries before it. Initialize
/// never registers it, so lookups with it return false or null.
/// </summary>
public enum UIDialogsType {
	MAINMENU=0,
	LEVELSMENU,
	LEVELCOMPLETE,
	PLAYSTART,
	PANELTOP,
	PANELBOTTOM,
	PAUSEMENU,
	GAMEBOARD,
	SETTINGS,
	HELP,
	HELPPAGES,
	RATE,
	CHAIN,
	QUIT,
	NEXTLEVEL,
	LOGIN,
	MESSAGE,
	FADE,

	MAXDIALOGS
};

public class UIDialogsManager {
	/// <summary>
	/// The constructor assigns this, so the most recently constructed manager is the one returned.
	/// Destroy resets it to null.
	/// </summary>
	public static UIDialogsManager instance = null;
	/// <summary>
	/// Guards Initialize so that a second call does nothing. Without it, Dictionary.Add would throw
	/// on the first key that is already present.
	/// </summary>
	private bool initialized = false;

	public UIDialogsManager() {
		instance = this;
	}

	/// <summary>
	/// Holds exactly one dialog per type. Only Initialize fills it, and Destroy empties it.
	/// </summary>
	private Dictionary<UIDialogsType, UIDialog> dialogs = new Dictionary<UIDialogsType, UIDialog>();

	
	private bool _isModalDialogShown = false;
	/// <summary>
	/// Set only through ExternalModalDialogShown. It is ORed into isModalDialogShown, and while it
	/// is true returnPress reports the press as handled without asking any dialog.
	/// </summary>
	private bool _isExternalModalDialogShown = false;
	public bool ExternalModalDialogShown {
		get { return this._isExternalModalDialogShown; }
		// The setter also switches the UI toolkit's outside-touch control to the same value, so it
		// needs UIManager.Instance to be non-null.
		set { 
			_isExternalModalDialogShown = value;
			UIManager.Instance.uiToolkit.useOutsideTouchControl = value;
		}
	}


	//-----------------------------------------------
	// destroy
	//-----------------------------------------------
	public void Destroy() {
		// Removes the dialog references and clears the static instance; after this, Instance
		// returns null until a new manager is constructed.
		dialogs.Clear ();
		UIDialogsManager.instance = null;
	}

	//-----------------------------------------------
	// static methods
	//-----------------------------------------------
	public static UIDialogsManager Instance {
		get { return instance;}
	}

	/// <summary>
	/// Every dialog is placed at a depth relative to the base value. Help pages go in after help
	/// and store a link to it, while the panels and the game board take their sizes from the board
	/// and the ad height.
	/// </summary>
	public void Initialize() {
		if (initialized)
			return;
		initialized = true;

		int DEPTH_OFFSET = -1; 
		// The base depth is -1 - 16 = -17. Dialogs offset from it: main menu, settings, help and
		// quit sit at -25; help pages, play start, rate, next level and login at -26; pause at
		// -27; message at -28; panels and chain at -18; fade at -16.
		int depth = DEPTH_OFFSET-16; // start 16 due is the last dialog added
		
		UIDialog dlg;

		dlg =  new UIDLevelComplete(UIManager.Instance.uiToolkit, UIManager.Instance.bkgToolkit);
		dlg.Initialize(UI.width, UI.height, depth);
		dlg.positionCenter();
		// HiddenClipped set to true is read as hidden by getDialogVisible, so this dialog starts
		// out not visible.
		dlg.HiddenClipped = true;
		dialogs.Add(UIDialogsType.LEVELCOMPLETE, dlg);
		dlg.afterFullInitialized();

		dlg =  new UIDMainMenu(UIManager.Instance.uiToolkit, UIManager.Instance.bkgToolkit);
		dlg.Initialize(UI.width, UI.height, depth-8);
		dlg.positionCenter();
		dlg.HiddenClipped = true;
		dialogs.Add(UIDialogsType.MAINMENU, dlg);
		dlg.afterFullInitialized();

		dlg =  new UIDSettings(UIManager.Instance.uiToolkit, UIManager.Instance.bkgToolkit);
		dlg.Initialize(UI.width, UI.height, depth-8);
		dlg.positionCenter();
		dlg.HiddenClipped = true;
		dialogs.Add(UIDialogsType.SETTINGS, dlg);
		dlg.afterFullInitialized();

		dlg =  new UIDHelp(UIManager.Instance.uiToolkit, UIManager.Instance.bkgToolkit);
		dlg.setTouchableManager(UIManager.Instance.uiToolkit);
		dlg.Initialize(UI.width, UI.height, depth-8);
		dlg.positionCenter();
		dlg.HiddenClipped = true;
		dialogs.Add(UIDialogsType.HELP, dlg);
		dlg.afterFullInitialized();

		// The help dialog is kept so that the pages dialog can be sized from it and the two can be
		// linked both ways below.
		UIDHelp help = (UIDHelp)dlg;

		dlg =  new UIDHelpPages(UIManager.Instance.uiToolkit, UIManager.Instance.bkgToolkit);
		dlg.setTouchableManager(UIManager.Instance.uiToolkit);
		// The pages dialog is square, with both sides equal to help's width. It is one depth step
		// below help and is moved horizontally by minus a tenth of help's width; for a width of
		// 600, the offset is -60 pixels.
		dlg.Initialize((int)help.width, (int)help.width, depth-9);
		dlg.parentUIObject = help;
		help.helpPages = (UIDHelpPages)dlg;
		dlg.pixelsFromCenter(-(int)(help.width*0.1f), 0);
		dlg.HiddenClipped = true;
		dialogs.Add(UIDialogsType.HELPPAGES, dlg);
		dlg.afterFullInitialized();

		UIDHelpPages helpPages = (UIDHelpPages)dlg;
		helpPages.help = help;

		dlg =  new UIDQuit(UIManager.Instance.uiToolkit, UIManager.Instance.bkgToolkit);
		dlg.Initialize(UI.width, UI.height, depth-8);
		dlg.positionCenter();
		dlg.HiddenClipped = true;
		dialogs.Add(UIDialogsType.QUIT, dlg);
		dlg.afterFullInitialized();

		// Pause menu, play start, rate, next level and login all draw with UIDPauseMenuToolkit for
		// both toolkit arguments, but take touches from uiToolkit.
		dlg =  new UIDPauseMenu(UIManager.Instance.UIDPauseMenuToolkit, UIManager.Instance.UIDPauseMenuToolkit);
		dlg.setTouchableManager(UIManager.Instance.uiToolkit);
		dlg.Initialize(UI.width, UI.height, depth-10);
		dlg.positionCenter();
		dlg.HiddenClipped = true;
		dialogs.Add(UIDialogsType.PAUSEMENU, dlg);
		dlg.afterFullInitialized();

		dlg =  new UIDPlayStart(UIManager.Instance.UIDPauseMenuToolkit, UIManager.Instance.UIDPauseMenuToolkit);
		dlg.setTouchableManager(UIManager.Instance.uiToolkit);
		dlg.Initialize(UI.width, UI.height, depth-9);
		dlg.positionCenter();
		dlg.HiddenClipped = true;
		dialogs.Add(UIDialogsType.PLAYSTART, dlg);
		dlg.afterFullInitialized();

		dlg =  new UIDRate(UIManager.Instance.UIDPauseMenuToolkit, UIManager.Instance.UIDPauseMenuToolkit);
		dlg.setTouchableManager(UIManager.Instance.uiToolkit);
		dlg.Initialize(UI.width, UI.height, depth-9);
		dlg.positionCenter();
		dlg.HiddenClipped = true;
		dialogs.Add(UIDialogsType.RATE, dlg);
		dlg.afterFullInitialized();

		dlg =  new UIDNextLevel(UIManager.Instance.UIDPauseMenuToolkit, UIManager.Instance.UIDPauseMenuToolkit);
		dlg.setTouchableManager(UIManager.Instance.uiToolkit);
		// This overload takes a texture name instead of a width and height, together with a depth,
		// a flag and a value scaled by UI.scaleUI.
		dlg.Initialize("zNext_level.png", depth-9, true, 10 * UI.scaleUI);
		dlg.positionFromTop(0.05f);
		dlg.HiddenClipped = true;
		dialogs.Add(UIDialogsType.NEXTLEVEL, dlg);
		dlg.afterFullInitialized();

		dlg =  new UIDLogin(UIManager.Instance.UIDPauseMenuToolkit, UIManager.Instance.UIDPauseMenuToolkit);
		dlg.setTouchableManager(UIManager.Instance.uiToolkit);
		
		dlg.Initialize("windowOpaque.png", depth-9, true, 10 *UI.scaleUI);
		dlg.positionFromCenter(0,0);
		dlg.HiddenClipped = true;
		dialogs.Add(UIDialogsType.LOGIN, dlg);
		dlg.afterFullInitialized();



		// bottom top panels
		int widthPanel = UI.width;
		// Each panel gets half of the height that the board (2 * HalfBoard) and the ad strip leave
		// free, using integer division. For example, (1280 - 720 - 100) / 2 = 230. Abs keeps the
		// value non-negative when the board and the ad take more than the screen height.
		int heightPanel = Mathf.Abs((UI.height - GameBoardManager.HalfBoard * 2 - GameBoardManager.Instance.AdHeight) / 2);

		dlg =  new UIDPanelBottom(UIManager.Instance.uiToolkit, UIManager.Instance.bkgToolkit);
		dlg.Initialize(widthPanel, heightPanel, depth - 1);
		// The bottom panel is placed AdHeight pixels up from the bottom edge, so it sits above the
		// ad strip.
		dlg.pixelsFromBottom(GameBoardManager.Instance.AdHeight);
		// Both panels start visible, unlike the pop-up dialogs.
		dlg.HiddenClipped = false;
		dialogs.Add(UIDialogsType.PANELBOTTOM, dlg);
		dlg.afterFullInitialized();

		dlg =  new UIDPanelTop(UIManager.Instance.uiToolkit, UIManager.Instance.bkgToolkit);
		dlg.Initialize(widthPanel, heightPanel, depth - 1);
		dlg.pixelsFromTop(0);
		dlg.HiddenClipped = false;
		dialogs.Add(UIDialogsType.PANELTOP, dlg);
		dlg.afterFullInitialized();

		dlg =  new UIDChain(UIManager.Instance.uiToolkit, UIManager.Instance.bkgToolkit);
		// The chain dialog is square, with both sides set to the screen width. The next line also
		// stores it on UIManager for direct access.
		dlg.Initialize(UI.width, UI.width, depth  - 1);
		dlg.positionCenter();
		dlg.HiddenClipped = true;
		dialogs.Add(UIDialogsType.CHAIN, dlg);
		dlg.afterFullInitialized();
		UIManager.Instance.chain = (UIDChain)dlg;

		// this dialog is always shown
		dlg =  new UIDGameBoard(UIManager.Instance.uiToolkit, UIManager.Instance.bkgToolkit);
		dlg.setTouchableManager(UIManager.Instance.uiToolkit);
		// The game board uses a fixed depth of 200 instead of an offset from the base, and it
		// starts visible.
		dlg.Initialize(UI.width, UI.height, 200);
		dlg.positionCenter();
		dlg.HiddenClipped = false;
		dialogs.Add(UIDialogsType.GAMEBOARD, dlg);
		dlg.afterFullInitialized();

		// The message dialog is the only dialog that takes UIManager's UIWindow toolkit as its
		// second toolkit.
		dlg =  new UIDMessage(UIManager.Instance.UIDPauseMenuToolkit, UIManager.Instance.UIWindow);
		dlg.setTouchableManager(UIManager.Instance.uiToolkit);		
		dlg.Initialize("windowOpaque.png", depth-11, true, 10 *UI.scaleUI);
		dlg.positionCenter();
		dlg.HiddenClipped = true;
		dialogs.Add(UIDialogsType.MESSAGE, dlg);
		dlg.afterFullInitialized();

		dlg =  new UIDFade(UIManager.Instance.UIDStoreToolkit, UIManager.Instance.UIDStoreToolkit);
		dlg.setTouchableManager(UIManager.Instance.uiToolkit);
		// Fade is given the base depth plus one, which is -16.
		dlg.Initialize(UI.width, UI.height, depth + 1);
		dlg.positionCenter();
		dlg.HiddenClipped = true;
		dialogs.Add(UIDialogsType.FADE, dlg);
		dlg.afterFullInitialized();


		// Both the sound channel and the music channel are muted once all dialogs exist.
		SoundManager.Instance.getChannel(SoundManager.TChannelType.Sound).Mute = true;
		SoundManager.Instance.getChannel(SoundManager.TChannelType.Music).Mute = true;

		// The login callback is registered last. ConnectingCloud looks up the MAINMENU and MESSAGE
		// dialogs, so both must already be registered before it can be called.
		ParseManager.setUserLoginDelegate(ConnectingCloud);

	}

	//-----------------------------------------------
	// ** DIALOGS BRIDGE UIToolkit
	//-----------------------------------------------

	public void updateLayout() {
		// Forwards the call to every registered dialog in dictionary enumeration order. The two
		// methods below do the same.
		foreach(KeyValuePair<UIDialogsType, UIDialog> entry in dialogs) {
			entry.Value.updateLayout();
		}
	}

	public void onThemeChanged() {
		foreach(KeyValuePair<UIDialogsType, UIDialog> entry in dialogs) {
			entry.Value.onThemeChanged();
		}
	}

	public void onLanguageChanged() {
		foreach(KeyValuePair<UIDialogsType, UIDialog> entry in dialogs) {
			entry.Value.onLanguageChanged();
		}

	}

	/// <summary>
	/// Returns false, and does nothing, when the type is not registered, for example MAXDIALOGS or
	/// any type before Initialize has run.
	/// </summary>
	public bool showDialog(UIDialogsType type)
	{
		return setDialogVisible(type, true);
	}

	public bool hideDialog(UIDialogsType type)
	{
		return setDialogVisible(type, false);
	}

	public bool setDialogVisible(UIDialogsType type, bool visible) {
		bool exist = false;
		if (dialogs.ContainsKey (type)) {
			if (visible)
				dialogs [type].show (false);
			else
				dialogs [type].hide (false);
			exist = true;
		}
		return exist;
	}

	/// <summary>
	/// Returns false for unregistered types as well as for hidden ones, so a false result does not
	/// prove that the dialog exists.
	/// </summary>
	public bool getDialogVisible(UIDialogsType type) {
		bool exist = false;
		if (dialogs.ContainsKey (type))
			exist = !dialogs [type].HiddenClipped;

		return exist;
	}

	/// <summary>
	/// Returns null for an unregistered type; callers that cast the result, such as
	/// ConnectingCloud, rely on the dialog being present.
	/// </summary>
	public UIDialog getDialog(UIDialogsType type) {
		UIDialog dialog = null;
		if (dialogs.ContainsKey (type))
			dialog = dialogs [type];

		return dialog;
	}

	public bool isModalDialogShown
	{
		get {return this._isModalDialogShown || this._isExternalModalDialogShown;}
	}

	/// <summary>
	/// Recomputes the internal flag by scanning for the first visible modal dialog.
	/// isModalDialogShown reflects dialog show or hide changes only after this runs.
	/// </summary>
	public void updateIsModalDialogShown() {
		
		_isModalDialogShown = false;
		
		foreach(KeyValuePair<UIDialogsType, UIDialog> entry in dialogs) {
			if (entry.Value.modal && !entry.Value.HiddenClipped) {
				_isModalDialogShown = true;
				break;
			}
		}

	}

	/// <summary>
	/// A back press counts as handled when the external modal flag is set. Otherwise the dialogs
	/// are asked in dictionary order, and the first one whose returnPress returns true stops the
	/// loop. A false result tells UIManager that nothing used the press.
	/// </summary>
	public bool returnPress(){
		if(ExternalModalDialogShown){
			return true;
		}
		bool pressed = false;

		foreach(KeyValuePair<UIDialogsType, UIDialog> entry in dialogs) {
			if (entry.Value.returnPress()) {
				pressed = true;
				break;
			}
		}
		
		return pressed;
	}

	//-----------------------------------------------
	// messages Data
	//-----------------------------------------------

	public string MessageTitle{set; get;}
	public string MessageText{set;get;}
	public bool MessageOKButton{set;get;}
	public bool MessageOKMode{set;get;}

	/// <summary>
	/// The OK callback for the message dialog, which the dialog reads through MessageOKPress. It is
	/// replaced on every showMsgDlg call and may be null.
	/// </summary>
	private UIDialogsManager.OKDelegate messageOKPress; 
	public UIDialogsManager.OKDelegate MessageOKPress
	{
		get { return this.messageOKPress; }
	}

	public delegate bool OKDelegate();

	/// <summary>
	/// Stores every message field before calling showDialog, so the values are already in place
	/// when the MESSAGE dialog is shown.
	/// </summary>
	public void showMsgDlg(string msg, string title, bool okBtn = true, bool okMode = true, UIDialogsManager.OKDelegate OKCallback = null) {
		MessageText = msg;
		MessageTitle = title;
		MessageOKButton = okBtn;
		MessageOKMode = okMode;
		this.messageOKPress = OKCallback;
		showDialog(UIDialogsType.MESSAGE);
	}

	

	#region Cloud Methods
	
	/// <summary>
	/// On start, it shows a "please wait / connecting" message with no OK button, or rewrites the
	/// text in place if a message is already visible. On finish, an error message replaces or opens
	/// the box with an OK button; with no error, a visible box is hidden.
	/// </summary>
	public void ConnectingCloud (bool start = true, string errorMsg = "") {

		UIDMainMenu mainMenu = (UIDMainMenu)getDialog(UIDialogsType.MAINMENU);

		// The main menu login state is refreshed on every call, at both start and finish.
		mainMenu.updateLogin();

		UIDMessage msgbox = (UIDMessage)getDialog(UIDialogsType.MESSAGE);

		if (start) {
			if (!msgbox.HiddenClipped) {
				msgbox.updateData(LanguageManager.getText("PLEASEWAIT"), LanguageManager.getText("CONNECTING"), false, false);
			} else {
				instance.showMsgDlg(LanguageManager.getText("PLEASEWAIT"), LanguageManager.getText("CONNECTING"), false, true, null);
				// The message is marked as an external modal, which makes returnPress swallow back
				// presses and turns on outside-touch control.
				instance.ExternalModalDialogShown = true;
			}
		} else {
			if (!msgbox.HiddenClipped) {
				// The external flag is cleared only when the message box is still visible.
				instance.ExternalModalDialogShown = false;
			}
			if (!string.IsNullOrEmpty (errorMsg)) {
				if (!msgbox.HiddenClipped) {
					msgbox.updateData(errorMsg, LanguageManager.getText("ERROR"), true, true);
				} else {
					instance.showMsgDlg(errorMsg, LanguageManager.getText("ERROR"), true, true, null);
				}
				// The stored callback is dropped, so pressing OK on the error runs no callback
				// left over from an earlier message.
				this.messageOKPress = null;
			} else if (!msgbox.HiddenClipped) {
				hideDialog(UIDialogsType.MESSAGE);
			}
			
		}

	
	}	
	



	#endregion
}
