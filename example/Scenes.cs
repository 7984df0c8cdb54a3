/*
 * Builds both scenes in code and registers them with Host. Start creates the data folder and
 * resets Host with the screen size, the data path, a Resources folder beside the executable, and
 * the random seed. It then registers BuildLoader as level 0 and BuildGame as level 1, loads level
 * 0 and steps one frame. The builders create named GameObjects, add the components, and set the
 * public fields the game reads, including wiring button listeners to the Loader.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds in code what the two scenes hold (the objects GameObject.Find looks up,
/// the components and the public fields the inspector sets) and registers them with the engine.
/// </summary>
public static class Scenes
{
	public static void Start(int width, int height, string dataPath, int seed)
	{
		Directory.CreateDirectory(dataPath);
		// Host is reset before any scene is registered or loaded.
		Host.Reset(width, height, dataPath, Path.Combine(AppContext.BaseDirectory, "Resources"), seed);
		Host.RegisterScene(0, BuildLoader);
		Host.RegisterScene(1, BuildGame);
		Application.LoadLevel(0);
		// One step so the loader scene runs its first frame before any command is read.
		Host.Step();
	}

	/// <summary>
	/// A new object is a root unless a parent is given.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null)
	{
		GameObject o = new GameObject(name);
		if (parent != null)
			o.transform.parent = parent.transform;
		return o;
	}

	static Text Label(string name, GameObject parent)
	{
		return Obj(name, parent).AddComponent<Text>();
	}

	// a uGUI button: its own Image, a Text label, and a selection mark Image when asked
	static Button UIButton(string name, GameObject parent, Action onClick, bool mark = false)
	{
		GameObject o = Obj(name, parent);
		o.AddComponent<Image>();
		Button b = o.AddComponent<Button>();
		Label(name + "Text", o);
		if (mark)
			Obj(name + "Mark", o).AddComponent<Image>();
		// The lambda calls the given action only when clicked, so an action may refer to objects
		// assigned later.
		b.onClick.AddListener(() => onClick());
		return b;
	}

	static void BuildLoader()
	{
		GameObject camera = Obj("Main Camera");
		camera.AddComponent<Camera>();
		GameObject canvas = Obj("LoaderScreen");
		CanvasScaler scaler = canvas.AddComponent<CanvasScaler>();
		GameObject dialogs = Obj("LoaderDialogs");
		// The dialog button lambdas below capture this variable while it is still null; it is
		// assigned further down, before the scene runs and any click can reach them.
		Loader loader = null;

		GameObject msgBox = Obj("MsgBox", dialogs);
		Label("MsgBoxTitle", msgBox);
		Label("MsgBoxText", msgBox);
		UIButton("MsgBoxButton", msgBox, () => loader.CloseMsgBox());
		UIButton("MsgBoxCloseButton", msgBox, () => loader.CloseMsgBox());

		GameObject langDlg = Obj("LangDlg", dialogs);
		Label("LangDlgTitle", langDlg);
		UIButton("LangDlgOKButton", langDlg, () => loader.CloseLangDlg());
		UIButton("LangDlgENButton", langDlg, () => loader.LangDlgENButton(), true);
		UIButton("LangDlgRUButton", langDlg, () => loader.LangDlgRUButton(), true);
		UIButton("LangDlgCNButton", langDlg, () => loader.LangDlgCNButton(), true);
		UIButton("LangDlgCloseButton", langDlg, () => loader.CloseLangDlg());

		GameObject themeDlg = Obj("ThemesDlg", dialogs);
		Label("ThemesDlgTitle", themeDlg);
		UIButton("ThemesDlgOKButton", themeDlg, () => loader.CloseThemesDlg());
		UIButton("ThemesDlgClassicButton", themeDlg, () => loader.ThemesDlgClassicButton(), true);
		UIButton("ThemesDlgIconsButton", themeDlg, () => loader.ThemesDlgIconsButton(), true);
		UIButton("ThemesDlgBubblesButton", themeDlg, () => loader.ThemesDlgBubblessButton(), true);
		UIButton("ThemesDlgBallsButton", themeDlg, () => loader.ThemesDlgBallsButton(), true);
		UIButton("ThemesDlgCloseButton", themeDlg, () => loader.CloseThemesDlg());

		GameObject o = Obj("Loader");
		// Added while inactive, so Loader's Awake and OnEnable wait until SetActive(true), after
		// every field below is set.
		o.SetActive(false);
		loader = o.AddComponent<Loader>();
		loader.mainCamera = camera;
		loader.loaderScreen = canvas;
		loader.canvasScaler = scaler;
		loader.loadingTextUI = Label("LoadingText", canvas);
		loader.loadingStageTextUI = Label("LoadingStageText", canvas);
		loader.loaderBkg = Obj("LoaderBkg", canvas).AddComponent<Image>();
		loader.loaderLogo = Obj("LoaderLogo", canvas).AddComponent<Image>();
		loader.msgBox = msgBox;
		loader.langDlg = langDlg;
		loader.themeDlg = themeDlg;
		o.SetActive(true);
	}

	static void BuildGame()
	{
		GameObject ui = Obj("UI");
		ui.AddComponent<UI>();
		UIManager uiManager = Obj("UIManager").AddComponent<UIManager>();
		// Reflection fills each public UIToolkit field of UIManager with a new toolkit under "UI",
		// named after the field, so a new toolkit field needs no code here.
		foreach (var f in typeof(UIManager).GetFields())
			if (f.FieldType == typeof(UIToolkit))
				f.SetValue(uiManager, Obj(f.Name, ui).AddComponent<UIToolkit>());

		GameBoardManager board = Obj("GameBoardManager").AddComponent<GameBoardManager>();
		board.gameBoardItems = Obj("gameBoardItems").AddComponent<OTObject>();
		Obj("rays").AddComponent<OTSprite>();
		Obj("figures").AddComponent<OTSprite>();

		Obj("ScriptableObjectsManager").AddComponent<ScriptableObjectsManager>();
		Obj("AdManager").AddComponent<AdManager>();
		Obj("Applovin").AddComponent<ApplovinEventManager>();
		Obj("AdBuddizEventManager").AddComponent<AdBuddizEventManager>();
		Obj("HeyzapManager").AddComponent<HeyzapManager>();
		Obj("LeadboltEventManager").AddComponent<LeadboltEventManager>();
		Obj("ParseManager").AddComponent<ParseManager>();
		GUILeaderboards lb = Obj("GUILeaderboards").AddComponent<GUILeaderboards>();
		// The leaderboard's skin and selected-row style are set here in place of the inspector.
		lb.optionsSkin = ScriptableObject.CreateInstance<GUISkin>();
		lb.rowSelectedStyle = new GUIStyle();
		Obj("NativeLeaderboardManager").AddComponent<NativeLeaderboardManager>();
		GameObject fps = Obj("HUDFPS");
		fps.AddComponent<GUIText>();
		fps.AddComponent<HUDFPS>();
		// GameManager comes last. Its Start, which runs on a later frame, reads the Instance of
		// the managers added above.
		Obj("GameManager").AddComponent<GameManager>();
	}
}
