/*
 * Builds and runs the in-game top HUD: the time or moves counter, the score, the level number, a
 * level progress bar with a pin, and a pause button. onInitialize creates every widget and parents
 * it to this panel. updateLayout sizes the panel to the space above the board, then
 * afterFullInitialized records the on-screen and off-screen positions. Gameplay code feeds values
 * through the write-only properties, which refresh the text and start short pulse or fade
 * animations. Each animation's completion callback clears its field, so the next call can create a
 * fresh animation. onGameMode and onUIMode slide the panel between the two recorded positions.
 */
using UnityEngine;

public class UIDPanelTop : UIDialog
{
	#region constants

	#endregion
	
	#region members

	//time and score
	public UITextInstance timeText;
	public UIButton timeMini;
	public UIButton scoreMini;
	public UITextInstance scoreText;
	
	//all score
	private UISprite scoreAllMini;
	private UITextInstance scoreAllText;
	
	//time add
	public UITextInstance timeAddText;

	//score2x
	public UITextInstance score2XText;
	
	//level
	public UITextInstance levelText;
	public UIButton pauseButton;
	
	//moon
	private UIButton moonSprite;

	//progress bar
	private UISprite progressBkg;
	private UISprite progressBar;
	private UISprite progressPin;
	
	/// <summary>
	/// Captured once in onInitialize, while the bar is still full. LevelProgress scales from these
	/// values, so they must keep describing the whole bar.
	/// </summary>
	private float _barOriginalWidth;
	private UIUVRect _barOriginalUVframe;
	
	//time off ani
	private UIAnimation aniTimeOff;
	
	//seconds round
	private int seconds;

	//time add ani
	private UIAnimation aniTimeAdd;
	private UIAnimation aniTimeTextAdd;
	
	//score 2x ani
	private UIAnimation ani2XTextAdd;
	
	//game mode ani
	private UIAnimation aniGameMode;

	//hidden positions
	private Vector3 onScreenPosTime = new Vector3(0, 0, 0);
	private Vector3 outOfScreenPosTime = new Vector3(0, 0, 0);
	private Vector3 onScreenPosScore = new Vector3(0, 0, 0);
	private Vector3 outOfScreenPosScore = new Vector3(0, 0, 0);
	private Vector3 onScreenPosCoinAll = new Vector3(0, 0, 0);
	private Vector3 outOfScreenPosCoinAll = new Vector3(0, 0, 0);
	
	//menu
	private bool GameMode = true;

	//setup
	public UIDPanelTop(UIToolkit pManager, UIToolkit pBkgManager) : base(pManager, pBkgManager) { }

	#endregion

