/*
 * Declares a TAd subclass that overrides nothing and only forwards its ad type.
 */
using UnityEngine;

public class TAdPlayHaven : TAd {
    public TAdPlayHaven(TAdType adType) : base(adType) {
    }
}
