/*
 * Wraps the interstitial ads. Start initialises the SDK and registers onAdState, which records
 * when an ad becomes available. While an ad shows, onAdState pauses game time and audio, and on
 * hide it resumes them and fetches the next ad.
 */
using UnityEngine;

public class HeyzapManager : MonoBehaviour
{
	private static HeyzapManager instance = null;
	private bool interstitialAvalaible;

	private void Awake(){
		instance = this;
	}

	protected void OnDestroy(){
		instance = null;
	}

	public static HeyzapManager Instance {
		get { return instance; }
	}

	public bool InterstitialAvalaible {
		get { return interstitialAvalaible; }
	}

	void Start()
	{
		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
		HZInterstitialAd.SetDisplayListener(onAdState);
	}

	public bool showInterstitial(){
		if (InterstitialAvalaible)
		{
			// cleared before showing so one fetched ad is not shown twice; "available" sets it again
			interstitialAvalaible = false;
			// showInterstitial returns false when no ad is ready, so the caller can do something
			// else.
			HZInterstitialAd.Show();
			return true;
		}
		return false;
	}

	public void cacheInterstitial(){
		HZInterstitialAd.Fetch();
	}

	private void onAdState(string adState, string adTag)
	{
		if (adState == "available")
			interstitialAvalaible = true;
		else if (adState == "show") {
			// pause app here
			Time.timeScale = 0.0f;
			AudioListener.pause = true;
		} else if (adState == "hide") {
			Time.timeScale = 1.0f;
			AudioListener.pause = false;
			// The next ad is fetched as soon as this one closes, so one is ready for the next
			// showInterstitial.
			cacheInterstitial();
		}
	}
}
