/*
 * Sets the AdBuddiz log level and publisher keys on Start, and while the component is enabled it
 * listens to AdBuddizManager's ad events. Each handler logs the event both natively and to the
 * Unity console. Showing an ad sets UIDialogsManager's ExternalModalDialogShown flag to true; a
 * failure, click or hide sets it back to false; caching leaves it unchanged.
 */
using UnityEngine;

public class AdBuddizEventManager : MonoBehaviour
{
	
	void Start()
	{
		AdBuddizBinding.SetLogLevel(AdBuddizBinding.ABLogLevel.Info);
		
		AdBuddizBinding.SetAndroidPublisherKey("YOUR_ANDROID_PUBLISHER_KEY");
		AdBuddizBinding.SetIOSPublisherKey("YOUR_IOS_PUBLISHER_KEY");
	}
	
	void OnEnable()
	{
		// Handlers are added here and removed in OnDisable, so a disabled or destroyed object
		// stays off the events AdBuddizManager raises.
		AdBuddizManager.didFailToShowAd += DidFailToShowAd;
		AdBuddizManager.didCacheAd += DidCacheAd;
		AdBuddizManager.didShowAd += DidShowAd;
		AdBuddizManager.didClick += DidClick;
		AdBuddizManager.didHideAd += DidHideAd;
	}
	
	void OnDisable()
	{
		AdBuddizManager.didFailToShowAd -= DidFailToShowAd;
		AdBuddizManager.didCacheAd -= DidCacheAd;
		AdBuddizManager.didShowAd -= DidShowAd;
		AdBuddizManager.didClick -= DidClick;
		AdBuddizManager.didHideAd -= DidHideAd;
	}
	
	void DidFailToShowAd(string adBuddizError) 
	{
		AdBuddizBinding.LogNative("DidFailToShowAd: " + adBuddizError);
		Debug.Log ("Unity: DidFailToShowAd: " + adBuddizError);
		UIDialogsManager.Instance.ExternalModalDialogShown = false;
	}
	
	void DidCacheAd() 
	{
		AdBuddizBinding.LogNative("DidCacheAd");
		Debug.Log ("Unity: DidCacheAd");
	}
	
	void DidShowAd() 
	{
		AdBuddizBinding.LogNative("DidShowAd");
		Debug.Log ("Unity: DidShowAd");
		UIDialogsManager.Instance.ExternalModalDialogShown = true;
						
	}
	
	void DidClick() 
	{
		AdBuddizBinding.LogNative("DidClick");
		Debug.Log ("Unity: DidClick");
		// A click clears the modal flag just as a hide does.
		UIDialogsManager.Instance.ExternalModalDialogShown = false;
		
	}
	
	void DidHideAd() 
	{
		AdBuddizBinding.LogNative("DidHideAd");
		Debug.Log ("Unity: DidHideAd");
		UIDialogsManager.Instance.ExternalModalDialogShown = false;
		
	}
}
