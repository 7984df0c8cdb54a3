// Stand-in for the UIToolkit library's UI singleton, UIToolkit/UISpriteManager, touches and
// animations. UI's Update drives everything each frame: it advances the animations by
// Time.deltaTime and sends the touches of UnityEngine.Input to the front-most (lowest zIndex)
// visible touchable under the finger. describeScreen() lists what is shown, for the start program.
using System;
using System.Collections.Generic;
using UnityEngine;

public interface IUITouchable
{
	bool hitTest(Vector2 touchPos);
	void onTouchBegan(UITouchWrapper touch, Vector2 touchPos);
	void onTouchMoved(UITouchWrapper touch, Vector2 touchPos);
	void onTouchEnded(UITouchWrapper touch, Vector2 touchPos, bool cancel);
}

// touchPos given to touchables is in pixels from the screen's top-left, y down; the wrapper keeps
// Unity's values.
public class UITouchWrapper
{
	public Vector2 deltaPosition;

	public UITouchWrapper(Touch touch)
	{
		deltaPosition = touch.deltaPosition;
	}
}

public class UISpriteManager : MonoBehaviour
{
	internal readonly List<UIObject> touchables = new List<UIObject>();
	// set while a dialog outside the toolkit is up: this toolkit's touchables take no touches
	public bool useOutsideTouchControl;

	public UISprite addSprite(string name, float xPos, float yPos, float depth, bool originInCenter = false)
	{
		return new UISprite(this, name, xPos, yPos, depth, originInCenter);
	}

	public void addToTouchables(IUITouchable touchable)
	{
		if (!UI.toolkits.Contains(this))
			UI.toolkits.Add(this);
		if (!touchables.Contains((UIObject)touchable))
			touchables.Add((UIObject)touchable);
	}

	public void removeFromTouchables(IUITouchable touchable)
	{
		touchables.Remove((UIObject)touchable);
	}

	// Touches are matched against depths as they come, so there is no order to refresh.
	public void UpdateTouchables()
	{
	}
}

public class UIToolkit : UISpriteManager
{
}

public class UI : MonoBehaviour
{
	public static UI instance;
	internal static readonly List<UIObject> objects = new List<UIObject>();
	internal static readonly List<UISpriteManager> toolkits = new List<UISpriteManager>();
	internal static readonly List<UIAnimation> animations = new List<UIAnimation>();
	readonly Dictionary<int, IUITouchable> touchTargets = new Dictionary<int, IUITouchable>();

	public static int width { get { return Screen.width; } }
	public static int height { get { return Screen.height; } }
	// 1 on a 640 pixel wide screen
	public static float scaleUI { get { return Screen.width / 640f; } }
	public static bool isHD { get { return scaleUI >= 1.5f; } }
	public static bool IsiPad { get { return false; } }

	// A new scene's UI starts with no objects; add it before anything builds dialogs.
	void Awake()
	{
		instance = this;
		objects.Clear();
		toolkits.Clear();
		animations.Clear();
	}

	void OnDestroy()
	{
		if (instance != this)
			return;
		instance = null;
		objects.Clear();
		toolkits.Clear();
		animations.Clear();
	}

	void Update()
	{
		foreach (UIAnimation a in animations.ToArray())
			a.step(Time.deltaTime);
		for (int i = 0; i < Input.touchCount; i++)
			handleTouch(Input.GetTouch(i));
	}

