// Stand-in for Leadbolt's AppTracker SDK: a placement ("inapp", "moreapps") is cached at once
// (onModuleCachedEvent); loading one shows it, prints which network showed it, and raises loaded then closed.
using System;
using UnityEngine;

public static class AppTracker {
	public static event Action<string> onModuleCachedEvent, onModuleLoadedEvent, onModuleClosedEvent;

	public static void startSession(string apiKey) {}

	public static void loadModuleToCache(string placement) {
		if (onModuleCachedEvent != null) onModuleCachedEvent(placement);
	}

	public static void loadModule(string placement) {
		Debug.Log("Ad shown: Leadbolt " + placement);
		if (onModuleLoadedEvent != null) onModuleLoadedEvent(placement);
		if (onModuleClosedEvent != null) onModuleClosedEvent(placement);
	}
}
