// Stand-in for the Heyzap ads SDK: an interstitial is fetched at once; showing it prints which
// network showed it and tells the display listener "show" then "hide".
using UnityEngine;

public static class HeyzapAds {
	public const int FLAG_NO_OPTIONS = 0;
	public static void Start(string publisherId, int options) {}
}

public static class HZInterstitialAd {
	public delegate void AdDisplayListener(string adState, string adTag);
	static AdDisplayListener listener;
	static bool available;
	static HZInterstitialAd() { Host.Resetting += () => { listener = null; available = false; }; }

	public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }

	public static void Fetch() {
		available = true;
		tell("available");
	}

	public static void Show() {
		if (!available) return;
		available = false;
		Debug.Log("Ad shown: Heyzap interstitial");
		tell("show");
		tell("hide");
	}

	static void tell(string adState) {
		if (listener != null) listener(adState, "default");
	}
}
