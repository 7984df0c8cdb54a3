/*
 * Runs the loading screen. In Awake it picks 1x or 2x assets and a canvas reference size from the
 * screen size, finds dialog labels by object name, restores or saves the language through an "upd"
 * file in the app data directory, and localizes the texts. Start then loads scene 1 additively,
 * first waiting while the update message box is open; the dots animation runs from Update and from
 * the loading loop. The instance also hosts language and theme dialogs that other code opens with
 * a callback; their buttons change the setting, log a Parse event, run the callback and refresh
 * the selection marks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

public class Loader : MonoBehaviour
{
    public GameObject mainCamera;
    public GameObject loaderScreen;
    public CanvasScaler canvasScaler;
    /// <summary>
    /// Path of the "upd" file, built in Awake: its first line holds the saved language ID, and its
    /// presence skips the update-message check.
    /// </summary>
    private string fullFileNameFlag = string.Empty;
    /// <summary>
    /// Path of the "thm" file, whose presence records that the themes dialog was already opened
    /// automatically once.
    /// </summary>
    private string themesShownFlag = string.Empty;

    public Text loadingTextUI;		                    // reference to Text UI 
    /// <summary>
    /// Replaced with the localized LOAD text in InitLocalText.
    /// </summary>
    public string loadingTextT = "loading";
    /// <summary>
    /// Cycles through "", ".", ".." and "..." in UpdateLoaderText.
    /// </summary>
    public string loadingTextDots = "...";
    public Text loadingStageTextUI;						// reference to Text UI 

    /// <summary>
    /// When false, Start begins no load from this class.
    /// </summary>
    public bool loadingNew = true;				// loads level in multiple steps for smoother visual transitions
    public float updateInterval = 0.3F;			// updates the loading text at set time intervals

    private string stageText = string.Empty;
    
    // referebce to UI
    private Text msgBoxTitleTextUI;
    private Text msgBoxMessageTextUI;
    private Text msgBoxButtonTextUI;

    // referebce to language UI
    private Text langDlgTitleTextUI;
    private Text langDlgOKButtonTextUI;

    private Text langDlgENButtonTextUI;
    private Text langDlgRUButtonTextUI;
    private Text langDlgCNButtonTextUI;
    private Image langENImage;
    private Image langRUImage;
    private Image langCNImage;

    // referebce to themes UI
    private Text themeDlgTitleTextUI;
    private Text themeDlgOKButtonTextUI;
    
    private Text themeDlgClassicButtonTextUI;
    private Text themeDlgIconsButtonTextUI;
    private Text themeDlgBubblesButtonTextUI;
    private Text themeDlgBallsButtonTextUI;
    private Image themeClassicImage;
    private Image themeIconsImage;
    private Image themeBubblesImage;
    private Image themeBallsImage;

    // GUI
    public Image loaderBkg;
    public Image loaderLogo;
    public GameObject msgBox;
    public GameObject langDlg;
    public GameObject themeDlg;

    /// <summary>
    /// True while the update message should hold back loading; LoadingGame waits on it until
    /// CloseMsgBox clears it.
    /// </summary>
    private bool startUpdateMessage = false;
    /// <summary>
    /// Makes LoadingGame activate the message box only once while it waits.
    /// </summary>
    private bool startUpdateMessageShown = false;
    private bool themesShown = false;

    /// <summary>
    /// Real-time seconds of the last dots step.
    /// </summary>
    private float lastTime;

    /// <summary>
    /// Only the first Loader to awake claims it; later ones leave it unchanged.
    /// </summary>
    private static Loader instance = null;
    public static Loader Instance {
        get {
            return instance;
        }
    }

    // delegates
    public delegate void LanguageUpdateDelegate();
    /// <summary>
    /// Callback stored by OpenLangDlg and run after each language button press; it may be null.
    /// </summary>
    private LanguageUpdateDelegate languageUpdateDelegate;
    public delegate void ThemeUpdateDelegate();
    private ThemeUpdateDelegate themeUpdateDelegate;

    /// <summary>
    /// GameObject.Find returns only active objects, so every named dialog element must be active in
    /// the scene here; InitLocalText hides the two dialogs only after these lookups.
    /// </summary>
    void Awake()
    {
        if (instance == null) {
            instance = this;
        }

        string pathRoot = string.Empty;
        int minSize = 1920;
        int scale = 1;
        // A width or height of 1920 or more selects the "2x/" resource folder and doubles the
        // reference resolution and font sizes. Example: a 1080x1920 portrait screen qualifies by
        // its height.
        if (Screen.width >= minSize || Screen.height >= minSize)
        {
            pathRoot = "2x/";
            scale = 2;
        }

        List<Text> loaderTexts = new List<Text>();
        loaderTexts.Add(loadingTextUI);
        loaderTexts.Add(loadingStageTextUI);

        msgBoxTitleTextUI = GameObject.Find("MsgBoxTitle").GetComponent<Text>();
        loaderTexts.Add(msgBoxTitleTextUI);

        msgBoxMessageTextUI = GameObject.Find("MsgBoxText").GetComponent<Text>();
        loaderTexts.Add(msgBoxMessageTextUI);

        // Index 0 is the first Text found, searching the button object itself before its children.
        msgBoxButtonTextUI = GameObject.Find("MsgBoxButton").GetComponentsInChildren<Text>() [0];
        loaderTexts.Add(msgBoxButtonTextUI);

        Text cText = GameObject.Find("MsgBoxCloseButton").GetComponentsInChildren<Text>() [0];
        loaderTexts.Add(cText);

        // language dlg
        langDlgTitleTextUI = GameObject.Find("LangDlgTitle").GetComponent<Text>();
        loaderTexts.Add(langDlgTitleTextUI);

        langDlgOKButtonTextUI = GameObject.Find("LangDlgOKButton").GetComponentsInChildren<Text>() [0];
        loaderTexts.Add(langDlgOKButtonTextUI);

        langDlgENButtonTextUI = GameObject.Find("LangDlgENButton").GetComponentsInChildren<Text>() [0];
        loaderTexts.Add(langDlgENButtonTextUI);

        langDlgRUButtonTextUI = GameObject.Find("LangDlgRUButton").GetComponentsInChildren<Text>() [0];
        loaderTexts.Add(langDlgRUButtonTextUI);

        langDlgCNButtonTextUI = GameObject.Find("LangDlgCNButton").GetComponentsInChildren<Text>() [0];
        loaderTexts.Add(langDlgCNButtonTextUI);

        Text cTextL = GameObject.Find("LangDlgCloseButton").GetComponentsInChildren<Text>() [0];
        loaderTexts.Add(cTextL);

        // Index 1 skips the first Image found, which is the button's own Image when it has one,
        // and takes the selection indicator that updateLanguageImg toggles.
        langENImage = GameObject.Find("LangDlgENButton").GetComponentsInChildren<Image>() [1];
        langRUImage = GameObject.Find("LangDlgRUButton").GetComponentsInChildren<Image>() [1];
        langCNImage = GameObject.Find("LangDlgCNButton").GetComponentsInChildren<Image>() [1];

        // themes dlg
        themeDlgTitleTextUI = GameObject.Find("ThemesDlgTitle").GetComponent<Text>();
        loaderTexts.Add(themeDlgTitleTextUI);
        
        themeDlgOKButtonTextUI = GameObject.Find("ThemesDlgOKButton").GetComponentsInChildren<Text>() [0];
        loaderTexts.Add(themeDlgOKButtonTextUI);
        
        themeDlgClassicButtonTextUI = GameObject.Find("ThemesDlgClassicButton").GetComponentsInChildren<Text>() [0];
        loaderTexts.Add(themeDlgClassicButtonTextUI);
        
        themeDlgIconsButtonTextUI = GameObject.Find("ThemesDlgIconsButton").GetComponentsInChildren<Text>() [0];
        loaderTexts.Add(themeDlgIconsButtonTextUI);
        
        themeDlgBubblesButtonTextUI = GameObject.Find("ThemesDlgBubblesButton").GetComponentsInChildren<Text>() [0];
        loaderTexts.Add(themeDlgBubblesButtonTextUI);
        
        themeDlgBallsButtonTextUI = GameObject.Find("ThemesDlgBallsButton").GetComponentsInChildren<Text>() [0];
        loaderTexts.Add(themeDlgBallsButtonTextUI);
        
        Text cTextTh = GameObject.Find("ThemesDlgCloseButton").GetComponentsInChildren<Text>() [0];
        loaderTexts.Add(cTextTh);
        
        themeClassicImage = GameObject.Find("ThemesDlgClassicButton").GetComponentsInChildren<Image>() [1];
        themeIconsImage = GameObject.Find("ThemesDlgIconsButton").GetComponentsInChildren<Image>() [1];
        themeBubblesImage = GameObject.Find("ThemesDlgBubblesButton").GetComponentsInChildren<Image>() [1];
        themeBallsImage = GameObject.Find("ThemesDlgBallsButton").GetComponentsInChildren<Image>() [1];

        float screenRatio = (float)Screen.width / (float)Screen.height;
        // Ratios above 0.74 (3:4 is 0.75) use a 768x1024 reference matched on height, and narrower
        // screens use 640x960 matched on width. Example: 1536x2048 has ratio 0.75 and scale 2,
        // giving a 1536x2048 reference.
        if (screenRatio > 0.74f)
        {
            canvasScaler.referenceResolution = new Vector2(768 * scale, 1024 * scale);
            canvasScaler.matchWidthOrHeight = 1f;
        } else
        {
            canvasScaler.referenceResolution = new Vector2(640 * scale, 960 * scale);
            canvasScaler.matchWidthOrHeight = 0f;
        }

        if (scale > 1)
        {
            // Every label collected above is scaled, including the close-button labels that have
            // no field.
            foreach (Text l in loaderTexts)
            {
                l.fontSize *= scale;
            }
        }

        Sprite[] images = Resources.LoadAll<Sprite>(pathRoot + "gui/transpImages");
        foreach (Sprite i in images)
        {
            // Only the sprite named transpImages_logo from the sheet is used, at its native size.
            if (i.name == "transpImages_logo")
            {
                loaderLogo.sprite = i;
                loaderLogo.SetNativeSize();
            }
        }

        Sprite bkg = Resources.Load(pathRoot + "gui/bkgImages", typeof(Sprite)) as Sprite;

        {
            // Assigned even when loading failed and bkg is null.
            loaderBkg.sprite = bkg;
        }

        // init lang manager
        ScriptableObject.CreateInstance("LanguageManager"); 	
        // Set up here because the saved-language branch below and InitLocalText both call into
        // LanguageManager.
        LanguageManager.setSystemLanguage();

        var path = Application.persistentDataPath;
        // On Android, resolves the app files directory through the Java activity, replacing
        // persistentDataPath.
        if (Application.platform == RuntimePlatform.Android) {
            using (AndroidJavaClass jc_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo_activity = jc_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            using (AndroidJavaObject jo_filesDir = jo_activity.Call<AndroidJavaObject>("getFilesDir"))
            path = jo_filesDir.Call<string>("getCanonicalPath");
        }
        fullFileNameFlag = Path.Combine(path, "upd");
        themesShownFlag = Path.Combine(path, "thm");
        
        // With no "upd" file, a file named "0" in the same directory makes the update message hold
        // back loading. In either case the current language is then written, so later launches
        // take the other branch. With the file present, its first line is applied as the language
        // and the message box is closed.
        if (!File.Exists(fullFileNameFlag))
        {
            string check0F = Path.Combine(path, "0");
            if (File.Exists(check0F)) {
                startUpdateMessage = true;
            } else {
                CloseMsgBox();
            }
            saveLanguage();
        } else {
            string language = string.Empty;
            using (StreamReader sr = new StreamReader(fullFileNameFlag))
            {
                // ReadLine yields null for an empty file, and that value is passed to setLanguage
                // as it is.
                language = sr.ReadLine();
                sr.Close();
            }
            LanguageManager.Instance.setLanguage(language);
            CloseMsgBox();
        }
        
        // init themes
        if (File.Exists(themesShownFlag))
        {
            themesShown = true;
        }

        // banners
        addBanners();

        // update localized strings
        InitLocalText();
    }

    /// <summary>
    /// Writes the current language ID as the single line of "upd"; on any exception it logs and
    /// returns false.
    /// </summary>
    private bool saveLanguage() {
        try
        {
            using (StreamWriter sw = File.CreateText(fullFileNameFlag))
            {
                sw.WriteLine(LanguageManager.getLanguageID());
                sw.Close();
            }
        } catch (Exception ex) {
            Debug.LogWarning("Exception Loader: " + ex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Opens the themes dialog automatically the first time only, with no callback. The flag is set
    /// before "thm" is written, so a failed write still prevents a repeat this session but not on
    /// the next launch.
    /// </summary>
    public void checkThemesShown()
    {
        if (!themesShown)
        {
            themesShown = true;

            // show themes first time!
            ParseManager.LogEvent("buttonsUI", "FirstThemeShown", "UIDThemes", "uiState");
            OpenThemesDlg(null);

            // save themes as shown
            try {
                using (StreamWriter sw = File.CreateText(themesShownFlag))
                {
                    sw.WriteLine("1");
                    sw.Close();
                }
            } catch (Exception ex) {
                Debug.LogWarning("Exception Loader: " + ex.ToString());
            }
        }
    }
    
    void Start()
    {
        // time tracking
        lastTime = Time.realtimeSinceStartup;
        
        // update UI
        loadingTextUI.text = loadingTextT + loadingTextDots;

        // loading level
        if(loadingNew) 
			StartCoroutine(LoadingGame());	
    }

    /// <summary>
    /// Reads strings in the current language, so it must run after Awake has set one. It ends by
    /// hiding both dialogs, after Awake has already found their children by name.
    /// </summary>
    private void InitLocalText() {
        // game updated message box
        loadingTextT = LanguageManager.getText("LOAD");

        msgBoxTitleTextUI.text = LanguageManager.getText("LOADDTITLE");
        msgBoxMessageTextUI.text = LanguageManager.getText("LOADDTEXT");
        msgBoxButtonTextUI.text = LanguageManager.getText("OK");
        
        // update language
        langDlgTitleTextUI.text = LanguageManager.getText("LANGUAGE");
        langDlgOKButtonTextUI.text = LanguageManager.getText("OK");
        
        langDlgENButtonTextUI.text = LanguageManager.getText("EN");
        langDlgRUButtonTextUI.text = LanguageManager.getText("RU");
        langDlgCNButtonTextUI.text = LanguageManager.getText("ZH-cn");
        langDlg.SetActive(false);

        // update themes
        themeDlgTitleTextUI.text = LanguageManager.getText("THEMES");
        themeDlgOKButtonTextUI.text = LanguageManager.getText("OK");
        
        themeDlgClassicButtonTextUI.text = LanguageManager.getText("CLASSIC");
        themeDlgIconsButtonTextUI.text = LanguageManager.getText("ICONS");
        themeDlgBubblesButtonTextUI.text = LanguageManager.getText("BUBBLES");
        themeDlgBallsButtonTextUI.text = LanguageManager.getText("BALLS");
        themeDlg.SetActive(false);
    }
	
    /// <summary>
    /// Waits 0.3 s, then replaces the current scene with scene 1 instead of adding it.
    /// </summary>
    IEnumerator loading()
    {		
        yield return new WaitForSeconds(0.3f);			
        Application.LoadLevel(1);
        yield return true;
    }

    void Update()
    {
        // Update also advances the dots; with a positive updateInterval, a second call in the same
        // frame changes nothing once lastTime was reset.
        UpdateLoaderText();
    }

    IEnumerator LoadingGame()
    {
        // Holds the load while the update message is pending; only CloseMsgBox ends this wait.
        while(startUpdateMessage){
            if (!startUpdateMessageShown) {
                startUpdateMessageShown = true;
                msgBox.SetActive(true);
            }
            yield return null;
        }
		
        // Adds scene 1 to this one, so the loader screen stays until gameLoaded hides it.
        AsyncOperation async = Application.LoadLevelAdditiveAsync(1);
		
        while (async.isDone == false) {
            UpdateLoaderText();
            yield return null;
        }
		
        print("AsyncLoaded");
    }


    /// <summary>
    /// Wraps a non-empty stage name in parentheses; null or empty clears the label.
    /// </summary>
    public void UpdateLoaderStageText(string stage) {
        if (!string.IsNullOrEmpty(stage)) {
            stageText = "(" + stage + ")";
        } else {
            stageText = string.Empty;
        }
        loadingStageTextUI.text = stageText;
    }

    public void UpdateLoaderText() {
        // Uses real time, so the animation keeps its pace when timeScale changes.
        float timeElapsed = Time.realtimeSinceStartup - lastTime;
        if (timeElapsed >= updateInterval) {
            lastTime = Time.realtimeSinceStartup;
            
            loadingTextDots += ".";
            // After "..." the next step makes four dots, which resets to empty, giving a four-step
            // cycle.
            if (loadingTextDots.Length > 3) {
                loadingTextDots = string.Empty;
            }

            // update UI
            loadingTextUI.text = loadingTextT + loadingTextDots;
        }
    }

    private void addBanners() {
    }

    /// <summary>
    /// Hides the loader screen and its camera, leaving the view to the additively loaded scene.
    /// </summary>
    public void gameLoaded() {
        loaderScreen.SetActive(false);
        
        // remove main camera
        mainCamera.SetActive(false);
    }

    // msg box
    public void CloseMsgBox()
    {
        // Clearing the flag releases LoadingGame's wait.
        startUpdateMessage = false;
        msgBox.SetActive(false);
    }

    /// <summary>
    /// Stores the callback, shows the dialog with the current language marked, and tells
    /// UIDialogsManager that an outside modal is open; CloseLangDlg clears that flag.
    /// </summary>
    public void OpenLangDlg(LanguageUpdateDelegate languageUpdate)
    {
        languageUpdateDelegate = languageUpdate;
        langDlg.SetActive(true);
        updateLanguageImg();
        UIDialogsManager.Instance.ExternalModalDialogShown = true;
    }
    
    public void LangDlgENButton()
    {
        LanguageManager.Instance.setLanguage("EN");
        ParseManager.LogEvent("buttonsUI", "ENButton", "UIDLanguages", "uiState");
        updateLanguage();
    }

    public void LangDlgRUButton()
    {
        LanguageManager.Instance.setLanguage("RU");
        ParseManager.LogEvent("buttonsUI", "RUButton", "UIDLanguages", "uiState");
        updateLanguage();
    }

    public void LangDlgCNButton()
    {
        LanguageManager.Instance.setLanguage("ZH-cn");
        ParseManager.LogEvent("buttonsUI", "ZH-chButton", "UIDLanguages", "uiState");
        updateLanguage();
    }

    public void CloseLangDlg()
    {
        langDlg.SetActive(false);
        UIDialogsManager.Instance.ExternalModalDialogShown = false;
    }

    /// <summary>
    /// Runs the caller's callback, re-marks and relabels the dialog in the new language, then
    /// writes "upd" so the next loader screen starts in it.
    /// </summary>
    private void updateLanguage() {
        if (languageUpdateDelegate != null) {
            languageUpdateDelegate();
        }
        updateLanguageImg();
        
        // save language for next loader screens
        saveLanguage();
    }

    private void updateLanguageImg()
    {
        // Exactly one indicator ends up shown; any ID other than RU or ZH-cn marks EN.
        string lang = LanguageManager.getLanguageID();
        langENImage.enabled = false;
        langRUImage.enabled = false;
        langCNImage.enabled = false;
        if (lang == "RU")
        {
            langRUImage.enabled = true;
        }
        else if (lang == "ZH-cn")
        {
            langCNImage.enabled = true;
        }
        else
        {
            langENImage.enabled = true;
        }
        
        langDlgTitleTextUI.text = LanguageManager.getText("LANGUAGE");
        langDlgOKButtonTextUI.text = LanguageManager.getText("OK");
        langDlgENButtonTextUI.text = LanguageManager.getText("EN");
        langDlgRUButtonTextUI.text = LanguageManager.getText("RU");
        langDlgCNButtonTextUI.text = LanguageManager.getText("ZH-cn");
    }

    /// <summary>
    /// Follows the same pattern as OpenLangDlg; the labels are refreshed in the current language
    /// each time it opens.
    /// </summary>
    public void OpenThemesDlg(ThemeUpdateDelegate themeUpdate)
    {
        themeUpdateDelegate = themeUpdate;
        themeDlg.SetActive(true);
        updateThemeImg();
        
        themeDlgTitleTextUI.text = LanguageManager.getText("THEMES");
        themeDlgOKButtonTextUI.text = LanguageManager.getText("OK");
        themeDlgClassicButtonTextUI.text = LanguageManager.getText("CLASSIC");
        themeDlgIconsButtonTextUI.text = LanguageManager.getText("ICONS");
        themeDlgBubblesButtonTextUI.text = LanguageManager.getText("BUBBLES");
        themeDlgBallsButtonTextUI.text = LanguageManager.getText("BALLS");
        UIDialogsManager.Instance.ExternalModalDialogShown = true;
    }
    
    public void ThemesDlgClassicButton()
    {
        UIManager.Instance.Theme = ThemesType.Classic;
        ParseManager.LogEvent("buttonsUI", "ClassicButton", "UIDThemes", "uiState");
        updateTheme();
    }
    
    public void ThemesDlgIconsButton()
    {
        UIManager.Instance.Theme = ThemesType.Icons;
        ParseManager.LogEvent("buttonsUI", "IconsButton", "UIDThemes", "uiState");
        updateTheme();
    }
    
    public void ThemesDlgBubblessButton()
    {
        UIManager.Instance.Theme = ThemesType.Bubbles;
        ParseManager.LogEvent("buttonsUI", "BubblesButton", "UIDThemes", "uiState");
        updateTheme();
    }
    
    public void ThemesDlgBallsButton()
    {
        UIManager.Instance.Theme = ThemesType.Balls;
        ParseManager.LogEvent("buttonsUI", "BallsButton", "UIDThemes", "uiState");
        updateTheme();
    }
    
    public void CloseThemesDlg()
    {
        themeDlg.SetActive(false);
        UIDialogsManager.Instance.ExternalModalDialogShown = false;
    }
    
    /// <summary>
    /// Unlike updateLanguage, this writes nothing to disk.
    /// </summary>
    private void updateTheme() {
        if (themeUpdateDelegate != null) {
            themeUpdateDelegate();
        }
        updateThemeImg();
    }
    
    private void updateThemeImg()
    {
        // Classic, Icons and Bubbles each have their own branch; Balls and any other value light
        // the Balls indicator.
        ThemesType t = UIManager.Instance.Theme;
        themeClassicImage.enabled = false;
        themeIconsImage.enabled = false;
        themeBubblesImage.enabled = false;
        themeBallsImage.enabled = false;
        if (t == ThemesType.Classic)
        {
            themeClassicImage.enabled = true;
        }
        else if (t == ThemesType.Icons)
        {
            themeIconsImage.enabled = true;
        }
        else if (t == ThemesType.Bubbles)
        {
            themeBubblesImage.enabled = true;
        }
        else
        {
            themeBallsImage.enabled = true;
        }
    }
}
