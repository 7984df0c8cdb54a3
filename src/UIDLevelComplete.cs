/*
 * Shows the level-complete panel. It has a level badge, a level progress bar, the round and best
 * scores, play and menu buttons, leaderboard buttons, and Facebook login, share, invite and
 * challenge buttons. onShow fills the score texts and the progress bar, then slides the panel in
 * from the right while tweening the game board items left by the panel width. Each button handler
 * sets restartPress or menuPress and calls hide. onHide puts the board back and records the rate
 * flag, and onHideAction then opens the next dialog chosen by those flags. Each Facebook request
 * raises ExternalModalDialogShown, and its callback clears it.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * Dialog for level complete.
 */
public class UIDLevelComplete : UIDialog
{
	private UIButton replayButton;
	private UIButton menuButton;
	private UIButton lbButton;
	private UIButton lbFriendsButton;
	private UIButton shareButton;
	private UITextInstance shareButtonText;
	private UIButton inviteButton;
	private UITextInstance inviteButtonText;
	private UIButton challengeButton;
	private UITextInstance challengeButtonText;
	private UIButton gcButton;
	private UIButton fbButton;
	private UIButton twButton;
	
	private UITextInstance replayButtonText;
	private UITextInstance menuButtonText;
	
	private UITextInstance roundScoreText;
	private UITextInstance bestScoreText;
	
	private UITextInstance lbButtonText;
	private UITextInstance lbFriendsButtonText;
	private UITextInstance lbTitleText;
	private UITextInstance friendsTitleText;
	
	float gameButtonY=1.5f;
	float socialButtonY=3.0f;
	/// <summary>
	/// Tween that slides the board items aside while the panel is shown; stopGameBoardTween halts
	/// it before any new move or restore.
	/// </summary>
	private OTTweenX itemsMoveTween;
	/// <summary>
	/// Board item position saved in onShow before the slide, and written back in onHide so the
	/// board returns to where it was.
	/// </summary>
	private Vector2 gameBoardPos=new Vector2(0.0f,0.0f);
	
	/// <summary>
	/// Set by the button handlers before hide, read in onHideAction to pick the next dialog, and
	/// reset to false at the start of each onShow.
	/// </summary>
	private bool restartPress;
	private bool menuPress;
	
	/// <summary>
	/// Score count-up runs for maxTime seconds in steps of deltaTime, so about 20 steps of 0.05 s
	/// with these values.
	/// </summary>
	float maxTime=1.0f;
	float deltaTime=0.05f;
	public UITextInstance levelText;

	private UISprite progressBkg;
	private UISprite progressBar;
	private UISprite progressPin;
	/// <summary>
	/// Full width of the progress bar, captured before any scaling so that updateProgress always
	/// scales from full size instead of compounding earlier shrinks.
	/// </summary>
	private float _barOriginalWidth;
	
	private UIUVRect _barOriginalUVframe;
	
	public UITextInstance levelProgressText;
	
	private UIButton buttonLogin;
	private UIButton buttonLoginG;
	private UITextInstance loginButtonText;
	
	float currentTime;
	
	/// <summary>
	/// currentScore holds the points earned this round; score holds the total before the round, and
	/// the count-up adds currentScore onto it.
	/// </summary>
	int currentScore;
	int score;
	
	/// <summary>
	/// Tells onHide whether the count-up coroutine reached its end; if not, onHide adds the
	/// remaining points at once.
	/// </summary>
	bool animScoreComplete;
	
	/// <summary>
	/// Copy of GameManager.IsRateShow taken in onHide, so onHideAction decides between the rate and
	/// play-start dialogs on the value read at hide time.
	/// </summary>
	bool rateShow;
	
	public UIDLevelComplete (UIToolkit pManager, UIToolkit pBkgManager) :  base(pManager, pBkgManager){}
	
