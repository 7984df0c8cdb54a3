// Stand-in for Orthello's OTObject and OTSprite components: position in pixels from the screen
// centre (y up) relative to the parent OTObject (otTransform.parent), size, depth (lower is in
// front), rotation, visibility, tint, alpha and frame.
using UnityEngine;

public class OTObject : MonoBehaviour
{
	public Vector2 position = Vector2.zero;
	public Vector2 size = new Vector2(64, 64);
	public int depth = 0;
	public float rotation = 0;
	public bool visible = true;

	public Transform otTransform { get { return transform; } }

	public Vector2 worldPosition {
		get {
			Transform parent = otTransform.parent;
			OTObject p = parent != null ? parent.GetComponent<OTObject>() : null;
			return p != null ? p.worldPosition + position : position;
		}
	}
}

public class OTSprite : OTObject
{
	public Color tintColor = Color.white;
	public float alpha = 1;
	public bool flipVertical = false;
	public int frameIndex = 0;
}
