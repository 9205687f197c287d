// Stand-in for the Prime31 Chartboost plug-in (Android): cached interstitials per location. Not Prime31's code.
// Caching needs init and a connection; showing a cached one logs "[ad] interstitial shown" and it closes a frame later.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class ChartboostAndroid
	{
		// Host-facing state (cleared when the host resets the engine).
		public static int interstitialsShown;

		static HashSet<string> cachedLocations;
		static bool initialized;

		static ChartboostAndroid()
		{
			reset();
			Host.Resetting += reset;
		}

		static void reset()
		{
			interstitialsShown = 0;
			cachedLocations = new HashSet<string>();
			initialized = false;
		}

		/// <summary>
		/// Only marks the session as started: appId and appSignature are ignored here, whereas the
		/// plug-in starts a Chartboost session with them.
		/// </summary>
		public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)
		{
			initialized = true;
		}

		public static void cacheInterstitial(string location)
		{
			Host.Post(() =>
			{
				if (!initialized)
					ChartboostAndroidManager.raiseDidFailToCacheInterstitial(location, "SESSION_NOT_STARTED");
				else if (Application.internetReachability == NetworkReachability.NotReachable)
					ChartboostAndroidManager.raiseDidFailToCacheInterstitial(location, "INTERNET_UNAVAILABLE");
				else
				{
					cachedLocations.Add(location);
					ChartboostAndroidManager.raiseDidCacheInterstitial(location);
				}
			});
		}

		public static bool hasCachedInterstitial(string location)
		{
			return cachedLocations.Contains(location);
		}

		public static void showInterstitial(string location)
		{
			if (!cachedLocations.Remove(location))
			{
				Debug.Log("[ad] Chartboost interstitial not cached: " + location);
				return;
			}
			interstitialsShown++;
			Debug.Log("[ad] interstitial shown");
			Host.Post(() => Host.Post(() => ChartboostAndroidManager.raiseDidFinishInterstitial(location, "dismiss")));
		}
	}

#pragma warning disable 0067, 0414 // no URL is opened here
	public class ChartboostAndroidManager : AbstractManager
	{
		public static event Action<string> didFailToLoadUrlEvent;
		public static event Action<string, string> didFailToCacheInterstitialEvent;
		public static event Action<string> didCacheInterstitialEvent;
		public static event Action<string, string> didFinishInterstitialEvent;

		static ChartboostAndroidManager()
		{
			Host.Resetting += () =>
			{
				didFailToLoadUrlEvent = null;
				didFailToCacheInterstitialEvent = null;
				didCacheInterstitialEvent = null;
				didFinishInterstitialEvent = null;
			};
		}

		internal static void raiseDidFailToCacheInterstitial(string location, string error) { if (didFailToCacheInterstitialEvent != null) didFailToCacheInterstitialEvent(location, error); }
		internal static void raiseDidCacheInterstitial(string location) { if (didCacheInterstitialEvent != null) didCacheInterstitialEvent(location); }
		internal static void raiseDidFinishInterstitial(string location, string action) { if (didFinishInterstitialEvent != null) didFinishInterstitialEvent(location, action); }
	}
#pragma warning restore 0067, 0414
}
