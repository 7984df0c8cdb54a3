/*
 * Adapts HeyzapManager to TAd: caches only when no interstitial is available, returns the
 * manager's show result, and answers false for the appwall location both when checking and when
 * showing.
 */
using UnityEngine;

public class TAdHeyzap : TAd {
    public TAdHeyzap(TAdType adType) : base(adType) {
    }
  
    protected override bool onInitialize() {
        return true;  
    }

    protected override bool onCache(string location = "") {
        if (!isCached(location)) {
            HeyzapManager.Instance.cacheInterstitial();
        }
        return true;
    }
    
    protected override bool isCached(string location = "") {
        if (location == "appwall") {
            return false;
        }
        return HeyzapManager.Instance.InterstitialAvalaible;
    }
    
    protected override bool onShowInterstitial(string location = "") {
        if (location == "appwall") {
            return false;
        }
        return HeyzapManager.Instance.showInterstitial();
    }
}
