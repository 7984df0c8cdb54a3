/*
 * Connects the game to Leadbolt's AppTracker through one registered instance that listens to the
 * tracker's cache, load and close events while enabled. cacheInterstitial requests an
 * interstitial, and it becomes showable when its cache event arrives. showInterstitial spends it.
 * Any shown module pauses game time and audio, and closing resumes them and requests the next
 * interstitial.
 */
using UnityEngine;

public class LeadboltEventManager : MonoBehaviour
{
	private const string interstitialPlacement = "inapp";
	private const string moreGamesPlacement = "moreapps";

	private static LeadboltEventManager instance = null;
	private bool interstitialAvalaible;

	private void Awake(){
		instance = this;
	}

	protected void OnDestroy(){
		instance = null;
	}

	public static LeadboltEventManager Instance {
		get { return instance; }
	}

	public bool InterstitialAvalaible {
		get { return interstitialAvalaible; }
	}

	void Start()
	{
		AppTracker.startSession("YOUR_LEADBOLT_API_KEY");
	}

	void OnEnable()
	{
		AppTracker.onModuleCachedEvent += onModuleCached;
		AppTracker.onModuleLoadedEvent += onModuleLoaded;
		AppTracker.onModuleClosedEvent += onModuleClosed;
	}

	void OnDisable()
	{
		AppTracker.onModuleCachedEvent -= onModuleCached;
		AppTracker.onModuleLoadedEvent -= onModuleLoaded;
		AppTracker.onModuleClosedEvent -= onModuleClosed;
	}

	public bool showInterstitial(){
		if (InterstitialAvalaible)
		{
			// Cleared before loading, so a second call before the next cache event returns false
			// and each cached ad is shown once.
			interstitialAvalaible = false;
			AppTracker.loadModule(interstitialPlacement);
			return true;
		}
		return false;
	}

	public void cacheInterstitial(){
		AppTracker.loadModuleToCache(interstitialPlacement);
	}

	public bool showMoreGames()
	{
		// the more-apps wall loads and shows directly, without caching
		AppTracker.loadModule(moreGamesPlacement);
		return true;
	}

	private void onModuleCached(string placement)
	{
		if (placement == interstitialPlacement)
			interstitialAvalaible = true;
	}

	/// <summary>
	/// Fires for every placement, so the more-apps wall pauses the game too.
	/// </summary>
	private void onModuleLoaded(string placement)
	{
		// pause app here
		Time.timeScale = 0.0f;
		AudioListener.pause = true;
	}

	private void onModuleClosed(string placement)
	{
		Time.timeScale = 1.0f;
		AudioListener.pause = false;
		if (placement == interstitialPlacement)
			cacheInterstitial();
	}
}
