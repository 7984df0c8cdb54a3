/*
 * Adapts ApplovinEventManager to TAd: interstitials are cached only when none is available, shown
 * through the manager with its result returned, and the appwall location is refused with false.
 */
using UnityEngine;

public class TAdAppLovin : TAd {
    public TAdAppLovin(TAdType adType) : base(adType) {
    }
  
    protected override bool onInitialize() {
        return true;  
    }

    protected override bool onCache(string location = "") {
        if (!isCached(location)) {
            ApplovinEventManager.Instance.cacheInterstitial();  
        }
        return true;
    }
    
    protected override bool isCached(string location = "") {
        if (location == "appwall") {
            return false;
        }
        
        return ApplovinEventManager.Instance.InterstitialAvalaible;
    }
    
    protected override bool onShowInterstitial(string location = "") {
        if (location == "appwall") {
            return false;
        }
        
        return ApplovinEventManager.Instance.showInterstitial();
    }    
}
