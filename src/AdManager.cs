/*
 * Picks and shows full-screen ads from six network wrappers, and keeps a banner flag whose height
 * it pushes to GameBoardManager. Settings arrive as JSON, either from Parse config through
 * startLoadSettings or from a bundled text file as fallback. initAdSettings copies the switches
 * and counters into fields and hands the "r" rank table to every wrapper. Awake must run first,
 * because it fills the wrapper array that initAdSettings and every show call index. nextLevel,
 * gameStart, gameExit and gameMoreGames all end in showInterstitial, which scans ranks from
 * highest to lowest and wrappers in array order.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Parse;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Assigned without a check in Awake, so the AdManager that awoke last is the one returned.
    /// </summary>
    private static AdManager instance;
    
    /// <summary>
    /// Master switch for banners: the banner getters below combine it with their own flags, so
    /// clearing it turns all three off.
    /// </summary>
    private bool adsOn = false;
    private bool adsiAdOn = false;
    private bool adsiAdGOn = false;
    private bool adsiAdZOn = false;
    /// <summary>
    /// Levels below this return from nextLevel before the step counter moves, so they never count
    /// toward a round ad.
    /// </summary>
    private int minLevelAdsShow = 0;
    private int firstStartLoadAdsLevel = 0;
    
    private bool bannerShow = false;
    
    /// <summary>
    /// Counts levels since the last round ad; nextLevel tries to show one when it reaches AdsSteps.
    /// </summary>
    private int adShow = 0;

    /// <summary>
    /// Set by the first successful more-games show; while it is true, gameMoreGames shows nothing.
    /// </summary>
    public bool moreGamesStartShow = false;
    
    /// <summary>
    /// Serves as both the wrapper count and the number of ranks scanned: showInterstitial tries
    /// rank values from maxAd-1 down to 0.
    /// </summary>
    public static int maxAd = 6;
    
    /// <summary>
    /// Filled in StartAds, which Awake calls; initAdSettings and the show methods call into every
    /// slot, so they rely on Awake having run.
    /// </summary>
    private TAd[] ads = new TAd[maxAd];
    
    public string URLSettins = string.Empty;
    public string URLiSettins = string.Empty;

    /// <summary>
    /// Used until the settings supply "step".
    /// </summary>
    private int adsSteps = 10;
    public string chartboostAppIDIOS = string.Empty;
    public string chartboostAppSignatureIOS = string.Empty;
    public string chartboostAppIDAndroid = string.Empty;
    public string chartboostAppSignatureAndroid = string.Empty;

    // getters
    public static AdManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Loads settings over HTTP from URLSettins; on any download error it parses the bundled
    /// adSettings file instead, so initAdSettings runs either way.
    /// </summary>
    private System.Collections.IEnumerator loadSettingsWeb() {
        SettingsLoaded = false;
        
        WWW web = new WWW(URLSettins);
        yield return web;
        
        if (!string.IsNullOrEmpty(web.error)) {
            Debug.Log("Error!!! download settings...");
            string jsonString = Definitions.loadTextFile("adSettings", "levels/adSettings3");
            initAdSettings(jsonString);
        } else {
            initAdSettings(web.text);
        }
        
        yield return null;
    }

    private void loadDefaultSettings() {
        Debug.Log("Error!!! download settings...");
        string jsonString = Definitions.loadTextFile("adSettings", "levels/adSettings3");
        initAdSettings(jsonString);
    }
    
    /// <summary>
    /// Polls the Parse config task once per frame. On failure or cancellation it uses the last
    /// cached config. It then reads the "adSettings" JSON string, or the bundled file when the key
    /// is absent.
    /// </summary>
    private System.Collections.IEnumerator loadSettings() {
        SettingsLoaded = false;
        
        var task = ParseConfig.GetAsync();
        while (!task.IsCompleted) {
            yield return null;
        }
        
        ParseConfig config = null;
        if (task.IsFaulted || task.IsCanceled) {
            Debug.LogWarning("Failed to fetch. Using Cached Config.");
            config = ParseConfig.CurrentConfig;
        } else {
            config = task.Result;
        }

        string settings = string.Empty;
        string settingsId = "adSettings";
        bool result = config.TryGetValue(settingsId, out settings);
        if (!result) {
            loadDefaultSettings();
        } else {
            initAdSettings(settings);
        }

        yield return null;
    }

    /// <summary>
    /// Cleared when a load starts and set at the end of initAdSettings, even when the JSON was
    /// empty or did not parse, so true means a load finished, not that it succeeded.
    /// </summary>
    public bool SettingsLoaded {
        get;
        set;
    }

    /// <summary>
    /// Runs the Parse-based load as a coroutine on this component, so SettingsLoaded only turns
    /// true on a later frame.
    /// </summary>
    public void startLoadSettings() {
        StartCoroutine(loadSettings());
    }

    /// <summary>
    /// With empty or unparseable input no setting is read, but the step counter is still reset and
    /// SettingsLoaded is still set.
    /// </summary>
    private void initAdSettings(string settingsJson) {
        int stepStart = 0;
        if (!string.IsNullOrEmpty(settingsJson)) {
            Hashtable adSettings = MiniJsonExtensions.hashtableFromJson(settingsJson);
            if (adSettings != null) {
                adSettings.GetBoolValue("adsOn", ref adsOn);
                adSettings.GetBoolValue("iadsOn", ref adsiAdOn);
                adSettings.GetIntValue("step", ref adsSteps);
                adSettings.GetIntValue("stepStart", ref stepStart);
                adSettings.GetBoolValue("iadsGOn", ref adsiAdGOn);
                adSettings.GetBoolValue("iadsZOn", ref adsiAdZOn);
                adSettings.GetIntValue("minLevelAdsShow", ref minLevelAdsShow);
                adSettings.GetIntValue("firstStartLoadAdsLevel", ref firstStartLoadAdsLevel);
                
                // init ranks access - second param
                if (adSettings.Contains("r"))
                {
                    // Holds one array per network, keyed by type number; each wrapper picks out
                    // its own entry.
                    System.Collections.IDictionary rankData = (System.Collections.IDictionary)adSettings["r"];
                    
                    for (int i=0; i < maxAd; i++) {
                        ads[i].initializeRank(rankData);
                    }
                }
                
                // rate after
                int rateAfter = 0;
                // Forwarded to GameManager only when the key is read.
                if (adSettings.GetIntValue("rt", ref rateAfter))
                {
                    GameManager.Instance.RateAfter = rateAfter;
                }
            }
        }
        // Primes the counter so the first round ad comes stepStart counted levels in, then every
        // AdsSteps levels. Example: step 10 and stepStart 3 give adShow 7; nextLevel raises it to
        // 8, 9 and 10, shows on the third call, then resets it to 0.
        adShow = AdsSteps - stepStart;
        SettingsLoaded = true;
    }

    /// <summary>
    /// Shows the banner when enabled, then always refreshes the board height, so the height drops
    /// to 0 when banners are off.
    /// </summary>
    public void updateLayoutAds() {
        // init banners
        if(AdsiAdOn)
            showBanner();
        
        AdsiAdUpdate();
    }

    public bool AdsOn {
        get
        {
            return adsOn;
        }
    } 
    
    /// <summary>
    /// Passes the standard height only when banners are enabled and one is marked shown; otherwise
    /// the board gets 0.
    /// </summary>
    public void AdsiAdUpdate()
    {
        // update banners in GameBoardManager
        if (AdsiAdOn && bannerShow)
            GameBoardManager.Instance.AdHeight = AdStandartHeight; 
        else
            GameBoardManager.Instance.AdHeight = 0;
    }

    public int AdStandartHeight {
        get {
            // iPad gets 132 and every other device 100.
            return UI.IsiPad ? 132 : 100;
        }
    }

    public bool AdsiAdOn
    {
        get
        {
            // True only when both the master and the banner switch are on; the G and Z variants
            // each add one more flag.
            return (adsOn && adsiAdOn);
        }
    }
    
    public bool AdsiAdGOn
    {
        get
        {
            return (AdsiAdOn && adsiAdGOn);
        }
    }
    
    public bool AdsiAdZOn
    {
        get
        {
            return (AdsiAdOn && adsiAdZOn);
        }
    }

    public int AdsSteps {
        get {
            return adsSteps;
        }
    }

    //###################public methods
    void Awake()
    {
        instance = this;
        
        StartAds ();
    }
    
    void StartAds()
    {
        // Array order sets priority among networks of equal rank, because showInterstitial tries
        // slots 0 to 5 for each rank.
        ads[0] = new TAdChartboost(TAdType.Chartboost);
        ads[1] = new TAdHeyzap(TAdType.Heyzap);
        ads[2] = new TAdAdBuddiz(TAdType.AdBuddiz);
        ads[3] = new TAdPlayHaven(TAdType.PlayHaven);
        ads[4] = new TAdAppLovin(TAdType.AppLovin);
        ads[5] = new TAdLeadBolt(TAdType.LeadBolt);
    }
    
    //##################banners
    public void showBanner()
    {
        // Changes the flag only on a real transition and only while banners are enabled, then
        // pushes the new height.
        if (AdsiAdOn && !bannerShow) {
            bannerShow = true;
            AdsiAdUpdate();
        }
    }
    
    public void hideBanner()
    {
        if (AdsiAdOn && bannerShow) {
            bannerShow = false;
            AdsiAdUpdate();
        }
    }
    
    //####################interstitial
    public bool showInterstitial(TAdLocation loc, string location = "")
    {
        // The first pass applies each network's random fill-rate gate. If nothing showed but some
        // network was eligible and cached apart from that gate, a second pass runs with the gate
        // off. The second pass always ends the loop, so there are at most two passes.
        bool retVal = true;
        bool ImpressionsActive = false;
        bool fillRateCheck = true;
        while (retVal)
        {
            for (int i=maxAd-1; i >= 0; i--)
            {
                for (int j = 0; j < maxAd; j++)
                {
                    if (ads[j].showInterstitial(i, loc, location, fillRateCheck))
                    {
                        return true;
                    }
                    else
                    {
                        // Records whether this network would qualify with fill rate ignored; this
                        // decides whether a second pass runs.
                        ImpressionsActive |= ads[j].canShowAds(i, loc, location, false);
                    }

                }
            }
            
            // After the second pass fillRateCheck is false, so this test fails and the loop ends.
            if (fillRateCheck && ImpressionsActive)
            {
                fillRateCheck = false;
                Debug.Log("No Ads shown 1st iteration");
                continue;
            }
            retVal = false;
            Debug.Log("No Ads shown 2nd iteration");
        }
        
        return false;
    }

    /// <summary>
    /// Uses the same rank scan as showInterstitial but neither shows nor precaches; fill rate stays
    /// on, so the answer depends on random draws and may differ between calls.
    /// </summary>
    public bool IsInterstitialAvailable(TAdLocation loc, string location = "")
    {
        bool fillRateCheck = true;

        for (int i = maxAd - 1; i >= 0; i--)
        {
            for (int j = 0; j < maxAd; j++)
            {
                if (ads[j].canShowAds(i, loc, location, fillRateCheck))
                {
                    return true;                    
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Levels below minLevelAdsShow are ignored. Otherwise the counter advances, and a round
    /// interstitial is tried when the counter reaches AdsSteps, or on every counted level in
    /// ZenMode. The counter resets even if no ad could be shown.
    /// </summary>
    public bool nextLevel(int level)
    {
        bool shownAd = false;
        if (level < minLevelAdsShow) {
            Debug.Log("skipNextLevelAds");
            return false;
        }
        adShow ++;
        if (adShow >= this.AdsSteps || GameManager.Instance.ZenMode)
        {
            adShow = 0;
            
            shownAd = showInterstitial(TAdLocation.Round);
        }
        return shownAd;
    }

    public bool gameStart(int level)
    {
        // Runs before the level check, so banners update even when the level is too low for a
        // loader ad.
        this.updateLayoutAds();//update banners

        if (level < this.firstStartLoadAdsLevel) {
            Debug.Log("skipStartAds");
            return false;
        }
        return showInterstitial(TAdLocation.Loader);
    }

    public bool gameExit()
    {
        return showInterstitial(TAdLocation.Exit);
    }

    /// <summary>
    /// Shows the app-wall interstitial only until one succeeds; a failed attempt leaves the flag
    /// false, so a later call tries again.
    /// </summary>
    public bool gameMoreGames()
    {
        if (!moreGamesStartShow) {
            moreGamesStartShow = showInterstitial(TAdLocation.MoreGames, "appwall");
            return moreGamesStartShow;
        }
        return false;
    }

    public bool IsAvailableMoreGames()
    {
        return IsInterstitialAvailable(TAdLocation.MoreGames, "appwall");
    }


    public void logFlurry(string message)
    {
        FlurryManager.Instance.logEvent(message);
    }



}
