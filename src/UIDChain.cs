/*
 * Shows floating score numbers from a fixed pool of three labels. Each TScoreMove pairs a text
 * with a shadow copy; when started it is placed, fades in while rising by its own height, then
 * fades out and hides. scoreMove gives the score to the first idle label, or restarts label 0 when
 * all are busy, and clearLabels hides every running one.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIDChain : UIDialog {
    UISprite title;
    private List<TScoreMove> scoreLables = new List<TScoreMove>();
    private int maxScoreLables = 3;

    public UIDChain( UIToolkit pManager, UIToolkit pBkgManager) : base(pManager, pBkgManager) {
    }
    
    public override void onInitialize() {
        modal = false;
        
        // The title stays hidden and serves only as the parent that positions the labels;
        // updateLayout moves it by the ad half height.
        title = manager.addSprite("mainBtn.png", 0,0, (int)zIndex - 1);
        Definitions.resizeButton(title, ButtonBkgType.mainBtn);//indent default
        
        title.parentUIObject = this;
        
        title.pixelsFromCenter(0, 0);
        
        addChild(title);

        title.hidden = true;
        
        for (int i = 0; i < maxScoreLables; i++) {  
            scoreLables.Add(new TScoreMove(title, zIndex));
        }
    }
    
    /// <summary>
    /// Visibility is the busy flag, so a label is free again once its fade-out hides it.
    /// </summary>
    public void scoreMove(int score, Vector2 pos, Color color) {
        bool done = false;
        for (int i = 0; i < maxScoreLables; i++) {  
            if (!scoreLables[i].IsRunning) {
                scoreLables[i].scoreMove(score, pos, color);   
                done = true;
                break;
            }
        }
        if (!done) {//Запускаем движение занятой надписи
            scoreLables[0].scoreMove(score, pos, color);   
        }
    }
    
    public void clearLabels() {
        for (int i = 0; i < maxScoreLables; i++) {  
            if (scoreLables[i].IsRunning) {
                scoreLables[i].stop();   
            }
        }
    }
    

    public override void updateLayout() {
        title.pixelsFromCenter(-GameBoardManager.Instance.AdHalfHeight, 0);
    }

    

    public class TScoreMove {
        public UITextInstance scoreMoveText;
        public UITextInstance scoreMoveBkgText;
        
        private UIAnimation aniScoreText;
        private UIAnimation aniScoreFlyText;
        
        public TScoreMove(UISprite title, float zIndex) {
            // Text starts as a single space and hidden; the shadow is a child offset by 2,2
            // pixels.
            scoreMoveText = UIManager.Instance.uiText63.addTextInstance(" ", 0, 0, (int)zIndex - 2);
            scoreMoveText.parentUIObject = title;
            scoreMoveText.color = Definitions.COLORTEXT;
            scoreMoveText.pixelsFromCenter(0, 0);
            scoreMoveText.HiddenClipped = true;
            
            scoreMoveBkgText = UIManager.Instance.uiText63.addTextInstance(" ", 0, 0, (int)zIndex - 1);
            scoreMoveBkgText.parentUIObject = scoreMoveText;
            scoreMoveBkgText.color = Color.black;
            scoreMoveBkgText.pixelsFromCenter(2, 2);
            scoreMoveBkgText.HiddenClipped = true;
        }
        
        public void scoreMove(int score, Vector2 pos, Color color) {
            scoreMoveText.color = color;
            scoreMoveText.text = score.ToString();
            // pixelsFromCenter takes the vertical offset first, so pos.y is negated and passed
            // before pos.x.
            scoreMoveText.pixelsFromCenter((int)(-pos.y), (int)(pos.x));
            
            scoreMoveBkgText.color = UIManager.Instance.DarkTheme ? Color.white : Color.black;
            scoreMoveBkgText.text = score.ToString();
            
            // Stops any animation left from an earlier score without its callbacks, so both fields
            // are null below and a reused label starts over.
            onAniScoreTextComplete();
            scoreMoveText.HiddenClipped = false;
            scoreMoveBkgText.HiddenClipped = false;
            
            if (aniScoreText == null) {
                // Fades from half to full alpha over half a second while the rise runs for one
                // second.
                aniScoreText = scoreMoveText.alphaFromTo(1.0f / 2f, 1.0f / 2f, 1.0f, Easing.Quartic.easeOut);
                aniScoreText.onComplete = onAniScoreTextFadeInComplete;
            }
            
            if (aniScoreFlyText == null) {
                aniScoreFlyText = scoreMoveText.positionFromTo(1.0f, scoreMoveText.localPosition, new Vector3(scoreMoveText.localPosition.x, scoreMoveText.localPosition.y + scoreMoveText.height, scoreMoveText.localPosition.z), Easing.Sinusoidal.easeOut);
                // The end of the rise also goes through the fade-in handler, which replaces any
                // fade still running with a new fade-out.
                aniScoreFlyText.onComplete = onAniScoreTextFadeInComplete;
            }
        }
        
        /// <summary>
        /// Takes the field by ref so it is cleared after stopping; callOnComplete decides whether
        /// the stopped animation's handler runs.
        /// </summary>
        private void stopAni(ref UIAnimation ani, bool callOnComplete = true) {
            if (ani != null) {
                if (ani.running) {
                    ani.stop(true, callOnComplete);
                }
                ani = null;
            }
        }
        
        private void onAniScoreTextFadeInComplete() {
            stopAni(ref aniScoreText, false);
            if (aniScoreText == null) {
                // Fades from full to half alpha over half a second; its end hides the label.
                aniScoreText = scoreMoveText.alphaFromTo(1.0f / 2f, 1.0f, 1.0f / 2f, Easing.Quartic.easeIn);
                aniScoreText.onComplete = onAniScoreTextComplete;
            }
        }
        
        
        private void onAniScoreTextComplete() {
            scoreMoveText.HiddenClipped = true;
            scoreMoveBkgText.HiddenClipped = true;
            stopAni(ref aniScoreText, false);
            stopAni(ref aniScoreFlyText, false);
        }
        
        
        
        public bool IsRunning {get {return !scoreMoveText.HiddenClipped;}}
        public void stop() {
            onAniScoreTextComplete();
        }
    }//TScoreMove
}