	/**
	 * onInitialize
	 */	
	public override void onInitialize()
	{		
		// The moon sprite anchors the level badge: the level labels and the progress background
		// are all placed relative to it.
		UISprite moon = manager.addSprite ("moon.png", 0, 0, (int)zIndex-2);
		Definitions.resizeButton(moon,ButtonBkgType.moon);
		moon.parentUIObject = this;
		moon.pixelsFromTop((int)(moon.height*0.2f));
		addChild(moon);
		
		UITextInstance txt=UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("CURRENT"),0,0,(int)zIndex-4);
		loc_texts.Add("CURRENT",txt);
		txt.parentUIObject=moon;
		txt.color=Definitions.COLORTEXT;
		// The two localized labels sit 1.2 moon widths to either side of the moon, with the level
		// number centred on it.
		txt.pixelsFromRight((int)(moon.width*1.2f));
		texts.Add(txt);
		
		txt=UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("LEVEL_T"),0,0,(int)zIndex-4);
		loc_texts.Add("LEVEL_T",txt);
		txt.parentUIObject=moon;
		txt.color=Definitions.COLORTEXT;
		txt.pixelsFromLeft((int)(moon.width*1.2f));
		texts.Add(txt);
		
		levelText=UIManager.Instance.uiTextButton.addTextInstance("1",0,0,(int)zIndex-4);
		levelText.parentUIObject=moon;
		levelText.color=Color.black;
		levelText.pixelsFromCenter();
		texts.Add(levelText);
		
		progressBkg=manager.addSprite("levelLineBkg.png",0,0,(int)zIndex-2);
		progressBkg.parentUIObject=moon;
		progressBkg.pixelsFromTop((int)(moon.height*1.3f));
		addChild(progressBkg);
		
		progressBar=manager.addSprite("levelLine.png",0,0,(int)zIndex-3);
		progressBar.parentUIObject=progressBkg;
		progressBar.pixelsFromCenter();
		addChild(progressBar);
		
		// The UV frame is saved with the width so the bar texture can be cropped in proportion to
		// progress rather than squeezed.
		_barOriginalWidth=progressBar.width;
		
		_barOriginalUVframe=progressBar.uvFrame;
		
		progressPin=manager.addSprite("levelPin.png",0,0,(int)zIndex-4);
		progressPin.parentUIObject=progressBkg;
		progressPin.pixelsFromLeft(0);
		addChild(progressPin);
		
		levelProgressText=UIManager.Instance.uiText63.addTextInstance("1",0,0,(int)zIndex-4);
		levelProgressText.parentUIObject=progressBkg;
		levelProgressText.color=Definitions.COLORTEXT;
		levelProgressText.pixelsFromCenter((int)(progressBar.height*1.5f),0);
		texts.Add(levelProgressText);
		
		// The initial texts end in a score of 0; createScoresTable replaces them with the mode
		// name and real scores on every show.
		roundScoreText=UIManager.Instance.uiTextM.addTextInstance(LanguageManager.getText("ROUND")+" "+LanguageManager.getText("SCORE")+": 0",0,0,(int)zIndex-2);
		loc_texts.Add("ROUND",roundScoreText);
		roundScoreText.parentUIObject=moon;
		roundScoreText.color=Definitions.COLORTEXT;
		roundScoreText.pixelsFromCenter((int)(moon.height*2.8f),0);
		texts.Add(roundScoreText);
		
		bestScoreText=UIManager.Instance.uiTextM.addTextInstance(LanguageManager.getText("BEST")+" "+LanguageManager.getText("SCORE")+": 0",0,0,(int)zIndex-2);
		loc_texts.Add("BEST",bestScoreText);
		bestScoreText.parentUIObject=roundScoreText;
		bestScoreText.color=Definitions.COLORTEXT;
		bestScoreText.pixelsFromCenter((int)(roundScoreText.height*1f),0);
		texts.Add(bestScoreText);
		
		replayButton = UIButton.create(manager,"mainBtn.png","mainBtn.png",0,0,(int)zIndex-1);
		Definitions.resizeButton(replayButton,ButtonBkgType.mainBtnSm);
		replayButton.onTouchUp += onReplayButton;
		replayButton.parentUIObject = this;
		
		// Free vertical space left between the best-score text and the replay button, clamped at 0
		// when the layout is tight. 30% of it is added to the button's offset from centre, so
		// taller screens spread the layout out.
		float spaceY=height/2-replayButton.height*0.7f-Mathf.Abs(bestScoreText.position.y)-bestScoreText.height;
		if(spaceY<0){
			spaceY=0;
		}
		replayButton.pixelsFromCenter(-(int)(replayButton.height*0.7f+spaceY*0.3f),-(int)(replayButton.width*0));
		addChild(replayButton);		
		
		replayButtonText=UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("PLAY"),0,0,(int)zIndex-2);
		loc_texts.Add("PLAY",replayButtonText);
		replayButtonText.parentUIObject=replayButton;
		replayButtonText.color=Definitions.COLORTEXT;
		replayButtonText.positionCenter();
		
		menuButton = UIButton.create(manager,"mainBtn.png","mainBtn.png",0,0,(int)zIndex-1);
		Definitions.resizeButton(menuButton,ButtonBkgType.mainBtnSm);
		menuButton.onTouchUp += onMenuButton;
		menuButton.parentUIObject = this;
		// Menu button sits 0.6 of its own height from centre on the side opposite the replay
		// button, making the pair straddle the middle.
		menuButton.pixelsFromCenter((int)(menuButton.height*0.6f),(int)(menuButton.width*0));
		addChild(menuButton);	
		
		menuButtonText=UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("MENU"),0,0,(int)zIndex-2);
		loc_texts.Add("MENU",menuButtonText);
		menuButtonText.parentUIObject=menuButton;
		menuButtonText.color=Definitions.COLORTEXT;
		menuButtonText.positionCenter();
		
		//lbTitleText
		lbTitleText=UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("LEADERBOARDS"),0,0,(int)zIndex-2);
		loc_texts.Add("LEADERBOARDS",lbTitleText);
		lbTitleText.parentUIObject=menuButton;
		lbTitleText.color=Definitions.COLORTEXT;
		lbTitleText.pixelsFromCenter((int)(menuButton.height*1.5f),-(int)(menuButton.width*0.5f));
		texts.Add(lbTitleText);
		
		lbButton = UIButton.create(manager,"fb_global.png","fb_global.png",0,0,(int)zIndex-1);		
		lbButton.onTouchUp += onLbButton;			
		lbButton.parentUIObject =lbTitleText;
		// Both leaderboard buttons hang off the leaderboards title. The friends button is pushed a
		// further two of its own widths along so the two don't overlap.
		lbButton.pixelsFromLeft((int)(menuButton.width*1.2f));
		addChild(lbButton);
		
		lbFriendsButton = UIButton.create(manager,"fb_friends.png","fb_friends.png",0,0,(int)zIndex-1);		
		lbFriendsButton.onTouchUp += onLbFriendsButton;			
		lbFriendsButton.parentUIObject = lbTitleText;
		lbFriendsButton.pixelsFromLeft((int)(menuButton.width*1.2f+lbFriendsButton.width*2.0f));
		addChild(lbFriendsButton);
		
		//friendsTitleText
		friendsTitleText=UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("FACEBOOK"),0,0,(int)zIndex-2);
		friendsTitleText.parentUIObject=menuButton;
		friendsTitleText.color=Definitions.COLORTEXT;
		friendsTitleText.pixelsFromBottom(-(int)(menuButton.height*2.3f));
		texts.Add(friendsTitleText);
						
		shareButton = UIButton.create(manager,"f_button.png","f_button.png",0,0,(int)zIndex-1);		
		shareButton.onTouchUp += onShareButton;			
		shareButton.parentUIObject = menuButton;
		// The share button is placed below the Facebook title by that title's height and a half.
		// Invite and challenge are then laid out relative to the share button.
		shareButton.pixelsFromBottom(-(int)(menuButton.height*2.3f+friendsTitleText.height*1.5f));
		addChild(shareButton);
		
		shareButtonText=UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("SHARE"),0,0,(int)zIndex-2);
		loc_texts.Add("SHARE",shareButtonText);
		shareButtonText.parentUIObject=shareButton;
		shareButtonText.color=Color.white;
		shareButtonText.pixelsFromCenter((int)(shareButtonText.height*-0),(int)(shareButton.width*0.1f));
		
		inviteButton = UIButton.create(manager,"f_button.png","f_button.png",0,0,(int)zIndex-1);		
		inviteButton.onTouchUp += onInviteButton;			
		inviteButton.parentUIObject = shareButton;
		// Invite and challenge sit 0.6 share-button widths to the left and right of share, offset
		// by 1.6 text heights.
		inviteButton.pixelsFromCenter((int)(shareButtonText.height*1.6f),-(int)(shareButton.width*0.6f));
		addChild(inviteButton);
		
		inviteButtonText=UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("INVITE"),0,0,(int)zIndex-2);
		loc_texts.Add("INVITE",inviteButtonText);
		inviteButtonText.parentUIObject=inviteButton;
		inviteButtonText.color=Color.white;
		inviteButtonText.pixelsFromCenter((int)(inviteButtonText.height*-0),(int)(inviteButton.width*0.1f));
		
		challengeButton = UIButton.create(manager,"f_button.png","f_button.png",0,0,(int)zIndex-1);		
		challengeButton.onTouchUp += onChallengeButton;			
		challengeButton.parentUIObject = shareButton;
		challengeButton.pixelsFromCenter((int)(shareButtonText.height*1.6f),(int)(shareButton.width*0.6f));
		addChild(challengeButton);
		
		challengeButtonText=UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("CHALLENGE"),0,0,(int)zIndex-2);
		loc_texts.Add("CHALLENGE",challengeButtonText);
		challengeButtonText.parentUIObject=challengeButton;
		challengeButtonText.color=Color.white;
		challengeButtonText.pixelsFromCenter((int)(challengeButtonText.height*-0),(int)(challengeButton.width*0.1f));
		
		socialButtonY=2.7f;
		
		float scoreS=0;
		
		buttonLogin = UIButton.create(manager,"f_button.png","f_button.png",0,0,(int)zIndex-2);
		buttonLogin.onTouchUp += onLoginButton;
		buttonLogin.parentUIObject = this;
		buttonLogin.TouchSoundID="buttonClick";
		// The connect button is pinned near the bottom of the panel. onShow hides it once the user
		// is logged in and shows the social buttons in its place.
		buttonLogin.pixelsFromBottom((int)(menuButton.height*0.4f));
		addChild(buttonLogin);
		
		loginButtonText=UIManager.Instance.uiTextButton.addTextInstance(LanguageManager.getText("CONNECT"),0,0,(int)zIndex-2);
		loc_texts.Add("CONNECT",loginButtonText);
		loginButtonText.parentUIObject=buttonLogin;
		loginButtonText.color=Color.white;		
		loginButtonText.pixelsFromCenter((int)(buttonLogin.height*-0),(int)(buttonLogin.width*0.1f));
	}
	
	/// <summary>
	/// If a login has already happened, only the connect button and its text are hidden. Otherwise
	/// login starts and menuPress is set, so the panel closes to the main menu.
	/// </summary>
	void onLoginButton(UIButton sender){
		ParseManager.LogEvent("buttonsUI","FBLoginPressed","UIDLevelComplete","uiState");
		if(ParseManager.UserLogged){
			buttonLogin.HiddenClipped=true;
			loginButtonText.HiddenClipped=true;
		}else{
			ParseManager.Instance.UserLogin();
			menuPress=true;
			hide(false);
		}
	}
	
	void onInviteButton(UIButton sender){
		ParseManager.LogEvent("buttonsUI","FBInvitePressed","UIDLevelComplete","uiState");
		// Flag stays true until InviteCallback runs, which marks that an external Facebook dialog
		// is on screen.
		UIDialogsManager.Instance.ExternalModalDialogShown=true;
		
		var to = new List<object>();
		// The "app_non_users" filter limits the request to friends who do not yet use the app.
		to.Add("app_non_users");
		FB.AppRequest(
			LanguageManager.getText("INVITEFRIENDSTXT"),
			null,
			to,
			null,
			null,
			string.Empty,
			LanguageManager.getText("INVITEFRIENDS"), // Dialog title		
			InviteCallback
		);
	}
	
	void onChallengeButton(UIButton sender){
		ParseManager.LogEvent("buttonsUI","FBGhallengePressed","UIDLevelComplete","uiState");
		UIDialogsManager.Instance.ExternalModalDialogShown=true;
		
		var to = new List<object>();
		// The "app_users" filter targets friends who already use the app. The message embeds the
		// round score and mode name.
		to.Add("app_users");
		FB.AppRequest(
			LanguageManager.getText("IGOT")+" "+GameManager.Instance.ScoreRound.ToString()+" "+LanguageManager.getText("POINTSIN")+" "+ GameManager.Instance.ModeName+" "+LanguageManager.getText("MODEBEATIT"),
			null,
			to,
			null,
			null,
			string.Empty,
			LanguageManager.getText("CHALLENGEFRIENDS"), // Dialog title		
			InviteCallback
		);
	}
	
	/// <summary>
	/// Shared by invite and challenge; it clears the modal flag whatever the response holds.
	/// </summary>
	void InviteCallback (FBResult response) {
		UIDialogsManager.Instance.ExternalModalDialogShown=false;
	}
	
	void onShareButton(UIButton sender){
		ParseManager.LogEvent("buttonsUI","FBSharePressed","UIDLevelComplete","uiState");
		UIDialogsManager.Instance.ExternalModalDialogShown=true;
		// This dictionary is passed as the properties argument of the feed call; its contents are
		// used as they stand.
		Dictionary<string,string[]> b = new Dictionary<string,string[]>();
		b.Add(".", new string[]{"."});
		// The link points to the app's page built from FB.AppId. The title and caption carry the
		// round score taken from GameManager at click time.
		FB.Feed("","http://apps.facebook.com/"+FB.AppId,
			LanguageManager.getText("YAYIGOT")+" "+GameManager.Instance.ScoreRound.ToString()+" "+LanguageManager.getText("POINTSIN")+" Extend Match!",
			LanguageManager.getText("IGOT")+" "+GameManager.Instance.ScoreRound.ToString()+" "+LanguageManager.getText("POINTSIN")+" "+ GameManager.Instance.ModeName+" "+LanguageManager.getText("MODEBEATIT"),
			LanguageManager.getText("CLICKCELEBRATE"),
			LanguageManager.getText("SHAREICNLINK"),
			"","","","",
			b,ShareCallback);
		
	}
	
	void ShareCallback (FBResult response) {
		UIDialogsManager.Instance.ExternalModalDialogShown=false;
	}
	
	void postScore(int minS, int maxS)
	{
		int score=UnityEngine.Random.Range(minS, maxS);
	}
	
	/**
	 * onButton
	 */
	private void onReplayButton(UIButton sender)
	{
		if(!buttonActive)return;
		ParseManager.LogEvent("buttonsUI","playPressed","UIDLevelComplete","uiState");
		// The flag is set before hide so that onHideAction, which runs after the slide-out tween,
		// knows to open the next round's dialog.
		restartPress=true;
		hide(false);
	}
	
	private void onLbButton(UIButton sender){
		if(!buttonActive)return;
		ParseManager.LogEvent("buttonsUI","leaderboardsPressed","UIDLevelComplete","uiState");
		
		// Social=false picks the global leaderboard; the friends button sets it true. showLbUI
		// then opens the board for the current mode.
		GUILeaderboards.Instance.Social=false;
		showLbUI();
	}
	
	private void onLbFriendsButton(UIButton sender){
		if(!buttonActive)return;
		ParseManager.LogEvent("buttonsUI","leaderboardsFriendsPressed","UIDLevelComplete","uiState");
		// Friends boards need a Facebook login. Without one, a message dialog offers login through
		// UserLoginFb instead of opening the board.
		if(!ParseManager.UserLogged){
			string message=LanguageManager.getText("SEEHOWFRIENDS");
			UIDialogsManager.Instance.showMsgDlg(message,LanguageManager.getText("FACEBOOKLOGIN"),true,false, UserLoginFb);
		}else{
			GUILeaderboards.Instance.Social=true;
			showLbUI();
		}
	}
	
	/// <summary>
	/// Callback for the login prompt: it starts the login and returns true to the message dialog.
	/// </summary>
	public bool UserLoginFb(){
		ParseManager.Instance.UserLogin();
		return true;
	}
	
	private void showLbUI(){
		// Zen is checked first, then Moves. Any other mode falls through to the Time leaderboard.
		if(GameManager.Instance.ZenMode){
			GUILeaderboards.Instance.ShowLeaderboardUI(TLeaderboard.Zen);
		}else if(GameManager.Instance.MovesMode){
			GUILeaderboards.Instance.ShowLeaderboardUI(TLeaderboard.Moves);
		}else{
			GUILeaderboards.Instance.ShowLeaderboardUI(TLeaderboard.Time);
		}
	}
	
	private void onMenuButton(UIButton sender)
	{
		if(!buttonActive)return;
		ParseManager.LogEvent("buttonsUI","menuPressed","UIDLevelComplete","uiState");
		onReturnPress();
	}
	
	/// <summary>
	/// Shared by the menu button and the return/back path; both end by opening the main menu in
	/// onHideAction.
	/// </summary>
	protected override void onReturnPress()
	{
		menuPress=true;
		hide(false);
	}
	
	private void onGCButton(UIButton sender)
	{
		if(!buttonActive)return;
	}
	
	private void onFBButton(UIButton sender)
	{
		if(!buttonActive)return;
	}
	
	private void onTWButton(UIButton sender)
	{
		if(!buttonActive)return;
	}
	
	/**
	 * afterFullInitialized
	 */
	public override void afterFullInitialized()
	{
		
		// The on-screen spot is wherever the panel sits once laid out. The off-screen spot is one
		// panel width to the right, so showing slides right to left and hiding slides back.
		onScreenPos = new Vector3(localPosition.x, localPosition.y,localPosition.z);         
		outOfScreenPos = new Vector3(localPosition.x+width, localPosition.y,localPosition.z);
	}
	
	void showScore(){
		// currentTime is shared with the coroutine and must be reset before it starts.
		// animScoreComplete is cleared so onHide can tell whether the count finished.
		currentTime=0;
		UI.instance.StartCoroutine(showScoreAnimate());
		animScoreComplete=false;
		GameBoardManager.Instance.clearItems();
	}
	
	/// <summary>
	/// Returns true, so the guard at the top of each handler lets every press through.
	/// </summary>
	private bool buttonActive
	{
		get {
			return true;
		}
	}
	
	private System.Collections.IEnumerator showScoreAnimate() {
		while(currentTime<=maxTime){
			// Quadratic ease-in of the round points onto the prior total, clamped to
			// 0..currentScore. Example: score 100, currentScore 50, currentTime 0.5 gives 0.25*50
			// = 12.5, truncated to 12, so 112 is shown.
			int currentAllScore=score+Mathf.Clamp((int)((currentTime/maxTime)*(currentTime/maxTime)*currentScore),0,currentScore);
			UIManager.Instance.panelTop.ScoreAll=currentAllScore;
			yield return new WaitForSeconds(deltaTime);
			currentTime+=deltaTime;
		}
		// After the loop the exact final total is written, because the stepped, truncated values
		// may stop short of score + currentScore.
		score+=currentScore;
		UIManager.Instance.panelTop.ScoreAll=score;
		animScoreComplete=true;
		yield return true;
	}
	
	/**
	 * onShow
	 */
	public override void onShow(bool instant)
	{
		restartPress=false;
    	menuPress=false;
    	UIManager.Instance.panelTop.ClockHide(0.3f);
		// Flags reset first so a flag left over from the last hide can't send this show's close to
		// the wrong dialog.
		Moving = true;
		
		// Scores and progress are filled before the slide begins, so the panel never moves in with
		// stale values.
		createScoresTable();
		updateProgress();
		
		if (!instant)
		{
			Moving=true;
			// When the slide ends, onShownAction clears the board items and chain labels.
			this.positionFromTo(0.3f, outOfScreenPos, onScreenPos, Easing.Linear.easeIn).onComplete+=delegate{onShownAction();};
			
			// Any earlier board tween is stopped before the position is read, so the saved
			// position and the new tween don't clash with a move still running.
			stopGameBoardTween();
			gameBoardPos=GameBoardManager.Instance.gameBoardItems.position;
			itemsMoveTween=new OTTweenX(GameBoardManager.Instance.gameBoardItems, 0.3f, OTEasing.Linear).TweenAdd(OTTweenX.TweenType.Position, new Vector2(-width,0));
		}
		else
			localPosition = onScreenPos;
		
		// Checked only while the connect button is visible. Logged in: connect is hidden and
		// share, invite and challenge are shown. Logged out: the reverse. Once connect is hidden,
		// the block is skipped on later shows.
		if(!buttonLogin.HiddenClipped){
			buttonLogin.HiddenClipped=ParseManager.UserLogged;
			loginButtonText.HiddenClipped=ParseManager.UserLogged;
			friendsTitleText.HiddenClipped=!ParseManager.UserLogged;
			shareButton.HiddenClipped=!ParseManager.UserLogged;
			shareButtonText.HiddenClipped=!ParseManager.UserLogged;
			inviteButton.HiddenClipped=!ParseManager.UserLogged;
			inviteButtonText.HiddenClipped=!ParseManager.UserLogged;
			challengeButton.HiddenClipped=!ParseManager.UserLogged;
			challengeButtonText.HiddenClipped=!ParseManager.UserLogged;
		}
		
	}
	
	private void updateProgress(){
		// Zen mode has no level progress, so the whole bar group is hidden and the badge shows the
		// Zen label instead of a level number.
		progressBkg.HiddenClipped=GameManager.Instance.ZenMode;
		progressBar.HiddenClipped=GameManager.Instance.ZenMode;
		progressPin.HiddenClipped=GameManager.Instance.ZenMode;
		levelProgressText.HiddenClipped=GameManager.Instance.ZenMode;
		if(!GameManager.Instance.ZenMode){
			// Progress is clamped to 0..1 so the bar can never grow past the background or go
			// negative.
			float progress=Mathf.Clamp01(GameManager.Instance.LevelProgress);
			UIUVRect uvFrame=_barOriginalUVframe;
			// Scaling the UV width by progress crops the texture to match the shortened bar
			// instead of squashing the whole image into it.
			uvFrame.uvDimensions.x*=progress;
			progressBar.uvFrame=uvFrame;
			progressBar.parentUIObject=progressBkg;
			progressBar.setSize(progress*_barOriginalWidth,progressBar.height);
			// The bar's centre is moved left by half the missing width so its left edge stays put.
			// Example: width 200 at progress 0.25 gives a 50 wide bar moved 75 left of centre.
			progressBar.pixelsFromCenter(0,-(int)((1.0f-progress)*_barOriginalWidth/2.0f));
			progressPin.parentUIObject=progressBkg;
			// The pin is centred on the bar's right end. With the example above, it lands at 50
			// minus half its own width from the left.
			progressPin.pixelsFromLeft((int)(progress*_barOriginalWidth-progressPin.width/2.0f));
			levelText.text=GameManager.Instance.Level.ToString();
			levelProgressText.text=GameManager.Instance.LevelProgressText;
		}else{
			levelText.text=LanguageManager.getText("ZEN");
		}
	}
	
	private void stopGameBoardTween()
	{
		// Guards against a tween that was never created or has already finished.
		if (itemsMoveTween!=null && itemsMoveTween.isRunning)
		{
			itemsMoveTween.Stop(true);
		}
	}

	protected override void onShownAction ()
	{
		GameBoardManager.Instance.clearItems();
		UIManager.Instance.chain.clearLabels();
		base.onShownAction ();
	}
	
	/**
	 * onHide
	 */
	public override bool onHide()
	{
		// Stops the score count-up by name before the totals are settled below.
		UI.instance.StopCoroutine("showScoreAnimate");
		// If the count-up was cut short, the round's points are added at once, so the top panel
		// ends on the same total as a finished count.
		if(!animScoreComplete){
			score+=currentScore;
			UIManager.Instance.panelTop.ScoreAll=score;
		}
		Moving = true;
		// Slides back to the off-screen spot; onHideAction runs only when this tween completes.
		this.positionFromTo(0.3f, onScreenPos, outOfScreenPos, Easing.Linear.easeIn).onComplete+=delegate{onHideAction();};
		
		stopGameBoardTween();
		// Restores the board items to the position saved in onShow, undoing the slide-aside tween.
		GameBoardManager.Instance.gameBoardItems.position=gameBoardPos;
		
		
		rateShow=GameManager.Instance.IsRateShow;
		
		return false;
	}
	
	protected override void onHideAction()
	{
		stopGameBoardTween();
		// The next dialog is opened only after the slide-out. A replay shows the rate dialog when
		// rateShow was set, and play-start otherwise.
		if(restartPress){
			
			if(rateShow){
				UIDialogsManager.Instance.showDialog(UIDialogsType.RATE);
			}else{
				UIDialogsManager.Instance.showDialog(UIDialogsType.PLAYSTART);
			}
			
			
		}
		
		// Checked separately from restartPress, so if both flags were set both dialogs would be
		// requested.
		if(menuPress){
			UIDialogsManager.Instance.showDialog(UIDialogsType.MAINMENU);
		}
		base.onHideAction();
	}

	private void createScoresTable()
	{
		// Prior total is coins minus this round's score, floored at 0, so the count-up can add the
		// round on top. Example: coins 300 and round 120 give score 180; coins 50 and round 120
		// give 0.
		score=GameManager.Instance.coins-GameManager.Instance.ScoreRound;
		if(score<0)score=0;
		currentScore=GameManager.Instance.ScoreRound;
		roundScoreText.text=GameManager.Instance.ModeName+" "+LanguageManager.getText("ROUND")+": "+GameManager.Instance.ScoreRound.ToString();
		bestScoreText.text=LanguageManager.getText("BEST")+" "+GameManager.Instance.ModeName+" "+ LanguageManager.getText("SCORE")+": "+ GameManager.Instance.ModeBestScore.ToString();
	}

	public override void updateLayout()
	{
		int halfbannerH=GameBoardManager.Instance.AdHalfHeight>0?0:AdManager.Instance.AdStandartHeight/2;
	}
	
	
	
}
