// Stand-in for the Orthello 2D framework's OT class: makes sprites from named prototypes (no art:
// a prototype is a size and a frame count; an unknown name gives a blank placeholder).
using System.Collections.Generic;
using UnityEngine;

public class OT
{
	static Dictionary<string, KeyValuePair<Vector2, int>> prototypes = new Dictionary<string, KeyValuePair<Vector2, int>>();
	public static Vector2 placeholderSize = new Vector2(64, 64);

	public static void RegisterPrototype(string name, Vector2 size, int frames = 1)
	{
		prototypes[name] = new KeyValuePair<Vector2, int>(size, frames);
	}

	public static GameObject CreateObject(string prototypeName)
	{
		GameObject o = new GameObject(prototypeName);
		OTSprite sprite = o.AddComponent<OTSprite>();
		KeyValuePair<Vector2, int> p;
		if (!prototypes.TryGetValue(prototypeName, out p))
			p = new KeyValuePair<Vector2, int>(placeholderSize, 1);
		sprite.size = p.Key;
		sprite.frameCount = p.Value;
		return o;
	}

	// Orthello pools pre-made copies for speed; headless, making them on demand is the same.
	public static void PreFabricate(string prototypeName, int count)
	{
		if (!prototypes.ContainsKey(prototypeName))
			RegisterPrototype(prototypeName, placeholderSize);
	}

	public static void DestroyObject(OTObject o)
	{
		if (o != null)
			Object.Destroy(o.gameObject);
	}
}

// Stand-in for Orthello's easing functions: t in 0..1 to progress in 0..1.
public class OTEase
{
	System.Func<float, float> f;
	public OTEase(System.Func<float, float> f) { this.f = f; }
	public float ease(float t) { return f(t); }
}

public class OTEasing
{
	public static OTEase Linear = new OTEase(t => t);
}