	void handleTouch(Touch t)
	{
		UITouchWrapper touch = new UITouchWrapper(t);
		Vector2 p = new Vector2(t.position.x, height - t.position.y);
		IUITouchable target;
		if (t.phase == TouchPhase.Began) {
			target = frontMost(p, touchables());
			if (target == null)
				return;
			touchTargets[t.fingerId] = target;
			target.onTouchBegan(touch, p);
		} else if (touchTargets.TryGetValue(t.fingerId, out target)) {
			if (t.phase == TouchPhase.Moved)
				target.onTouchMoved(touch, p);
			else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
				touchTargets.Remove(t.fingerId);
				target.onTouchEnded(touch, p, t.phase == TouchPhase.Canceled);
			}
		}
	}

	static IEnumerable<UIObject> touchables()
	{
		foreach (UISpriteManager tk in toolkits.ToArray())
			if (tk != null && !tk.useOutsideTouchControl)
				foreach (UIObject o in tk.touchables.ToArray())
					yield return o;
	}

	// The visible touchable under p with the lowest zIndex; on equal depth an object parented under
	// the other wins.
	internal static IUITouchable frontMost(Vector2 p, IEnumerable<UIObject> candidates)
	{
		UIObject best = null;
		foreach (UIObject o in candidates)
			if (o.visible && o is IUITouchable && ((IUITouchable)o).hitTest(p)
				&& (best == null || o.zIndex < best.zIndex || (o.zIndex == best.zIndex && o.isUnder(best))))
				best = o;
		return (IUITouchable)best;
	}

	// the touchable a touch at p finally reaches, through the containers
	static IUITouchable reached(Vector2 p)
	{
		IUITouchable t = frontMost(p, touchables());
		while (t is UIAbstractContainer) {
			IUITouchable child = frontMost(p, ((UIAbstractContainer)t).children);
			if (child == null)
				break;
			t = child;
		}
		return t;
	}

	static bool onScreen(Vector2 p) { return p.x >= 0 && p.x <= width && p.y >= 0 && p.y <= height; }

	static string quote(string s) { return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\""; }

	// a text's colour when it is not the light theme's black
	static string tint(UITextInstance t)
	{
		Color c = t.color;
		if (c.r + c.g + c.b < 0.1f) return "";
		return c.r + c.g + c.b > 2.9f ? "(white) " : c.r > 0.9f && c.g + c.b < 0.1f ? "(red) " : "(colour) ";
	}

	static bool shown(UITextInstance t)
	{
		return t.visible && t.color.a > 0.05f && t.text.Trim().Length > 0 && onScreen(t.center);
	}

	// One line per visible dialog (front first), then per button (with the texts drawn on it) and
	// per other text, top of the screen first; centres in Unity screen pixels (origin bottom-left).
	public static List<string> describeScreen()
	{
		List<string> lines = new List<string>();
		List<UIObject> dialogs = new List<UIObject>();
		List<KeyValuePair<Vector2, string>> items = new List<KeyValuePair<Vector2, string>>();
		HashSet<UIObject> onButtons = new HashSet<UIObject>();
		foreach (UIObject o in objects) {
			if (o is UIAbstractTouchableContainer && o.visible && o.left <= width && o.left + o.width >= 0 && o.top <= height && o.top + o.height >= 0)
				dialogs.Add(o);
			UIButton b = o as UIButton;
			// drawn, but a dialog outside the toolkit takes the touches
			bool blocked = b != null && b.manager.useOutsideTouchControl;
			if (b == null || !b.visible || !onScreen(b.center) || (reached(b.center) != b && !blocked))
				continue;
			string label = "";
			foreach (UIObject c in b.transformChildren)
				if (c is UITextInstance && shown((UITextInstance)c) && b.contains(c.center)) {
					label += quote(((UITextInstance)c).text) + " " + tint((UITextInstance)c);
					onButtons.Add(c);
				} else if (c is UISprite && !(c is UIButton) && c.visible)
					label += "[" + ((UISprite)c).imageName + "] ";
			if (!label.Contains("\""))
				label = "(" + b.imageName + ") " + label;
			items.Add(new KeyValuePair<Vector2, string>(b.center, "button " + label + (blocked ? "(blocked) " : "")));
		}
		foreach (UIObject o in objects) {
			if (!(o is UITextInstance) || onButtons.Contains(o) || !shown((UITextInstance)o))
				continue;
			Vector2 c = o.center;
			string line = "text " + quote(((UITextInstance)o).text) + " " + tint((UITextInstance)o);
			// a shadow copy a few pixels off is not listed again
			if (!items.Exists(i => i.Value == line && Mathf.Abs(i.Key.x - c.x) <= 4 && Mathf.Abs(i.Key.y - c.y) <= 4))
				items.Add(new KeyValuePair<Vector2, string>(c, line));
		}
		dialogs.Sort((a, b) => a.zIndex.CompareTo(b.zIndex));
		foreach (UIObject d in dialogs)
			lines.Add("dialog " + d.GetType().Name);
		items.Sort((a, b) => a.Key.y != b.Key.y ? a.Key.y.CompareTo(b.Key.y) : a.Key.x.CompareTo(b.Key.x));
		foreach (KeyValuePair<Vector2, string> i in items)
			lines.Add(i.Value + "at " + Mathf.RoundToInt(i.Key.x) + " " + Mathf.RoundToInt(height - i.Key.y));
		return lines;
	}
}

// A tween of one property, advanced by UI's Update; onComplete runs once it has ended.
public class UIAnimation
{
	readonly UIObject target;
	readonly float duration;
	readonly Func<float, float> ease;
	readonly Action<float> apply;
	float elapsed;
	bool reversing;
	public Action onComplete;
	// plays forward, then back to the start, before completing
	public bool autoreverse;
	public bool Paused { get; set; }
	public bool running { get; private set; }

	internal UIAnimation(UIObject target, float duration, Func<float, float> ease, Action<float> apply)
	{
		this.target = target;
		this.duration = duration;
		this.ease = ease;
		this.apply = apply;
		running = true;
		apply(0);
		UI.animations.Add(this);
	}

	internal void step(float dt)
	{
		if (!running || Paused)
			return;
		if (target.destroyed) {
			stop();
			return;
		}
		elapsed += dt;
		if (elapsed < duration) {
			apply(ease(reversing ? 1 - elapsed / duration : elapsed / duration));
			return;
		}
		if (autoreverse && !reversing) {
			reversing = true;
			elapsed = 0;
			apply(1);
			return;
		}
		stop(true, true);
	}

	// finish: jump to the end state first; callComplete: run onComplete.
	public void stop(bool finish = false, bool callComplete = false)
	{
		if (!running)
			return;
		if (finish)
			apply(autoreverse ? 0 : 1);
		running = false;
		UI.animations.Remove(this);
		if (callComplete && onComplete != null)
			onComplete();
	}
}

namespace Easing
{
	public static class Linear
	{
		public static float easeIn(float t) { return t; }
	}

	public static class Quartic
	{
		public static float easeIn(float t) { return t * t * t * t; }
		public static float easeOut(float t) { return 1 - easeIn(1 - t); }
		public static float easeInOut(float t) { return t < 0.5f ? 8 * easeIn(t) : 1 - 8 * easeIn(1 - t); }
	}

	public static class Sinusoidal
	{
		public static float easeOut(float t) { return (float)Math.Sin(t * Math.PI / 2); }
		public static float easeInOut(float t) { return (float)(1 - Math.Cos(t * Math.PI)) / 2; }
	}

	// overshoots past the end (easeOut) or pulls back before the start (easeIn)
	public static class Back
	{
		const float s = 1.70158f;
		public static float easeIn(float t) { return t * t * ((s + 1) * t - s); }
		public static float easeOut(float t) { return 1 - easeIn(1 - t); }
	}
}
