// Stand-in for the UIToolkit library's UIObject, UISprite, UIButton, UIStateButton, UIText and
// UITextInstance. Positions are pixels with the origin at the screen's top-left corner and y up
// (on-screen objects have y <= 0); an object's position is its anchor (its top-left corner, or its
// centre for originInCenter sprites) relative to its parent's anchor. No art exists: each image is a
// placeholder of a fixed size.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIClientTransform
{
	readonly UIObject owner;
	internal UIClientTransform(UIObject owner) { this.owner = owner; }
	public Vector3 position { get { return owner.worldPosition; } }
}

public class UIObject
{
	UIObject parent;
	internal readonly List<UIObject> transformChildren = new List<UIObject>();
	float x, y;
	Vector2 size;
	Vector3 _scale = Vector3.one;
	bool _hidden, _hiddenClipped;
	// the last pixelsFrom*/position* placement; redone when this object's or its parent's size changes
	Action anchor;
	protected bool anchorInCenter;
	internal bool destroyed;
	public Color color = Color.white;
	public Vector3 eulerAngles;
	public readonly UIClientTransform clientTransform;

	public UIObject()
	{
		clientTransform = new UIClientTransform(this);
		UI.objects.Add(this);
	}

	public float zIndex { get; set; }

	internal Vector3 worldPosition
	{
		get
		{
			Vector3 p = parent != null ? parent.worldPosition : Vector3.zero;
			return new Vector3(p.x + x, p.y + y, zIndex);
		}
	}

	void setWorld(Vector3 w)
	{
		Vector3 p = parent != null ? parent.worldPosition : Vector3.zero;
		anchor = null;
		x = w.x - p.x;
		y = w.y - p.y;
	}

	public virtual Vector3 position
	{
		get { return worldPosition; }
		set { setWorld(value); }
	}

	public Vector3 localPosition
	{
		get { return new Vector3(x, y, zIndex); }
		set { anchor = null; x = value.x; y = value.y; }
	}

	// Reparenting keeps the on-screen position, as Unity's transform.parent does.
	public UIObject parentUIObject
	{
		get { return parent; }
		set
		{
			if (value == parent)
				return;
			Vector3 w = worldPosition;
			if (parent != null)
				parent.transformChildren.Remove(this);
			parent = value;
			if (parent != null)
				parent.transformChildren.Add(this);
			setWorld(w);
		}
	}

