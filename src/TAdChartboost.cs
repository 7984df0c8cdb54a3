/*
 * Adapts Chartboost to TAd using the default location throughout; isCached ignores the location,
 * while showing routes the appwall location to the more-apps page.
 */
using UnityEngine;

public class TAdChartboost : TAd {
    public TAdChartboost(TAdType adType) : base(adType) {
    }
  
    protected override bool onInitialize() {
        return true;  
    }

    protected override bool onCache(string location = "") {
        if (!isCached(location)) {
            ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
        }
        return true;
    }
    
    protected override bool isCached(string location = "") {
        return ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default);
    }
    
    /// <summary>
    /// Returns true whichever call was made.
    /// </summary>
    protected override bool onShowInterstitial(string location = "") {
        if (location == "appwall") {
            ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.Default);
        } else {
            ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
        }
        return true;
    }
}
