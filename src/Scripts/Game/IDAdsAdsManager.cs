/*
 * Decides when full-screen interstitial ads may be shown on Android and routes each request to
 * AdMob or Chartboost through the Prime31 plugins. Awake restores a persisted launch counter and
 * the provider chosen for each location. Start initializes the SDKs and pre-caches ads, and the
 * OnEnable/OnDisable pair wires up SDK callbacks that clear the caching flags and restart the
 * refresh timer. ShowInterstitial gates each request on a purchase flag, the launch count and the
 * time since the last ad, then hands off to a provider-specific method. A coroutine fetches a JSON
 * config and persists new provider settings, which Awake reads on a later launch.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Prime31;
using SecurePrefs = PlayerPrefsWrapper.SecurePrefs;

public class IDAdsManager : TSingleton<IDAdsManager>
{
    /// <summary>
    /// Keys of adsDictionary; each location maps to one provider.
    /// </summary>
    public enum AdsLocation : int
    {
        Loading,
        Levels,        
    }

    /// <summary>
    /// The names must match the strings in the remote config, because NameToProvider parses them
    /// with Enum.Parse; the numeric values are what gets persisted.
    /// </summary>
    public enum AdsProvider : int
    {
        None,
        AdMob,
        Chartboost,        
    }

    public static event Action EventBannerHide;
    public static event Action EventBannerShow;
    public static event Action EventInterstitialDismissingScreen;

    /* Time of last show (when ad is visible) */
    private double interstitialShowTime;
    private float interstitialTimer = 0;
    private bool showInterstitial = false;
    /// <summary>
    /// Cached result of IsInterstitialAllowed; computed in Start and recomputed by the show methods
    /// while it is still false.
    /// </summary>
    private bool interstitialAllowed = false;
    /// <summary>
    /// Set when an ad is displayed; read on resume to restart the timer, then cleared.
    /// </summary>
    private bool interstitialVisible = false;
    private bool isTablet = false;
    /* Refresh time for levels ads in sec */
    public float levelsAdsRefreshTime = 30f;
    /* Specifies when the first ad is shown after launch (show ad while launchNo >= showAfterLevelLaunch) */
    public int showAfterLevelLaunch = 10;
    /* Determines whether the ad request to AdMob can be done (true while ad is not loaded yet)*/
    private bool cachingAdMob = false;
    /* Determines whether the ad request to Chartboost can be done (true while ad is not loaded yet)*/
    private bool cachingChartboost = false;
    /* Property used for notify AppLoader that level loading screen is displayed (for clicking UIButton_close to trigger it) */
    private bool isLoadingDisplayed = false;

    /// <summary>
    /// Built in Awake from the restored providers; ShowInterstitial indexes it, so it must exist
    /// before any show call.
    /// </summary>
    private Dictionary<AdsLocation, AdsProvider> adsDictionary;

    /* Ads provider for loading ads */
    private AdsProvider loadingAdsProvider = AdsProvider.Chartboost;
    private AdsProvider levelsAdsProvider = AdsProvider.AdMob;
    /* AdMob identity for IPAD*/
    private string publisherIdIPAD = "YOUR_ADMOB_IPAD_BANNER_ID";
    /* AdMob identity for IPHONE and IPOD */
    private string publisherIdIPHONE = "YOUR_ADMOB_IPHONE_BANNER_ID";
    /* AdMob identity for ANDROID */
    private string publisherAndroid = "YOUR_ADMOB_ANDROID_BANNER_ID";

    /* AdMob identity for IPAD - used for Mediate interstitial ads*/
	private string mediationInterstitialIPAD = "YOUR_ADMOB_IPAD_INTERSTITIAL_ID";
    /* AdMob identity for IPHONE, IPOD and ANDROID - used for Mediate interstitial ads*/
    private string mediationInterstitialIPHONE = "YOUR_ADMOB_IPHONE_INTERSTITIAL_ID";
	private string mediationAndroidInterstitial = "YOUR_ADMOB_ANDROID_INTERSTITIAL_ID";
    /* Stored AdMob Identity for current Interstitial ads */
    private string mediationInterstitial;
    /* Chartboost Splash location */
    private string chartboostSplashLocation = "splash";
    /* Chartboost Default location */
    private string chartboostDefaultLocation = "default";

    public string adsProvidersURL = "http://ads-config.example/news/ads_ck_android.json";

    /* Chartboost AppId identity */
    private string chartboostAppId = "YOUR_CHARTBOOST_APP_ID";
    /* Chartboost AppSignature identity */
    private string chartboostAppSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";

    /// <summary>
    /// Backing store for launchNo; every write through the property is also persisted.
    /// </summary>
    private static int _launchNo = 0;
    public static int launchNo
    {
        get { return _launchNo; }
        set 
        {
          _launchNo = value;
          // Because the setter persists, the ++launchNo in Awake is stored straight away.
          PlayerPrefsWrapper.SetIntSecure("LaunchNo", _launchNo);
        }
    }

    // Developer purchase
    public static bool adsDisabled = false;
    
    protected override void Awake()
    {
        base.Awake();

        // Only the instance equal to TSingleton's singleton runs this setup, so duplicate manager
        // objects skip it.
        if (this == TSingleton<IDAdsManager>.singleton)
        {
            // Surviving scene loads keeps the counters and SDK subscriptions alive for the whole
            // session. The -1000 show time set next lets the first Levels check pass: at 5 s the
            // elapsed time is 1005, above the default 30 s refresh.
            DontDestroyOnLoad(this.gameObject);

            // Level loading time
            interstitialShowTime = -1000;

            // If any read throws, the fields not yet read keep their declared defaults, and the
            // exception is only printed.
            try
            {
                launchNo = PlayerPrefsWrapper.GetIntSecure("LaunchNo", 0);
                // Counts this launch, so the first run stores 1. AdsAllowed compares the count
                // with showAfterLevelLaunch: with 10, ads start on the tenth launch.
                ++launchNo;

                // Stored providers
                loadingAdsProvider = (AdsProvider)PlayerPrefsWrapper.GetIntSecure("loadingAds", (int)AdsProvider.Chartboost);
                levelsAdsProvider = (AdsProvider)PlayerPrefsWrapper.GetIntSecure("levelsAds", (int)AdsProvider.AdMob);
                levelsAdsRefreshTime = SecurePrefs.GetInt("levelsAdsRefreshTime", (int)levelsAdsRefreshTime);
            }
            catch (System.Exception e)
            {
                print("Errors: " + e.Message);
            }

            adsDictionary = new Dictionary<AdsLocation, AdsProvider>();
            adsDictionary.Add(AdsLocation.Levels, levelsAdsProvider);
            adsDictionary.Add(AdsLocation.Loading, loadingAdsProvider);
        }
    }

    // Use this for initialization
    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        // A stored purchase flag disables ads and returns before any SDK is initialized, cached or
        // requested.
        if (PlayerPrefs.GetInt("IAP_ANDROID", 0) == 1)
        {
            adsDisabled = true;
            return;
        }

        string interstitialBundle = "";
        string[] arrayOfTestDeviceIDs = null;

        // Chartboost init
        Prime31.ChartboostAndroid.init(chartboostAppId, chartboostAppSignature, true);

        interstitialBundle = publisherAndroid;
        mediationInterstitial = mediationAndroidInterstitial;
        arrayOfTestDeviceIDs = new string[] { "YOUR_TEST_DEVICE_ID" };
        // An empty interstitial id turns interstitials off for the session through
        // IsInterstitialAllowed.
        showInterstitial = mediationAndroidInterstitial.Length > 0;

        // Chartboost caches per location, so each configured use pre-caches its own location.
        if(loadingAdsProvider == AdsProvider.Chartboost)
        {
            // Requests Chartboost Splash cache
            Prime31.ChartboostAndroid.cacheInterstitial(chartboostSplashLocation);
        }

        if (levelsAdsProvider == AdsProvider.Chartboost)
        {
            // Requests Chartboost Default cache
            Prime31.ChartboostAndroid.cacheInterstitial(chartboostDefaultLocation);
        }

        Prime31.AdMobAndroid.setTestDevices(arrayOfTestDeviceIDs);

        // AdMob destroy banner
        Prime31.AdMobAndroid.destroyBanner();

        // Cached here and read by the request methods, which do nothing while it is false.
        interstitialAllowed = IsInterstitialAllowed();

        // Buffering
        if (loadingAdsProvider == AdsProvider.AdMob || levelsAdsProvider == AdsProvider.AdMob)
        {
            // Pre-loads one AdMob interstitial so it can be ready at the first show.
            RequestInterstitial_AdMob();
        }

        // The fetched config is only persisted; it takes effect when Awake reads it on a later
        // launch.
        StartCoroutine(UpdateAdsProviders());
    }
    
    private void OnEnable()
    {
        // Each subscription is paired with a removal in OnDisable, so a disabled or destroyed
        // manager no longer receives SDK callbacks.
        Prime31.AdMobAndroidManager.receivedAdEvent += EvReceivedAd;
        Prime31.AdMobAndroidManager.failedToReceiveAdEvent += EvFailedToReceiveAd;

        Prime31.AdMobAndroidManager.interstitialReceivedAdEvent += EvInterstitialReceivedAd;
        Prime31.AdMobAndroidManager.interstitialFailedToReceiveAdEvent += EvInterstitialFailedToReceiveAd;
        Prime31.AdMobAndroidManager.interstitialPresentingScreenEvent += EvInterstitialPresentingScreen;
        Prime31.AdMobAndroidManager.interstitialLeavingApplicationEvent += EvInterstitialLeavingApplication;
        Prime31.AdMobAndroidManager.interstitialDismissingScreenEvent += EvInterstitialDismissingScreen;

        Prime31.ChartboostAndroidManager.didFailToLoadUrlEvent += didFailToLoadUrl;
        Prime31.ChartboostAndroidManager.didFailToCacheInterstitialEvent += didFailToCacheInterstitial;
        Prime31.ChartboostAndroidManager.didCacheInterstitialEvent += didCacheInterstitial;
        Prime31.ChartboostAndroidManager.didFinishInterstitialEvent += didFinishInterstitial;
    }

    private void OnDisable()
    {
        Prime31.AdMobAndroidManager.receivedAdEvent -= EvReceivedAd;
        Prime31.AdMobAndroidManager.failedToReceiveAdEvent -= EvFailedToReceiveAd;

        Prime31.AdMobAndroidManager.interstitialReceivedAdEvent -= EvInterstitialReceivedAd;
        Prime31.AdMobAndroidManager.interstitialFailedToReceiveAdEvent -= EvInterstitialFailedToReceiveAd;
        Prime31.AdMobAndroidManager.interstitialPresentingScreenEvent -= EvInterstitialPresentingScreen;
        Prime31.AdMobAndroidManager.interstitialLeavingApplicationEvent -= EvInterstitialLeavingApplication;
        Prime31.AdMobAndroidManager.interstitialDismissingScreenEvent -= EvInterstitialDismissingScreen;

        Prime31.ChartboostAndroidManager.didFailToLoadUrlEvent -= didFailToLoadUrl;
        Prime31.ChartboostAndroidManager.didFailToCacheInterstitialEvent -= didFailToCacheInterstitial;
        Prime31.ChartboostAndroidManager.didCacheInterstitialEvent -= didCacheInterstitial;
        Prime31.ChartboostAndroidManager.didFinishInterstitialEvent -= didFinishInterstitial;
    }

    /// <summary>
    /// Unity calls this with false on resume. If an ad was visible at that point, the refresh timer
    /// restarts from the resume time and the visible flag is cleared.
    /// </summary>
    public void OnApplicationPause(bool isPaused)
    {
        // On resuming re-show interstitial (if ad was visible)
        if (!isPaused)
        {
            if (interstitialVisible == true)
            {

                interstitialShowTime = Time.realtimeSinceStartup;
                RequestInterstitial();

                interstitialVisible = false;
            }

            // While a request is pending, its caching flag makes repeat calls return without
            // contacting the SDK.
            RequestInterstitial();
        }
    }

    private void OnLevelWasLoaded(int level)
    {
        // Checked on every scene load, so a purchase made during the session turns ads off.
        if (PlayerPrefs.GetInt("IAP_ANDROID", 0) == 1)
            DisableAds();
    }

    private void RequestInterstitial()
    {
        if (adsDisabled == false)
        {
            RequestInterstitial_AdMob();
            RequestInterstitial_Chartboost();
        }
    }

    private void RequestInterstitial_AdMob()
    {
        // cachingAdMob blocks a second request until EvInterstitialReceivedAd or
        // EvInterstitialFailedToReceiveAd clears it.
        if (adsDisabled == false && (interstitialAllowed == true && cachingAdMob == false))
        {
            cachingAdMob = true;
            Prime31.AdMobAndroid.requestInterstitial(mediationInterstitial);
        }
    }

    private void RequestInterstitial_Chartboost()
    {
        // Same pattern for Chartboost, cleared by didCacheInterstitial or
        // didFailToCacheInterstitial; this method always caches the default location.
        if (adsDisabled == false && (interstitialAllowed == true && cachingChartboost == false))
        {
            cachingChartboost = true;
            Prime31.ChartboostAndroid.cacheInterstitial(chartboostDefaultLocation);

        }
    }

    public bool ShowInterstitial(AdsLocation location)
    {
        bool result = false;

        // Loading requests return false before any provider is consulted.
        if (location == AdsLocation.Loading)
            return false;

        var originProvider = adsDictionary[location];

        bool showNextLevelAd = true;
        if (location == AdsLocation.Levels)
        {
            // Example: an ad shown at 100 s stores 130 s, so with a 30 s refresh the next Levels
            // ad is allowed after 160 s. If the ad is dismissed first, the time resets and the
            // next ad is allowed 30 s after dismissal.
            float timeInInterstitial = (float)(Time.realtimeSinceStartup - interstitialShowTime);
            showNextLevelAd = timeInInterstitial > levelsAdsRefreshTime;
        }

        /* Don't show ad if they're disabled */
        var allowshow = !adsDisabled && showNextLevelAd;

        if (allowshow)
        {
            switch (originProvider)
            {
                // None, or any unlisted value, falls through to AdMob.
                default:
                case AdsProvider.AdMob:
                    result = ShowInterstitial_AdMob(location);
                    break;

                case AdsProvider.Chartboost:
                    // The return value reports only AdMob displays; this branch leaves result
                    // false.
                    ShowInterstitial_Chartboost(location);
                    break;
            }
        }

        return result;
    }

    private bool IsInterstitialReady_AdMob()
    {
        return AdMobAndroid.isInterstitialReady();
    }

    /*
        All ads Allowed
    */
    public bool AdsAllowed()
    {
        // Example: with showAfterLevelLaunch at 10, launches 1 to 9 return false and the tenth
        // returns true.
        return launchNo >= showAfterLevelLaunch;
    }

    /*
        Interstitial Allowed
    */
    public bool IsInterstitialAllowed()
    {
        return AdsAllowed() && showInterstitial;
    }

    /*
        Disable Ads
    */
    public void DisableAds()
    {
        // Clears both cached gates, so the request and show methods stop at their first check.
        adsDisabled = true;
        showInterstitial = false;
        interstitialAllowed = false;
    }

    private void EvReceivedAd()
    {
    }

    private void EvFailedToReceiveAd(string error)
    {
    }

    private void EvInterstitialReceivedAd()
    {
        // Either outcome clears the flag so that the next request can go out.
        cachingAdMob = false;        
    }

    private void EvInterstitialFailedToReceiveAd(string error)
    {
        cachingAdMob = false;
    }

    private void EvInterstitialPresentingScreen()
    {
    }

    private void EvInterstitialLeavingApplication()
    {
    }

    private void EvInterstitialDismissingScreen()
    {
        // Restart refresh time
        interstitialShowTime = Time.realtimeSinceStartup;

        // Pre-loads the next AdMob ad so one can be ready once the refresh interval has passed.
        RequestInterstitial_AdMob();

        // Listeners learn of the dismissal only after the timer has been reset and the new request
        // made.
        if (EventInterstitialDismissingScreen != null)
            EventInterstitialDismissingScreen();
    }

    IEnumerator UpdateAdsProviders()
    {
        WWW www = new WWW(adsProvidersURL);
        // Yielding the WWW suspends the coroutine until the download finishes or fails.
        yield return www;

        if (www.error == null && !string.IsNullOrEmpty(www.text))
        {
            try
            {
                // Any exception in this block is swallowed and nothing is stored; that includes
                // Enum.Parse meeting an unknown provider name and a failed number conversion.
                var ht = Json.decode<Hashtable>(www.text);
                if (ht != null)
                {
                    var provider_loading = NameToProvider(ht, "loadingAds");
                    var provider_levels = NameToProvider(ht, "levelsAds");
                    var refresh_rate_levels = levelsAdsRefreshTime;
                    if (ht.ContainsKey("levelsAdsRefreshTime"))
                    {
                        // Non-positive values are ignored and the current refresh time is kept.
                        // The value is stored truncated to whole seconds, so 45.7 becomes 45.
                        float val = (float)Convert.ToDouble(ht["levelsAdsRefreshTime"]);
                        if (val > 0)
                        {
                            refresh_rate_levels = val;
                        }
                    }

                    // Both providers are written even when the config omits them; a missing key
                    // makes NameToProvider return AdMob.
                    PlayerPrefsWrapper.SetIntSecure("loadingAds", (int)provider_loading);
                    PlayerPrefsWrapper.SetIntSecure("levelsAds", (int)provider_levels);
                    PlayerPrefsWrapper.SetIntSecure("levelsAdsRefreshTime", (int)refresh_rate_levels);
                }
            }
            catch
            {
            }
        }
    }

    /* From string to AdProvider enum */
    AdsProvider NameToProvider(Hashtable ht, string key)
    {
        AdsProvider provider = AdsProvider.AdMob;
        if (ht.ContainsKey(key))
        {
            // Enum.Parse is case-sensitive here and also accepts a numeric string such as 2.
            provider = (AdsProvider)Enum.Parse(typeof(AdsProvider), (string)ht[key]);
        }
        return provider;
    }

    #region AdMob

    private bool ShowInterstitial_AdMob(IDAdsManager.AdsLocation location)
    {
        bool result = false;

        /* Re-check if interstitial is still not allowed */
        if (!interstitialAllowed)
        {
            // Recomputed only while false, so the first successful recheck also requests ads from
            // both providers.
            interstitialAllowed = IsInterstitialAllowed();
            if (interstitialAllowed)
            {
                RequestInterstitial();
            }
        }

        if (interstitialAllowed)
        {            
            // When no ad is loaded, nothing is shown this time; a request is made so that a later
            // call can succeed.
            if (IsInterstitialReady_AdMob())
            {                
                interstitialVisible = true;
                /* Update show timer */
                interstitialShowTime = Time.realtimeSinceStartup + 30;

                if (location == IDAdsManager.AdsLocation.Loading)
                {
                    isLoadingDisplayed = true;
                }
                result = true;
                Prime31.AdMobAndroid.displayInterstitial();
            }
            else
            {
                RequestInterstitial_AdMob();
            }
        }

        return result;
    }

    #endregion

    #region Chartboost
    private void ShowInterstitial_Chartboost(AdsLocation location)
    {
        // Display the Chartboost interstitial if have cached an advertisement.
        string chartboostLocation = chartboostDefaultLocation;
        // The Loading location uses the splash cache, and every other location uses the default
        // cache.
        if (location == AdsLocation.Loading)
            chartboostLocation = chartboostSplashLocation;

        /* Re-check if interstitial is still not allowed */
        if (!interstitialAllowed)
        {
            interstitialAllowed = IsInterstitialAllowed();
            if (interstitialAllowed)
            {
                RequestInterstitial();
            }
        }

        // Unlike the AdMob path, this calls IsInterstitialAllowed directly instead of reading the
        // cached flag.
        if (IsInterstitialAllowed())
        {
            if (Prime31.ChartboostAndroid.hasCachedInterstitial(chartboostLocation))
            {
                interstitialVisible = true;
                /* Update show timer */
                interstitialShowTime = Time.realtimeSinceStartup + 30;

                if (location == IDAdsManager.AdsLocation.Loading)
                    isLoadingDisplayed = true;

                Prime31.ChartboostAndroid.showInterstitial(chartboostLocation);
            }
            else
            {
                // Without a cached ad nothing is shown, and that location is cached directly for a
                // later call without touching cachingChartboost.
                Prime31.ChartboostAndroid.cacheInterstitial(chartboostLocation);
            }
        }
    }

    private bool IsInterstitialReady_Chartboost()
    {
        return Prime31.ChartboostAndroid.hasCachedInterstitial(chartboostDefaultLocation);
    }

    private void didCacheInterstitial(string msg)
    {
        // Clears the flag so that RequestInterstitial_Chartboost may cache again.
        cachingChartboost = false;
    }

    private void didFailToLoadInterstitial(string msg, string error)
    {
    }

    private void didFailToLoadUrl(string msg)
    {
    }

    private void didFailToCacheInterstitial(string strLocation, string strError)
    {
        cachingChartboost = false;
    }

    private void didFinishInterstitial(string msg, string action)
    {
        // Restart refresh time
        interstitialShowTime = Time.realtimeSinceStartup;

        // Re-caches the default location so that the next Levels ad can be ready.
        RequestInterstitial_Chartboost();
    }
    #endregion

    #region Logs
    /// <summary>
    /// Debug purpose
    /// </summary>
    /// <param name="message"> message to be logged</param>
    [System.Diagnostics.Conditional("ENABLE_LOGS")]
    private void Log(string message)
    {
        // Compiled out unless ENABLE_LOGS is defined.
        Debug.Log("IDAdsManager: " + message);
    }
    #endregion
}
