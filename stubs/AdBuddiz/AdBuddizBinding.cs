// Stand-in for the AdBuddiz SDK: an ad is cached at once; showing it prints which network showed
// it and raises AdBuddizManager's didShowAd then didHideAd.
using System;
using UnityEngine;

public static class AdBuddizBinding {
	public enum ABLogLevel { Info }
	static bool ready;
	static AdBuddizBinding() { Host.Resetting += () => ready = false; }

	public static void SetLogLevel(ABLogLevel level) {}
	public static void SetAndroidPublisherKey(string key) {}
	public static void SetIOSPublisherKey(string key) {}
	// the device's native log: there is none here
	public static void LogNative(string message) {}

	public static void CacheAds() {
		ready = true;
		if (AdBuddizManager.didCacheAd != null) AdBuddizManager.didCacheAd();
	}

	public static bool IsReadyToShowAd() { return ready; }

	public static void ShowAd() {
		if (!ready) {
			if (AdBuddizManager.didFailToShowAd != null) AdBuddizManager.didFailToShowAd("NO_MORE_AVAILABLE_ADS");
			return;
		}
		ready = false;
		Debug.Log("Ad shown: AdBuddiz interstitial");
		if (AdBuddizManager.didShowAd != null) AdBuddizManager.didShowAd();
		if (AdBuddizManager.didHideAd != null) AdBuddizManager.didHideAd();
	}
}

public static class AdBuddizManager {
	public static Action<string> didFailToShowAd;
	public static Action didCacheAd, didShowAd, didClick, didHideAd;
}
