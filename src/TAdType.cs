/*
 * Ad provider kinds numbered 0 to 5; MaxAdTypeType, 6, is their count.
 */
using UnityEngine;

public enum TAdType {
	Chartboost = 0, 
	Heyzap,
	AdBuddiz,
	PlayHaven,
	AppLovin,
	LeadBolt,
	MaxAdTypeType
}
