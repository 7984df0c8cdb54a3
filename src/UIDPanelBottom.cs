/*
 * Runs the bottom panel, which holds a row of super-hit slots and a zen icon and slides between
 * game mode and UI mode. Each slot is a nested UISuperButton that owns a button, a fill image
 * drawing charge progress, a ready image and a count text. A slot charges by elapsed time in a
 * coroutine, or by one step per move in moves mode, then flashes, shows the ready image and waits
 * for a tap that fires the hit and recharges. The panel builds the slots in onInitialize, passes
 * insert, reset, hide, pause and move calls to each slot, and saves or restores charge progress by
 * hit type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class UIDPanelBottom : UIDialog
{
    private UIStateButton zenIcon  = null;
    private UITextInstance zenLeftText  = null;
    private UITextInstance zenRightText = null;

    /// <summary>
    /// One slot. Its charge state is held by chargeAnimationOn, chargeAni and chargeRoutine, and
    /// the charged property reads all three.
    /// </summary>
    private class UISuperButton
    {
        private UISprite superHitImg      = null;
        private UISprite superHitImgReady = null;
        private UIButton superButton      = null;
        private TSuperHit superHit        = null;
        private UITextInstance superHitCountText = null;
        private UIAnimation chargeAni     = null;
        private Vector3 positionBut       = Vector3.zero;

        private string superHitImgId      = string.Empty;

        private bool updateButtonBkg = false;
        /// <summary>
        /// The charge length copied from the hit's Energy: seconds in time mode, moves in moves
        /// mode.
        /// </summary>
        public int chargeTime	= 0;
		private float maxTime  = 1.0f;
        private float deltaTime = (0.05f);
        private UIDialog parentDialog = null;

		private bool chargeAnimationOn = false;
		/// <summary>
		/// Charge progress so far, in the same unit as maxTime.
		/// </summary>
		private float currentTime = 0.0f;

		/// <summary>
		/// The fill image's full UV frame and height, saved on insert; progress scales them down,
		/// and stopChargedAni restores them.
		/// </summary>
		private UIUVRect _barOriginalUVframe;
        private float _barOriginalHeight;
        private bool _running = false;
        private bool hidden = false;
        // the charge coroutine running or waiting to start, which stopChargedAni stops
        private IEnumerator chargeRoutine = null;
		
		public string SuperHitImgId
		{
			get
			{
				return (Inserted) ? superHitImgId : string.Empty;
			}
		}

        /// <summary>
        /// Only the count text is built here; the button and images wait for a hit to be inserted.
        /// The method returns true whenever it runs, pos.x is the slot's offset from the panel
        /// centre, and pos.z is its depth.
        /// </summary>
        public bool init(UIDialog parent, Vector3 pos)
        {
			bool rturn = true;
            int zOrder = (int)pos.z;

            parentDialog = parent;
            positionBut = pos;

            superHitCountText = UIManager.Instance.uiText30.addTextInstance("10", 0, 0, zOrder-1);
            superHitCountText.color = Color.white;
            superHitCountText.hidden = true;
   
			return rturn;
        }

        public SuperHitType HitType
        {
            get
            {
                // MaxSuperHitType stands in for an empty slot, so IsSlotInserted(MaxSuperHitType)
                // matches empty slots.
                if (!Inserted || superHit == null)
                    return SuperHitType.MaxSuperHitType;
                return superHit.HitType;
            }
        }

        private void onSuperButton(UIButton sender)
        {
            if (superHitImg == null || superHit == null)
                return;
				
            // Taps during a charge, during the pending frame before one starts, or during the
            // ready flash are ignored.
            if (!charged) 
				return;

            // A successful activation starts the next charge right away.
            if (superHit.activate(true))
            {
                startCharge();
                return;
            }
        }

        public void updateCount()
        {
            if (superHitCountText != null && superHit != null)
            {
                superHitCountText.text = superHit.Count.ToString();
            }
        }

        public void updateMove()
        {
			// In moves mode each call is one move. With a chargeTime of 5, the first five calls
			// draw 0/5 to 4/5, and the fifth call also brings currentTime to 5 and starts the
			// flash. The flash clears chargeAnimationOn, so later calls do nothing.
			if (GameManager.Instance.MovesMode && !GameManager.Instance.TutorialActive)
			{
				if (chargeAnimationOn)
				{
				    updateProgress(currentTime);
					currentTime ++;
					if (currentTime >= maxTime)
						buttonChargedStartEffect();
				}
			}
		}
		
		/// <summary>
		/// Only the images are dropped; the button and the count text stay for the next insert. The
		/// method returns true whenever it runs.
		/// </summary>
		public bool clear()
		{
            stopChargedAni();
            if (superHitImg != null)
            {
                parentDialog.removeChild(superHitImg);
                superHitImg = null;
            }
            if (superHitImgReady != null)
            {
				parentDialog.removeChild(superHitImgReady);
                superHitImgReady = null;
            }
            return true;
		}

        public bool slotInsertSuperHit(SuperHitType superType)
        {
            bool rturn = false;

			superHit = SuperHitManager.Instance.getSuperHit (superType);
			
			// Old images are removed before the new hit is checked, so an unknown type or
			// MaxSuperHitType leaves the slot empty.
			if (superHitImg != null)
            {
                parentDialog.removeChild(superHitImg);
                superHitImg = null;
            }
            if (superHitImgReady != null)
            {
				parentDialog.removeChild(superHitImgReady);
                superHitImgReady = null;
            }
			
            if (superHit != null && superType != SuperHitType.MaxSuperHitType)
            {
                if (superButton != null)
                {
                    // superHitImg is already null here, so this call returns at once.
                    buttonChargedEndEffect();
                    // The existing button is rebuilt only when updateButtonBkg is set; otherwise
                    // it is reused with its current background.
                    if (updateButtonBkg)
                    {
                        superHitCountText.parentUIObject = null;
                        parentDialog.removeChild(superButton);
                        superButton = null;
                    }
                }

                if (superButton == null)
                {
                    superButton = UIButton.create(parentDialog.Manager, superHit.ImgBkgId, superHit.ImgBkgId, 0, 0, (int)parentDialog.zIndex-1);
                    Definitions.resizeButton(superButton, ButtonBkgType.superBtn);
                    if (superButton != null)
                    {
						superButton.touchPositionAnimate = false;
                        superButton.parentUIObject = parentDialog;
                        superButton.pixelsFromCenter(0, (int)(positionBut.x));
						superButton.hidden = false;
                        superButton.onTouchUp += onSuperButton;
						parentDialog.addChild(superButton);
						
                        // The count text moves onto the button, inset 15% of its size from the
                        // bottom-right corner.
                        superHitCountText.parentUIObject = superButton;
                        superHitCountText.hidden = false;
                        superHitCountText.pixelsFromBottomRight(
                            (int)(superButton.height*0.15f), 
                            (int)(superButton.width*0.15f)
                            );
                    }
                    else
                    {
                        rturn = false;
                        return rturn;
                    }
                }

				superHitImg = parentDialog.Manager.addSprite(superHit.ImgId, 0, 0, (int)(superButton.zIndex - 1));
                if (superHitImg != null)
				{
					superHitImgId = superHit.ImgId;
                    superHitImg.parentUIObject = superButton;
                    // The fill image is centred vertically in the button, and its full height and
                    // UV frame are recorded as the base that progress scales down.
                    superHitImg.pixelsFromBottom((int)((superButton.height - superHitImg.height)/2.0f));

                    _barOriginalHeight           = superHitImg.height;
		            _barOriginalUVframe          = superHitImg.uvFrame;

					chargeTime = superHit.Energy;
				}
				
                superHitImgReady = parentDialog.Manager.addSprite(superHit.ImgReadyId, 0, 0, (int)(superButton.zIndex - 1));
                if (superHitImgReady != null)
                {
                    superHitImgReady.parentUIObject = superButton;
                    superHitImgReady.pixelsFromBottom((int)((superButton.height - superHitImg.height)/2.0f));
                    superHitImgReady.HiddenClipped = true;
                    // The insert counts as a success only once the ready image exists, and only a
                    // success starts a charge.
                    rturn = true;
                }

				updateCount();
              }
              
              if (rturn && !GameManager.Instance.isGameOver)
				  startCharge();
                  
            return rturn;
        }

        public bool Inserted
        {
            get
            {
                return (superHitImg != null);
            }
        }
		
		public void rechargeSuperButton()
        {
            if (!Inserted || charged) 
                return;

            buttonChargedEndEffect();
        }
		
		public void startCharge()
        {
            if (hidden)
                return;

			updateCount();
            stopChargedAni();
            // The charge starts one frame later. Until then chargeRoutine is set, so charged reads
            // false and taps are ignored.
            UI.instance.StartCoroutine(chargeRoutine = chargeAnimateStart());            

        }

        private IEnumerator chargeAnimateStart()
        {
            yield return null;
			chargeRoutine = null;
			chargeAnimateStartAction();
            yield return null;
        }

        /// <summary>
        /// A negative value marks a slot that was not charging when saved, and it recharges from
        /// zero through reset. Otherwise the charge restarts and then jumps to the saved progress;
        /// in time mode the coroutine continues from the new currentTime on its next frame.
        /// </summary>
        public bool LoadRoundData(float value)
        {
            if(value <0 ){
                reset();
                return false;
            }
            updateCount();
            stopChargedAni();
			chargeAnimateStartAction();
            currentTime = value;
            updateProgress(currentTime);
    	    return true;
        }
        
        private void chargeAnimateStartAction()
		{
			// Time mode runs a coroutine, while moves mode only draws the empty bar and waits for
			// updateMove calls.
			maxTime = chargeTime;
        	currentTime = 0.0f;
        	chargeAnimationOn = true;

			superHitImg.HiddenClipped = false;
            superHitImgReady.HiddenClipped = true;
            
			if (!GameManager.Instance.MovesMode)
				UI.instance.StartCoroutine(chargeRoutine = chargeAnimate());
			else 
				updateProgress(0);
		}

		public float ChargingValue
        {
            get
            {
                if (chargeAnimationOn)
                    return currentTime;
                // -1 means no charge is in progress, either ready or empty, and SaveRoundData
                // stores it as such.
                return -1.0f;
            }
        }
        
		private void updateProgress(float runningTime)
		{
			// The bar fills only between 5% and 90% while charging. For example, 2 of 4 gives 0.5
			// × 0.9 = 0.45 of the UV height and of the sprite height, and 0 gives 0.05. It is
			// anchored at the full bar's bottom offset, so it grows upward.
			float newProgress = Mathf.Clamp01(runningTime / maxTime);
            newProgress *= 0.9f;
            float value = Mathf.Clamp(newProgress, 0.05f, 1.0f);

            UIUVRect tmp = _barOriginalUVframe;
            tmp.uvDimensions.y *= value;
            superHitImg.uvFrame = tmp;
            superHitImg.setSize(superHitImg.width, value*_barOriginalHeight);
            superHitImg.pixelsFromBottom((int)((superButton.height - _barOriginalHeight)/2.0f));
		}

		private IEnumerator chargeAnimate()
        {       
			// With a maxTime of zero or less, no progress is counted.
			if (maxTime>0)
			{
            	_running = true;
				while ( chargeAnimationOn && _running)
				{
					float currentFrameTime = Time.deltaTime;
					// Frames with a modal dialog or a tutorial showing do not count, and neither
					// does a frame of 0.15 s or longer, so a long stall cannot jump the bar
					// forward.
					if (UIDialogsManager.Instance.isModalDialogShown || GameManager.Instance.TutorialActive || currentFrameTime >= 0.15f)
					{
						yield return null;
					}
					else
					{
						float runningTime = currentTime + currentFrameTime; 
						currentTime = runningTime;
						
						if (runningTime <= maxTime)
						{
							updateProgress(runningTime);
							yield return null;
						}
						else
						{
							_running = false;
							// This path goes through stopChargedAni, which clears chargeRoutine
							// and ends this loop.
							buttonChargedStartEffect();
						}
					}
				}
			}
            yield return null;
        }

        private void buttonChargedStartEffect()
        {
            // The bar is first restored to full, and then a 0.2 s pulse toward red plays forward
            // and back before the ready state shows. While chargeAni is set, charged stays false.
            stopChargedAni();
            chargeAni = superHitImg.colorFromTo(0.2f, new Color(1, 1, 1), new Color(1, 0.3f, 0.3f), Easing.Sinusoidal.easeOut);
            chargeAni.autoreverse = true;
            chargeAni.onComplete = buttonChargedEndEffect;

            superHit.soundCharge();
        }

        private void buttonChargedEndEffect()
        {
            // a slot emptied for a new hit has no images left to reset
            if (superHitImg == null)
                return;
            stopChargedAni();

            superHitImg.scale = new Vector3(1, 1, 1);
            superHitImg.color = new Color(1, 1, 1);

            // The slot ends ready: the fill image is hidden, and the ready image shows unless the
            // slot is hidden.
            superHitImg.HiddenClipped = true;
            superHitImgReady.HiddenClipped = hidden?true:false;
        }

        private void stopChargedAni()
        {
            // Only a charge in progress needs the bar restored to its full UV frame and height.
            if (chargeAnimationOn)
			{
				superHitImg.uvFrame = _barOriginalUVframe;
                superHitImg.setSize(superHitImg.width, _barOriginalHeight);
                superHitImg.pixelsFromBottom((int)((superButton.height - _barOriginalHeight)/2.0f));
                
				chargeAnimationOn = false;
			}
			
            if (chargeAni != null)
            {
                chargeAni.stop(true, false);
                chargeAni = null;
            }
			
			// A pending chargeAnimateStart or a running chargeAnimate is stopped here.
			if (chargeRoutine != null)
				UI.instance.StopCoroutine(chargeRoutine);
			chargeRoutine = null;
            _running = false;
        }

        public bool charged
        {
            get
            {
                // An empty slot counts as charged.
                if (!Inserted)
                    return true;
                // Charged means no charge is pending and both the fill animation and the ready
                // flash have ended.
                return (!chargeAnimationOn && chargeAni == null && chargeRoutine == null);
            }
        }

        public void reset(bool instant = false)
        {
            if (Inserted)
            {
                // An instant reset jumps straight to ready, while the default restarts the charge
                // from zero.
                if (instant)
                    buttonChargedEndEffect();
                else
                    startCharge();
            }
        }

        public bool PausedCharge
        {
            get
            {
                // Only the ready flash is paused here. The fill coroutine is not touched; it
                // pauses itself while a modal dialog is shown.
                if (chargeAni != null)
                {
                    return chargeAni.Paused;
                }
                return false;
            }

            set
            {
                if (chargeAni != null)
                {
                    chargeAni.Paused = value;
                }
            }
        }

        public bool Hidden
        {
            get
            {
                return hidden && Inserted;
            }

            set
            {
                // Changing visibility stops any charge in progress and does not start a new one;
                // unhiding clears HiddenClipped on the fill image and the ready image alike.
                if (hidden != value)
                {
                    hidden = value;
                    if (Inserted)
                    {
                        stopChargedAni();
                        superHitImg.HiddenClipped = value;
                        superHitImgReady.HiddenClipped = value;
                        superButton.HiddenClipped = value;
                        superHitCountText.HiddenClipped = value;
                    }

                }
            }
        }
    }

    /// <summary>
    /// Slots are keyed 0 to SLOTSUPERCOUNT - 1, which IsSlotInserted indexes directly.
    /// </summary>
    private Dictionary<int, UISuperButton> superButtons = new Dictionary<int,UISuperButton>();
    public int SLOTSUPERCOUNT                           = 3;
    
    private bool GameMode     = true;
    private UIAnimation aniGameMode = null;

    public UIDPanelBottom(UIToolkit pManager, UIToolkit pBkgManager) : base(pManager, pBkgManager)
    {
    }

    public int ActiveSlotCount
    {
		get {
        	return SLOTSUPERCOUNT;
		}
	}

    public override void onInitialize()
    {
        modal = false;

        // Each slot gets an equal column, and its centre is offset from the panel centre. With a
        // width of 600 and three slots, the columns are 200 wide and the offsets are -200, 0 and
        // 200.
        int buttonWidth = (int)(width / SLOTSUPERCOUNT);
        int actualWidth = 0;
        for (int i = 0; i < SLOTSUPERCOUNT; i++)
        {
            addSuperButton(i, new Vector3(-(width/2f - (actualWidth + buttonWidth/2)), 0, zIndex - 1));
            actualWidth += buttonWidth;
        }
		
        string[] zenImgs = new string[] {"zen.png"};
        zenIcon = UIStateButton.create(manager, zenImgs, zenImgs, 0, 0, (int)zIndex-1);
        zenIcon.AutoUpdateStates = false;
        zenIcon.parentUIObject = this;
        zenIcon.onStateChange += onZenButton;
        zenIcon.positionCenter();
        addChild(zenIcon);
        
        zenLeftText = UIManager.Instance.uiText63.addTextInstance(LanguageManager.getText ("ZEN"), 0, 0, (int)zIndex-1);
        loc_texts.Add("ZEN", zenLeftText);
        zenLeftText.parentUIObject = zenIcon;
        zenLeftText.color = Color.black;
        // "ZEN" and "MODE" sit two icon widths to either side of the icon and stay hidden until
        // onGameMode shows them in zen mode.
        zenLeftText.pixelsFromRight((int)(2*(zenIcon.width)));
        zenLeftText.HiddenClipped = true;
        texts.Add(zenLeftText);
        
        zenRightText = UIManager.Instance.uiText63.addTextInstance(LanguageManager.getText ("MODE"), 0, 0, (int)zIndex-1);
        loc_texts.Add("MODE", zenRightText);
        zenRightText.parentUIObject = zenIcon;
        zenRightText.color = Color.black;
        zenRightText.pixelsFromLeft((int)(2*(zenIcon.width)));
        zenRightText.HiddenClipped = true;        
        texts.Add(zenRightText);

    }
    private void onZenButton(UIButton sender, int state)
    {
        // Tapping the zen icon opens the pause menu, but not once the game is over.
        if (!GameManager.Instance.isGameOver)
        {
            UIDialogsManager.Instance.showDialog(UIDialogsType.PAUSEMENU);
        }
		
    }
        
	public override void updateLayout()
	{
		if (Moving && aniGameMode != null && aniGameMode.running)
		    	aniGameMode.stop(true, true);
				
		// The panel takes half the height left after the board and the ad. For example, 1920 -
		// 1400 - 100 gives 420, and half of that is 210. Abs keeps the size positive.
		float heightBottom = Mathf.Abs( (UI.height - GameBoardManager.HalfBoard*2 - GameBoardManager.Instance.AdHeight) / 2);
		setSize(width, heightBottom);
		
		pixelsFromBottom(GameBoardManager.Instance.AdHeight);
        endUpdates();
        // The positions are recaptured after the resize, and the panel then snaps to the spot for
        // its current mode.
        afterFullInitialized();
		
		if (GameMode)
	        	localPosition = onScreenPos;
		else
			localPosition = outOfScreenPos;
	}
	
	override public void afterFullInitialized()
	{
        onScreenPos = new Vector3(localPosition.x, localPosition.y, localPosition.z);
        // The hidden spot is two panel heights lower on the y axis.
        outOfScreenPos = new Vector3(localPosition.x, localPosition.y - height*2, localPosition.z);
    }

    private bool addSuperButton(int num, Vector3 pos)
    {
        bool rturn = false;
        UISuperButton sb = new UISuperButton();
        if (sb.init(this, pos))
        {
            rturn = true;
            // Dictionary.Add throws if the same slot number is added twice.
            superButtons.Add(num, sb);
        }
        return rturn;
    }

    public void slotInsertSuperHit(int slotID, SuperHitType superHit)
    {
        // Unknown slot numbers are ignored.
        if (superButtons.ContainsKey(slotID))
        {
            superButtons[slotID].slotInsertSuperHit(superHit);
        }
    }

    public string SuperImgIDInSlot(int slotID)
    {
        if (superButtons.ContainsKey(slotID))
        {
            return superButtons[slotID].SuperHitImgId;
        }
		
		return string.Empty;
    }

    public bool IsSlotInserted(SuperHitType superHit)
    {
        for (int i = 0; i < SLOTSUPERCOUNT; i++)
        {
            if (superButtons[i].HitType == superHit)
            {
                return true;
            }
        }
        return false;
    }

	public void resetSuperHits(bool instant = false)
    {
        foreach (var d in superButtons)
        {
            d.Value.reset(instant);
        }
    }

    public void updateSuperHitsCount()
    {
        foreach (var d in superButtons)
        {
            d.Value.updateCount();
        }
    }

    public void updateSuperHitsHidden(bool hidden)
    {
        foreach (var d in superButtons)
        {
            d.Value.Hidden = hidden;
        }
    }

    public void updateSuperHitsMove()
    {
        foreach (var d in superButtons)
        {
            d.Value.updateMove();
        }
    }

    public bool Paused
    {
        set
        {
            foreach (var d in superButtons)
            {
                d.Value.PausedCharge = value;
            }
        }
    }

    public void ClearSlots()
    {
        foreach (var d in superButtons)
        {
            d.Value.clear();
        }
    }
     
    public void onGameMode(bool instant)
    {
        float time = 0.3f;
        // A call made while already in game mode does nothing, so the zen visibility below is set
        // only when entering.
        if (GameMode)
            return;
		
		GameMode = true;
		
		if (aniGameMode != null && aniGameMode.running)
	            aniGameMode.stop(true, true);
				
        if (instant)
        {
            localPosition = onScreenPos;
        }
        else
        {
        		Moving = true;
	        	aniGameMode = this.positionFromTo(time, outOfScreenPos, onScreenPos, Easing.Linear.easeIn);
	        	aniGameMode.onComplete += onChangeMode;
        }
		
		// In zen mode the zen icon and labels replace the slots; otherwise the slots show and the
		// zen items hide.
		if (GameManager.Instance.ZenMode)
		{
			zenIcon.HiddenClipped = false;
			zenLeftText.HiddenClipped = false;
			zenRightText.HiddenClipped = false;
			updateSuperHitsHidden(true);
		}
		else
		{
			zenIcon.HiddenClipped = true;
			zenLeftText.HiddenClipped = true;
			zenRightText.HiddenClipped = true;
			updateSuperHitsHidden(false);
		}
    }

    private void onChangeMode()
    {
        Moving = false;
        // This also clears the manager's ChangingMode flag at the end of each animated mode
        // change.
        UIManager.Instance.ChangingMode = false;
    }

    public void onUIMode(bool instant)
    {
        float time = 0.3f;
        // Leaving game mode only moves the panel; zen and slot visibility are left as they are.
        if (!GameMode)
            return;
		
		GameMode = false;
		
		if (aniGameMode != null && aniGameMode.running)
			aniGameMode.stop(true, true);
				
        if (instant)
        {
            localPosition = outOfScreenPos;
        }
        else
        {
        		Moving = true;
	        	aniGameMode = this.positionFromTo(time, onScreenPos, outOfScreenPos, Easing.Linear.easeIn);
	        	aniGameMode.onComplete += onChangeMode;
        }
    }
    
    public bool SaveRoundData(UserData.TRoundData rd)
    {
        foreach (var sh in superButtons)
        {
            // Progress is truncated to an int, so 3.7 s is saved as 3, and a slot that is not
            // charging saves -1. Empty slots are saved under MaxSuperHitType.
            rd.setSuperHitPercent(sh.Value.HitType, (int)sh.Value.ChargingValue);
        }
        return true;
    }

    public bool LoadRoundData(UserData.TRoundData rd)
    {
        foreach (var sh in superButtons)
        {
            // Each slot reads back its own hit type's value; a negative value restarts that slot's
            // charge from zero.
            float value = rd.getSuperHitPercent(sh.Value.HitType);
            sh.Value.LoadRoundData(value);
        }
        return true;
    }
}
