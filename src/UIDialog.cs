/*
 * Provides the base for modal dialogs. Initialize sets up size and an optional background once and
 * then calls the onPreInitialize and onInitialize hooks. show and hide drive the onPreShow,
 * onShow, onHide and onHideAction hooks. The Moving flag blocks new touches while a dialog
 * animates. Visibility changes notify UIDialogsManager, and the registered label collections are
 * refreshed when the language or theme changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDialog : UIAbstractTouchableContainer
{
	/// <summary>
	/// May be null. solidBkg is then false, and the background is drawn by the main manager.
	/// </summary>
	protected UIToolkit bkgManager;

	protected UISprite background;

	/// <summary>
	/// Guards both Initialize overloads, so onInitialize, which may add dictionary keys, runs once.
	/// </summary>
	bool initialized = false;
	bool moving = false;

	/// <summary>
	/// Starts as the constructor's manager. setTouchableManager moves the touch registration to
	/// another one.
	/// </summary>
	UIToolkit touchableManager;

	protected Vector3 onScreenPos = new Vector3(0, 0, 0);
	protected Vector3 outOfScreenPos = new Vector3(0, 0, 0);

	protected List<UITextInstance> texts = new List<UITextInstance>();
	/// <summary>
	/// Keys are localization keys. Both dictionaries are re-read by onLanguageChanged.
	/// </summary>
	protected Dictionary<string, UITextInstance> loc_texts = new Dictionary<string, UITextInstance>();
	protected Dictionary<string, UITextInstance> loc_texts2 = new Dictionary<string, UITextInstance>();

    public UIDialog(UIToolkit pManager, UIToolkit pBkgManager) : base( pManager, UIAbstractContainer.UILayoutType.AbsoluteLayout, 0 )
	{
		manager = pManager;
		bkgManager = pBkgManager;
		touchableManager = pManager;
	}

	protected bool solidBkg
	{
		get{ return bkgManager != null; }
	}

	public void Initialize( string fileNameBkg, int layer, bool bkgOriginInCenter = true, float scale = 1f )
	{
		if ( initialized )
		{
			return;
		}

		scrollableContainer = false;
		initialized = true;
		modal = true;

        // onPreInitialize runs before zIndex and size are set. onInitialize runs after them and
        // after the background exists.
        onPreInitialize();

		beginUpdates();
		zIndex = layer;
		
		UIToolkit tkm = solidBkg ? bkgManager : manager;
		
		background = tkm.addSprite( fileNameBkg, 0, 0, layer, bkgOriginInCenter );
		// Both 0 and 1 leave the sprite's scale as it is. A scale of 0.5 halves the x and y of the
		// existing scale and keeps z.
		if ( scale != 0 && scale != 1)
		{
			Vector3 scaleVector = background.scale;
			scaleVector.Scale(new Vector3(scale, scale, 1));
			background.scale = scaleVector;
		}
		
		// The dialog's size follows the scaled background.
		setSize( background.width, background.height );
		
		background.parentUIObject = this;
		background.positionCenter();
		addChild( background );

		onInitialize();
		
		endUpdates();
		endUpdates();
	}


	/// <summary>
	/// This overload creates no background, so background stays null unless onInitialize creates
	/// one.
	/// </summary>
	public void Initialize( int width, int height, int layer )
	{
		if ( initialized )
		{
			return;
		}
		
		scrollableContainer = false;
		initialized = true;
		modal = true;
		
		onPreInitialize();
		
		beginUpdates();
		zIndex = layer;
		
		setSize( width, height );
		
		onInitialize();
		
		endUpdates();
		endUpdates();
	}

	public virtual void updateLayout ()
	{
	}

	public virtual void onPreInitialize()
	{
	}

	public virtual void onInitialize()
	{
	}

	protected override bool onSetHidden
	{
		set
		{
			// The subclass hook runs after the base change, and then the manager recomputes
			// whether a modal dialog is showing.
			base.onSetHidden = value;
			onSetDHidden();
			UIDialogsManager.Instance.updateIsModalDialogShown();
		}
	}

	protected override bool onSetHiddenClipped
	{
		set
		{
			base.onSetHiddenClipped = value;
			onSetDHiddenClipped();
			UIDialogsManager.Instance.updateIsModalDialogShown();
		}
	}

	public virtual void onPreShow( bool instant )
	{
	}

	public virtual void onShow( bool instant )
	{
	}

	public virtual bool onHide()
	{
		return true;
	}

	public void show( bool instant = false )
	{
		// onPreShow runs while the dialog is still hidden. Clearing HiddenClipped then notifies
		// the manager before onShow runs.
		onPreShow( instant );
		HiddenClipped = false;
		onShow( instant );
	}

	public void hide( bool instant = false )
	{
		// If instant is true, onHide is skipped. Otherwise, an onHide that returns false must call
		// onHideAction itself later.
		if ( instant || onHide() )
		{
			onHideAction();
		}
	}

	protected virtual void onShownAction()
	{
		Moving = false;
	}

	protected virtual void onHideAction()
	{
		// Overrides should end by calling this so the dialog is actually hidden and accepts
		// touches again.
		Moving = false;
		HiddenClipped = true;
	}

	public virtual void afterFullInitialized()
	{
	}

	public override Vector3 position
	{
		get { return clientTransform.position; }
		set
		{
			base.position = value;
			// Setting the position lays out the children again so they follow the dialog.
			layoutChildren();
		}
	}

	public virtual void onSetDHidden()
	{
	}

	public virtual void onSetDHiddenClipped()
	{
	}

	public virtual void onThemeChanged()
	{
		// Only entries in texts are recolored.
		foreach( UITextInstance text in texts)
		{
			if ( UIManager.Instance.DarkTheme )
			{
				text.color = Definitions.COLORDARKTEXT;
			}
			else
			{
				text.color = Definitions.COLORTEXT;
			}
		}
	}

	public virtual void onLanguageChanged()
	{
		foreach(KeyValuePair<string, UITextInstance> entry in loc_texts)
        {
			entry.Value.text = LanguageManager.getText(entry.Key);
		}
		foreach(KeyValuePair<string, UITextInstance> entry in loc_texts2)
        {
			entry.Value.text = LanguageManager.getText(entry.Key);
		}
	}

	public bool Moving
	{
		get { return moving; }
		// The hook runs on every assignment, even when the value does not change.
		set { moving = value; onSetMoving(); }
	}

	protected virtual void onSetMoving()
	{
	}

	public override void onTouchBegan (UITouchWrapper touch, Vector2 touchPos)
	{
		// Touches that begin during an animation are dropped. Moves still pass through and add
		// their vertical delta.
		if ( moving ) 
			return;

		base.onTouchBegan (touch, touchPos);
	}

	public override void onTouchMoved (UITouchWrapper touch, Vector2 touchPos)
	{
		_deltaTouch += touch.deltaPosition.y;
		_lastTouch = touch;

		base.onTouchMoved (touch, touchPos);
	}

	public UIToolkit Manager
	{
		get { return manager; }
	}

	public UIToolkit BkgManager 
	{ 
		get { return bkgManager; }
	}

	public void setTouchableManager(UIToolkit manager)
	{
		// Unregisters from the old manager and registers with the new one. Passing null detaches
		// the dialog from touch input.
		if ( manager != touchableManager )
		{
			if ( touchableManager != null )
			{
				touchableManager.removeFromTouchables(this);
			}
			if ( manager != null )
			{
				manager.addToTouchables(this);
			}
			touchableManager = manager;
		}
	}

	public bool returnPress()
	{
		bool boolReturn = false;
		// Returns true only when the press was handled, which requires a modal, visible and still
		// dialog.
		if ( modal && !HiddenClipped && !Moving )
		{
			onReturnPress();
			boolReturn = true;
		}
		return boolReturn;
	}

	protected virtual void onReturnPress()
	{
		// By default the back press closes the dialog with its animation.
		hide( false );
	}
}