	public float width { get { return size.x * Math.Abs(_scale.x); } }
	public float height { get { return size.y * Math.Abs(_scale.y); } }

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; sizeChanged(); }
	}

	public void setSize(float w, float h)
	{
		size = new Vector2(w, h);
		sizeChanged();
	}

	void sizeChanged()
	{
		if (anchor != null)
			anchor();
		foreach (UIObject c in transformChildren)
			if (c.anchor != null)
				c.anchor();
	}

	// offset from the anchor to the top-left corner
	internal Vector2 cornerOffset { get { return anchorInCenter ? new Vector2(-width / 2, height / 2) : Vector2.zero; } }

	float parentWidth { get { return parent != null ? parent.width : UI.width; } }
	float parentHeight { get { return parent != null ? parent.height : UI.height; } }

	// Puts the top-left corner at (left, down) pixels from the parent's (or the screen's) top-left.
	internal void moveTo(float left, float down, bool keepAnchor = false)
	{
		if (!keepAnchor)
			anchor = null;
		Vector2 pc = parent != null ? parent.cornerOffset : Vector2.zero, c = cornerOffset;
		x = pc.x + left - c.x;
		y = pc.y - down - c.y;
	}

	// fx, fy: fraction of the room the parent leaves around this object (0 left/top, 1 right/bottom);
	// dx, dy: pixels (y down); px, py: fractions of the parent's size.
	void place(float fx, float fy, float dx, float dy, float px = 0, float py = 0)
	{
		anchor = () => moveTo(fx * (parentWidth - width) + dx + px * parentWidth, fy * (parentHeight - height) + dy + py * parentHeight, true);
		anchor();
	}

	public void pixelsFromTop(float top, float xFromCenter = 0) { place(0.5f, 0, xFromCenter, top); }
	public void pixelsFromBottom(float bottom) { place(0.5f, 1, 0, -bottom); }
	public void pixelsFromLeft(float left) { place(0, 0.5f, left, 0); }
	public void pixelsFromRight(float right) { place(1, 0.5f, -right, 0); }
	public void pixelsFromTopLeft(float top, float left) { place(0, 0, left, top); }
	public void pixelsFromTopRight(float top, float right) { place(1, 0, -right, top); }
	public void pixelsFromBottomLeft(float bottom, float left) { place(0, 1, left, -bottom); }
	public void pixelsFromBottomRight(float bottom, float right) { place(1, 1, -right, -bottom); }
	// positive yFromCenter moves down
	public void pixelsFromCenter(float yFromCenter = 0, float xFromCenter = 0) { place(0.5f, 0.5f, xFromCenter, yFromCenter); }
	public void positionCenter() { pixelsFromCenter(); }
	public void positionFromTop(float percentFromTop) { place(0.5f, 0, 0, 0, 0, percentFromTop); }
	public void positionFromCenter(float percentFromCenterY, float percentFromCenterX) { place(0.5f, 0.5f, 0, 0, percentFromCenterX, percentFromCenterY); }

	// Moves the anchor to the centre (for scaling and turning about it), keeping the rect in place.
	public void centerize()
	{
		Vector2 before = cornerOffset;
		anchorInCenter = true;
		x += before.x - cornerOffset.x;
		y += before.y - cornerOffset.y;
	}

	// Visibility: a container passes hidden/HiddenClipped on to everything parented under it when
	// it changes; a sprite's or text's own flags hide only itself.
	public bool hidden
	{
		get { return _hidden; }
		set { if (value != _hidden) onSetHidden = value; }
	}

	protected virtual bool onSetHidden { set { _hidden = value; } }

	public bool HiddenClipped
	{
		get { return _hiddenClipped; }
		set { if (value != _hiddenClipped) onSetHiddenClipped = value; }
	}

	protected virtual bool onSetHiddenClipped { set { _hiddenClipped = value; } }

	internal bool visible { get { return !_hidden && !_hiddenClipped && !destroyed; } }

	internal void forSubtree(Action<UIObject> f)
	{
		foreach (UIObject c in transformChildren.ToArray()) {
			f(c);
			c.forSubtree(f);
		}
	}

	internal bool isUnder(UIObject other)
	{
		for (UIObject p = parent; p != null; p = p.parent)
			if (p == other)
				return true;
		return false;
	}

	internal void destroy()
	{
		foreach (UIObject c in transformChildren.ToArray())
			c.destroy();
		if (parent != null)
			parent.transformChildren.Remove(this);
		parent = null;
		destroyed = true;
		UI.objects.Remove(this);
		foreach (UISpriteManager tk in UI.toolkits)
			tk.touchables.Remove(this);
	}

	// rect in screen pixels from the top-left, y down
	internal float left { get { return worldPosition.x + cornerOffset.x; } }
	internal float top { get { return -(worldPosition.y + cornerOffset.y); } }
	internal Vector2 center { get { return new Vector2(left + width / 2, top + height / 2); } }

	internal bool contains(Vector2 p)
	{
		float l = left, t = top;
		return p.x >= l && p.x <= l + width && p.y >= t && p.y <= t + height;
	}

	static Vector3 lerp(Vector3 a, Vector3 b, float t) { return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }

	public UIAnimation positionFromTo(float duration, Vector3 start, Vector3 target, Func<float, float> ease)
	{
		return new UIAnimation(this, duration, ease, t => localPosition = lerp(start, target, t));
	}

	public UIAnimation scaleFromTo(float duration, Vector3 start, Vector3 target, Func<float, float> ease)
	{
		return new UIAnimation(this, duration, ease, t => scale = lerp(start, target, t));
	}

	public UIAnimation eulerAnglesFromTo(float duration, Vector3 start, Vector3 target, Func<float, float> ease)
	{
		return new UIAnimation(this, duration, ease, t => eulerAngles = lerp(start, target, t));
	}

	public UIAnimation eulerAnglesTo(float duration, Vector3 target, Func<float, float> ease)
	{
		return eulerAnglesFromTo(duration, eulerAngles, target, ease);
	}

	public UIAnimation alphaFromTo(float duration, float start, float target, Func<float, float> ease)
	{
		return new UIAnimation(this, duration, ease, t => color = new Color(color.r, color.g, color.b, start + (target - start) * t));
	}

	public UIAnimation colorFromTo(float duration, Color start, Color target, Func<float, float> ease)
	{
		return new UIAnimation(this, duration, ease, t => color = new Color(start.r + (target.r - start.r) * t, start.g + (target.g - start.g) * t,
			start.b + (target.b - start.b) * t, start.a + (target.a - start.a) * t));
	}
}

public struct UIUVRect
{
	public Vector2 uvDimensions;
}

public class UISprite : UIObject
{
	internal UISpriteManager manager;
	internal string imageName;
	public UIUVRect uvFrame;

