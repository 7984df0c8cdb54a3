/*
 * Each Tween or TweenAdd call reads the target's current value as its start, so properties should
 * be added right after construction, before the first frame runs. Every frame the coroutine adds
 * deltaTime to the elapsed time, eases the progress once and interpolates every recorded property
 * with that one factor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tweens an Orthello object's alpha, size or position over a duration; runs as a coroutine on
/// the board manager from the next frame, and calls onTweenFinish when it ends by itself.
/// </summary>
public class OTTweenX
{
	public enum TweenType { Alpha, Size, Position }
	public delegate void TweenDelegate(OTTweenX tween);
	public TweenDelegate onTweenFinish = null;

	private class TTween {
		public TweenType type;
		public Vector2 from, to;
	}
	private List<TTween> tweens = new List<TTween>();
	private OTObject target;
	private float duration;
	private OTEase easing;
	private float time = 0;
	private bool running = true;

	public OTTweenX(OTObject pTarget, float pDuration, OTEase pEasing)
	{
		target = pTarget;
		duration = pDuration;
		easing = pEasing;
		GameBoardManager.Instance.StartCoroutine(run());
	}

	/// <summary>
	/// A single value goes into x with y zero, and Alpha uses only x.
	/// </summary>
	public OTTweenX Tween(TweenType type, float value) { return add(type, new Vector2(value, 0), false); }
	public OTTweenX Tween(TweenType type, Vector2 value) { return add(type, value, false); }
	public OTTweenX TweenAdd(TweenType type, Vector2 value) { return add(type, value, true); }

	private OTTweenX add(TweenType type, Vector2 value, bool relative)
	{
		TTween t = new TTween();
		t.type = type;
		t.from = get(type);
		// Relative end: a position (2,3) with TweenAdd (1,0) tweens to (3,3).
		t.to = relative ? t.from + value : value;
		tweens.Add(t);
		return this;
	}

	private Vector2 get(TweenType type)
	{
		switch (type) {
			// Alpha needs the target to be an OTSprite, or the cast throws.
			case TweenType.Alpha: return new Vector2(((OTSprite)target).alpha, 0);
			case TweenType.Size: return target.size;
			default: return target.position;
		}
	}

	private void apply(float progress)
	{
		float k = easing.ease(progress);
		foreach (TTween t in tweens) {
			Vector2 v = t.from + (t.to - t.from) * k;
			switch (t.type) {
				case TweenType.Alpha: ((OTSprite)target).alpha = v.x; break;
				case TweenType.Size: target.size = v; break;
				default: target.position = v; break;
			}
		}
	}

	private IEnumerator run()
	{
		while (running) {
			yield return null;
			// Stop may run during the skipped frame, and this check keeps a stopped tween from
			// applying once more.
			if (!running)
				yield break;
			time += Time.deltaTime;
			// A duration of 0.5 with 0.2 s elapsed gives progress 0.4 before easing. A duration of
			// zero or less jumps straight to the end values.
			apply(duration > 0 ? Mathf.Min(time / duration, 1) : 1);
			if (time >= duration) {
				running = false;
				if (onTweenFinish != null)
					onTweenFinish(this);
			}
		}
	}

	public bool isRunning { get { return running; } }

	// Stopping with toEnd jumps to the end values (without onTweenFinish).
	public void Stop(bool toEnd)
	{
		if (running && toEnd)
			apply(1);
		running = false;
	}
}
