/*
 * Adapts the AdBuddiz binding to TAd, caching only when no ad is ready and answering false for the
 * appwall location.
 */
using UnityEngine;

public class TAdAdBuddiz : TAd {
    public TAdAdBuddiz(TAdType adType) : base(adType) {
    }

    protected override bool onInitialize() {
        return true;    
    }

    protected override bool onCache(string location = "") {
        if (!isCached(location)) {
            AdBuddizBinding.CacheAds();
        }
        return true;
    }
    
    protected override bool isCached(string location = "") {
        if (location == "appwall") {
            return false;
        }
        return AdBuddizBinding.IsReadyToShowAd();
    }
    
    protected override bool onShowInterstitial(string location = "") {
        if (location == "appwall") {
            return false;
        }
        AdBuddizBinding.ShowAd();
        // Requests the next ad right after showing so one is ready for the following call.
        AdBuddizBinding.CacheAds();
        return true;
    }
}
