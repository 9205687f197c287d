/*
 * Handles Google Play billing events and turns ownership of the listed product into an ad-free
 * state. Start sets up billing. When the billing-supported event arrives, it queries inventory for
 * AndroidSKUS. An inventory result caches each price for GetPrice, raises EventIAPPriceReceived,
 * and calls purchaseAndroidProduct once for each owned purchase. A successful purchase goes
 * through purchaseAndroidProduct as well. The static IAP_ANDROID flag mirrors the IAP_ANDROID
 * PlayerPrefs key, and it is cleared when an inventory result has no purchases.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class IDGoogleIABEventListener : MonoBehaviour
{
    /// <summary>
    /// The product ids sent with each inventory query.
    /// </summary>
    private string[] AndroidSKUS = new string[] { "pl.lorlarix.canknockdownfull" };

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
        // The listener persists across scene loads, and any nonzero stored value counts as
        // purchased.
        IAP_ANDROID = PlayerPrefs.GetInt("IAP_ANDROID", 0) == 0 ? false : true;
	}

	void OnEnable()
	{
		// Listen to all billing events
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;

		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;

		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}

	void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;

		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;

		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	public void Start()
	{
		string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

		GoogleIAB.init(publicKey);
		GoogleIAB.setAutoVerifySignatures(false);

		AdMobAndroid.refreshAd();

	}

	/// <summary>
	/// A static flag, shared by every instance. It is true once the ad-removal steps have run.
	/// </summary>
	private static bool IAP_ANDROID = false;
	/// <summary>
	/// Always records the purchase in PlayerPrefs. The ad-disabling steps and the ReloadLevel flag
	/// run only while IAP_ANDROID is false, so repeated calls, one per owned purchase, act once.
	/// </summary>
	private void purchaseAndroidProduct()
	{
		PlayerPrefs.SetInt("IAP_ANDROID", 1);

		if (IAP_ANDROID == false)
		{
			PlayerPrefs.SetInt("ReloadLevel", 1);

            if (ReklamyManaga.instance)
            {
                ReklamyManaga.instance.DisableAds();
            }

			if (IDAdsManager.singleton)
			{
				IDAdsManager.singleton.DisableAds();
			}

			IDRewardedAdsManager.RemoveAds(true);

			IAP_ANDROID = true;
		}
	}

	void billingSupportedEvent()
	{
		PlayerPrefs.SetInt("billingSupportedEvent", 1);
		// The inventory is queried only after billing reports support.
		GoogleIAB.queryInventory(AndroidSKUS);
	}

	void billingNotSupportedEvent(string error)
	{
		PlayerPrefs.SetInt("billingSupportedEvent", 0);
	}

	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{        
        // Adds a price for each product id, or overwrites the existing one.
        foreach (GoogleSkuInfo gsi in skus)
        {
            if(m_vPricesDictionary.ContainsKey(gsi.productId))
            {
                m_vPricesDictionary[gsi.productId] = gsi.price;
            }
            else
            {
                m_vPricesDictionary.Add(gsi.productId, gsi.price);
            }
        }

        if (EventIAPPriceReceived != null)
        {
            EventIAPPriceReceived();
        }

        foreach (GooglePurchase gp in purchases)
        {
            purchaseAndroidProduct();
        }

		// A flag set earlier is revoked, in memory and in PlayerPrefs, when the inventory comes
		// back with no purchases.
		if ((IAP_ANDROID == true) && 
			(purchases == null || purchases.Count == 0))
		{
			IAP_ANDROID = false;
			PlayerPrefs.SetInt("IAP_ANDROID", 0);
		}
	}

	void queryInventoryFailedEvent(string error)
	{
	}

	void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
	{
	}

	void purchaseSucceededEvent(GooglePurchase purchase)
	{
		purchaseAndroidProduct();
		// Also stores a flag under the product id itself.
		PlayerPrefs.SetInt(purchase.productId, 1);
	}

	void purchaseFailedEvent(string error, int response)
	{
	}

	void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
	}

	void consumePurchaseFailedEvent(string error)
	{
	}

	/// <summary>
	/// Calls to Log are dropped unless the ENABLE_LOGS symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional("ENABLE_LOGS")]
    private void Log(string log) 
	{
		Debug.Log(log);
	}

	/// <summary>
	/// A static cache that outlives any instance, so GetPrice works before or without the listener.
	/// </summary>
	private static Dictionary<string, string> m_vPricesDictionary = new Dictionary<string, string>();

	/// <summary>
	/// Returns an empty string until an inventory query has supplied that product's price.
	/// </summary>
	public static string GetPrice(string strIAPID)
	{
		if (m_vPricesDictionary.ContainsKey(strIAPID))
		{
			return m_vPricesDictionary[strIAPID];
		}

		return string.Empty;
	}

    /// <summary>
    /// Raised after each successful inventory query, once the prices are cached.
    /// </summary>
    public static event System.Action EventIAPPriceReceived;
}
