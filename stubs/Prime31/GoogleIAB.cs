// Stand-in for the Prime31 Google In-App Billing plug-in (Android). Not Prime31's code. The store answers unpaid:
// a purchase flow never completes, and the user owns an item only when a test calls grantPurchaseForTest.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId { get; set; }
	}

	public class GoogleSkuInfo
	{
		public string productId { get; set; }
		public string price { get; set; }
	}

	public static class GoogleIAB
	{
		// The store's products and their prices (an sku missing here is unknown to the store).
		static Dictionary<string, string> prices;

		static HashSet<string> owned;
		static bool initialized;

		static GoogleIAB()
		{
			reset();
			Host.Resetting += reset;
		}

		static void reset()
		{
			prices = new Dictionary<string, string> { { "pl.lorlarix.canknockdownfull", "0.99 USD" } };
			owned = new HashSet<string>();
			initialized = false;
		}

		// Test only: the user now owns this item (the only way a purchase appears).
		public static void grantPurchaseForTest(string sku) { owned.Add(sku); }

		public static void init(string publicKey)
		{
			Host.Post(() =>
			{
				if (string.IsNullOrEmpty(publicKey))
				{
					GoogleIABManager.raiseBillingNotSupported("no public key");
					return;
				}
				initialized = true;
				GoogleIABManager.raiseBillingSupported();
			});
		}

		public static void setAutoVerifySignatures(bool shouldVerify) { }

		// Answers with every purchase the user owns and the details of the asked skus the store knows.
		public static void queryInventory(string[] skus)
		{
			string[] asked = (string[])skus.Clone();
			Host.Post(() =>
			{
				if (!initialized)
				{
					GoogleIABManager.raiseQueryInventoryFailed("billing is not initialized");
					return;
				}
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					GoogleIABManager.raiseQueryInventoryFailed("Error refreshing inventory (querying prices of items): network unavailable");
					return;
				}
				var purchases = new List<GooglePurchase>();
				foreach (string sku in owned)
					purchases.Add(new GooglePurchase { productId = sku });
				var infos = new List<GoogleSkuInfo>();
				foreach (string sku in asked)
				{
					string price;
					if (prices.TryGetValue(sku, out price))
						infos.Add(new GoogleSkuInfo { productId = sku, price = price });
				}
				GoogleIABManager.raiseQueryInventorySucceeded(purchases, infos);
			});
		}
	}

#pragma warning disable 0067, 0414 // events the unpaid store never raises
	public class GoogleIABManager : AbstractManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		static GoogleIABManager()
		{
			Host.Resetting += () =>
			{
				billingSupportedEvent = null;
				billingNotSupportedEvent = null;
				queryInventorySucceededEvent = null;
				queryInventoryFailedEvent = null;
				purchaseCompleteAwaitingVerificationEvent = null;
				purchaseSucceededEvent = null;
				purchaseFailedEvent = null;
				consumePurchaseSucceededEvent = null;
				consumePurchaseFailedEvent = null;
			};
		}

		internal static void raiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void raiseBillingNotSupported(string error) { if (billingNotSupportedEvent != null) billingNotSupportedEvent(error); }
		internal static void raiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
		internal static void raiseQueryInventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
	}
#pragma warning restore 0067, 0414
}