	#region standard methods

	
	public override void onInitialize() 
	{
		modal = false;

		//mini score time
		timeMini = UIButton.create(manager, "scoreBkg.png", "scoreBkg.png", 0, 0, (int)zIndex - 1);
		Definitions.resizeButton(timeMini, ButtonBkgType.scoreBkg);
		timeMini.parentUIObject = this;
		timeMini.pixelsFromTopLeft((int)(timeMini.height * 0.2f), (int)(timeMini.width * 0.04f));
		// The time box, score box, level box and pause button all share onPauseButton, so touching
		// any of them opens the pause menu.
		timeMini.onTouchUp += onPauseButton;
		addChild(timeMini);

		timeText = UIManager.Instance.uiTextM.addTextInstance(LanguageManager.getText("TIME") + "\n 0", 0, 0, (int)zIndex - 4);
		loc_texts.Add("TIME", timeText);
		timeText.parentUIObject = timeMini;
		timeText.color = Definitions.COLORTEXT;
		timeText.pixelsFromCenter((int)(timeMini.height * 0.03f), 0);
		timeText.alignMode = UITextAlignMode.Center;
		texts.Add(timeText);

		//time add
		timeAddText = UIManager.Instance.uiTextM.addTextInstance(" ", 0, 0, (int)zIndex - 4);
		timeAddText.parentUIObject = timeMini;
		timeAddText.color = Definitions.COLORTEXT;
		timeAddText.pixelsFromCenter((int)(timeMini.height * 0.75f), (int)(timeMini.width * 0.2f));
		// Starts hidden. addedTime reveals it, and the end of its fade hides it again.
		timeAddText.HiddenClipped = true;
		texts.Add(timeAddText);

		//mini score
		scoreMini = UIButton.create(manager, "scoreBkg.png", "scoreBkg.png", 0, 0, (int)zIndex - 1);
		Definitions.resizeButton(scoreMini, ButtonBkgType.scoreBkg);
		scoreMini.parentUIObject = this;
		scoreMini.pixelsFromTop((int)(timeMini.height * 0.2f));
		scoreMini.onTouchUp += onPauseButton;
		addChild(scoreMini);
		
		scoreText = UIManager.Instance.uiTextM.addTextInstance(LanguageManager.getText("SCORE") + "\n 0", 0, 0, (int)zIndex - 2);
		loc_texts.Add("SCORE", scoreText);
		scoreText.parentUIObject = scoreMini;
		scoreText.color = Definitions.COLORTEXT;
		scoreText.pixelsFromCenter((int)(scoreMini.height * 0.03f), 0);
		scoreText.alignMode = UITextAlignMode.Center;
		texts.Add(scoreText);

		//score2x
		score2XText = UIManager.Instance.uiTextM.addTextInstance("x2", 0, 0, (int)zIndex - 4);
		score2XText.parentUIObject = scoreMini;
		score2XText.scale = new Vector3(0.8f, 0.8f, 1);
		score2XText.color = Definitions.COLORTEXT;
		score2XText.pixelsFromCenter((int)(scoreMini.height * 0.75f), (int)(scoreMini.width * 0.2f));
		score2XText.HiddenClipped = true;
		texts.Add(score2XText);

		//moon
		moonSprite = UIButton.create(manager, "scoreBkg.png", "scoreBkg.png", 0, 0, (int)zIndex - 2);
		Definitions.resizeButton(moonSprite, ButtonBkgType.scoreBkg);
		moonSprite.parentUIObject = this;
		moonSprite.pixelsFromTopRight((int)(moonSprite.height * 0.2f), (int)(moonSprite.width * 0.04f));
		moonSprite.onTouchUp += onPauseButton;
		addChild(moonSprite);

		//level texts
		levelText = UIManager.Instance.uiTextButton.addTextInstance("1", 0, 0, (int)zIndex - 4);
		levelText.parentUIObject = moonSprite;
		levelText.color = Definitions.COLORTEXT;
		levelText.pixelsFromCenter((int)(moonSprite.height * 0.03f), 0);
		levelText.alignMode = UITextAlignMode.Center;
		texts.Add(levelText);

		//progress line stuff
		float upDown = ((float)UI.height / (float)UI.width > 1.6f) ? 1.2f : 0.7f;
		progressBkg = manager.addSprite("levelLineBkg.png", 0, 0, (int)zIndex - 2);
		progressBkg.parentUIObject = this;
		progressBkg.pixelsFromBottom((int)(progressBkg.height*upDown));
		addChild(progressBkg);

		progressBar = manager.addSprite("levelLine.png", 0, 0, (int)zIndex - 3);
		progressBar.parentUIObject = progressBkg;
		progressBar.pixelsFromCenter(0, 0);
		addChild(progressBar);

		_barOriginalWidth = progressBar.width;
		_barOriginalUVframe = progressBar.uvFrame;

		progressPin = manager.addSprite("levelPin.png", 0, 0, (int)zIndex - 4);
		progressPin.parentUIObject = progressBkg;
		progressPin.pixelsFromLeft(0);
		addChild(progressPin);
		
		pauseButton = UIButton.create(manager, "pauseBtn.png", "pauseBtn.png", 0, 0, (int)zIndex - 1);
		pauseButton.parentUIObject = progressBkg;
		// The offset is one full button width and negative, so the button sits outside the
		// background's right edge rather than inside it.
		pauseButton.pixelsFromRight((int)-(pauseButton.width*1.0f));
		pauseButton.onTouchUp += onPauseButton;
		addChild(pauseButton);
	}

	private void onPauseButton(UIButton sender)
	{

		// Pause requests are ignored once the game is over.
		if (!GameManager.Instance.isGameOver) {
			UIDialogsManager.Instance.showDialog(UIDialogsType.PAUSEMENU);
		}
	}

	private void onAddCoinsButton(UIButton sender)
	{
	}
	
	public override void updateLayout()
	{
		// A relayout during a slide finishes the tween, with its end callback, so it cannot
		// overwrite the position set below.
		if (Moving && aniGameMode != null && aniGameMode.running) {
			aniGameMode.stop(true, true);
		}
		
		// The panel takes half of the height left over after the board and the ad strip. For
		// example, (1920 - 2*700 - 100)/2 = 210. Abs keeps the size positive if the board plus the
		// ad exceed the screen.
		float heightPanel = Mathf.Abs((UI.height - (GameBoardManager.HalfBoard*2) - GameBoardManager.Instance.AdHeight)/2);
		setSize(width, heightPanel);
		endUpdates();

		pixelsFromTop(0);

		// Must run after pixelsFromTop, because the on-screen and off-screen positions are derived
		// from the freshly aligned localPosition.
		afterFullInitialized();

		if (GameMode) {
			localPosition = onScreenPos;
		} else {
			localPosition = outOfScreenPos;
		}
     }

