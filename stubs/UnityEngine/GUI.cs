// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUISkin): each control drawn is
// recorded in Host.GuiControls; a button is clicked when a touch ends inside it in that frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FontStyle { Normal, Bold }
	public enum TextAnchor { UpperLeft, MiddleCenter, LowerLeft }
	public enum ScaleMode { ScaleToFit }

	public partial class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public partial class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState(), active = new GUIStyleState(), hover = new GUIStyleState(), focused = new GUIStyleState();
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
	}

	public partial class GUISkin : ScriptableObject
	{
		public GUIStyle label = new GUIStyle(), button = new GUIStyle(), window = new GUIStyle();
	}

	public static partial class GUI
	{
		public delegate void WindowFunction(int id);
		public static Matrix4x4 matrix = Matrix4x4.identity;
		static GUISkin _skin, defaultSkin;
		public static GUISkin skin { get => _skin ??= defaultSkin ??= new GUISkin(); set => _skin = value; }
		public static Color backgroundColor = Color.white;
		// Group origin and clip rect in GUI coordinates before the matrix.
		static Vector2 origin;
		static Rect clip;
		static readonly Stack<(Vector2, Rect)> groups = new Stack<(Vector2, Rect)>();
		static bool clickUsed;

		internal static void BeginPass() => clickUsed = false;
		// Each OnGUI call starts from the default state, as in Unity.
		internal static void ResetState()
		{
			matrix = Matrix4x4.identity;
			_skin = null;
			backgroundColor = Color.white;
			origin = Vector2.zero;
			clip = new Rect(-1e6f, -1e6f, 2e6f, 2e6f);
			groups.Clear();
		}

		static Rect ToScreen(Rect r)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.xMin, r.yMin)), b = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax));
			return Rect.MinMaxRect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.x, b.x), Math.Max(a.y, b.y));
		}
		// Records a control unless it lies wholly outside the current clip; returns its screen rect.
		static Rect? Draw(string kind, Rect r, string text)
		{
			r.x += origin.x;
			r.y += origin.y;
			if (!r.Overlaps(clip)) return null;
			var s = ToScreen(r);
			Host.GuiControls.Add(new Host.GuiControl { Kind = kind, Text = text, ScreenRect = s });
			return s;
		}
		static bool Clicked(Rect? s)
		{
			if (s == null || clickUsed || !Host.TouchEnded(out Vector2 p)) return false;
			var g = new Vector2(p.x, Screen.height - p.y);
			if (!s.Value.Contains(g) || !ToScreen(clip).Contains(g)) return false;
			clickUsed = true;
			return true;
		}

		public static void Label(Rect position, string text) => Draw("Label", position, text);
		public static void Label(Rect position, string text, GUIStyle style) => Draw("Label", position, text);
		public static bool Button(Rect position, string text) => Clicked(Draw("Button", position, text));
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) => Draw("Texture", position, image?.name);

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Draw("Window", clientRect, text);
			BeginGroup(clientRect);
			try { func(id); } finally { EndGroup(); }
			return clientRect;
		}

		public static void BeginGroup(Rect position)
		{
			groups.Push((origin, clip));
			origin += position.position;
			var r = new Rect(origin, position.size);
			clip = Rect.MinMaxRect(Math.Max(clip.xMin, r.xMin), Math.Max(clip.yMin, r.yMin), Math.Min(clip.xMax, r.xMax), Math.Min(clip.yMax, r.yMax));
		}
		public static void EndGroup()
		{
			if (groups.Count > 0) (origin, clip) = groups.Pop();
		}
		// The view scrolls by what the caller passes; it returns the position unchanged.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			BeginGroup(position);
			origin -= scrollPosition;
			return scrollPosition;
		}
		public static void EndScrollView() => EndGroup();
	}
}
