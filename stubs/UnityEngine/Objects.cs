// Stand-in for Unity's engine: objects, game objects, components, transforms, behaviours, scriptable objects and assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public partial class Object
	{
		static int ids;
		readonly int id = ++ids;
		internal bool destroyed;
		string _name = "";
		public virtual string name { get => _name; set => _name = value; }
		static bool Dead(Object o) => o is null || o.destroyed;
		// Destroyed objects compare equal to null, as in Unity.
		public static implicit operator bool(Object o) => !Dead(o);
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		/// <summary>
		/// Equals compares references only, so a destroyed object does not equal null here, unlike
		/// Unity, whose Equals follows the same null rule as ==.
		/// </summary>
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => id;

		// Inside a frame the object goes at the frame's end (Unity's timing); outside one at once.
		public static void Destroy(Object obj, float t = 0f)
		{
			if (Dead(obj)) return;
			if (t > 0 || Host.inFrame) Host.doomed.Add((Host.time + t, obj));
			else DestroyNow(obj);
		}
		internal static void DestroyNow(Object obj)
		{
			// A Transform passed here is left as it is with no message, unlike Unity, which
			// refuses to destroy a Transform and logs an error.
			if (Dead(obj) || obj is Transform) return;
			if (obj is GameObject go)
			{
				var all = go.Subtree();
				foreach (var g in all) foreach (var c in g.components.ToArray()) c.Sleep();
				foreach (var g in all)
				{
					foreach (var c in g.components.ToArray()) { if (c.awoken) Host.Send(c, "OnDestroy"); c.destroyed = true; }
					g.destroyed = true;
					Host.objects.Remove(g);
				}
				go.transform.Unlink();
			}
			else if (obj is Component comp)
			{
				comp.Sleep();
				if (comp.awoken) Host.Send(comp, "OnDestroy");
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
			}
			else
			{
				if (obj is ScriptableObject) { Host.Send(obj, "OnDisable"); Host.Send(obj, "OnDestroy"); }
				obj.destroyed = true;
				Host.others.Remove(obj);
			}
		}
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type)
		{
			var r = new List<Object>();
			foreach (var g in Host.objects.Where(g => g.activeInHierarchy))
			{
				if (type.IsInstanceOfType(g)) r.Add(g);
				r.AddRange(g.components.Where(type.IsInstanceOfType));
			}
			r.AddRange(Host.others.Where(type.IsInstanceOfType));
			return r.ToArray();
		}
	}

	/// <summary>
	/// Only RequireReceiver is defined here, while Unity also has DontRequireReceiver, so callers
	/// cannot turn off the missing-receiver error.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver }

	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active = true;
		public Transform transform { get; }

		public GameObject(string name) : this(name, Type.EmptyTypes) { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			var tt = types.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform);
			transform = (Transform)Activator.CreateInstance(tt);
			transform.gameObject = this;
			components.Add(transform);
			Host.objects.Add(this);
			foreach (var t in types) if (t != tt) AddComponent(t);
		}

		public bool activeInHierarchy => !destroyed && active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (active != value) Change(this, () => active = value);
		}
		// Runs a change of the hierarchy and then wakes or puts to sleep every object whose
		// activeInHierarchy it flipped.
		internal static void Change(GameObject root, Action change)
		{
			var sub = root.Subtree();
			var was = sub.ConvertAll(g => g.activeInHierarchy);
			change();
			for (int i = 0; i < sub.Count; i++)
			{
				bool now = sub[i].activeInHierarchy;
				if (now != was[i]) foreach (var c in sub[i].components.ToArray()) { if (now) c.Wake(); else c.Sleep(); }
			}
		}
		internal List<GameObject> Subtree()
		{
			var r = new List<GameObject> { this };
			foreach (var ch in transform.children) r.AddRange(ch.gameObject.Subtree());
			return r;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy) c.Wake();
			return c;
		}
		public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
			Subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

		// Calls the named method on every component that has one, by reflection.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (var c in components.ToArray())
				if (Host.Has(c, methodName)) { any = true; Host.Send(c, methodName, value); }
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Active objects only, as in Unity.
		public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	public partial class Component : Object
	{
		internal bool awoken, enabledCalled, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject is null ? base.name : gameObject.name; set { if (gameObject is object) gameObject.name = value; } }
		internal virtual bool EnabledSelf => true;

		// Awake once, then OnEnable; while a scene is being built both wait for the build's end.
		internal void Wake()
		{
			if (destroyed) return;
			if (Host.deferDepth > 0) { Host.pending.Add(this); return; }
			if (!awoken) { awoken = true; Host.Send(this, "Awake"); }
			if (!enabledCalled && EnabledSelf && !destroyed && gameObject.activeInHierarchy) { enabledCalled = true; Host.Send(this, "OnEnable"); }
		}
		internal void Sleep()
		{
			if (enabledCalled) { enabledCalled = false; Host.Send(this, "OnDisable"); }
			(this as MonoBehaviour)?.StopAllCoroutines();
		}

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public partial class Transform : Component
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get => _parent; set => SetParent(value); }
		public void SetParent(Transform p)
		{
			if (ReferenceEquals(p, _parent)) return;
			GameObject.Change(gameObject, () => { Unlink(); _parent = p; p?.children.Add(this); });
		}
		internal void Unlink() { _parent?.children.Remove(this); _parent = null; }
	}

	public partial class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (value) { if (awoken && gameObject.activeInHierarchy) Wake(); }
				else if (enabledCalled) { enabledCalled = false; Host.Send(this, "OnDisable"); }
			}
		}
		internal override bool EnabledSelf => _enabled;
	}

	public partial class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCo(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			if (Host.Send(this, methodName, value) is IEnumerator e) return Host.StartCo(this, e, methodName);
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}
		public void StopCoroutine(string methodName) => Stop(c => c.method == methodName);
		public void StopCoroutine(IEnumerator routine) => Stop(c => ReferenceEquals(c.root, routine));
		public void StopAllCoroutines() => Stop(c => true);
		void Stop(Func<Coroutine, bool> which)
		{
			foreach (var c in Host.coroutines.ToArray()) if (ReferenceEquals(c.owner, this) && which(c)) Host.Kill(c);
		}
		public static void print(object message) => Debug.Log(message);
	}

	public partial class ScriptableObject : Object
	{
		// Searches every loaded assembly for a ScriptableObject type of that name.
		public static ScriptableObject CreateInstance(string className)
		{
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				var t = a.GetType(className);
				if (t != null && typeof(ScriptableObject).IsAssignableFrom(t)) return CreateInstance(t);
			}
			Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name.");
			return null;
		}
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type type)
		{
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			Host.others.Add(o);
			Host.Send(o, "Awake");
			Host.Send(o, "OnEnable");
			return o;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed partial class ExecuteInEditMode : Attribute { }

	public partial class Camera : Behaviour
	{
	}

	// Sound plays nothing; the global pause is kept.
	public partial class AudioListener : Behaviour
	{
		public static bool pause;
	}

	public partial class GUIText : Behaviour
	{
		public string text = "";
		public Material material = new Material();
	}

	public partial class Material : Object
	{
		public Color color = Color.white;
	}

	public enum TextureFormat { RGB24 = 3 }

	public partial class Texture : Object
	{
		public int height { get; internal set; }
	}

	public partial class Texture2D : Texture
	{
		/// <summary>
		/// Width is not stored and format and mipmap are ignored here, while Unity's texture keeps
		/// its width and is made in the given format, with mipmaps if asked.
		/// </summary>
		public Texture2D(int width, int height) { this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
	}

	public partial class Sprite : Object
	{
	}

	public partial class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] data) { this.data = data; }
		public string text => new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
	}
}
