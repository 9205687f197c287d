/*
 * Defines a base class for ad providers whose virtual members either do nothing or report that no
 * ad is available. It also declares static events that subclasses raise through the protected
 * Launch helpers. A concrete adapter overrides the Init, request and show methods and talks to its
 * own SDK. When the SDK reports a result, the adapter calls the matching Launch method. Listeners
 * subscribe once to the static events and learn which adapter fired from the first argument.
 */
using UnityEngine;
using System;

/// <summary>
/// Meant to be subclassed; used on its own, every query returns false and every request does
/// nothing.
/// </summary>
public class IDAdsAdapter : MonoBehaviour
{
    #region Events

    /// <summary>
    /// Interstitial ad is hidden
    /// </summary>
    public static event Action<IDAdsAdapter> EventInterstitialDidFinish;

    /// <summary>
    /// Init is done
    /// </summary>
    public static event Action<IDAdsAdapter> EventInterstitialDidInit;

    /// <summary>
    /// When retrieving ad fails
    /// </summary>
    public static event Action<IDAdsAdapter> EventRewardedAdDidFailed;

    /// <summary>
    /// Skipped playing of the video
    /// </summary>
    public static event Action<IDAdsAdapter> EventRewardedAdDidSkipped;

    /// <summary>
    /// int is a "reward" for an achievement
    /// </summary>
    public static event Action<IDAdsAdapter, int> EventRewardedAdDidFinish;

    /// <summary>
    /// Init is done
    /// </summary>
    public static event Action<IDAdsAdapter> EventRewardedAdDidInit;
    #endregion

    #region Cached values
    private bool m_bIsVisible = false;

    protected bool m_bBannersSupported = false;
    protected bool m_bInterstitialSupported = false;
    protected bool m_bInterstitialVisible = false;
    #endregion

    #region Properties
    public bool IsVisible
    {
        get
        {
            return m_bIsVisible;
        }
    } 
    #endregion

    #region Virtual implementation

    /// <summary>
    /// Subclasses override this to name their provider; the base returns a fixed label.
    /// </summary>
    public virtual string AdapterName
    {
        get
        {
            return "Unknown";
        }
    }
    #endregion

    #region Class methods

    protected virtual void Awake()
    {
        
    }

	protected virtual void Start()
    {
    }

    public virtual void Init(string location, bool bBanner)
    {
    }

    /// <summary>
    /// Inits the rewarded video ad
    /// </summary>
    /// <param name="location">Location.</param>
    public virtual void InitRewarded(string location)
    {
                
    }
    
    protected virtual void OnDestroy()
    {
    }

    #endregion

    #region Rewarded ads
    
    /// <summary>
    /// Returns false by default, so callers treat an adapter without an override as never having a
    /// rewarded video ready.
    /// </summary>
    public virtual bool IsRewardedVideoReady(string location = "")
    {
        return false;
    }

    /// <summary>
    /// Requests the rewarded video.
    /// </summary>
    /// <param name="location">Location.</param>
    public virtual void RequestRewardedVideo(string location = "")
    {
    }        

    /// <summary>
    /// Shows a rewarded video ad.
    /// </summary>
    /// <param name="location">Location.</param>
    public virtual bool ShowRewardedVideo(string location = "")
    {
        // False tells the caller that no video was shown.
        return false;
    }
    
    public virtual void RequestBanner(string location = "")
    {
        
    }
    #endregion

    #region Launch events

    /// <summary>
    /// The null check is needed because raising a C# event with no subscribers throws a
    /// NullReferenceException. The events are static, so handlers receive calls from every adapter
    /// instance.
    /// </summary>
    protected void LaunchEventInterstitialDidFinish()
    {
        if (EventInterstitialDidFinish != null)
            EventInterstitialDidFinish(this);
    }

    protected void LaunchEventInterstitialDidInit()
    {
        if (EventInterstitialDidInit != null)
            EventInterstitialDidInit(this);
    }

    protected void LaunchRewardedAdDidFinish(int nReward)
    {
        if (EventRewardedAdDidFinish != null)
            EventRewardedAdDidFinish(this, nReward);
    }

    protected void LaunchRewardedAdDidInit()
    {
        if (EventRewardedAdDidInit != null)
            EventRewardedAdDidInit(this);
    }

    protected void LaunchRewardedAdDidSkipped()
    {
        if (EventRewardedAdDidSkipped != null)
            EventRewardedAdDidSkipped(this);
    }

    protected void LaunchRewardedAdDidFailed()
    {
        if (EventRewardedAdDidFailed != null)
            EventRewardedAdDidFailed(this);
    }

    #endregion

    #region Logs

    /// <summary>
    /// Debug for android
    /// </summary>
    [System.Diagnostics.Conditional("ENABLE_LOGS")]
    protected void Log(string msg)
    {
        // The Conditional attribute removes every call to this method, including building its
        // argument, unless ENABLE_LOGS is defined; the prefix carries the runtime subclass type.
        Debug.Log("ID ADS<" + this.GetType() + ">: " + msg);
    }
    #endregion
}
