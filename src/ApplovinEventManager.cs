/*
 * Wraps AppLovin interstitials. Start sets the SDK key, initializes the SDK and registers the
 * listener name. onAppLovinEventReceived takes event strings: it tracks whether an interstitial is
 * loaded, freezes time and audio while an ad is displayed, and on hide resumes them and preloads
 * the next ad. showInterstitial shows only when the loaded flag is set, while showMoreGames shows
 * without checking it. Instance refers to the most recently awakened object and is cleared when
 * that object is destroyed.
 */
using UnityEngine;

public class ApplovinEventManager : MonoBehaviour
{

	private static ApplovinEventManager instance = null;
	private bool interstitialAvalaible;


	private void Awake(){
		instance = this;
	}
	
	protected void OnDestroy(){
		instance = null;
	}

	public static ApplovinEventManager Instance {
		get {
			return instance;
		}
	}

	public bool InterstitialAvalaible {
		get {
			return interstitialAvalaible;
		}
	}

	void Start()
	{
        AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
        AppLovin.InitializeSdk();
        AppLovin.SetUnityAdListener("Applovin");
	}

	public bool showInterstitial(){
		if (InterstitialAvalaible)
		{
			// The flag is cleared before showing, so later calls return false until another
			// LOADEDINTER sets it again.
			interstitialAvalaible = false;
			AppLovin.ShowInterstitial ();
			return true;
		}
		return false;
	}

	public void cacheInterstitial(){
		AppLovin.PreloadInterstitial();
	}

	public bool showMoreGames()
	{
		AppLovin.ShowInterstitial ();
		return true;
	}

    # region DemoListener

    private void onAppLovinEventReceived(string ev)
    {
        if (ev.Contains("REWARDAPPROVEDINFO"))
        {
            char[] delimiterChars = { '|' };
            string[] words = ev.Split(delimiterChars);

            // Field 1 is parsed as revenue and field 2 as currency name; a non-numeric field 1
            // makes double.Parse throw, and fewer than three fields throw an index error.
            double revenue = double.Parse(words[1]);
            string currencyName = words[2];


        }

        if (string.Equals(ev, "DISPLAYEDINTER") || string.Equals(ev, "VIDEOBEGAN"))
        {
            Debug.Log("DISPLAYEDINTER");
            // pause app here
            Time.timeScale = 0.0f;
            AudioListener.pause = true;
        }
        if (string.Equals(ev, "HIDDENINTER") || string.Equals(ev, "VIDEOSTOPPED"))
        {
            Debug.Log("HIDDENINTER");
            // Unpause your app here
            Time.timeScale = 1.0f;
            AudioListener.pause = false;
            // Preloading right after the hide lets the next LOADEDINTER mark an interstitial as
            // available again.
            cacheInterstitial();
        }
        if (string.Equals(ev, "LOADEDBANNER"))
        {
            Debug.Log("LOADEDBANNER");
        }
        if (string.Equals(ev, "LOADEDINTER"))
        {
            Debug.Log("LOADEDINTER");
            interstitialAvalaible = true;
        }
        if (string.Equals(ev, "LOADFAILED"))
        {
            interstitialAvalaible = false;
            Debug.Log("LOADFAILED");
        }
    }

	#endregion
}
