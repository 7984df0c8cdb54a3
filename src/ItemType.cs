/*
 * Five item colours numbered 0 to 4; MaxItemType, 5, is their count.
 */
using UnityEngine;

public enum ItemType  {
		Blue = 0,
		Yellow,
		Red,
		Magenta,
		Green,
		MaxItemType
}
