// Stand-in for the Prime31 AdMob plug-in (Android): interstitials and the banner. Not Prime31's code.
// An interstitial loads when online; showing one logs "[ad] interstitial shown" and the user closes it a frame later.
using System;
using UnityEngine;

namespace Prime31
{
	public static class AdMobAndroid
	{
		// Host-facing state (cleared when the host resets the engine).
		public static int interstitialsShown;

		static bool interstitialLoaded;
		static bool bannerVisible;

		static AdMobAndroid()
		{
			reset();
			Host.Resetting += reset;
		}

		static void reset()
		{
			interstitialsShown = 0;
			interstitialLoaded = false;
			bannerVisible = false;
		}

		/// <summary>
		/// The test device ids are ignored in this stub, unlike the plug-in, which passes them to
		/// the AdMob SDK so that those devices get test ads.
		/// </summary>
		public static void setTestDevices(string[] testDevices)
		{
		}

		public static void destroyBanner()
		{
			bannerVisible = false;
		}

		// Reloads the banner, when there is one.
		public static void refreshAd()
		{
			if (!bannerVisible)
				return;
			Host.Post(() =>
			{
				if (Application.internetReachability == NetworkReachability.NotReachable)
					AdMobAndroidManager.raiseFailedToReceiveAd("Network Error");
				else
					AdMobAndroidManager.raiseReceivedAd();
			});
		}

		public static void requestInterstitial(string interstitialUnitId)
		{
			Host.Post(() =>
			{
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					AdMobAndroidManager.raiseInterstitialFailedToReceiveAd("Network Error");
					return;
				}
				interstitialLoaded = true;
				AdMobAndroidManager.raiseInterstitialReceivedAd();
			});
		}

		public static bool isInterstitialReady()
		{
			return interstitialLoaded;
		}

		public static void displayInterstitial()
		{
			if (!interstitialLoaded)
			{
				Debug.Log("[ad] AdMob interstitial not ready");
				return;
			}
			interstitialLoaded = false;
			interstitialsShown++;
			Debug.Log("[ad] interstitial shown");
			Host.Post(() =>
			{
				AdMobAndroidManager.raiseInterstitialPresentingScreen();
				Host.Post(AdMobAndroidManager.raiseInterstitialDismissingScreen);
			});
		}
	}

#pragma warning disable 0067, 0414 // the user never taps an ad here
	public class AdMobAndroidManager : AbstractManager
	{
		public static event Action receivedAdEvent;
		public static event Action<string> failedToReceiveAdEvent;
		public static event Action interstitialReceivedAdEvent;
		public static event Action<string> interstitialFailedToReceiveAdEvent;
		public static event Action interstitialPresentingScreenEvent;
		public static event Action interstitialDismissingScreenEvent;
		public static event Action interstitialLeavingApplicationEvent;

		static AdMobAndroidManager()
		{
			Host.Resetting += () =>
			{
				receivedAdEvent = null;
				failedToReceiveAdEvent = null;
				interstitialReceivedAdEvent = null;
				interstitialFailedToReceiveAdEvent = null;
				interstitialPresentingScreenEvent = null;
				interstitialDismissingScreenEvent = null;
				interstitialLeavingApplicationEvent = null;
			};
		}

		internal static void raiseReceivedAd() { if (receivedAdEvent != null) receivedAdEvent(); }
		internal static void raiseFailedToReceiveAd(string error) { if (failedToReceiveAdEvent != null) failedToReceiveAdEvent(error); }
		internal static void raiseInterstitialReceivedAd() { if (interstitialReceivedAdEvent != null) interstitialReceivedAdEvent(); }
		internal static void raiseInterstitialFailedToReceiveAd(string error) { if (interstitialFailedToReceiveAdEvent != null) interstitialFailedToReceiveAdEvent(error); }
		internal static void raiseInterstitialPresentingScreen() { if (interstitialPresentingScreenEvent != null) interstitialPresentingScreenEvent(); }
		internal static void raiseInterstitialDismissingScreen() { if (interstitialDismissingScreenEvent != null) interstitialDismissingScreenEvent(); }
	}
#pragma warning restore 0067, 0414
}
