// Stand-in for the Chartboost SDK: an interstitial is cached at once on request; showing one
// prints which network showed it.
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK {
	public class CBLocation {
		public static readonly CBLocation Default = new CBLocation();
	}

	public static class Chartboost {
		static readonly HashSet<CBLocation> cached = new HashSet<CBLocation>();
		static Chartboost() { Host.Resetting += () => cached.Clear(); }

		public static void cacheInterstitial(CBLocation location) { cached.Add(location); }
		public static bool hasInterstitial(CBLocation location) { return cached.Contains(location); }

		public static void showInterstitial(CBLocation location) {
			cached.Remove(location);
			Debug.Log("Ad shown: Chartboost interstitial");
		}

		public static void showMoreApps(CBLocation location) {
			Debug.Log("Ad shown: Chartboost more apps");
		}
	}
}
