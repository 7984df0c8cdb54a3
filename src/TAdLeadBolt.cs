/*
 * Adapts LeadboltEventManager to TAd; cache state ignores the location, and showing sends the
 * appwall location to the more-games screen instead of an interstitial.
 */
using UnityEngine;

public class TAdLeadBolt : TAd {
    public TAdLeadBolt(TAdType adType) : base(adType) {
    }
  
    protected override bool onInitialize() {
        return true;  
    }

    protected override bool onCache(string location = "") {
        if (!isCached(location)) {
            LeadboltEventManager.Instance.cacheInterstitial();
        }
        return true;
    }
    
    protected override bool isCached(string location = "") {
        return LeadboltEventManager.Instance.InterstitialAvalaible;
    }
    
    protected override bool onShowInterstitial(string location = "") {
        if (location == "appwall") {
            return LeadboltEventManager.Instance.showMoreGames();
        }
        return LeadboltEventManager.Instance.showInterstitial();
    }    
}
