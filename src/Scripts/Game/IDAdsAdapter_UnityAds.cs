/*
 * Connects Unity Ads rewarded video to the base adapter. Initialization passes a fixed game id to
 * the SDK, and showing checks readiness first. The SDK's result callback is routed to one of three
 * handlers, which clear the playing flag and raise the base class's skipped, failed or finished
 * event.
 */
using UnityEngine;
using System;

public class IDAdsAdapter_UnityAds : IDAdsAdapter
{
    public static event Action EventUnityAdsDidFinish;

    #region Cached values

    /// <summary>
    /// Set when a show starts and cleared by each result handler; the finish handler uses it to
    /// ignore results that no show preceded.
    /// </summary>
    bool m_bIsPlaying = false;

    #endregion

    string m_strProductId = "YOUR_UNITY_ADS_GAME_ID";

    #region Properties

    bool IsPlaying
    {
        get
        {
            return m_bIsPlaying;
        }
        set
        {
            m_bIsPlaying = value;
        }
    }

    public override string AdapterName
    {
        get
        {
            return "UnityAds";
        }
    }

    #endregion

    #region Class methods

    protected override void Awake()
    {
        base.Awake();
        //do nothing
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        //do nothing
    }

    #endregion

    #region Parent's implementation

    /// <summary>
    /// Inits the rewarded video ads
    /// </summary>
    /// <param name="location">String location ("" or "rewardedVideo")</param>
    public override void InitRewarded(string location)
    {
        bool bUnitySupportedDevice = false;

        // The second argument of Advertisement.Initialize is the SDK's test mode flag, so false
        // here asks for live ads.
        UnityEngine.Advertisements.Advertisement.Initialize(m_strProductId, bUnitySupportedDevice);
    }

    public override bool IsRewardedVideoReady(string location = "")
    {
        return UnityEngine.Advertisements.Advertisement.IsReady(location);
    }

    public override bool ShowRewardedVideo(string location = "")
    {
        if (IsRewardedVideoReady(location))
        {
            IsPlaying = true;

            // The callback runs later, when the ad closes; this method returns as soon as the show
            // has started.
            UnityEngine.Advertisements.Advertisement.Show(location, new UnityEngine.Advertisements.ShowOptions()
            { 
                resultCallback = result =>
                {
                    switch (result)
                    {
                        case UnityEngine.Advertisements.ShowResult.Skipped: EvOnAdSkipped(); break;
                        case UnityEngine.Advertisements.ShowResult.Failed: EvOnAdFailed(); break;
                        case UnityEngine.Advertisements.ShowResult.Finished: EvOnAdFinished(); break;
                    }
                }
            });

            return true;
        }
        else
        {
            // This class inherits the empty base RequestRewardedVideo, so the call does nothing
            // here and the method reports false.
            RequestRewardedVideo(location);            
            return false;
        }
    }
        
    #endregion

    #region Events

    void EvOnAdFailed()
    {
        IsPlaying = false;
        LaunchRewardedAdDidFailed();
    }

    void EvOnAdSkipped()
    {
        IsPlaying = false;
        LaunchRewardedAdDidSkipped();
    }

    void EvOnAdFinished()
    {
        // Guarded so that a Finished result is handled once per show; any later callback finds
        // IsPlaying false and is ignored.
        if (IsPlaying)
        {
            IsPlaying = false;

            if (EventUnityAdsDidFinish != null)
                EventUnityAdsDidFinish();

            // Raised after the static no-argument event, with -1 as the reward amount.
            LaunchRewardedAdDidFinish(-1);
        }
    }
    #endregion
}
