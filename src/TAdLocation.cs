/*
 * Ad location kinds numbered 0 to 3; MaxAdLocationType, 4, is their count.
 */
using UnityEngine;

public enum TAdLocation {
	Loader = 0, 
	Round,
	Exit,
	MoreGames,
	MaxAdLocationType
}
