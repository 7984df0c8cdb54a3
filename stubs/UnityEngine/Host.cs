// Stand-in for Unity's engine: the frame loop the host drives (Host), coroutines, time, input, screen,
// application and scenes, resources, logging, WWW (no network) and the Android activity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Host
	{
		public static float FrameStep = 1f / 60f;
		public static Action<string> Log = Console.WriteLine;
		public static bool QuitRequested;
		public sealed class GuiControl
		{
			public string Kind;
			public string Text;
			public Rect ScreenRect;
		}
		// Controls drawn by the last OnGUI pass, in GUI coordinates (origin top-left, y down) after GUI.matrix.
		public static readonly List<GuiControl> GuiControls = new List<GuiControl>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> others = new List<Object>();
		internal static readonly List<Component> pending = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(double at, Object obj)> doomed = new List<(double, Object)>();
		static readonly List<(int level, AsyncOperation op)> asyncLoads = new List<(int, AsyncOperation)>();
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly Queue<(int kind, Vector2 p)> touchEvents = new Queue<(int, Vector2)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static int deferDepth;
		internal static bool inFrame;
		internal static double time, realTime;
		static double lastTouch;
		static int backPending;

		// the outside SDKs' stand-ins start each run anew, as a new app process would
		public static event Action Resetting;

		// Destroys every object and starts time, input and Random(seed) afresh; registered scenes stay.
		public static void Reset(int width, int height, string dataPath, string resourcesPath, int seed)
		{
			Resetting?.Invoke();
			inFrame = false;
			deferDepth = 0;
			pending.Clear();
			foreach (var g in objects.ToArray()) Object.DestroyNow(g);
			foreach (var o in others.ToArray()) Object.DestroyNow(o);
			objects.Clear(); others.Clear(); coroutines.Clear(); doomed.Clear(); asyncLoads.Clear();
			touchEvents.Clear(); GuiControls.Clear();
			Input.Clear();
			backPending = 0;
			Screen.width = width;
			Screen.height = height;
			Application.persistentDataPath = Path.GetFullPath(dataPath);
			Directory.CreateDirectory(Application.persistentDataPath);
			Application.dataPath = Path.Combine(Application.persistentDataPath, "_app");
			Resources.Reset(resourcesPath);
			Random.InitState(seed);
			time = realTime = lastTouch = 0;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Time.deltaTime = FrameStep;
			QuitRequested = false;
		}

		public static void RegisterScene(int index, Action build) => scenes[index] = build;

		// Objects made while a scene is built get Awake/OnEnable when the build ends (like a scene load).
		internal static void LoadScene(int level, bool additive)
		{
			if (!scenes.TryGetValue(level, out var build)) { Debug.LogError("Level " + level + " is not registered (Host.RegisterScene)"); return; }
			if (!additive)
			{
				foreach (var g in objects.ToArray()) if (!g.destroyed && g.transform.parent is null) Object.DestroyNow(g);
			}
			deferDepth++;
			try { build(); } finally { EndDefer(); }
		}
		internal static void EndDefer()
		{
			if (--deferDepth > 0) return;
			var list = pending.ToArray();
			pending.Clear();
			foreach (var c in list) if (!c.destroyed && c.gameObject.activeInHierarchy) c.Wake();
		}
		internal static AsyncOperation LoadSceneAsync(int level)
		{
			var op = new AsyncOperation();
			asyncLoads.Add((level, op));
			return op;
		}

		public static void TouchDown(Vector2 p) => touchEvents.Enqueue((0, p));
		public static void TouchMove(Vector2 p) => touchEvents.Enqueue((1, p));
		public static void TouchUp(Vector2 p) => touchEvents.Enqueue((2, p));
		public static void PressBack() => backPending++;

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Round(seconds / FrameStep); n > 0; n--) Step();
		}

		// One frame: async loads, input, Start, Update, coroutines, LateUpdate, OnGUI, then the frame's destroys.
		public static void Step()
		{
			inFrame = true;
			Time.frameCount++;
			Time.deltaTime = FrameStep * Time.timeScale;
			time += Time.deltaTime;
			realTime += FrameStep;
			var loads = asyncLoads.ToArray();
			asyncLoads.Clear();
			foreach (var (level, op) in loads) { LoadScene(level, true); op.isDone = true; }
			ApplyInput();
			for (bool again = true; again;)
			{
				again = false;
				foreach (var mb in Live())
					if (!mb.started && mb.enabledCalled && !mb.destroyed)
					{
						mb.started = again = true;
						Send(mb, "Start");
					}
			}
			Phase("Update");
			foreach (var co in coroutines.ToArray())
				if (!co.done && co.frame < Time.frameCount && co.Ready()) Advance(co);
			Phase("LateUpdate");
			GuiControls.Clear();
			GUI.BeginPass();
			foreach (var mb in Live())
				if (mb.enabledCalled && !mb.destroyed && Has(mb, "OnGUI")) { GUI.ResetState(); Send(mb, "OnGUI"); }
			inFrame = false;
			foreach (var d in doomed.ToArray())
				if (d.at <= time) { doomed.Remove(d); Object.DestroyNow(d.obj); }
		}
		internal static List<MonoBehaviour> Live()
		{
			var r = new List<MonoBehaviour>();
			foreach (var g in objects) foreach (var c in g.components) if (c is MonoBehaviour m && m.enabledCalled) r.Add(m);
			return r;
		}
		static void Phase(string name)
		{
			foreach (var mb in Live()) if (mb.started && mb.enabledCalled && !mb.destroyed && Has(mb, name)) Send(mb, name);
		}

		// One queued touch event per frame; a held touch without events is Stationary.
		static void ApplyInput()
		{
			Input.escUp = false;
			if (Input.escHeld) { Input.escHeld = false; Input.escUp = true; }
			else if (backPending > 0) { backPending--; Input.escHeld = true; }
			var t = Input.touch;
			if (Input.touching && t.phase == TouchPhase.Ended) Input.touching = false;
			if (touchEvents.Count > 0)
			{
				var (kind, p) = touchEvents.Dequeue();
				if (kind == 0) { t = new Touch { position = p, phase = TouchPhase.Began }; Input.touching = true; lastTouch = realTime; }
				else if (Input.touching)
				{
					t.deltaPosition = p - t.position;
					t.position = p;
					t.deltaTime = (float)(realTime - lastTouch);
					t.phase = kind == 1 ? TouchPhase.Moved : TouchPhase.Ended;
					lastTouch = realTime;
				}
			}
			else if (Input.touching) { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; }
			Input.touch = t;
		}
		internal static bool TouchEnded(out Vector2 p)
		{
			p = Input.touch.position;
			return Input.touching && Input.touch.phase == TouchPhase.Ended;
		}

		// Unity's messages: the named instance method (any access, base classes too) with 0 or 1 parameter.
		static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
					.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = m;
		}
		internal static bool Has(object target, string name) => Find(target.GetType(), name) != null;
		// Exceptions are logged and the frame goes on, as in Unity.
		internal static object Send(object target, string name, object arg = null)
		{
			var m = Find(target.GetType(), name);
			if (m == null) return null;
			var ps = m.GetParameters();
			var args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		internal static Coroutine StartCo(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, root = routine, method = method };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		internal static void Kill(Coroutine co)
		{
			co.done = true;
			co.stack.Clear();
			coroutines.Remove(co);
		}
		// Runs the coroutine to its next yield; a yielded IEnumerator runs nested at once.
		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Kill(co); return; }
				if (co.done) return;
				if (!more) { co.stack.Pop(); if (co.stack.Count == 0) Kill(co); continue; }
				var y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = y;
				co.frame = Time.frameCount;
				if (y is WaitForSeconds w) co.until = time + w.seconds;
				return;
			}
		}
	}

	public sealed partial class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public partial class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}
	public sealed partial class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;
		// Anything not listed (null, WWW, true ...) waits one frame.
		internal bool Ready() => wait switch
		{
			WaitForSeconds _ => Host.time >= until,
			_ => true
		};
	}

	// Game time follows the frames: FrameStep per frame, scaled by timeScale; the real clock is never read.
	public static partial class Time
	{
		public static float deltaTime { get; internal set; } = 1f / 60f;
		public static float timeScale = 1f;
		public static int frameCount { get; internal set; }
		public static float time => (float)Host.time;
		public static float realtimeSinceStartup => (float)Host.realTime;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public partial struct Touch
	{
		/// <summary>
		/// fingerId is never set here, so every touch reports 0.
		/// </summary>
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode { Escape = 27 }

	// One touch at most, fed by Host.TouchDown/Move/Up; mouse button 0 mirrors it; Escape is the back key.
	public static partial class Input
	{
		internal static bool touching, escHeld, escUp;
		internal static Touch touch;
		internal static void Clear() { touching = escHeld = escUp = false; touch = default; }
		public static int touchCount => touching ? 1 : 0;
		public static Touch[] touches => touching ? new[] { touch } : new Touch[0];
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetMouseButtonUp(int button) => button == 0 && touching && touch.phase == TouchPhase.Ended;
		// a press holds the key for one frame, the frame it goes down
		public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && escHeld;
		/// <summary>
		/// Only Escape is tracked: for any other key, GetKeyDown and GetKeyUp return false here,
		/// where Unity reports the real key state.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) => key == KeyCode.Escape && escUp;
	}

	public static partial class Screen
	{
		/// <summary>
		/// The size stays 640 by 960 until Host.Reset sets it, where Unity reports the actual
		/// screen.
		/// </summary>
		public static int width { get; internal set; } = 640;
		public static int height { get; internal set; } = 960;
	}

	public enum RuntimePlatform { Android = 11 }
	public enum SystemLanguage { Chinese = 6, English = 10, Russian = 30, ChineseSimplified = 40, ChineseTraditional = 41 }

	public static partial class Application
	{
		/// <summary>
		/// This is always Android here, whatever the machine, where Unity reports the platform the
		/// player runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		/// <summary>
		/// This is a plain writable field fixed to English, where Unity's read-only property
		/// reports the device language.
		/// </summary>
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string persistentDataPath { get; internal set; } = Path.GetFullPath(".");
		public static string dataPath { get; internal set; } = Path.Combine(Path.GetFullPath("."), "_app");
		/// <summary>
		/// Setting this has no effect here, since each frame advances time by Host.FrameStep.
		/// </summary>
		public static int targetFrameRate = -1;
		public static void LoadLevel(int index) => Host.LoadScene(index, false);
		// The scene is built at the start of the next frame; isDone from then on.
		public static AsyncOperation LoadLevelAdditiveAsync(int index) => Host.LoadSceneAsync(index);
		/// <summary>
		/// This only logs the address and opens nothing, unlike Unity, which hands it to the
		/// system.
		/// </summary>
		public static void OpenURL(string url) => Host.Log?.Invoke("OpenURL: " + url);
		public static void Quit()
		{
			Host.QuitRequested = true;
			foreach (var mb in Host.Live()) Host.Send(mb, "OnApplicationQuit");
		}
	}

	// Text assets are files under the folder given to Host.Reset; art is a blank placeholder.
	public static partial class Resources
	{
		static string root = ".";
		/// <summary>
		/// Only these three extensions load as TextAsset here, where Unity also accepts others such
		/// as .xml, .csv and .html.
		/// </summary>
		static readonly string[] textExts = { ".txt", ".json", ".bytes" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		internal static void Reset(string folder) { root = folder ?? "."; cache.Clear(); }
		public static Object Load(string path, Type type)
		{
			string key = type.Name + ":" + path;
			if (cache.TryGetValue(key, out var o)) return o;
			o = Make(path, type);
			if (o is object) cache[key] = o;
			return o;
		}
		static Object Make(string path, Type type)
		{
			string name = Path.GetFileName(path);
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (var ext in textExts)
				{
					string f = Path.Combine(root, path + ext);
					if (File.Exists(f)) return new TextAsset(File.ReadAllBytes(f)) { name = name };
				}
			if (type == typeof(Sprite)) return new Sprite { name = name };
			// Any type other than a text asset or Sprite, Texture2D included, gives null here,
			// where Unity would load a matching asset.
			return null;
		}
		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		/// <summary>
		/// This gives at most the one asset at this exact path, where Unity loads every asset in
		/// the folder or file.
		/// </summary>
		public static Object[] LoadAll(string path, Type type)
		{
			var one = Load(path, type);
			return one is null ? new Object[0] : new[] { one };
		}
	}

	public static partial class Debug
	{
		public static void Log(object message) => Host.Log?.Invoke(message?.ToString() ?? "Null");
		/// <summary>
		/// Warnings and errors go out the same way as Log, with no severity, where Unity tags each
		/// level.
		/// </summary>
		public static void LogWarning(object message) => Log(message);
		public static void LogError(object message) => Log(message);
		public static void LogException(Exception exception) => Log(exception.ToString());
	}

	// There is no network here: every request is done at once and fails.
	public partial class WWW
	{
		public WWW(string url) { }
		public string error => "Could not resolve host: no network in this stand-in";
		public string text => "";
		// A failed download leaves Unity's 8x8 error image in the texture.
		public void LoadImageIntoTexture(Texture2D tex) { tex.height = 8; }
	}

	// Answers only what the game asks of Android: the activity's files folder (= persistentDataPath).
	public partial class AndroidJavaObject : IDisposable
	{
		readonly string className;
		readonly object value;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; value = args.Length > 0 ? args[0] : null; }
		object Answer(string member)
		{
			switch (className + "." + member)
			{
				case "com.unity3d.player.UnityPlayer.currentActivity": return new AndroidJavaObject("android.app.Activity");
				case "android.app.Activity.getFilesDir": return new AndroidJavaObject("java.io.File", Application.persistentDataPath);
				case "java.io.File.getCanonicalPath": return Path.GetFullPath((string)value);
			}
			// Unity calls into Java and throws AndroidJavaException when the member is missing;
			// here any member not listed above only warns, and the caller gets default.
			Debug.LogWarning("AndroidJavaObject: no answer for " + className + "." + member);
			return null;
		}
		static T As<T>(object o) => o is T t ? t : default;
		public T GetStatic<T>(string fieldName) => As<T>(Answer(fieldName));
		/// <summary>
		/// The arguments are ignored, so the answer depends only on the class and member name.
		/// </summary>
		public T Call<T>(string methodName, params object[] args) => As<T>(Answer(methodName));
		/// <summary>
		/// This releases nothing here, unlike Unity, which frees the Java reference.
		/// </summary>
		public void Dispose() { }
	}
	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
