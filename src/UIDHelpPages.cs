/*
 * Builds an eleven-page tutorial dialog that scrolls horizontally, one page at a time, and tracks
 * which page is shown. onInitialize creates each page as a tinted, square window sprite with child
 * sprites and localized texts, then sets MaxScrollPage and sizes the dialog to one window. The
 * arrow handlers, setHelpPage and getPageToScroll all share ScrollPage and prevScrollPosition, and
 * each path that changes the page also refreshes prevScrollPosition. onTouchMoved drags the
 * content and slows it down past the ends. getPageToScroll then picks the page to settle on and
 * calls help.updateArrows, so help must be assigned before any drag ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDHelpPages:UIDialog
{
	/// <summary>
	/// Absolute scroll offset of the page last settled on. getPageToScroll measures a drag against
	/// it, and every page change stores Mathf.Abs(getScrollPagePosition(ScrollPage)) here.
	/// </summary>
	private int prevScrollPosition;

	
	/// <summary>
	/// One-based page number for display: ScrollPage 0 gives 1 and the last page, 10, gives 11.
	/// </summary>
	public int CurrentPage
	{
		get{return ScrollPage+1;}
	}
	
	/// <summary>
	/// One-based page count. It is 11 once onInitialize has set MaxScrollPage to 10, and 1 before
	/// that, since the int field starts at 0.
	/// </summary>
	public int MaxPage
	{
		get{return MaxScrollPage + 1;}
	}
	
	/// <summary>
	/// Zero-based index of the page shown. The arrow handlers, setHelpPage and getPageToScroll keep
	/// it within 0..MaxScrollPage.
	/// </summary>
	private int ScrollPage;
	/// <summary>
	/// Last valid page index. onInitialize sets it to 10, matching the eleven window sprites it
	/// adds with addChild.
	/// </summary>
	private int MaxScrollPage;

	/// <summary>
	/// getPageToScroll calls updateArrows on this after every settle with no null check, so it must
	/// be set before the first drag ends.
	/// </summary>
	public UIDHelp help;
	
	/// <summary>
	/// Only hands both toolkits to the base dialog; all page content is built in onInitialize.
	/// </summary>
	public UIDHelpPages (UIToolkit pManager,UIToolkit pBkgManager) : base(pManager, pBkgManager)
	{
		
	}
	
    /// <summary>
    /// Sets the container to a horizontal, scrollable, paged layout with child clipping off and
    /// touches outside the frame enabled; nothing is created here.
    /// </summary>
    public override void onPreInitialize()
    {
        layoutType = UILayoutType.HORIZONTAL;
        scrollableContainer = true;
        pagingEnabled = true;
        isClippingChild = false;
        isTouchOutsideFrame = true;
    }
	
	/// <summary>
	/// Each page is a window sprite sized 640 by 640 times UI.scaleUI and attached with addChild,
	/// in order from page 0 to page 10. Decorations and texts only get parentUIObject set to their
	/// window, so they are placed relative to it. Each text goes into texts and into loc_texts
	/// under its own key.
	/// </summary>
	public override void onInitialize()
	{	
		/*****************page 0****************/
        UISprite window = UIManager.Instance.uiToolkit.addSprite("window.png", 0, 0, zIndex);
        // All eleven windows get this same size, so later offsets taken from one window's width or
        // height match every page.
        window.setSize(640 * UI.scaleUI, 640 * UI.scaleUI);
		// Grey tint of 128 in each channel, converted to the 0..1 range that Color expects.
		window.color = new Color(128.0f / 255.0f, 128.0f / 255.0f, 128.0f / 255.0f);
        window.parentUIObject = this;
        addChild(window);
		
		// Headings use the uiText63 text manager, while body texts use uiTextM.
		UITextInstance welcome = UIManager.Instance.uiText63.addTextInstance(LanguageManager.getText("WELCOME"), 0f, 0f, zIndex - 1);
        loc_texts.Add("WELCOME", welcome); welcome.parentUIObject = window;		
		welcome.color = Definitions.COLORTEXT;
        // Offsets are fractions of the window height; at scaleUI 1 the window is 640 high, so 0.10
        // places the heading 64 px from the top.
        welcome.pixelsFromTop((int)(window.height * 0.10f));		
		texts.Add(welcome);	
		
		
		// The icon sits at zIndex - 12, a larger offset than the texts at zIndex - 1, so the two
		// draw at different depths.
		UISprite aPlayer = this.manager.addSprite("icon144.png", 0, 0, zIndex - 12);
        aPlayer.parentUIObject = window;
		aPlayer.pixelsFromTop((int)(window.height * 0.3f));			
		
		UITextInstance TUT_TEXT0 = UIManager.Instance.uiTextM.addTextInstance(LanguageManager.getText("TUT_TEXT0"), 0f, 0f, zIndex - 1);
        loc_texts.Add("TUT_TEXT0", TUT_TEXT0); TUT_TEXT0.parentUIObject = window;
        TUT_TEXT0.color = Definitions.COLORTEXT;
        // Places the body text 67% down the window, about 428 px at scaleUI 1, below the icon
        // placed at 30%.
        TUT_TEXT0.pixelsFromTop((int)(window.height * 0.67f));		
		texts.Add(TUT_TEXT0);			
		
		/*****************************end of page 0**********************************/
		
		/*****************page 1****************/	
        UISprite window1 = UIManager.Instance.uiToolkit.addSprite("window.png", 0, 0, zIndex);
        window1.setSize(640 * UI.scaleUI, 640 * UI.scaleUI);
		window1.color = new Color(199.0f / 255.0f, 18.0f / 255.0f, 16.0f / 255.0f);
        window1.parentUIObject = this;
        addChild(window1);	
		
		//add SPORTS HUD		
		int xLeft = (int)(window1.width * 0.23f);
		int yTop = (int)(window1.height * 0.10f);

		UISprite red = this.manager.addSprite("red.png", 0, 0, zIndex - 1);
		// The first tile's size sets the whole grid. The column pitch is redWidth + gap, which is
		// 1.2 times the width, and the second row starts 1.2 tile heights lower. For an 80 px
		// tile, gap = 16, columns fall at xLeft, +96 and +192, and yDown = 64 + 96 = 160.
		int redWidth = (int)red.width;
		int gap = (int)(red.width * 0.20f);
		int yDown = yTop + (int)(red.height*1.2f);

		red.parentUIObject = window1;
		red.pixelsFromTopLeft(yTop, xLeft);
		
		// Second column of the top row: xLeft + redWidth + gap.
		UISprite red2 = this.manager.addSprite("red.png", 0, 0, zIndex - 1);
		red2.parentUIObject = window1;
		red2.pixelsFromTopLeft(yTop, xLeft + redWidth + gap);				
		
		UISprite green = this.manager.addSprite("green.png", 0, 0, zIndex - 1);
		green.parentUIObject = window1;
		green.pixelsFromTopLeft(yTop, xLeft + 2*(redWidth + gap));	
		
		
		
		// Bottom row: the same three column offsets at yDown.
		UISprite yellow = this.manager.addSprite("yellow.png", 0, 0, zIndex - 1);
		yellow.parentUIObject = window1;
		yellow.pixelsFromTopLeft(yDown, xLeft);	
		
		UISprite blue = this.manager.addSprite("blue..png", 0, 0, zIndex - 1);
		blue.parentUIObject = window1;
		blue.pixelsFromTopLeft(yDown, xLeft + redWidth + gap);	
		
		UISprite magenta = this.manager.addSprite("magenta.png", 0, 0, zIndex - 1);
		magenta.parentUIObject = window1;
		magenta.pixelsFromTopLeft(yDown, xLeft + 2*(redWidth + gap));					
		
		UISprite lines11 = this.manager.addSprite("line.png", 0, 0, zIndex);
        // A line sprite stretched ten times along x, tinted to match the page. It is set between
        // the two rows at yTop + (yDown - yTop) / 2.5, which is 64 + 38 = 102 with the numbers
        // above, starting half a tile in.
        lines11.color = UnityEngine.Color.red; lines11.scale = new UnityEngine.Vector3(10, 1, 1);	
		lines11.parentUIObject = window1;
		lines11.pixelsFromTopLeft(yTop + (int)((yDown - yTop) / 2.5f), xLeft + (int)(redWidth * 0.5f));	
		


		
		UISprite finger = this.manager.addSprite("finger.png", 0, 0, zIndex - 10);
        finger.parentUIObject = window1;
        // Offset from the window centre by -17% of height and +10% of width, with zIndex - 10
        // keeping it at a different depth from the tiles.
        finger.pixelsFromCenter(-(int)(window1.height * 0.17f), (int)(window1.width*0.10f));				
		
		
		UITextInstance TUT_TEXT1 = UIManager.Instance.uiTextM.addTextInstance(LanguageManager.getText("TUT_TEXT1"), 0f, 0f, zIndex - 1);
        loc_texts.Add("TUT_TEXT1", TUT_TEXT1); TUT_TEXT1.parentUIObject = window1;
        TUT_TEXT1.color = Definitions.COLORTEXT;
        TUT_TEXT1.pixelsFromTop((int)(window1.height * 0.57f));		
		texts.Add(TUT_TEXT1);			
		
		/*****************************end of page 1**********************************/	
		
		/*****************page 2****************/	
        UISprite window2 = UIManager.Instance.uiToolkit.addSprite("window.png", 0, 0, zIndex);
        window2.setSize(640 * UI.scaleUI, 640 * UI.scaleUI);
		window2.color = new Color(3.0f / 255.0f, 87.0f / 255.0f, 179.0f / 255.0f);
        window2.parentUIObject = this;
        addChild(window2);			
		
		//add incomplete
		
		UISprite bluet = this.manager.addSprite("blue..png", 0, 0, zIndex - 1);
		bluet.parentUIObject = window2;
		bluet.pixelsFromTopLeft(yTop, xLeft);
		
		UISprite bluet2 = this.manager.addSprite("blue..png", 0, 0, zIndex - 1);
		bluet2.parentUIObject = window2;
		bluet2.pixelsFromTopLeft(yTop, xLeft + redWidth + gap);				
		
		UISprite yellowt = this.manager.addSprite("yellow.png", 0, 0, zIndex - 1);
		yellowt.parentUIObject = window2;
		yellowt.pixelsFromTopLeft(yTop, xLeft + 2*(redWidth + gap));	
		
		
		UISprite bluet3 = this.manager.addSprite("blue..png", 0, 0, zIndex - 1);
		bluet3.parentUIObject = window2;
		bluet3.pixelsFromTopLeft(yDown, xLeft);	
		
		UISprite redt = this.manager.addSprite("red.png", 0, 0, zIndex - 1);
		redt.parentUIObject = window2;
		redt.pixelsFromTopLeft(yDown, xLeft + redWidth + gap);	
		
		UISprite bluet4 = this.manager.addSprite("blue..png", 0, 0, zIndex - 1);
		bluet4.parentUIObject = window2;
		bluet4.pixelsFromTopLeft(yDown, xLeft + 2*(redWidth + gap));					
		
		
		
		// Rotated -90 degrees about z, so this ten-times line runs along the other axis. Its row
		// position uses divisor 2.7 instead of 2.5, giving 64 + 35 = 99 for the example grid.
		UISprite incomplete = this.manager.addSprite("line.png", 0, 0, zIndex);
        incomplete.color = UnityEngine.Color.blue; incomplete.scale = new UnityEngine.Vector3(10, 1, 1);
		incomplete.parentUIObject = window2;
		incomplete.eulerAngles = new Vector3(0.0f, 0.0f, -90);		
		incomplete.pixelsFromTopLeft(yTop + (int)((yDown - yTop) / 2.7f), xLeft + (int)(redWidth * 0.6f));										
		
		UISprite incomplete_ = this.manager.addSprite("line.png", 0, 0, zIndex);
        // A shorter, unrotated line (scale 7) starting from the same row position as the rotated
        // one.
        incomplete_.color = UnityEngine.Color.blue; incomplete_.scale = new UnityEngine.Vector3(7, 1, 1);
		incomplete_.parentUIObject = window2;
		incomplete_.pixelsFromTopLeft(yTop + (int)((yDown - yTop) / 2.7f), xLeft + (int)(redWidth * 0.5f));	
		
		
		
		UISprite incomplete2 = this.manager.addSprite("line.png", 0, 0, zIndex);
        incomplete2.color = UnityEngine.Color.blue; incomplete2.scale = new UnityEngine.Vector3(10, 1, 1);
		incomplete2.parentUIObject = window2;
		// A -45 degree diagonal placed 1.7 tile widths in.
		incomplete2.eulerAngles = new Vector3(0.0f, 0.0f, -45);		
		incomplete2.pixelsFromTopLeft(yTop + (int)((yDown - yTop) / 2.7f), xLeft + (int)(redWidth * 1.7f));							
		
		
		UISprite finger1 = this.manager.addSprite("finger.png", 0, 0, zIndex - 10);
        finger1.parentUIObject = window2;
        // This pointer sits right of and slightly off centre (+5% height, +30% width), unlike page
        // 1's.
        finger1.pixelsFromCenter((int)(window2.height * 0.05f), (int)(window2.width*0.30f));				
		
		UITextInstance TUT_TEXT2 = UIManager.Instance.uiTextM.addTextInstance(LanguageManager.getText("TUT_TEXT2"), 0f, 0f, zIndex - 1);
        loc_texts.Add("TUT_TEXT2", TUT_TEXT2); TUT_TEXT2.parentUIObject = window2;
        TUT_TEXT2.color = Definitions.COLORTEXT;
        TUT_TEXT2.pixelsFromTop((int)(window2.height * 0.70f));		
		texts.Add(TUT_TEXT2);			
		
		/*****************************end of page 2**********************************/	
		
		/*****************page 3****************/	
        UISprite window3 = UIManager.Instance.uiToolkit.addSprite("window.png", 0, 0, zIndex);
        window3.setSize(640 * UI.scaleUI, 640 * UI.scaleUI);
		window3.color = new Color(3.0f / 255.0f, 87.0f / 255.0f, 179.0f / 255.0f);
        window3.parentUIObject = this;
        addChild(window3);			
		
		//add MAGENTA HUD		

        int savedLeft = xLeft;
        xLeft = (int)(window1.width * 0.05f);
		
		UISprite bluematch = this.manager.addSprite("blue..png", 0, 0, zIndex - 1);
		bluematch.parentUIObject = window3;
		bluematch.pixelsFromTopLeft(yTop, xLeft);
		
		UISprite blue2match = this.manager.addSprite("blue..png", 0, 0, zIndex - 1);
		blue2match.parentUIObject = window3;
		blue2match.pixelsFromTopLeft(yTop, xLeft + redWidth + gap);				
		
		UISprite blue3match = this.manager.addSprite("blue..png", 0, 0, zIndex - 1);
		blue3match.parentUIObject = window3;
		blue3match.pixelsFromTopLeft(yTop, xLeft + 2*(redWidth + gap));	
		
		UISprite blue4match = this.manager.addSprite("blue..png", 0, 0, zIndex - 1);
		blue4match.parentUIObject = window3;
		// Fourth and fifth columns: with the 80 px example tile, 3 and 4 pitches give 32 + 288 =
		// 320 and 32 + 384 = 416.
		blue4match.pixelsFromTopLeft(yTop, xLeft + 3*(redWidth + gap));			
		
		UISprite green1match = this.manager.addSprite("green.png", 0, 0, zIndex - 1);
		green1match.parentUIObject = window3;
		green1match.pixelsFromTopLeft(yTop, xLeft + 4*(redWidth + gap));					
		
		UISprite green2match = this.manager.addSprite("green.png", 0, 0, zIndex - 1);
		green2match.parentUIObject = window3;
		green2match.pixelsFromTopLeft(yDown, xLeft);		
		
		UISprite magentamatch = this.manager.addSprite("magenta.png", 0, 0, zIndex - 1);
		magentamatch.parentUIObject = window3;
		magentamatch.pixelsFromTopLeft(yDown, xLeft + redWidth + gap);
		
		UISprite bluematch2 = this.manager.addSprite("blue..png", 0, 0, zIndex - 1);
		bluematch2.parentUIObject = window3;
		bluematch2.pixelsFromTopLeft(yDown, xLeft + 2*(redWidth + gap));	
		
		UISprite bluematch3 = this.manager.addSprite("blue..png", 0, 0, zIndex - 1);
		bluematch3.parentUIObject = window3;
		bluematch3.pixelsFromTopLeft(yDown, xLeft + 3*(redWidth + gap));				
		
		UISprite bluematch4 = this.manager.addSprite("blue..png", 0, 0, zIndex - 1);
		bluematch4.parentUIObject = window3;
		bluematch4.pixelsFromTopLeft(yDown, xLeft + 4*(redWidth + gap));

		UISprite lines = this.manager.addSprite("line.png", 0, 0, zIndex);
        lines.color = UnityEngine.Color.blue; lines.scale = new UnityEngine.Vector3(10, 1, 1);
		lines.parentUIObject = window3;
		lines.eulerAngles = new Vector3(0.0f, 0.0f, -135);		
		// Rotated -135 degrees and anchored 4.3 tiles in, near the fifth column.
		lines.pixelsFromTopLeft(yTop + (int)((yDown - yTop) / 2.7f), xLeft + (int)(redWidth * 4.3f));	
		
		UISprite lines_ = this.manager.addSprite("line.png", 0, 0, zIndex);
        // A horizontal line stretched 23 times across the top-row gap, from half a tile in.
        lines_.color = UnityEngine.Color.blue; lines_.scale = new UnityEngine.Vector3(23, 1, 1);
		lines_.parentUIObject = window3;
		lines_.pixelsFromTopLeft(yTop + (int)((yDown - yTop) / 2.7f), xLeft + (int)(redWidth * 0.5f));	
		
		UISprite lines2 = this.manager.addSprite("line.png", 0, 0, zIndex);
        lines2.color = UnityEngine.Color.blue; lines2.scale = new UnityEngine.Vector3(20, 1, 1);
		lines2.parentUIObject = window3;
		lines2.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);		
		// This line's row position starts from yDown, not yTop, so it falls below the second row.
		lines2.pixelsFromTopLeft(yDown + (int)((yDown - yTop) / 2.7f), xLeft + (int)(redWidth * 2.5f));			
		
		// Restores the 23% margin so pages 4 through 6 use the same three-column grid as pages 1
		// and 2.
		xLeft = savedLeft;
		
		
		UISprite finger2 = this.manager.addSprite("finger.png", 0, 0, zIndex - 10);
        finger2.parentUIObject = window3;
        // Both offsets are negative, putting this pointer up and to the left of centre, unlike the
        // other pages.
        finger2.pixelsFromCenter(-(int)(window3.height * 0.15f), -(int)(window3.width*0.26f));				
		
		UITextInstance TUT_TEXT3 = UIManager.Instance.uiTextM.addTextInstance(LanguageManager.getText("TUT_TEXT3"), 0f, 0f, zIndex - 1);
        loc_texts.Add("TUT_TEXT3", TUT_TEXT3); TUT_TEXT3.parentUIObject = window3;
        TUT_TEXT3.color = Definitions.COLORTEXT;
        TUT_TEXT3.pixelsFromTop((int)(window3.height * 0.60f));		
		texts.Add(TUT_TEXT3);			
		
		/*****************************end of page 3**********************************/	
		
		/*****************page 4****************/	
        UISprite window4 = UIManager.Instance.uiToolkit.addSprite("window.png", 0, 0, zIndex);
        window4.setSize(640 * UI.scaleUI, 640 * UI.scaleUI);
		window4.color = new Color(199.0f / 255.0f, 18.0f / 255.0f, 16.0f / 255.0f);
        window4.parentUIObject = this;
        addChild(window4);			
		
		//add RED HUD		

		
		UISprite redt_ = this.manager.addSprite("blue..png", 0, 0, zIndex - 1);
		redt_.parentUIObject = window4;
		redt_.pixelsFromTopLeft(yTop, xLeft);
		
		UISprite redt2 = this.manager.addSprite("red.png", 0, 0, zIndex - 1);
		redt2.parentUIObject = window4;
		redt2.pixelsFromTopLeft(yTop, xLeft + redWidth + gap);				
		
		UISprite redt3 = this.manager.addSprite("red.png", 0, 0, zIndex - 1);
		redt3.parentUIObject = window4;
		redt3.pixelsFromTopLeft(yTop, xLeft + 2*(redWidth + gap));	
		
		
		UISprite heart1 = this.manager.addSprite("green.png", 0, 0, zIndex - 1);
		heart1.parentUIObject = window4;
		heart1.pixelsFromTopLeft(yDown, xLeft);	
		
		UISprite redt4 = this.manager.addSprite("red.png", 0, 0, zIndex - 1);
		redt4.parentUIObject = window4;
		redt4.pixelsFromTopLeft(yDown, xLeft + redWidth + gap);	
		
		UISprite redt5 = this.manager.addSprite("red.png", 0, 0, zIndex - 1);
		redt5.parentUIObject = window4;
		redt5.pixelsFromTopLeft(yDown, xLeft + 2*(redWidth + gap));			
		
		
		
		// Two -90 degree lines (1.8 and 3.0 tiles in) plus an unrotated line (1.5 tiles in) sit
		// between the rows. A fourth line below the lower row completes this page's drawing.
		UISprite heart11 = this.manager.addSprite("line.png", 0, 0, zIndex);
        heart11.color = UnityEngine.Color.red; heart11.scale = new UnityEngine.Vector3(10, 1, 1);
		heart11.parentUIObject = window4;
		heart11.eulerAngles = new Vector3(0.0f, 0.0f, -90);		
		heart11.pixelsFromTopLeft(yTop + (int)((yDown - yTop) / 2.7f), xLeft + (int)(redWidth * 1.8f));											
		
		UISprite heart112 = this.manager.addSprite("line.png", 0, 0, zIndex);
        heart112.color = UnityEngine.Color.red; heart112.scale = new UnityEngine.Vector3(10, 1, 1);
		heart112.parentUIObject = window4;
		heart112.pixelsFromTopLeft(yTop + (int)((yDown - yTop) / 2.7f), xLeft + (int)(redWidth * 1.5f));	
		
		UISprite heart2_ = this.manager.addSprite("line.png", 0, 0, zIndex);
        heart2_.color = UnityEngine.Color.red; heart2_.scale = new UnityEngine.Vector3(10, 1, 1);
		heart2_.parentUIObject = window4;
		heart2_.eulerAngles = new Vector3(0.0f, 0.0f, -90);		
		heart2_.pixelsFromTopLeft(yTop + (int)((yDown - yTop) / 2.7f), xLeft + (int)(redWidth * 3.0f));											

		UISprite heart111 = this.manager.addSprite("line.png", 0, 0, zIndex);
        heart111.color = UnityEngine.Color.red; heart111.scale = new UnityEngine.Vector3(10, 1, 1);
		heart111.parentUIObject = window4;
		heart111.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);		
		heart111.pixelsFromTopLeft(yDown + (int)((yDown - yTop) / 2.7f), xLeft + (int)(redWidth * 1.5f));			
		
		
		
		UISprite finger3 = this.manager.addSprite("finger.png", 0, 0, zIndex - 10);
        finger3.parentUIObject = window4;
        finger3.pixelsFromCenter(-(int)(window4.height * 0.15f), (int)(window4.width*0.33f));				
		
		UITextInstance TUT_TEXT4 = UIManager.Instance.uiTextM.addTextInstance(LanguageManager.getText("TUT_TEXT4"), 0f, 0f, zIndex - 1);
        loc_texts.Add("TUT_TEXT4", TUT_TEXT4); TUT_TEXT4.parentUIObject = window4;
        TUT_TEXT4.color = Definitions.COLORTEXT;
        TUT_TEXT4.pixelsFromTop((int)(window3.height * 0.60f));		
		texts.Add(TUT_TEXT4);			
		
		/*****************************end of page 4**********************************/	

		/*****************page 5****************/	
        UISprite window5 = UIManager.Instance.uiToolkit.addSprite("window.png", 0, 0, zIndex);
        window5.setSize(640 * UI.scaleUI, 640 * UI.scaleUI);
		window5.color = new Color(127.0f / 255.0f, 2.0f / 255.0f, 170.0f / 255.0f);
        window5.parentUIObject = this;
        addChild(window5);			
		
		//add superstreak HUD		

		
		UISprite magentat = this.manager.addSprite("magenta.png", 0, 0, zIndex - 1);
		magentat.parentUIObject = window5;
		magentat.pixelsFromTopLeft(yTop, xLeft);
		
		UISprite magentat2 = this.manager.addSprite("magenta.png", 0, 0, zIndex - 1);
		magentat2.parentUIObject = window5;
		magentat2.pixelsFromTopLeft(yTop, xLeft + redWidth + gap);				
		
		UISprite magentat3 = this.manager.addSprite("magenta.png", 0, 0, zIndex - 1);
		magentat3.parentUIObject = window5;
		magentat3.pixelsFromTopLeft(yTop, xLeft + 2*(redWidth + gap));	
		
		
		UISprite star1 = this.manager.addSprite("yellow.png", 0, 0, zIndex - 1);
		star1.parentUIObject = window5;
		star1.pixelsFromTopLeft(yDown, xLeft);	
		
		UISprite magentat4 = this.manager.addSprite("magenta.png", 0, 0, zIndex - 1);
		magentat4.parentUIObject = window5;
		magentat4.pixelsFromTopLeft(yDown, xLeft + redWidth + gap);	
		
		UISprite magentat5 = this.manager.addSprite("magenta.png", 0, 0, zIndex - 1);
		magentat5.parentUIObject = window5;
		magentat5.pixelsFromTopLeft(yDown, xLeft + 2*(redWidth + gap));			
		
		
		
		// Page 5 repeats page 4's line pattern in magenta, with a -45 degree line at 0.5 tiles and
		// a longer scale 20 line.
		UISprite star11 = this.manager.addSprite("line.png", 0, 0, zIndex);
        star11.color = UnityEngine.Color.magenta; star11.scale = new UnityEngine.Vector3(10, 1, 1);
		star11.parentUIObject = window5;
		star11.eulerAngles = new Vector3(0.0f, 0.0f, -45);		
		star11.pixelsFromTopLeft(yTop + (int)((yDown - yTop) / 2.7f), xLeft + (int)(redWidth * 0.5f));											
		
		UISprite star111 = this.manager.addSprite("line.png", 0, 0, zIndex);
        star111.color = UnityEngine.Color.magenta; star111.scale = new UnityEngine.Vector3(20, 1, 1);
		star111.parentUIObject = window5;
		star111.pixelsFromTopLeft(yTop + (int)((yDown - yTop) / 2.7f), xLeft + (int)(redWidth * 0.5f));	
		
		UISprite star112 = this.manager.addSprite("line.png", 0, 0, zIndex);
        star112.color = UnityEngine.Color.magenta; star112.scale = new UnityEngine.Vector3(10, 1, 1);
		star112.parentUIObject = window5;
		star112.eulerAngles = new Vector3(0.0f, 0.0f, -90);			
		star112.pixelsFromTopLeft(yTop + (int)((yDown - yTop) / 2.7f), xLeft + (int)(redWidth * 3.0f));		
		
		UISprite star113 = this.manager.addSprite("line.png", 0, 0, zIndex);
        star113.color = UnityEngine.Color.magenta; star113.scale = new UnityEngine.Vector3(10, 1, 1);
		star113.parentUIObject = window5;
		star113.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);		
		star113.pixelsFromTopLeft(yDown + (int)((yDown - yTop) / 2.7f), xLeft + (int)(redWidth * 1.5f));						

		
		
		UISprite finger4 = this.manager.addSprite("finger.png", 0, 0, zIndex - 10);
        finger4.parentUIObject = window5;
        finger4.pixelsFromCenter(-(int)(window5.height * 0.15f), (int)(window5.width*0.33f));				
		
		UITextInstance TUT_TEXT5 = UIManager.Instance.uiTextM.addTextInstance(LanguageManager.getText("TUT_TEXT5"), 0f, 0f, zIndex - 1);
        loc_texts.Add("TUT_TEXT5", TUT_TEXT5); TUT_TEXT5.parentUIObject = window5;
        TUT_TEXT5.color = Definitions.COLORTEXT;
        TUT_TEXT5.pixelsFromTop((int)(window5.height * 0.60f));		
		texts.Add(TUT_TEXT5);			
		
		/*****************************end of page 5**********************************/	
		/*****************page 6****************/	
        UISprite window6 = UIManager.Instance.uiToolkit.addSprite("window.png", 0, 0, zIndex);
        window6.setSize(640 * UI.scaleUI, 640 * UI.scaleUI);
		window6.color = new Color(7.0f / 255.0f, 176.0f / 255.0f, 7.0f / 255.0f);
        window6.parentUIObject = this;
        addChild(window6);			
		
		//add blitz HUD		

		
		UISprite greent = this.manager.addSprite("green.png", 0, 0, zIndex - 1);
		greent.parentUIObject = window6;
		greent.pixelsFromTopLeft(yTop, xLeft);
		
		UISprite greent2 = this.manager.addSprite("green.png", 0, 0, zIndex - 1);
		greent2.parentUIObject = window6;
		greent2.pixelsFromTopLeft(yTop, xLeft + redWidth + gap);				
		
		UISprite greent3 = this.manager.addSprite("green.png", 0, 0, zIndex - 1);
		greent3.parentUIObject = window6;
		greent3.pixelsFromTopLeft(yTop, xLeft + 2*(redWidth + gap));	
		
		
		UISprite greent4 = this.manager.addSprite("green.png", 0, 0, zIndex - 1);
		greent4.parentUIObject = window6;
		greent4.pixelsFromTopLeft(yDown, xLeft);	
		
		UISprite greent5 = this.manager.addSprite("green.png", 0, 0, zIndex - 1);
		greent5.parentUIObject = window6;
		greent5.pixelsFromTopLeft(yDown, xLeft + redWidth + gap);	
		
		UISprite greent6 = this.manager.addSprite("green.png", 0, 0, zIndex - 1);
		greent6.parentUIObject = window6;
		greent6.pixelsFromTopLeft(yDown, xLeft + 2*(redWidth + gap));			
		
		
		
		// Page 6 uses two -90 degree lines and two horizontal lines stretched 17 times, one
		// between the rows and one below the lower row.
		UISprite bolt1 = this.manager.addSprite("line.png", 0, 0, zIndex);
        bolt1.color = UnityEngine.Color.green; bolt1.scale = new UnityEngine.Vector3(10, 1, 1);	
		bolt1.parentUIObject = window6;
		bolt1.eulerAngles = new Vector3(0.0f, 0.0f, -90);		
		bolt1.pixelsFromTopLeft(yTop + (int)((yDown - yTop) / 2.7f), xLeft + (int)(redWidth * 0.5f));													
		
		UISprite bolt11 = this.manager.addSprite("line.png", 0, 0, zIndex);
        bolt11.color = UnityEngine.Color.green; bolt11.scale = new UnityEngine.Vector3(17, 1, 1);	
		bolt11.parentUIObject = window6;
		bolt11.pixelsFromTopLeft(yTop + (int)((yDown - yTop) / 2.7f), xLeft + (int)(redWidth * 0.5f));	
		
		UISprite bolt12 = this.manager.addSprite("line.png", 0, 0, zIndex);
        bolt12.color = UnityEngine.Color.green; bolt12.scale = new UnityEngine.Vector3(10, 1, 1);
		bolt12.parentUIObject = window6;
		bolt12.eulerAngles = new Vector3(0.0f, 0.0f, -90);			
		bolt12.pixelsFromTopLeft(yTop + (int)((yDown - yTop) / 2.7f), xLeft + (int)(redWidth * 3.0f));					
		
		UISprite greent11 = this.manager.addSprite("line.png", 0, 0, zIndex);
        greent11.color = UnityEngine.Color.green; greent11.scale = new UnityEngine.Vector3(17, 1, 1);	
		greent11.parentUIObject = window6;
		greent11.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);	
		greent11.pixelsFromTopLeft(yDown + (int)((yDown - yTop) / 2.7f), xLeft + (int)(redWidth * 0.5f));			

		
		
		UISprite finger5 = this.manager.addSprite("finger.png", 0, 0, zIndex - 10);
        finger5.parentUIObject = window6;
        finger5.pixelsFromCenter((int)(window6.height * 0.05f), (int)(window6.width*0.30f));				
		
		UITextInstance TUT_TEXT6 = UIManager.Instance.uiTextM.addTextInstance(LanguageManager.getText("TUT_TEXT6"), 0f, 0f, zIndex - 1);
        loc_texts.Add("TUT_TEXT6", TUT_TEXT6); TUT_TEXT6.parentUIObject = window6;
        TUT_TEXT6.color = Definitions.COLORTEXT;
        TUT_TEXT6.pixelsFromTop((int)(window6.height * 0.65f));		
		texts.Add(TUT_TEXT6);			
		
		/*****************************end of page 6**********************************/	
		
		/*****************page 7****************/	
        UISprite window7 = UIManager.Instance.uiToolkit.addSprite("window.png", 0, 0, zIndex);
        window7.setSize(640 * UI.scaleUI, 640 * UI.scaleUI);
		window7.color = new Color(3.0f / 255.0f, 87.0f / 255.0f, 179.0f / 255.0f);
        window7.parentUIObject = this;
        addChild(window7);			

		
		
		// Pages 7 to 9 share one layout: a heading at 10%, an ability sprite at 24% and a body
		// text at 52% of the window height.
		UITextInstance TUT_POWER = UIManager.Instance.uiText63.addTextInstance(LanguageManager.getText("TUT_POWER"), 0f, 0f, zIndex - 1);
        loc_texts.Add("TUT_POWER", TUT_POWER); TUT_POWER.parentUIObject = window7;
        TUT_POWER.color = Definitions.COLORTEXT;
        TUT_POWER.pixelsFromTop((int)(window7.height * 0.10f));		
		texts.Add(TUT_POWER);			

		UISprite super6 = this.manager.addSprite("super06ready.png", 0, 0, zIndex - 1);	
		// Enlarges the sprite by 1.2 in x and y, leaving z at 1 so depth scaling is unchanged.
		super6.scale = new UnityEngine.Vector3(1.2f,1.2f,1f);
        super6.parentUIObject = window7;
		super6.pixelsFromTop((int)(window7.height * 0.24f));			
		
		UITextInstance TUT_TEXT7 = UIManager.Instance.uiTextM.addTextInstance(LanguageManager.getText("TUT_TEXT7"), 0f, 0f, zIndex - 1);
        loc_texts.Add("TUT_TEXT7", TUT_TEXT7); TUT_TEXT7.parentUIObject = window7;
        TUT_TEXT7.color = Definitions.COLORTEXT;
        TUT_TEXT7.pixelsFromTop((int)(window7.height * 0.52f));		
		texts.Add(TUT_TEXT7);			
		
		/*****************************end of page 7**********************************/	
		
		/*****************page 8****************/	
        UISprite window8 = UIManager.Instance.uiToolkit.addSprite("window.png", 0, 0, zIndex);
        window8.setSize(640 * UI.scaleUI, 640 * UI.scaleUI);
		window8.color = new Color(7.0f / 255.0f, 176.0f / 255.0f, 7.0f / 255.0f);
        window8.parentUIObject = this;
        addChild(window8);			

		
		
		// Shows the same TUT_POWER string as page 7 but is stored under its own loc_texts key, so
		// every key added in this method is distinct.
		UITextInstance TUT_POWER8 = UIManager.Instance.uiText63.addTextInstance(LanguageManager.getText("TUT_POWER"), 0f, 0f, zIndex - 1);
        loc_texts.Add("TUT_POWER8", TUT_POWER8); TUT_POWER8.parentUIObject = window8;
        TUT_POWER8.color = Definitions.COLORTEXT;
        TUT_POWER8.pixelsFromTop((int)(window8.height * 0.10f));		
		texts.Add(TUT_POWER8);			

		UISprite super1 = this.manager.addSprite("super01ready.png", 0, 0, zIndex - 1);	
		super1.scale = new UnityEngine.Vector3(1.2f,1.2f,1f);
        super1.parentUIObject = window8;
		super1.pixelsFromTop((int)(window8.height * 0.24f));			
				
		UITextInstance TUT_TEXT8 = UIManager.Instance.uiTextM.addTextInstance(LanguageManager.getText("TUT_TEXT8"), 0f, 0f, zIndex - 1);
        loc_texts.Add("TUT_TEXT8", TUT_TEXT8); TUT_TEXT8.parentUIObject = window8;
        TUT_TEXT8.color = Definitions.COLORTEXT;
        TUT_TEXT8.pixelsFromTop((int)(window8.height * 0.52f));		
		texts.Add(TUT_TEXT8);			
		
		/*****************************end of page 8**********************************/		
		
		
		/*****************page 9****************/	
        UISprite window9 = UIManager.Instance.uiToolkit.addSprite("window.png", 0, 0, zIndex);
        window9.setSize(640 * UI.scaleUI, 640 * UI.scaleUI);
		window9.color = new Color(199.0f / 255.0f, 18.0f / 255.0f, 16.0f / 255.0f);
        window9.parentUIObject = this;
        addChild(window9);			

		
		UITextInstance TUT_POWER9 = UIManager.Instance.uiText63.addTextInstance(LanguageManager.getText("TUT_POWER"), 0f, 0f, zIndex - 1);
        loc_texts.Add("TUT_POWER9", TUT_POWER9); TUT_POWER9.parentUIObject = window9;
        TUT_POWER9.color = Definitions.COLORTEXT;
        TUT_POWER9.pixelsFromTop((int)(window9.height * 0.10f));		
		texts.Add(TUT_POWER9);			

		UISprite super2 = this.manager.addSprite("super02ready.png", 0, 0, zIndex - 1);	
		super2.scale = new UnityEngine.Vector3(1.2f,1.2f,1f);
        super2.parentUIObject = window9;
		super2.pixelsFromTop((int)(window9.height * 0.24f));			
						
		UITextInstance TUT_TEXT9 = UIManager.Instance.uiTextM.addTextInstance(LanguageManager.getText("TUT_TEXT9"), 0f, 0f, zIndex - 1);
        loc_texts.Add("TUT_TEXT9", TUT_TEXT9); TUT_TEXT9.parentUIObject = window9;
        TUT_TEXT9.color = Definitions.COLORTEXT;
        TUT_TEXT9.pixelsFromTop((int)(window9.height * 0.52f));		
		texts.Add(TUT_TEXT9);			
		
		/*****************************end of page 9**********************************/			

		/*****************page 10****************/	
        UISprite window10 = UIManager.Instance.uiToolkit.addSprite("window.png", 0, 0, zIndex);
        window10.setSize(640 * UI.scaleUI, 640 * UI.scaleUI);
		window10.color = new Color(3.0f / 255.0f, 87.0f / 255.0f, 179.0f / 255.0f);
        window10.parentUIObject = this;
        addChild(window10);			
		
		UISprite zen = this.manager.addSprite("zen.png", 0, 0, zIndex - 12);
		// Doubles the sprite in x and y and places it at 10% of the window height, above the body
		// text at 45%.
		zen.scale = new UnityEngine.Vector3(2f,2f,1f);

        zen.parentUIObject = window10;
		// 0.1 is a double literal here; the int cast truncates the product just as with the float
		// factors elsewhere.
		zen.pixelsFromTop((int)(window10.height * 0.1));			
		
		UITextInstance TUT_TEXT11 = UIManager.Instance.uiTextM.addTextInstance(LanguageManager.getText("TUT_TEXT11"), 0f, 0f, zIndex - 1);
        loc_texts.Add("TUT_TEXT11", TUT_TEXT11); TUT_TEXT11.parentUIObject = window10;
        TUT_TEXT11.color = Definitions.COLORTEXT;
        TUT_TEXT11.pixelsFromTop((int)(window9.height * 0.45f));		
		texts.Add(TUT_TEXT11);			
		/*****************************end of page 10**********************************/	
			
		
		MaxScrollPage=10;

		// This value is replaced a few lines down by window10.width, so the page width ends up
		// equal to one window.
		pageWidth = width;
		
		// Marks the dialog as not modal before its touch and size values are set.
		modal = false;
		setTouchOutsideSize(width, width);
		pageWidth = window10.width;
		// The second call replaces the square size set just above with one window's height.
		setTouchOutsideSize(width, window10.height);
		// Reads width before setSize changes it: spacing is the gap between the dialog's starting
		// width and one window. For example, 800 - 640 = 160.
		spacing = (int)(width - window10.width);
        // Shrinks the dialog to exactly one window, so one page is visible at a time.
        setSize(window10.width,  window10.height);
	}


	
	
	/// <summary>
	/// True on every page but the first; the caller decides from this whether the left arrow is
	/// shown.
	/// </summary>
	public bool isLeftArrowButton()
	{
        return (ScrollPage > 0);
	}
	
	/// <summary>
	/// True until ScrollPage reaches MaxScrollPage, so the last page hides the right arrow.
	/// </summary>
	public bool isRightArrowButton()
	{	
        return (ScrollPage < MaxScrollPage);
    }
	
	/// <summary>
	/// Steps back one page. On page 0 the decrement gives -1, which is reset to 0 with no scroll,
	/// so the view stays put.
	/// </summary>
	public void onLeftArrowButton(UIButton sender)
	{
		ScrollPage --;
        if (ScrollPage >= 0) 
		{
            scrollToPage (ScrollPage);
        } 
		else
		{
            ScrollPage = 0;
        }	
		// Stores the new settled offset so the next drag is measured from this page.
		prevScrollPosition = Mathf.Abs(getScrollPagePosition(ScrollPage));
	}
	
	/// <summary>
	/// Jumps straight to a page. An index outside 0..MaxScrollPage, such as -1 or 11, is ignored
	/// and nothing changes.
	/// </summary>
	public void setHelpPage(int num)
	{
		if(num >= 0 && num <= MaxScrollPage)
		{
			scrollToPage (num);
			ScrollPage = num;
			prevScrollPosition = Mathf.Abs(getScrollPagePosition(ScrollPage));
		}
	}
	
	/// <summary>
	/// Steps forward one page. From page 9 the index becomes 10, which is not below MaxScrollPage,
	/// so the else branch sets 10 and scrolls there. From page 10 the index becomes 11 and is
	/// clamped back to 10.
	/// </summary>
	public void onRightArrowButton(UIButton sender)
	{
		ScrollPage ++;
        if (ScrollPage < MaxScrollPage) 
		{
            scrollToPage (ScrollPage);
        } 
		else 
		{
            ScrollPage = MaxScrollPage;
            scrollToPage (ScrollPage);
        }
		prevScrollPosition = Mathf.Abs(getScrollPagePosition(ScrollPage));
	}


    /// <summary>
    /// Clears any child that was about to get the touch once the container starts moving, so a drag
    /// does not also count as a tap.
    /// </summary>
    protected override void onSetMoving()
    {
        _activeTouchable = null;
    }

    /// <summary>
    /// Follows the finger along x only. _deltaTouch adds up the total drag; once its size exceeds
    /// TOUCH_MAX_DELTA_FOR_ACTIVATION, the pending child touch is ended with true and dropped.
    /// </summary>
    public override void onTouchMoved(UITouchWrapper touch, Vector2 touchPos)
    {

        _deltaTouch += touch.deltaPosition.x;
        _lastTouch = touch;
        if (_activeTouchable != null && Mathf.Abs(_deltaTouch) > TOUCH_MAX_DELTA_FOR_ACTIVATION)
        {
            _activeTouchable.onTouchEnded(touch, touchPos, true);
            _activeTouchable = null;
        }
        // Past either end the drag is damped by 0.04 raised to dist / width. At dist 0 the factor
        // is 1. At half the width it is 0.2, so a 10 px finger move shifts the content only 2 px.
        float position = _scrollPosition + touch.deltaPosition.x;
        _isDraggingPastExtents = position > 0 || position < _minEdgeInset.x;
        if (_isDraggingPastExtents) {
            float dist = 0;
            if (position > 0) {
                dist = position;
            } else {
                // Overshoot past the far end, measured as |_contentWidth + position - width|;
                // overshoot past the start is simply the positive position.
                dist = Mathf.Abs(_contentWidth + position - width);
            }
            float rateReducer = dist / width;
            position = _scrollPosition + touch.deltaPosition.x * Mathf.Pow(.04f, rateReducer);
        }

        // Stores the new offset first, then layoutChildren places every child at it.
        _scrollPosition = position;
        // position buttons at their new scroll positions
        layoutChildren();
        // keep track of velocity here

        // store historic velocities since they are not used
        // at the end of the drag moved function
        if (_velocities.Count == 3)
            _velocities.Dequeue();
        _velocities.Enqueue(touch.deltaPosition.x / Time.deltaTime);
    
    }
	/// <summary>
	/// Chooses the page to settle on when a drag ends. The drag must pass pageWidth / 3.8 from the
	/// last settled offset, 168.4 px for a 640 px page. A 200 px drag then moves exactly one page,
	/// however far it went, and a 100 px drag returns to the current page.
	/// </summary>
	protected override int getPageToScroll(int newScrollPosition)
    {
        int diff = newScrollPosition - prevScrollPosition;
        if (Mathf.Abs(diff) > pageWidth / 3.8f)
        {
            // A larger new offset moves forward one page and a smaller one moves back. The clamp
            // keeps the result within 0..MaxScrollPage.
            if (newScrollPosition > prevScrollPosition)
                ScrollPage++;
            else
                ScrollPage--;
            ScrollPage = Mathf.Clamp(ScrollPage, 0, MaxScrollPage);
            // Refreshed only when the page changes, so shorter drags are still measured from the
            // same settled page.
            prevScrollPosition = Mathf.Abs(getScrollPagePosition(ScrollPage));
        }

        // Runs on every settle, even when the page is unchanged, so help's arrows always match
        // ScrollPage.
        help.updateArrows();
        return ScrollPage;
    }

}
