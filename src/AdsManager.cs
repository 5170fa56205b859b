/*
 * Shows ads on a rotation: cached Chartboost interstitials, Appnext popups, Chartboost rewarded
 * videos and Unity Ads. A stored no-ads flag turns all of them off. ShowAd is the entry point and
 * sets isLockedAd. The lock is released by a 15 second Invoke of UnlockAd, either scheduled
 * directly or from the Chartboost dismiss, close and click callbacks that OnEnable subscribes.
 * DecreaseVolume mutes the background music when a Chartboost ad opens, and those same callbacks
 * restore it through IncereaseVolume.
 */
using System;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour 
{
	/// <summary>
	/// Set while an ad is showing and during the 15 second cooldown after it; ShowAd does nothing
	/// while it is true.
	/// </summary>
	private bool isLockedAd = false;
	public AudioSource[] bgMusics;
	/// <summary>
	/// Volumes saved by DecreaseVolume, indexed like bgMusics, so that IncereaseVolume can put them
	/// back.
	/// </summary>
	private float[] volumes;

	private bool noAdsVersion;

	public static AdsManager instance;

	public GameObject noAdsButton;

	/// <summary>
	/// Number of ShowAd calls left before the video branch runs. It is drawn from 3 to 5, because
	/// Random.Range with int arguments excludes the upper bound.
	/// </summary>
	int adCount;

	string appNextID;

	public void Awake()
	{
		// The last instance to run Awake becomes the static instance that other scripts use.
		instance = this;
		
		if (Advertisement.isSupported)
		{
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
		}
		else 
		{
			Debug.Log("Platform not supported");
		}

		appNextID = "YOUR_APPNEXT_PLACEMENT_ID";
		
		adCount = UnityEngine.Random.Range(3, 6);
	}
    
    public void Start()
    {
		CheckAdsState();
		
		// Sized to match bgMusics; new entries are zero until DecreaseVolume fills them with real
		// volumes.
		volumes = new float[bgMusics.Length];
	}
    
    void OnEnable()
    {
        // Every handler added here is removed again in OnDisable, which keeps subscriptions paired
        // across enable and disable cycles.
        Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial += didDismissInterstitial;
        Chartboost.didCloseInterstitial += didCloseInterstitial;
        Chartboost.didClickInterstitial += didClickInterstitial;
        Chartboost.didCacheInterstitial += didCacheInterstitial;
        Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
        Chartboost.didDisplayInterstitial += didDisplayInterstitial;
        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
        Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
        Chartboost.didClickRewardedVideo += didClickRewardedVideo;
        Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
        CatchAds();
    }

    /// <summary>
    /// Asks Chartboost to cache an interstitial and a rewarded video for the default location if
    /// none is cached yet, so a later ShowAd can find one ready.
    /// </summary>
    void CatchAds()
    {
    	if(Chartboost.hasInterstitial(CBLocation.Default))
    	{
    			
    	}
    	else
    		Chartboost.cacheInterstitial(CBLocation.Default);
    	
    	if(Chartboost.hasRewardedVideo(CBLocation.Default))
    	{
    	}
    	else
    		Chartboost.cacheRewardedVideo(CBLocation.Default);
    }
    
    public void BuyNoAds()
    {
		UnibillManager.PurchaseItem ("com.tellazo.kitty.champion.ads");
	}


	public void CheckAdsState()
	{
		// Any stored value other than 1 leaves ads enabled and the no-ads button visible.
		if (PlayerPrefs.GetInt("com.tellazo.kitty.champion.ads") == 1)
		{
			noAdsVersion = true;
			noAdsButton.SetActive(false);
		}
	}

    public void ShowAd()
    {
		if (!isLockedAd && !noAdsVersion)
		{
			if (adCount > 0)
			{
				 // Example with adCount 4: successive calls leave 3 (odd, Appnext), 2 (even,
				 // interstitial if cached), 1 (Appnext) and 0 (interstitial). The fifth call takes
				 // the video branch below and draws a new count.
				 adCount--;
				 
		    	 // An interstitial is shown only when one is cached and the remaining count is
		    	 // even; every other case falls through to the Appnext popup.
		    	 if (Chartboost.hasInterstitial(CBLocation.Default) && adCount % 2 == 0)
		    	 {
		    	     Chartboost.showInterstitial(CBLocation.Default);
		    	     LockAd();
		    	     // Music stays muted until a Chartboost dismiss, close or click callback
		    	     // restores it and schedules the unlock.
		    	     DecreaseVolume();
		    	 }
		    	 else {
		    	 	LockAd();

					appnextAndroid.showPopupInActivity(appNextID);
		    	 	
		    	 	// Refills the Chartboost cache while the popup is showing; on this path, only
		    	 	// the timed UnlockAd releases the lock.
		    	 	CatchAds();
	
		    	 	Invoke("UnlockAd", 15f);
		    	 }
		    	 
				
			}
			else 
			{
				// A rewarded video is tried first. Unity Ads is the fallback, and its result
				// callback releases the lock 15 seconds later.
				if(Chartboost.hasRewardedVideo(CBLocation.Default))
				{
				   	 Chartboost.showRewardedVideo(CBLocation.Default);
				   	 LockAd();
				   	 DecreaseVolume();

				}
				else if(Advertisement.IsReady())
				{
				    CatchAds();
		    	 	LockAd();
					ShowOptions options = new ShowOptions();
					options.resultCallback = result => {
						Debug.Log(result.ToString());
						
						Invoke("UnlockAd", 15f);
					};
	
					Advertisement.Show (null, options);
				}
				
				// The count is redrawn whether or not an ad was shown, so a round with nothing
				// ready still restarts the countdown.
				adCount = UnityEngine.Random.Range(3, 6);
			}
			
			
			
		}
	}    
	
	public void LockAd()
	{
		isLockedAd = true;	
	}
	
	/// <summary>
	/// Called by name through Invoke, so renaming this method silently stops every delayed unlock.
	/// </summary>
	public void UnlockAd()
	{
		isLockedAd = false;	
	}
    
    void OnDisable()
    {
        Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial -= didDismissInterstitial;
        Chartboost.didCloseInterstitial -= didCloseInterstitial;
        Chartboost.didClickInterstitial -= didClickInterstitial;
        Chartboost.didCacheInterstitial -= didCacheInterstitial;
        Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
        Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
        Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
        Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
        Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
        Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
    }
    
#region Delegate methods

    void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
    {
        Debug.Log(string.Format("didFailToLoadInterstitial: {0} at location {1}", error, location));
    }
    
    void didDismissInterstitial(CBLocation location)
    {
        Debug.Log("didDismissInterstitial: " + location);
        // The dismiss, close and click handlers all repeat the same steps: recache, restore the
        // music and start the 15 second cooldown.
        CatchAds();
        IncereaseVolume();
        
        Invoke("UnlockAd", 15f);
    }
    
    void didCloseInterstitial(CBLocation location)
    {
        Debug.Log("didCloseInterstitial: " + location);
        CatchAds();
        IncereaseVolume();
        
        Invoke("UnlockAd", 15f);
    }
    
    void didClickInterstitial(CBLocation location)
    {
        Debug.Log("didClickInterstitial: " + location);
        CatchAds();
        IncereaseVolume();
        
        Invoke("UnlockAd", 15f);
    }
    
    void didCacheInterstitial(CBLocation location)
    {
        Debug.Log("didCacheInterstitial: " + location);
    }
    
    bool shouldDisplayInterstitial(CBLocation location)
    {
        Debug.Log("shouldDisplayInterstitial: " + location);
        
        // return true if you want to allow the interstitial to be displayed
        return true;
    }
    
    void didDisplayInterstitial(CBLocation location)
    {
        Debug.Log("didDisplayInterstitial: " + location);
        // Starts caching the next ad as soon as one is displayed.
        CatchAds();
    }
    
    void didFailToLoadMoreApps(CBLocation location, CBImpressionError error)
    {
        Debug.Log(string.Format("didFailToLoadMoreApps: {0} at location: {1}", error, location));
    }
    
    void didDismissMoreApps(CBLocation location)
    {
        Debug.Log(string.Format("didDismissMoreApps at location: {0}", location));
    }
    
    void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
    {
        Debug.Log(string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
    }
    
    void didDismissRewardedVideo(CBLocation location)
    {
        Debug.Log("didDismissRewardedVideo: " + location);
        CatchAds();
        IncereaseVolume();
        Invoke("UnlockAd", 15f);
        
		
    }
    
    void didCloseRewardedVideo(CBLocation location)
    {
        Debug.Log("didCloseRewardedVideo: " + location);
        CatchAds();
        IncereaseVolume();
        Invoke("UnlockAd", 15f);
    }
    
    void didClickRewardedVideo(CBLocation location)
    {
        Debug.Log("didClickRewardedVideo: " + location);
        CatchAds();
        IncereaseVolume();
        Invoke("UnlockAd", 15f);
    }
    
    void didCacheRewardedVideo(CBLocation location)
    {
        Debug.Log("didCacheRewardedVideo: " + location);
    }
    
    bool shouldDisplayRewardedVideo(CBLocation location)
    {
        Debug.Log("shouldDisplayRewardedVideo: " + location);
        
        // return true if you want to allow the rewarded video to be displayed
        return true;
    }
    
    void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        // The reward amount is only logged; nothing here grants it.
        CatchAds();
        Debug.Log(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
    }
    
    void didDisplayRewardedVideo(CBLocation location)
    {
        Debug.Log("didDisplayRewardedVideo: " + location);
    }
    
#endregion

	public void IncereaseVolume()
	{
		// Writes back the levels saved by DecreaseVolume, with index i matching bgMusics.
		for(int i = 0; i < bgMusics.Length; i++)
		{
			bgMusics[i].volume = volumes[i];
		}	
	}
	
	public void DecreaseVolume()
	{
		// Saves each source's volume and then zeroes it. Calling this twice in a row saves zeros,
		// so the later restore stays silent.
		for(int i = 0; i < volumes.Length; i++)
		{
			volumes[i] = bgMusics[i].volume;
			
			bgMusics[i].volume = 0;
		}	
	}

}
