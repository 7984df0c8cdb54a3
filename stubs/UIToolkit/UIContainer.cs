// Stand-in for the UIToolkit library's containers: UIAbstractContainer (children, absolute or
// horizontal layout, visibility passed down to everything parented under it) and
// UIAbstractTouchableContainer (touches handed to the child under the finger, horizontal scrolling
// with paging).
using System.Collections.Generic;
using UnityEngine;

public class UIAbstractContainer : UIObject
{
	public enum UILayoutType { AbsoluteLayout, HORIZONTAL }

	protected UIToolkit manager;
	protected UILayoutType layoutType;
	protected int spacing;
	protected List<UIObject> _children = new List<UIObject>();
	bool suspendUpdates;
	internal List<UIObject> children { get { return _children; } }
	protected float _scrollPosition;
	protected float _contentWidth;
	// x: the most negative scroll position that still fills the view
	protected Vector2 _minEdgeInset;

	public UIAbstractContainer(UIToolkit manager, UILayoutType layoutType, int spacing)
	{
		this.manager = manager;
		this.layoutType = layoutType;
		this.spacing = spacing;
	}

	protected override bool onSetHidden
	{
		set
		{
			base.onSetHidden = value;
			forSubtree(o => o.hidden = value);
		}
	}

	protected override bool onSetHiddenClipped
	{
		set
		{
			base.onSetHiddenClipped = value;
			forSubtree(o => o.HiddenClipped = value);
		}
	}

	public void beginUpdates() { suspendUpdates = true; }

	public void endUpdates()
	{
		suspendUpdates = false;
		layoutChildren();
	}

	// A touchable child is handled by this container from now on, not by its toolkit.
	public void addChild(UIObject child)
	{
		if (child.parentUIObject == null)
			child.parentUIObject = this;
		_children.Add(child);
		foreach (UISpriteManager tk in UI.toolkits)
			tk.touchables.Remove(child);
		if (!suspendUpdates)
			layoutChildren();
	}

	// The child and everything parented under it are destroyed.
	public void removeChild(UIObject child)
	{
		_children.Remove(child);
		child.destroy();
		if (!suspendUpdates)
			layoutChildren();
	}

	// Horizontal layout: children side by side from the scroll position, top-aligned.
	protected void layoutChildren()
	{
		if (layoutType != UILayoutType.HORIZONTAL)
			return;
		float x = _scrollPosition;
		foreach (UIObject c in _children) {
			if (c.parentUIObject != this)
				continue;
			c.moveTo(x, 0);
			x += c.width + spacing;
		}
		_contentWidth = x - _scrollPosition - (_children.Count > 0 ? spacing : 0);
		_minEdgeInset = new Vector2(Mathf.Min(0, width - _contentWidth), 0);
	}
}

public class UIAbstractTouchableContainer : UIAbstractContainer, IUITouchable
{
	protected const float TOUCH_MAX_DELTA_FOR_ACTIVATION = 10f;
	public bool modal;
	protected bool scrollableContainer, pagingEnabled, isClippingChild, isTouchOutsideFrame;
	protected float pageWidth;
	protected IUITouchable _activeTouchable;
	protected float _deltaTouch;
	protected UITouchWrapper _lastTouch;
	protected bool _isDraggingPastExtents;
	// horizontal finger speeds of the last moves, pixels per second
	protected Queue<float> _velocities = new Queue<float>();
	Vector2 touchOutsideSize;
	UIAnimation scrollAnimation;

	public UIAbstractTouchableContainer(UIToolkit manager, UILayoutType layoutType, int spacing) : base(manager, layoutType, spacing)
	{
		if (manager != null)
			manager.addToTouchables(this);
	}

	// With isTouchOutsideFrame the touch area is this size, centred on the container.
	public void setTouchOutsideSize(float w, float h) { touchOutsideSize = new Vector2(w, h); }

	public bool hitTest(Vector2 touchPos)
	{
		if (!isTouchOutsideFrame)
			return contains(touchPos);
		Vector2 c = center;
		return Mathf.Abs(touchPos.x - c.x) <= touchOutsideSize.x / 2 && Mathf.Abs(touchPos.y - c.y) <= touchOutsideSize.y / 2;
	}

	public virtual void onTouchBegan(UITouchWrapper touch, Vector2 touchPos)
	{
		_deltaTouch = 0;
		_lastTouch = touch;
		_velocities.Clear();
		if (scrollAnimation != null)
			scrollAnimation.stop();
		_activeTouchable = UI.frontMost(touchPos, _children);
		if (_activeTouchable != null)
			_activeTouchable.onTouchBegan(touch, touchPos);
	}

	public virtual void onTouchMoved(UITouchWrapper touch, Vector2 touchPos)
	{
		if (_activeTouchable != null)
			_activeTouchable.onTouchMoved(touch, touchPos);
	}

	// A paged container settles on the page getPageToScroll picks for the scrolled distance.
	public virtual void onTouchEnded(UITouchWrapper touch, Vector2 touchPos, bool cancel)
	{
		IUITouchable active = _activeTouchable;
		_activeTouchable = null;
		if (active != null)
			active.onTouchEnded(touch, touchPos, cancel);
		if (scrollableContainer && pagingEnabled)
			scrollToPage(getPageToScroll((int)-_scrollPosition));
	}

	protected int getScrollPagePosition(int page)
	{
		return -(int)(page * (pageWidth + spacing));
	}

	// newScrollPosition: the distance scrolled from the first page (positive to the right)
	protected virtual int getPageToScroll(int newScrollPosition)
	{
		if (pageWidth + spacing <= 0)
			return 0;
		return Mathf.Clamp(Mathf.RoundToInt(newScrollPosition / (pageWidth + spacing)), 0, Mathf.Max(0, _children.Count - 1));
	}

	protected void scrollToPage(int page)
	{
		if (scrollAnimation != null)
			scrollAnimation.stop();
		float from = _scrollPosition, to = getScrollPagePosition(page);
		scrollAnimation = new UIAnimation(this, 0.3f, Easing.Quartic.easeOut, t => {
			_scrollPosition = from + (to - from) * t;
			layoutChildren();
		});
	}
}
