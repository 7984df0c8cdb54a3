/*
 * Instant hit that needs no touch and adds round time: 3 in moves mode, 5 otherwise.
 */
using UnityEngine;

public class SuperHitTime : TSuperHit {

	public SuperHitTime(SuperHitType pSuperHitType) : base(pSuperHitType) { instantHit = true; }

	protected override bool onActivateInstant()
	{
		float move = GameManager.Instance.MovesMode ? 3.0f : 5.0f;
		GameManager.Instance.addRoundTime(move);
		return true;
	}
}
