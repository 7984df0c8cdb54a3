/*
 * Draws the board background as two full-screen copies of one sprite, one on the background
 * toolkit and one on the black toolkit, and shows only the copy matching the current theme.
 * Touches on the board are forwarded to GameBoardManager.
 */
using UnityEngine;

public class UIDGameBoard : UIDialog {
    UISprite gameBoardWhite;
    UISprite gameBoardBlack;

    public UIDGameBoard( UIToolkit pManager, UIToolkit pBkgManager) : base(pManager, pBkgManager) {
    }
    
    public override void onInitialize() {
        gameBoardWhite = bkgManager.addSprite("gameBoard.png", 0,0, (int)zIndex);
        gameBoardWhite.setSize(UI.width, UI.height);
        gameBoardWhite.parentUIObject = this;
        
        gameBoardWhite.positionCenter();
        
        addChild(gameBoardWhite);

        gameBoardBlack = UIManager.Instance.bkgBlackToolkit.addSprite("gameBoard.png", 0,0, (int)zIndex);
        gameBoardBlack.setSize(UI.width, UI.height);
        gameBoardBlack.parentUIObject = this;
        
        gameBoardBlack.positionCenter();
        
        addChild(gameBoardBlack);

        this.modal = false;
    }
    
    public override void onTouchBegan (UITouchWrapper touch, Vector2 touchPos) {
        GameBoardManager.Instance.onTouchGameBoard(true);
    }
    
    /// <summary>
    /// After each call exactly one of the two copies is visible.
    /// </summary>
    public override void onThemeChanged() {
        if (UIManager.Instance.DarkTheme) {
            gameBoardWhite.hidden = true;
            gameBoardBlack.hidden = false;
        } else {
            gameBoardWhite.hidden = false;
            gameBoardBlack.hidden = true;
        }
    }
    

}