	public UISprite(UISpriteManager manager, string imageName, float xPos, float yPos, float depth, bool originInCenter = false)
	{
		this.manager = manager;
		this.imageName = imageName;
		zIndex = depth;
		anchorInCenter = originInCenter;
		Vector2 s = placeholderSize(imageName);
		setSize(s.x, s.y);
		uvFrame.uvDimensions = new Vector2(1, 1);
		moveTo(xPos, yPos);
	}

	// Placeholder sizes at the 640-wide scale: 64x64, with wider ones where the layout puts labels or
	// other sprites against them. The two windows that the game itself scales by 10*scaleUI are not
	// scaled again.
	static Vector2 placeholderSize(string name)
	{
		switch (name) {
		case "windowOpaque.png": case "zNext_level.png": return new Vector2(64, 64);
		case "logo.png": return new Vector2(440, 360) * UI.scaleUI;
		case "f_button.png": return new Vector2(250, 80) * UI.scaleUI;
		case "levelLineBkg.png": case "levelLine.png": return new Vector2(360, 24) * UI.scaleUI;
		case "levelPin.png": return new Vector2(24, 40) * UI.scaleUI;
		default: return new Vector2(64, 64) * UI.scaleUI;
		}
	}
}

public class UIButton : UISprite, IUITouchable
{
	public event Action<UIButton> onTouchUp;
	public string TouchSoundID;
	public bool touchPositionAnimate = true;
	public bool MirrorH;

	protected UIButton(UISpriteManager manager, string normal, float xPos, float yPos, float depth) : base(manager, normal, xPos, yPos, depth)
	{
		manager.addToTouchables(this);
	}

	public static UIButton create(UISpriteManager manager, string normal, string highlighted, float xPos, float yPos, float depth)
	{
		return new UIButton(manager, normal, xPos, yPos, depth);
	}

	public bool hitTest(Vector2 touchPos) { return contains(touchPos); }

	public virtual void onTouchBegan(UITouchWrapper touch, Vector2 touchPos) { }

	public virtual void onTouchMoved(UITouchWrapper touch, Vector2 touchPos) { }

	// A touch that ends inside the button, not cancelled, fires it.
	public virtual void onTouchEnded(UITouchWrapper touch, Vector2 touchPos, bool cancel)
	{
		if (!cancel && visible && contains(touchPos))
			onTap();
	}

	protected virtual void onTap()
	{
		if (onTouchUp != null)
			onTouchUp(this);
	}
}

public class UIStateButton : UIButton
{
	readonly string[] images;
	int _state;
	public event Action<UIStateButton, int> onStateChange;
	// false: a tap reports the current state without moving to the next one
	public bool AutoUpdateStates = true;

	UIStateButton(UISpriteManager manager, string[] normal, float xPos, float yPos, float depth) : base(manager, normal[0], xPos, yPos, depth)
	{
		images = normal;
	}

	public static UIStateButton create(UISpriteManager manager, string[] normal, string[] highlighted, float xPos, float yPos, float depth)
	{
		return new UIStateButton(manager, normal, xPos, yPos, depth);
	}

	// Setting the state from code changes the image only; onStateChange is for taps.
	public int state
	{
		get { return _state; }
		set { _state = value; imageName = images[value]; }
	}

	protected override void onTap()
	{
		if (AutoUpdateStates)
			state = (_state + 1) % images.Length;
		if (onStateChange != null)
			onStateChange(this, _state);
		base.onTap();
	}
}

public enum UITextAlignMode { Left, Center }

// A bitmap font: the line height is the size at the end of the font name (50 for
// ".../fntNotoSansCJKSCRegular50") times UI.scaleUI; every character is half a line height wide.
public class UIText
{
	public readonly float LineHeight;

	public UIText(UIToolkit manager, string fontPath, string imageName)
	{
		int i = fontPath.Length;
		while (i > 0 && char.IsDigit(fontPath[i - 1]))
			i--;
		LineHeight = (i < fontPath.Length ? int.Parse(fontPath.Substring(i)) : 50) * UI.scaleUI;
	}

	public UITextInstance addTextInstance(string text, float xPos, float yPos, float depth)
	{
		return new UITextInstance(this, text, xPos, yPos, depth);
	}
}

public class UITextInstance : UIObject
{
	readonly UIText font;
	string _text;
	public UITextAlignMode alignMode;

	public UITextInstance(UIText font, string text, float xPos, float yPos, float depth)
	{
		this.font = font;
		zIndex = depth;
		this.text = text;
		moveTo(xPos, yPos);
	}

	public string text
	{
		get { return _text; }
		set
		{
			_text = value ?? "";
			string[] lines = _text.Split('\n');
			int longest = 0;
			foreach (string l in lines)
				longest = Math.Max(longest, l.Length);
			setSize(longest * font.LineHeight / 2, lines.Length * font.LineHeight);
		}
	}
}
