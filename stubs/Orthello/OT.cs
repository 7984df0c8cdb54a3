// Stand-in for the Orthello 2D framework's OT class: makes sprites by prototype name (no art: each
// is a blank placeholder).
using UnityEngine;

public class OT
{
	public static Vector2 placeholderSize = new Vector2(64, 64);

	public static GameObject CreateObject(string prototypeName)
	{
		GameObject o = new GameObject(prototypeName);
		OTSprite sprite = o.AddComponent<OTSprite>();
		sprite.size = placeholderSize;
		return o;
	}

	// Orthello pools pre-made copies for speed; headless, making them on demand is the same.
	public static void PreFabricate(string prototypeName, int count)
	{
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