	public override void afterFullInitialized()
	{
		onScreenPos = new Vector3(localPosition.x, localPosition.y, localPosition.z);
		// The hidden position is the visible one moved along y by twice the panel height, which is
		// far enough to clear the panel's own size.
		outOfScreenPos = new Vector3(localPosition.x, localPosition.y + (height*2), localPosition.z);
	}
	
	public void ClockHide(float time)
	{
			
	}
	
	public void ClockShow(float time)
	{
	
	}

	public int ScoreRound 
	{
		set
		{
			scoreText.text = LanguageManager.getText("SCORE") + "\n " + value.ToString();
		}
	}

	public float LevelProgress
	{
		set
		{
			// In zen mode the bar is not updated at all. onGameMode also hides the bar, the pin
			// and the level widgets in that mode.
			if (!GameManager.Instance.ZenMode) {
				float progress = Mathf.Clamp01(value);
				
				//clone otherwise original is gone
				UIUVRect localUV = _barOriginalUVframe;
				
				// The UV width is trimmed by the same factor as the sprite width, so the texture
				// is cropped rather than squashed. The pixelsFromCenter shift then keeps the bar's
				// left edge fixed. For example, with W=400 and progress=0.25, the width is 100 and
				// the x offset is -150, so the bar spans from -200 to -100 around the background
				// centre.
				localUV.uvDimensions.x = localUV.uvDimensions.x * progress;
				
				progressBar.uvFrame = localUV;
				progressBar.parentUIObject = progressBkg;
				progressBar.setSize(progress * _barOriginalWidth, progressBar.height);
				progressBar.pixelsFromCenter(0, -(int)((1.0f - progress) * _barOriginalWidth / 2));
				
				progressPin.parentUIObject = progressBkg;
				// Centres the pin on the bar's right end. With W=400, progress=0.25 and a 20 px
				// pin, the pin sits 90 px from the left.
				progressPin.pixelsFromLeft((int)(progress * _barOriginalWidth - (progressPin.width/2)) );
				levelText.text = LanguageManager.getText("LEVEL") + "\n " + GameManager.Instance.Level.ToString();
			}
		}
	}

	public int ScoreAll
	{
		set
		{
		}
	}
	
	private void stopAnis()
	{
		stopAni(ref aniTimeAdd);
		stopAni(ref aniTimeTextAdd);
		stopAni(ref ani2XTextAdd);
	}
	
	/// <summary>
	/// Takes the field by ref so that the caller's field is nulled, and a later null check can
	/// create a new animation.
	/// </summary>
	private void stopAni(ref UIAnimation ani)
	{
		if (ani != null) {
			ani.stop(true, true);
			ani = null;
		}
	}

	private bool TimeOff
	{
		get{
			// True only from 1 to 5 inclusive. Zero counts as not running low.
			return (seconds <= 5 && seconds != 0);
		}
	}

	public int TimeRound 
	{
		set
		{
			// Out-of-range input is pinned: -3 shows 0, and 5000 shows 1000.
			seconds = Mathf.Clamp(value, 0, 1000);
			// The same counter is shown with a moves label in moves mode and a time label
			// otherwise.
			if (!GameManager.Instance.MovesMode) {
				timeText.text = LanguageManager.getText("TIME") + "\n " + seconds.ToString();
			} else {
				timeText.text = LanguageManager.getText("MOVES") + "\n " + seconds.ToString();
			}

			// Values above 15 and values from 6 to 15 both get the theme colour. Values from 1 to
			// 5 turn red. 0 fails TimeOff, so it falls into the second branch and also gets the
			// theme colour.
			if (seconds > 15)
			{
				if (UIManager.Instance.DarkTheme) {
					timeText.color = Definitions.COLORDARKTEXT;
				} else {
					timeText.color = Definitions.COLORTEXT;
				}

			} else if (!TimeOff) {

				if (UIManager.Instance.DarkTheme) {
					timeText.color = Definitions.COLORDARKTEXT;
				} else {
					timeText.color = Definitions.COLORTEXT;
				}

			} else {
				
				timeText.color = Color.red;
				
			}
		}
	}
	
	public int addedTime
	{
		set
		{
			// A new scale pulse is made only when none is pending, so repeated adds within the 0.3
			// s pulse do not restart it.
			if (aniTimeAdd == null)
			{
				aniTimeAdd = timeText.scaleFromTo(.3f, new Vector3(1, 1, 1), new Vector3(1.05f, 1.05f, 1), Easing.Sinusoidal.easeInOut);
				aniTimeAdd.autoreverse = true;
				aniTimeAdd.onComplete = onAniTimeAddComplete;
			}


			// stopAni nulls the field, so the check below always passes here. Each add therefore
			// restarts the "+N" fade from the beginning.
			stopAni(ref aniTimeTextAdd);
			
			if (aniTimeTextAdd == null)
			{
				aniTimeTextAdd = timeAddText.alphaFromTo(.3f, 0.5f, 1f, Easing.Sinusoidal.easeOut);
				aniTimeTextAdd.autoreverse = true;
				aniTimeTextAdd.onComplete = onAniTimeTextAddComplete;
			}
			
			timeAddText.text = "+" + value.ToString();
			
			timeAddText.HiddenClipped = false;
		}
	}
	
