/*
 * Tracks whether a banner ad is showing in the static adsVisible flag and raises EventBannerActive
 * or EventBannerNotActive as the ad plugin reports a received or failed ad. The plugin events are
 * subscribed in OnEnable and removed in OnDisable. Once the "IAP_ANDROID" pref reads 1, which is
 * checked at Start and on every level load, or once DisableAds runs, adsDisabled stays true, and
 * HideBanner and ShowBanner then do nothing.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using Prime31;

public class ReklamyManaga : MonoBehaviour
{

    const string publisherIdIPAD = "YOUR_ADMOB_IPAD_AD_UNIT_ID";
    const string publisherIdIPHONE = "YOUR_ADMOB_IPHONE_AD_UNIT_ID";
	const string publisherAndroid = "YOUR_ADMOB_ANDROID_AD_UNIT_ID";

    private bool InterstitialAllowed = false;

    private bool showInterstitial = false;
	public float refreshTime = 30.0f;

    private bool adsDisabled;
    private double bannerShowTime;

    public static bool adsVisible;

    /// <summary>
    /// Holds whichever instance ran Awake last; a copy in a later scene replaces the earlier one.
    /// </summary>
    static public ReklamyManaga instance = null;

	private string publisherId;
	
	public static event Action EventBannerNotActive;
	public static event Action EventBannerActive;
	
    // Use this for initialization
    void Awake()
    {
        instance = this;
        ReklamyManaga.adsVisible = false;
        bannerShowTime = -refreshTime;
    }

    void Start()
    {
        GameObject.DontDestroyOnLoad(gameObject);
		if (PlayerPrefs.GetInt("IAP_ANDROID") == 1)
		{
			adsDisabled = true;
		}
		
		if (!adsDisabled)
		{
			publisherId = ReklamyManaga.publisherAndroid;
		}
		
    }
	
	void OnEnable()
	{
		AdMobAndroidManager.receivedAdEvent += admobReceived;
		AdMobAndroidManager.failedToReceiveAdEvent += admobFailedToReceive;
	}

	void OnDisable()
	{
		AdMobAndroidManager.receivedAdEvent -= admobReceived;
		AdMobAndroidManager.failedToReceiveAdEvent -= admobFailedToReceive;
	}
	
	public void HideBanner()
	{
		if (!adsDisabled)
		{
			AdMobAndroid.destroyBanner();
			ReklamyManaga.adsVisible = false;
			if (EventBannerNotActive != null)
			{
				EventBannerNotActive();
			}
		}
	}

	void OnLevelWasLoaded(int level) 
	{       			
		if (PlayerPrefs.GetInt("IAP_ANDROID") == 1)
		{
			adsDisabled = true;
		}
	}
	
	void admobReceived()
	{
		Log("admobReceived");
		
		ReklamyManaga.adsVisible = true;
		// The receive time is kept in bannerShowTime; Awake seeds it with minus refreshTime.
		bannerShowTime = Time.realtimeSinceStartup;
		if (EventBannerActive != null)
		{
			EventBannerActive();
		}
	}
	void admobFailedToReceive(string error)
	{
		Log("banner not shown");
		
		ReklamyManaga.adsVisible = false;
		
		if (EventBannerNotActive != null)
		{
			EventBannerNotActive();
		}
	}

    #region Debug

    /// <summary>
    /// Calls to this method are compiled out unless ENABLE_LOGS is defined.
    /// </summary>
    [Conditional("ENABLE_LOGS")]
    private void Log(string message)
    {
        UnityEngine.Debug.Log("ReklamyManaga: " + message);
    }
    #endregion

    public bool BannerAllowed()
    {
		return false;
    }
	
	public void ShowBanner()
	{
        if (!adsDisabled && TSingleton<IDAdsManager>.singleton.AdsAllowed() && !ReklamyManaga.adsVisible)
        {
            bannerShowTime = Time.realtimeSinceStartup;
        }
	}

    public void DisableAds()
    {
        // HideBanner must run before the flag is set, because it does nothing once adsDisabled is
        // true.
        HideBanner();
        adsDisabled = true;
    }
	
}
