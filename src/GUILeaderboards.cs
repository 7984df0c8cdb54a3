/*
 * Draws a full-screen leaderboard window with Unity's immediate-mode GUI, either as a picker of
 * five boards or as a paged, touch-scrolled list of scores. When the list is shown, initLboard
 * runs; after a short coroutine delay it clears the rows and asks ParseManager for the first page.
 * ParseManager then calls back into setScores, which replaces or appends rows and starts a
 * coroutine that downloads pictures one at a time. startGettingScores blocks overlapping requests,
 * addToList and countToAdd tell setScores whether a reply is a first page or a follow-on page, and
 * userLoadImageStarted lets image loaders stop early. Update and OnGUI share scrollPosition, one
 * for touch drag and inertia and the other for the scroll view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// OnGUI draws nothing until ShowLeaderboard is set, even when Update and OnGUI run outside play
/// mode.
/// </summary>
[ExecuteInEditMode]
public class GUILeaderboards : MonoBehaviour
{
	public GUISkin optionsSkin;
	public GUIStyle rowSelectedStyle;

	/// <summary>
	/// These are standard-density sizes in GUI units; initHDSizes rebuilds them and doubles them
	/// when UI.isHD is set, so rowSize becomes 1200 by 200.
	/// </summary>
	private Vector2 rowSize = new Vector2(600, 100);
	private Vector2 imgSize = new Vector2(80, 80);
	private Vector2 rowSizeDelta = new Vector2(10, 20);

	private Vector2 windowMargin = new Vector2(0, 0);
	private Vector2 listMargin = new Vector2(5, 20);
	/// <summary>
	/// Height reserved above the list for the title, the close button and the weekly/all-time tabs.
	/// </summary>
	private float listMarginTop = 130f;

	/// <summary>
	/// Virtual canvas size. initHDSizes replaces it with UI.width and UI.height and scales it to
	/// the real screen through matrix.
	/// </summary>
	private float guiWidth = 640;
	private float guiHeight = 960;

	/// <summary>
	/// Paging asks for scoresPerPage rows at a time and stops at maxUsersDisplay, so with 25 and
	/// 100 four pages fill the list.
	/// </summary>
	public int maxUsersDisplay = 100;
	public int scoresPerPage = 25;

	public string lbId = "Time";

	private GUIStyle largeFont;

	/// <summary>
	/// Inertia state. ScrollStart sets the velocity and the time it was taken, and scrollActive
	/// makes Update decay that velocity while no single touch is down.
	/// </summary>
	float scrollVelocity = 0;
	float timeTouchPhaseEnded;
	bool scrollActive = false;

	public Vector2 scrollPosition;
	int numRows = 0;
	/// <summary>
	/// Row index under a touch that began in the list. It goes back to -1 once the finger moves or
	/// leaves the list, or when there is not exactly one touch.
	/// </summary>
	int selected = -1;
	float inertiaDuration = 1.0f;

	/// <summary>
	/// OnGUI recomputes these every GUI event. IsTouchInsideList and scrollListH read them, so they
	/// hold the layout of the last drawn frame.
	/// </summary>
	Rect windowRect;
	Vector2 listSize;

	/// <summary>
	/// Every row gets the default picture before its download finishes. The player's own row uses
	/// it until UserImageLoad fills aUserImage.
	/// </summary>
	public Texture2D aUserImageDefault;
	public Texture2D aUserImage;

	private Matrix4x4 matrix;

	/// <summary>
	/// A first-page reply in setScores replaces this list, and later pages are appended to it.
	/// </summary>
	private List<ParseManager.TUIUserScore> scores = new List<ParseManager.TUIUserScore> ();
	private string leaderboardTitle = string.Empty;
    /// <summary>
    /// Shown in place of the list while it is empty, or as an extra row under loaded scores after
    /// an error.
    /// </summary>
    private string leaderboardMessage = LanguageManager.getText("LOAD") + "...";

    /// <summary>
    /// -1 means the player has no rank. The own-rank row appears only when playerRank is greater
    /// than the number of loaded rows.
    /// </summary>
    private int playerScore = -1;
	private int playerRank = -1;
    private string playerName = "Player Name";

    public Camera mainCamera;
    private bool userLoadImageStarted = false;

    public Texture2D background;
    public Texture2D background2x;
    private bool HD2x = false;

    public Texture2D timeIcn;
    public Texture2D movesIcn;
    public Texture2D zenIcn;
    public Texture2D totalIcn;
    public Texture2D levelIcn;

    private bool social = false;
    public bool Social {
        get { return social; }
        set { social = value; }
    }

    private bool showLeaderboard = false;
    public bool ShowLeaderboard {
        get { return showLeaderboard; }
        set {
            // These steps run only when the window goes from hidden to shown. The board loads
            // unless the picker is open, and the dialog manager is told a modal is up.
            if (value && !showLeaderboard) {
                if(!LbSelectMode)
                    initLboard();
                UIDialogsManager.Instance.ExternalModalDialogShown = true;
            }
            if (!value) {
                // A closed picker is left, so the next shown board loads.
                lbSelectMode = false;
                // Clearing this flag makes a running UserImagesLoad stop at its next check.
                userLoadImageStarted = false;
                leaderboardMessage = LanguageManager.getText("LOAD") + "...";
                UIDialogsManager.Instance.ExternalModalDialogShown = false;
            }
            showLeaderboard = value;
        }
    }

    private bool startGettingScores = false;

    /// <summary>
    /// Maps the enum to an id through UserData and returns true in every case. If the window is
    /// already visible, the setter skips loading, so the new id is not fetched until the window is
    /// reopened.
    /// </summary>
    public bool ShowLeaderboardUI(TLeaderboard lb) {
        lbId = UserData.getLbId(lb);
        ShowLeaderboard = true;

        return true;
    }

    private bool lbSelectMode = false;

    public bool LbSelectMode {
        get { return lbSelectMode; }
        set {
            // Leaving picker mode while the window is visible clears the title and loads the board
            // in lbId. Entering picker mode loads nothing.
            if (lbSelectMode != value) {
                lbSelectMode = value;
                if (!lbSelectMode && ShowLeaderboard) {
                    leaderboardTitle = string.Empty;
                    initLboard();
                }
            }
        }
    }

    /// <summary>
    /// Picker mode is set before ShowLeaderboard so that the setter skips initLboard, and the
    /// picker opens without a fetch.
    /// </summary>
    public void ShowSelectMode(){
        Social = false;
        LbSelectMode = true;
        ShowLeaderboard = true;
    }
    
    public string LbId {
		get { return lbId; }
		set { if(value != lbId) lbId = value; }
	}
    
	private static GUILeaderboards instance = null;
    public static GUILeaderboards Instance
	{
		get
		{
			return instance;
		}
	}

    /// <summary>
    /// The first instance becomes the singleton. A later instance keeps running, but Instance still
    /// returns the first one.
    /// </summary>
    void Awake() {
		Application.targetFrameRate = 60;

        if (instance != null)
        {
            return;
        }else {
			instance = this;
		}
	}

	/// <summary>
	/// Refuses while a request is outstanding, because setScores cannot tell two replies apart.
	/// Otherwise it resets the scroll and message and hands off to clearScoresAndLoad, which clears
	/// the rows and sends the request after a delay.
	/// </summary>
	void initLboard(bool weekly=false) {
		if (startGettingScores) {
			Debug.LogWarning("Already getting scores!");
			return;
		}

		errorLoadingScores = false;

        scrollPosition.y = 0;
        leaderboardMessage = LanguageManager.getText("LOAD") + "...";
		clearScoresAndLoad(weekly);
	}

    private bool sizedInited = false;

    void Start() {
        numRows = 0;
    }

    private float cHDf = 1f;
    private int cHD = 1;

    /// <summary>
    /// Runs once from the first Update. cHD and cHDf are 2 on HD screens and 1 otherwise, and every
    /// size is scaled by them. matrix stretches the canvas onto the real screen, so a 640-wide
    /// canvas on a 1280-pixel screen gets an x scale of 2.
    /// </summary>
    private void initHDSizes() {
        HD2x = UI.isHD;

        cHDf = HD2x ? 2f : 1f;
        cHD = HD2x ? 2 : 1;
        if (HD2x) {
            // These writes change the optionsSkin object that the field refers to, not a copy.
            optionsSkin.window.active.background = background2x;
            optionsSkin.window.normal.background = background2x;
            optionsSkin.window.hover.background = background2x;
            optionsSkin.window.focused.background = background2x;
        } else {
            optionsSkin.window.active.background = background;
            optionsSkin.window.normal.background = background;
            optionsSkin.window.hover.background = background;
            optionsSkin.window.focused.background = background;
        }

        optionsSkin.button.fontSize = 30 * cHD;

        guiWidth = UI.width;
        guiHeight = UI.height;

        rowSize = new Vector2(600 * cHDf, 100 * cHDf);
        imgSize = new Vector2(80 * cHDf, 80 * cHDf);
        rowSizeDelta = new Vector2(10 * cHDf, 20 * cHDf);

        windowMargin = new Vector2(0, 0);
        listMargin = new Vector2(5 * cHDf, 20 * cHDf);
        listMarginTop = 130f * cHDf;

        matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(UnityEngine.Screen.width / guiWidth, UnityEngine.Screen.height / guiHeight, 1.0f));
        largeFont = new GUIStyle();
        largeFont.fontSize = 32 * cHD;
    }

    void Update() {
        // Sizing happens here, before the visibility check, so the layout exists before the window
        // is first shown.
        if (!sizedInited) {
            initHDSizes();
            sizedInited = true;
        }
        if (!ShowLeaderboard)
            return;

		if (Input.GetKeyUp(KeyCode.Escape))
		{
			ShowLeaderboard = false;
			return;
		}else if (Input.touchCount != 1) {
			selected = -1;
			if (scrollActive) {
				float t = (Time.time - timeTouchPhaseEnded) / inertiaDuration;

				float frameVelocity = Mathf.Lerp (scrollVelocity, 0, t);
				scrollPosition.y += frameVelocity * Time.deltaTime;
				checkScrollPosition ();

				if (t >= 2) {
					scrollVelocity = 0;
					scrollActive = false;
				}
			}
			return;
		}
		
		Touch touch = Input.touches [0];
		
		bool touchInList = IsTouchInsideList(touch.position);

		// A touch that starts in the list picks the row under it and stops any inertia.
		if ((touch.phase == TouchPhase.Began) && touchInList) {
			selected = TouchToRowIndex(touch.position);
			scrollVelocity = 0;
		}else if ((touch.phase == TouchPhase.Canceled) || (!touchInList)) {
			selected = -1;
		}else if (touch.phase != TouchPhase.Ended && 
		          touch.phase != TouchPhase.Canceled &&
		          touchInList) {
			selected = -1;
			// Scroll manually if the finger moves/drags

			if (touch.deltaTime > 0.001f) {
				// The drag delta is rescaled from the touch's own interval to this frame's
				// interval. A 30-unit move over 0.033 s in a 0.016 s frame adds about 14.5.
				scrollPosition.y += touch.deltaPosition.y * (Time.deltaTime / touch.deltaTime);
				checkScrollPosition();
			}
			// Each Moved frame refreshes the velocity and timestamp that inertia will use if the
			// finger lifts.
			if (touch.phase == TouchPhase.Moved && touchInList) {
				selected = -1;
				ScrollStart(touch);
			}
		}else if ((touch.phase == TouchPhase.Ended)) {
			// Start inertial scrolling when the finger is lifted
			if (selected > -1 && touchInList) {
				// A tap that began on a row and never moved only logs that row. Any other lift
				// starts inertia from the last delta.
				Debug.Log("Player selected row "+selected);
			}else
				ScrollStart(touch);
		}
	}

    /// <summary>
    /// Clamps scrollPosition.y to the range 0 to scrollListH and stops inertia at either end. It
    /// returns false when it had to clamp.
    /// </summary>
    bool checkScrollPosition() {
        if ((scrollPosition.y <= 0) || (scrollPosition.y >= scrollListH)) {
            scrollVelocity = 0;
            scrollActive = false;

            if (scrollPosition.y <= 0)
                scrollPosition.y = 0;
            else
                scrollPosition.y = scrollListH;
            return false;
        }
        return true;
    }

    float scrollListH {
        // Scrollable distance is the content height minus the visible height. For example, 25 rows
        // plus a More button at 100 each, in a 790-high list, give 2600 - 790 = 1810.
        get { return (numRows + addRows) * rowSize.y - listSize.y; }
    }

    /// <summary>
    /// Counts the rows DoWindow draws after the scores: the More button, the own-rank row and the
    /// error row.
    /// </summary>
    int addRows {
        get {
            int addRows = 0;
			if (canAddMoreScores)
				addRows++;
			if(showMyScore)
				addRows+=1;
			if(errorLoadingScores)
				addRows+=1;
			
			return addRows;
		}
    }

    bool showMyScore {
		get{ return playerRank>scores.Count; }
    }

    /// <summary>
    /// Requests the next page starting at scores.Count, trimmed to stay under the cap: with 90
    /// loaded and a cap of 100, it asks for 10. countToAdd still rises by a full page, which keeps
    /// canAddMoreScores false until the reply is appended.
    /// </summary>
    bool loadNextScores() {
		userLoadImageStarted = false;
		int nScr = scoresPerPage;
		errorLoadingScores = false;
		if (scores.Count+scoresPerPage > maxUsersDisplay)
			nScr = maxUsersDisplay - scores.Count;
		ParseManager.Instance.getScores (lbId, ParseManager.UserId, Social, scores.Count, nScr, weekly);
		startGettingScores = true;
		addToList = true;
		countToAdd = scores.Count+scoresPerPage;
		Debug.Log ("getNextPage" + countToAdd.ToString ());
		return true;
	}

	/// <summary>
	/// Velocity is measured in units per second and truncated to a whole number, so 12 units over
	/// 0.02 s gives 600. The timestamp is set even when the delta is too short to use, which
	/// restarts the decay clock.
	/// </summary>
	void ScrollStart (Touch touch)
	{
		if (touch.deltaTime > 0.001f) {
			scrollVelocity = (int)(touch.deltaPosition.y / touch.deltaTime);
			scrollActive = true;
		}
		
		timeTouchPhaseEnded = Time.time;
	}

	/// <summary>
	/// The window and list rects come from the current canvas size on every GUI event. The font
	/// sizes are written to the shared skin.
	/// </summary>
	void OnGUI() {
        if (!ShowLeaderboard)
            return;

        GUI.matrix = matrix;
		GUI.skin = optionsSkin;
		GUI.skin.label.fontSize = 30 * cHD;

		GUI.skin.window.fontSize = 30 * cHD;
		GUI.skin.window.fontStyle = FontStyle.Bold;

		GUI.backgroundColor = Color.white;

		windowRect = new Rect(windowMargin.x, windowMargin.y, guiWidth - (2 * windowMargin.x), guiHeight - (2 * windowMargin.y));
        listSize = new Vector2(windowRect.width - (2 * listMargin.x), windowRect.height - (2 * listMargin.y) - listMarginTop);

        GUI.Window(0, windowRect, DoWindow, string.Empty);
	}

	/// <summary>
	/// The close button and the tabs are sized from imgSize, so they double on HD screens.
	/// </summary>
	void DoWindow(int windowID) {
        float closeBtnW = imgSize.x * 0.7f;
		float closeBtnH = imgSize.x * 1f;
        float closeBtnY = imgSize.x * 0.8f;

		GUIStyle titleStyle = new GUIStyle ();
		titleStyle.fontSize = 30 * cHD;
		titleStyle.alignment = TextAnchor.MiddleCenter;
		titleStyle.normal.textColor = Color.black;

        // Each picker button stores an id and leaves picker mode, and the LbSelectMode setter then
        // loads that board. Icons sit left of their buttons, rowSize.y apart.
        if (LbSelectMode) {
            GUI.Label(new Rect(0, 0, listSize.x, closeBtnY), LanguageManager.getText("LEADERBOARDS"), titleStyle);
            if (GUI.Button(new Rect(listSize.x - closeBtnW, closeBtnY, closeBtnW, closeBtnW), "X")) {
                ShowLeaderboard = false;
			}
            // select LB: TIME, MOVES, ZEN, TOTAL, LEVEL
            
            Rect rBtn = new Rect(imgSize.x+(10f*cHDf), 2 * imgSize.y, windowRect.width - (2 * imgSize.x), imgSize.y);
            GUI.DrawTexture(new Rect(rBtn.position.x-imgSize.x-(10f*cHDf), rBtn.position.y, imgSize.y, imgSize.y), timeIcn, ScaleMode.ScaleToFit);
            if (GUI.Button(rBtn, LanguageManager.getText("TIME"))){
                LbId = "Time";
                LbSelectMode = false;
            }
            rBtn.y += rowSize.y;
            GUI.DrawTexture(new Rect(rBtn.position.x - imgSize.x - (10f * cHDf), rBtn.position.y, imgSize.y, imgSize.y), movesIcn, ScaleMode.ScaleToFit);
            if (GUI.Button(rBtn, LanguageManager.getText("MOVES"))) {
                LbId = "Moves";
                LbSelectMode = false;
            }
            rBtn.y += rowSize.y;
            GUI.DrawTexture(new Rect(rBtn.position.x - imgSize.x - (10f * cHDf), rBtn.position.y, imgSize.y, imgSize.y), zenIcn, ScaleMode.ScaleToFit);
            if (GUI.Button(rBtn, LanguageManager.getText("ZEN"))) {
                LbId = "Zen";
                LbSelectMode = false;
            }
            rBtn.y += rowSize.y;
            GUI.DrawTexture(new Rect(rBtn.position.x - imgSize.x - (10f * cHDf), rBtn.position.y, imgSize.y, imgSize.y), totalIcn, ScaleMode.ScaleToFit);
            if (GUI.Button(rBtn, LanguageManager.getText("TOTAL"))) {
                LbId = "Total";
                LbSelectMode = false;
            }
            rBtn.y += rowSize.y;
            GUI.DrawTexture(new Rect(rBtn.position.x - imgSize.x - (10f * cHDf), rBtn.position.y, imgSize.y, imgSize.y), levelIcn, ScaleMode.ScaleToFit);
            if (GUI.Button(rBtn, LanguageManager.getText("LEVEL"))) {
                LbId = "Level";
                LbSelectMode = false;
            }

            
        } else {

            Rect contentRect = new Rect(listMargin.x, listMargin.y + listMarginTop, listSize.x, listSize.y);
            Rect scrollRect = new Rect(0, 0, rowSize.x, (numRows + addRows) * rowSize.y);

            string title = leaderboardTitle;
            if (weekly) title += " " + LanguageManager.getText("WEEKLY");

            GUI.Label(new Rect(0, 0, listSize.x, closeBtnY), title, titleStyle);
            if (GUI.Button(new Rect(listSize.x - closeBtnW, closeBtnY, closeBtnW, closeBtnW), "X")) {
                ShowLeaderboard = false;
            }

            // The tab for the current mode is a plain label. The other tab is a button that
            // reloads in its mode, and reloadScores ignores it while a request is pending.
            if (weekly) {
                if (GUI.Button(new Rect(1 * closeBtnW, closeBtnY, 3 * closeBtnW, closeBtnH), LanguageManager.getText("ALLTIME"))) {
                    reloadScores();
                }
                GUI.Label(new Rect(5 * closeBtnW, closeBtnY, 3 * closeBtnW, closeBtnH), LanguageManager.getText("THISWEEK"));
            } else {
                if (GUI.Button(new Rect(5 * closeBtnW, closeBtnY, 3 * closeBtnW, closeBtnH), LanguageManager.getText("THISWEEK"))) {
                    reloadScores(true);
                }
                GUI.Label(new Rect(1 * closeBtnW, closeBtnY, 3 * closeBtnW, closeBtnH), LanguageManager.getText("ALLTIME"));
            }

            // With no rows, the message shows the loading text, the no-scores text or the error
            // text from setScores.
            if (scores.Count == 0) {
                GUI.Label(new Rect(0, 6 * closeBtnY, listSize.x, closeBtnY), leaderboardMessage, titleStyle);
            } else {
                scrollPosition = GUI.BeginScrollView(contentRect, scrollPosition, scrollRect, false, false);
                // The position is clamped right after BeginScrollView, so values from a touch drag
                // or from the view itself stay in range.
                checkScrollPosition();
                Rect rowRect = new Rect(0, 0, rowSize.x, rowSize.y);
                for (int n = 0; n < numRows; n++) {
                    // Only rows overlapping the visible band are drawn. At scroll 450 in a
                    // 790-high view with 100-high rows, indices 4 to 12 are drawn.
                    if ((rowRect.yMax >= scrollPosition.y) && (rowRect.yMin <= scrollPosition.y + contentRect.height)) {
						addLBRow (rowRect, n+1, scores[n].image, scores[n].name, scores[n].value);
					}
                    rowRect.y += rowSize.y;
                }
				// selfScore widens the rank column by one image height and shifts the picture and
				// text right by the same amount.
				if(playerRank > scores.Count) {
					addLBRow(rowRect, playerRank, aUserImage != null ? aUserImage : aUserImageDefault, LanguageManager.getText("ME"), playerScore.ToString(), true);
                    rowRect.y += rowSize.y;
				}

				if (errorLoadingScores && scores.Count>0) {
					GUI.Label(new Rect(rowRect.position.x, rowRect.position.y, listSize.x, closeBtnY), leaderboardMessage, titleStyle);
					rowRect.y += rowSize.y;
				}
				
                // While a page is pending, canAddMoreScores is false, so the button disappears and
                // cannot send a second request.
                if (canAddMoreScores) {
                    if (GUI.Button(new Rect(rowRect.position.x, rowRect.position.y, 4*closeBtnW, closeBtnH), LanguageManager.getText("MORE"))){
                        loadNextScores();
                    }
                }

                GUI.EndScrollView();
                
            }
        }
	}

    /// <summary>
    /// True when the last reply filled a whole page, no request is pending, the previous page has
    /// arrived and the cap is not reached. For example, with 25 loaded and countToAdd at 25, 25
    /// &lt; 50, so More shows.
    /// </summary>
    private bool canAddMoreScores {
        get { return (!lastPage && !startGettingScores && countToAdd < scores.Count + scoresPerPage && scores.Count < maxUsersDisplay); }
    }
    
	/// <summary>
	/// Draws the rank, then the picture, then one text area with the name aligned to the top and
	/// the score aligned to the bottom.
	/// </summary>
	private void addLBRow(Rect rBtn, int row, Texture2D image, string name, string score, bool selfScore = false) {
		// GUIStyle is a class, so rankStyle, nameStyle and scoreStyle all refer to the one
		// rowSelectedStyle object. Each block must set font size and alignment just before its own
		// Label, because the next block overwrites them.
		GUIStyle rankStyle = rowSelectedStyle;
        rankStyle.fontSize = 30 * cHD;
        rankStyle.alignment = TextAnchor.MiddleCenter;
        rankStyle.normal.textColor = Color.black;
        float keepPos = selfScore ? imgSize.y : 0;
        GUI.Label(new Rect(rBtn.position.x, rBtn.position.y, imgSize.x + keepPos, imgSize.y), row.ToString(), rankStyle);		
		GUI.DrawTexture(new Rect(rBtn.position.x+imgSize.y+keepPos, rBtn.position.y, imgSize.y, imgSize.y), image, ScaleMode.ScaleToFit);
		GUIStyle nameStyle = rowSelectedStyle;
        nameStyle.fontSize = 30 * cHD;
        nameStyle.alignment = TextAnchor.UpperLeft;
        nameStyle.normal.textColor = Color.black;
        GUI.Label(new Rect(rBtn.position.x+2*imgSize.y+keepPos+rowSizeDelta.x, rBtn.position.y, rowSize.x, rowSize.y), name, nameStyle);

		GUIStyle scoreStyle = rowSelectedStyle;
        scoreStyle.fontSize = 25 * cHD;
        scoreStyle.alignment = TextAnchor.LowerLeft;
        scoreStyle.normal.textColor = Color.black;
        GUI.Label(new Rect(rBtn.position.x+2*imgSize.y+keepPos+rowSizeDelta.x, rBtn.position.y, rowSize.x, imgSize.y), score, scoreStyle);
	}

	/// <summary>
	/// Turns the bottom-origin screen y into an offset from the top, adds the scroll, removes the
	/// space above the list and divides by the row height. With screen height 960, touch y 500 and
	/// scroll 0, that gives 460 - 20 - 130 = 310, which is row 3. The result is capped at numRows.
	/// </summary>
	private int TouchToRowIndex(Vector2 touchPos) {
		float touchTopOffset = UnityEngine.Screen.height - touchPos.y;
		touchTopOffset += scrollPosition.y;
		touchTopOffset -= windowMargin.y;
		touchTopOffset -= listMargin.y;
		touchTopOffset -= listMarginTop;
		
        int row = (int)(touchTopOffset / rowSize.y);
        row = Mathf.Min(row, numRows);
		return row;
	}

	/// <summary>
	/// Flips y to a top origin and tests it against the list rect from the last drawn frame.
	/// </summary>
	private bool IsTouchInsideList(Vector2 touchPos) {
        Vector2 guiCoords = new Vector2(touchPos.x, UnityEngine.Screen.height - touchPos.y);
		
		Rect listRect = new Rect(listMargin.x + windowRect.x, listMargin.y + windowRect.y + listMarginTop, listSize.x, listSize.y);
		
		return listRect.Contains(guiCoords);
	}

    /// <summary>
    /// Downloads pictures one row at a time for rows that have an fbId and are not yet loaded. A
    /// result shorter than 32*cHD is dropped and the default stays, but the row is still marked
    /// loaded so it is not retried. The flag is checked around each wait so that hiding or
    /// reloading stops the loop.
    /// </summary>
    IEnumerator UserImagesLoad() {
        foreach (ParseManager.TUIUserScore userScore in scores) {
            if (!userLoadImageStarted) break;

            if (!string.IsNullOrEmpty(userScore.fbId) && !userScore.imgLoaded) {
                WWW textFb = new WWW("https://graph.facebook.com/" + userScore.fbId + "/picture?width=" + (50*cHD).ToString() + "&height=" + (50*cHD).ToString());
                Texture2D textFb2 = new Texture2D(64*cHD, 64*cHD, TextureFormat.RGB24, false);
                yield return textFb;
                textFb.LoadImageIntoTexture(textFb2);
                if (textFb2.height >= 32 * cHD) {
                    userScore.image = textFb2;
                }
                userScore.imgLoaded = true;
            }
            if (!userLoadImageStarted) break;
        }
        userLoadImageStarted = false;
        yield return null;
    }

    /// <summary>
    /// Fetches the player's own picture once. It is skipped while aUserImage is set, so the picture
    /// carries over between boards.
    /// </summary>
    IEnumerator UserImageLoad() {
		if (!string.IsNullOrEmpty (ParseManager.UserId) && aUserImage==null) {
			WWW textFb = new WWW ("https://graph.facebook.com/" + ParseManager.UserId + "/picture?type=square");
			Texture2D textFb2 = new Texture2D(64*cHD, 64*cHD, TextureFormat.RGB24, false);
			yield return textFb;
			textFb.LoadImageIntoTexture(textFb2);
			aUserImage = textFb2;
		}
    }

    /// <summary>
    /// Callback registered with ParseManager. The pending flag is cleared first, so paging and
    /// reloading work again after any reply. On error the loaded rows are kept and the message
    /// shows as a row, or in place of the empty list.
    /// </summary>
    public bool setScores(List<ParseManager.TUIUserScore> scores, string leaderboardTitle, int playerScore, int playerRank, bool error = false, string errorMessage = "") {
        startGettingScores = false;
        userLoadImageStarted = false;
        if (error) {
            leaderboardMessage = errorMessage;
			errorLoadingScores = true;
            return false;
        }

        // A reply shorter than a page marks the end, which hides More.
        if (scores.Count < scoresPerPage)
            lastPage = true;
		
		// A reply that is not an append replaces the rows. It sets the localised title, adds a
		// prefix in social mode and stores the player's own rank and score.
		if (!addToList) {
            if (scores.Count == 0) {
                leaderboardMessage = LanguageManager.getText("NOSCORES");
                return false;
            }

			string lname = leaderboardTitle;
			if (lname == "Time") lname = LanguageManager.getText("TIME");
			else if (lname == "Moves") lname = LanguageManager.getText("MOVES");
			else if (lname == "Zen") lname = LanguageManager.getText("ZEN");
			else if (lname == "Level") lname = LanguageManager.getText("LEVEL");
			else if (lname == "Total") lname = LanguageManager.getText("TOTAL");

			this.leaderboardTitle = Social ? LanguageManager.getText("FREINDS") + " " + lname : lname;

	        numRows = scores.Count;
	        this.scores = scores;
	        foreach (ParseManager.TUIUserScore userScore in this.scores) {
	            userScore.image = aUserImageDefault;
	        }

	        this.playerScore = playerScore;
	        this.playerRank = playerRank;

			// The own picture loads only when the rank is known and a user is logged in.
			if (playerRank != -1 && ParseManager.UserLogged) {
				StartCoroutine("UserImageLoad");
				this.playerName = ParseManager.UserId;
			}
		} else {
			// Appended rows start with the default picture. Clearing addToList makes the next
			// fresh load treat its reply as a replacement.
			foreach (ParseManager.TUIUserScore userScore in scores) {
				userScore.image = aUserImageDefault;
				this.scores.Add(userScore);
			}
			numRows = this.scores.Count;
			addToList = false;
		}
		
        // Pictures are restarted after every successful reply, and rows already loaded are
        // skipped.
        StartCoroutine("StartUserImagesLoad");
		
		return true;
    }

    /// <summary>
    /// Starts the clearing and fetch through a coroutine, so the request goes out after a 0.1 s
    /// wait.
    /// </summary>
    private void clearScoresAndLoad(bool weekly = false) {
        this.StartCoroutine("clearScoresStart", weekly);
    }

    /// <summary>
    /// The board mode used for this fetch and for later pages. The coroutine parameter of the same
    /// name is copied into it.
    /// </summary>
    private bool weekly = false;

    /// <summary>
    /// The wait gives a running image loader a chance to see the cleared flag before the list is
    /// emptied. Then setScores is registered, and a first page is requested from offset 0 with
    /// addToList false. countToAdd records one page asked for, and lastPage and the own rank are
    /// reset.
    /// </summary>
    IEnumerator clearScoresStart(bool weekly = false) {
        this.weekly = weekly;
        userLoadImageStarted = false;
        yield return new WaitForSeconds(0.1f);
        scores.Clear();
        numRows = scores.Count;
		
		ParseManager.setGetScoresDelegate(setScores);

        ParseManager.Instance.getScores(lbId, ParseManager.UserId, Social, 0, scoresPerPage, this.weekly);
		startGettingScores = true;
		addToList = false;
		countToAdd = scoresPerPage;
		lastPage = false;
		playerScore = -1;
		playerRank = -1;
    }

    IEnumerator StartUserImagesLoad() {
        // A loader still waiting on a download would see the raised flag and step on over a changed
        // list, so it stops here; the new one picks up the pictures not yet loaded.
        StopCoroutine("UserImagesLoad");
        // The flag is raised before the wait, so the new UserImagesLoad finds it set when it
        // starts.
        userLoadImageStarted = true;
        yield return new WaitForSeconds(0.1f);
        StartCoroutine("UserImagesLoad");
    }

    /// <summary>
    /// lastPage is set by a short reply and reset for each fresh load. errorLoadingScores adds the
    /// error row and is cleared by each new request.
    /// </summary>
    private bool lastPage = false;
    private bool errorLoadingScores = false;

    /// <summary>
    /// Stores the mode and reloads after a short delay. The early return here matches initLboard's
    /// own guard against overlapping requests.
    /// </summary>
    private void reloadScores(bool weekly = false) {
        if (startGettingScores) return;
        this.weekly = weekly;
        StartCoroutine("reloadScoresStart");
    }

    IEnumerator reloadScoresStart() {
        userLoadImageStarted = false;
        yield return new WaitForSeconds(0.1f);
        initLboard(weekly);
    }

    /// <summary>
    /// Set by the request methods and read by setScores and canAddMoreScores to tell a replacing
    /// reply from an appending one.
    /// </summary>
    private int countToAdd = 0;
    private bool addToList = false;

    private bool loadingError = false;
}