	private void onAniTimeAddComplete()
	{
		aniTimeAdd = null;
	}
	
	private void onAniTimeTextAddComplete()
	{
		timeAddText.HiddenClipped = true;
		
		aniTimeTextAdd = null;
	}
	
	public bool score2X
	{
		set
		{
			// Only true starts the flash. Hiding is left to onAni2XTextAddComplete.
			if (!value) {
				return;
			}
			
			stopAni(ref ani2XTextAdd);
			
			if (ani2XTextAdd == null)
			{
				ani2XTextAdd = score2XText.alphaFromTo(.3f, 0.5f, 1f, Easing.Sinusoidal.easeOut);
				ani2XTextAdd.autoreverse = true;
				ani2XTextAdd.onComplete = onAni2XTextAddComplete;
			}
			

			score2XText.HiddenClipped = false;
		}
	}
	
	private void onAni2XTextAddComplete()
	{
		score2XText.HiddenClipped = true;
		
		ani2XTextAdd = null;
	}

	private void startTimeOffAni()
	{
		if (aniTimeOff == null)
		{
			// The time box grows to 1.3x and autoreverses. onAniComplete starts the pulse again
			// while TimeOff holds, which makes the pulse loop until the time leaves the 1..5
			// range.
			aniTimeOff = timeMini.scaleFromTo(.4f, new Vector3(1, 1, 1), new Vector3(1.3f, 1.3f, 1.3f), Easing.Sinusoidal.easeInOut);
			aniTimeOff.autoreverse = true;
			aniTimeOff.onComplete = onAniComplete;
		}
	}
	
	private void onAniComplete()
	{
		stopTimeOffAni();
		
		if (TimeOff)
		{
			startTimeOffAni();
		}
	}
	
	private void stopTimeOffAni()
	{
		if (aniTimeOff != null)
		{
			aniTimeOff.stop();
			aniTimeOff = null;
			
			// Restores the normal size, because a pulse stopped midway would leave the box
			// enlarged.
			timeMini.scale = new Vector3(1, 1, 1);
		}
	}


	#endregion

	#region menu

	public void onGameMode(bool instant)
	{
		// Zen visibility is applied on every call, even when the early return below skips the
		// slide.
		progressBkg.HiddenClipped = GameManager.Instance.ZenMode;
		progressBar.HiddenClipped = GameManager.Instance.ZenMode;
		levelText.HiddenClipped = GameManager.Instance.ZenMode;
		moonSprite.HiddenClipped = GameManager.Instance.ZenMode;
		progressPin.HiddenClipped = GameManager.Instance.ZenMode;
		
		float time = 0.3f;
		
		//in game
		if (GameMode) { return; }
		GameMode = true;
		
		// Stops any slide still in progress so that two position tweens do not fight over the
		// panel.
		if (aniGameMode != null && aniGameMode.running) {
			aniGameMode.stop();
		}
		
		if (instant)
		{
			localPosition = onScreenPos;
		}
		else
		{
			// onChangeMode runs at the end of the slide. It clears Moving and the manager's
			// ChangingMode flag, and stops the time and x2 animations.
			aniGameMode = this.positionFromTo(time, outOfScreenPos, onScreenPos, Easing.Linear.easeIn);
			aniGameMode.onComplete += onChangeMode;
			
			Moving = true;
		}
	}
	
	private void onChangeMode()
	{
		UIManager.Instance.ChangingMode = false;
		
		Moving = false;
		stopAnis();
	}

	/// <summary>
	/// Mirrors onGameMode but slides the panel out, and it leaves the zen visibility untouched.
	/// </summary>
	public void onUIMode(bool instant)
	{
		float time = 0.3f;
		
		//out game
		if (!GameMode) { return; }
		GameMode = false;
		
		if (aniGameMode != null && aniGameMode.running) {
			aniGameMode.stop();
		}
		
		if (instant)
		{
			localPosition = outOfScreenPos;
		}
		else
		{
			aniGameMode = this.positionFromTo(time, onScreenPos, outOfScreenPos, Easing.Linear.easeIn);
			aniGameMode.onComplete += onChangeMode;
			
			Moving = true;	
		}
	}
	#endregion
}
