/*
 * Dims the screen with a full-size near-black sprite at 80% alpha that fades in over 0.4 s and out
 * over 0.3 s. onHide sets Moving and returns false; the base hide action runs later from the
 * fade-out callback, where Moving is cleared.
 */
using UnityEngine;


public class UIDFade : UIDialog {
    float alphaBkg = 0.80f;

    public UIDFade( UIToolkit pManager, UIToolkit pBkgManager) : base(pManager, pBkgManager) {
    }
    
    public override void onInitialize() {
        background = UIManager.Instance.UIFade.addSprite("white.png", 0,0, (int)zIndex, true);
        background.setSize(width, height);
        background.color = new Color(10.0f / 255.0f, 10.0f / 255.0f, 10.0f / 255.0f, alphaBkg);
        background.parentUIObject = this;
        
        background.positionCenter();
        
        addChild(background);
    }
    
    public override void afterFullInitialized() {
           
    }
    
    public override void onShow(bool instant) {
        float t = 0.4f;
        // onShownAction runs only when the fade-in completes.
        UIAnimation ani = background.alphaFromTo(t, 0, alphaBkg, Easing.Quartic.easeOut); 
        ani.onComplete += () =>  {
            onShownAction();
        };
    }
    
    public override bool onHide() {
        Moving = true;
        float t = 0.3f;
        UIAnimation ani = background.alphaFromTo(t, alphaBkg, 0, Easing.Quartic.easeIn);
        ani.onComplete += () =>  {
            onHideAction();
        };
        return false;
    }    
    
    protected override void onHideAction() {
        Moving = false;
        base.onHideAction();        
    }
}
