/*
 * Super hit kinds numbered from 1, so MaxSuperHitType is 7, one past the six kinds.
 */
using UnityEngine;

public enum SuperHitType  {
		TimePlus = 1,
		ClearColors,
		ClearCombo,
		ClearCross,
		ClearColor,
		ClearSquare,
		MaxSuperHitType
}
