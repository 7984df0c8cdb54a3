// Stand-in for the AppLovin SDK: an interstitial is preloaded at once; its events reach the
// listener object (SetUnityAdListener) by SendMessage to onAppLovinEventReceived, as the native
// side sends them; showing one prints which network showed it.
using UnityEngine;

public static class AppLovin {
	static string listener;
	static bool loaded;
	static AppLovin() { Host.Resetting += () => { listener = null; loaded = false; }; }

	public static void SetSdkKey(string key) {}
	public static void InitializeSdk() {}
	public static void SetUnityAdListener(string gameObjectName) { listener = gameObjectName; }

	public static void PreloadInterstitial() {
		loaded = true;
		send("LOADEDINTER");
	}

	public static void ShowInterstitial() {
		if (!loaded) return;
		loaded = false;
		Debug.Log("Ad shown: AppLovin interstitial");
		send("DISPLAYEDINTER");
		send("HIDDENINTER");
	}

	static void send(string ev) {
		GameObject target = listener == null ? null : GameObject.Find(listener);
		if (target != null) target.SendMessage("onAppLovinEventReceived", ev);
	}
}
