/*
 * A MonoBehaviour that holds the UI toolkits as public fields assigned outside this code. It
 * builds the shared text objects and the dialogs manager, switches the top and bottom panels
 * between game mode and UI mode, opens the pause menu on a back press, and stores the theme
 * choices. Awake sets the static instance, and InitializeUI must run after that and before the
 * panels or coins are used.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {
	public static UIManager instance = null;

	public UIToolkit uiToolkit;
	public UIToolkit itemsToolkit;
	public UIToolkit fontsToolkit;
	public UIToolkit bkgToolkit;
	public UIToolkit bkgBlackToolkit;


	public UIToolkit UIDPauseMenuToolkit;
	public UIToolkit UIDPauseMenuFntToolkit;

	public UIToolkit UIDHelpToolkit;
	public UIToolkit chainFadeToolkit;

	public UIToolkit UIDStoreToolkit;
	public UIToolkit UIDStoreFntToolkit;


	public UIToolkit UILogo;
	public UIToolkit UIWindow;
	public UIToolkit UIFade;




	public UIDialogsManager dialogsManager;

	public UIDPanelTop panelTop;
	public UIDPanelBottom panelBottom;
	public UIDChain chain;

	/// <summary>
	/// The number becomes part of the font file name in createUIText; for example, MEDIUM gives
	/// "fntNotoSansCJKSCRegular50". MEDIUM and BIG are both 50, so they select the same font.
	/// </summary>
	public enum FontSize {
		SMALL = 30,
		MEDIUM = 50,
		BIG = 50
	}

	private UIText text30;
	private UIText textM;
	private UIText text63;
	private UIText textButton;

	private bool gameMode = true;
	private bool initialized = false;

	private void Awake() {
		instance = this;
	}

	public static UIManager Instance {
		get {return instance;}
	}

	public void InitializeUI() {
		
		// The guard makes repeated calls do nothing, so the dialogs manager is created only once.
		if (initialized)
			return;
		
		initialized = true;

		textM = createUIText(FontSize.MEDIUM, fontsToolkit, "fntNotoSansCJKSCRegular");
		textButton = createUIText(FontSize.MEDIUM, fontsToolkit, "fntNotoSansCJKSCRegular");

		// Constructing the manager sets UIDialogsManager.instance. Its Initialize reads this
		// object's toolkits through UIManager.Instance, so Awake must already have run.
		dialogsManager = new UIDialogsManager();
		dialogsManager.Initialize();

		// The panels are cast from dialogs that Initialize has just registered.
		panelTop = (UIDPanelTop)UIDialogsManager.instance.getDialog(UIDialogsType.PANELTOP);
		panelBottom = (UIDPanelBottom)UIDialogsManager.instance.getDialog(UIDialogsType.PANELBOTTOM);
	}

	public UIText createUIText(FontSize fontSize, UIToolkit fontsToolkit, 
		string fontName = "fntNotoSansCJKSCRegular") {

		// For SMALL, the name becomes "fntNotoSansCJKSCRegular30", loaded from
		// "gui/fonts/fntNotoSansCJKSCRegular30" with the texture "fntNotoSansCJKSCRegular30.png".
		fontName += ((int)fontSize).ToString();

		return new UIText(fontsToolkit, "gui/fonts/" + fontName, fontName + ".png");
				
	}

	/// <summary>
	/// uiText30, uiTextM and uiText63 each return the same medium text object.
	/// </summary>
	public UIText uiText30 {
		get {return textM;}
	}

	public UIText uiTextM {
		get {return textM;}
	}

	public UIText uiText63 {
		get {return textM;}
	}

	public UIText uiTextButton {
		get {return textButton;}
	}
		
	
	/// <summary>
	/// OnDestroy can run both here and when Unity destroys the object. The second run skips the
	/// manager because dialogsManager is already null by then.
	/// </summary>
	protected void OnApplicationQuit() {
		OnDestroy();
    }
	
	protected void OnDestroy()
	{
		
		instance = null;
		
		if (dialogsManager != null) {
			dialogsManager.Destroy();
			dialogsManager = null;
		}
		
	}


	public void UpdateTouchables() {
		uiToolkit.UpdateTouchables();
	}
	
	

	
	/// <summary>
	/// A write-only property that forwards to panelTop through the static instance, so InitializeUI
	/// must have run first.
	/// </summary>
	public static int coins
	{
		set {
			instance.panelTop.ScoreAll = value;
		}
	}
	
	public int ScoreRound
	{
		set {
			instance.panelTop.ScoreRound = value;
		}
	}
	
	public bool ChangingMode{set; get;}

	/// <summary>
	/// Does nothing when the manager is already in game mode, and gameMode starts out true.
	/// ChangingMode is true for an animated switch and false for an instant one. The bottom panel
	/// stays as it is while a tutorial is active.
	/// </summary>
	public void onGameMode (bool instant = false) {
	
		if (gameMode) 
			return;
		
		gameMode = true;
		
		ChangingMode = ! instant;
		
		panelTop.onGameMode(instant);
		if (!GameManager.Instance.TutorialActive)
			panelBottom.onGameMode(instant);
	}
	
	/// <summary>
	/// The mirror of onGameMode: it does nothing when already in UI mode, and it switches both
	/// panels every time.
	/// </summary>
	public void onUIMode (bool instant = false) {
	
		if (!gameMode) 
			return;
		
		gameMode = false;
		
		ChangingMode = ! instant;
		
		panelTop.onUIMode(instant);
		panelBottom.onUIMode(instant);
	}

	// escape operations when android back key pressed
	void Update ()
	{
		// GetKeyDown is true only on the frame Escape goes down, so holding it acts once.
		if (Input.GetMouseButtonUp(1) || (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))) {
			// The dialogs get the press first. The pause menu opens only when no dialog used the
			// press, the game is in game mode and not switching modes, the game is not over, and
			// no modal dialog is shown. A right mouse button release triggers the same check.
			if (!UIDialogsManager.Instance.returnPress()
			    && gameMode
			    && !ChangingMode
			    && !GameManager.Instance.isGameOver
			    && !UIDialogsManager.Instance.isModalDialogShown)
			{
				UIDialogsManager.Instance.showDialog(UIDialogsType.PAUSEMENU);
			}
		}
		
	}

	//---------------------------
	// Themes
	//---------------------------
	private bool darkTheme = false;
	public bool DarkTheme {
		get {return darkTheme;}
		// The dialogs and the game manager are notified only when the value actually changes.
		set {
			if (value != darkTheme) {
				darkTheme = value;
				UIDialogsManager.Instance.onThemeChanged();
				GameManager.Instance.onThemeChanged();
			}
		}
	}

	private ThemesType theme = ThemesType.Classic;
	public ThemesType Theme {
		get {return theme;}
		// Stores the new theme without notifying anything, unlike DarkTheme.
		set {
			if (value != theme) {
				theme = value;
			}
		}
	}
}
