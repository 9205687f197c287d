// Stand-in for Unity Ads (UnityEngine.Advertisements): initialize, ready check, show a video with a result callback.
// Not Unity's code. The host chooses how the viewer ends a video with Advertisement.hostResult.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		// Host-facing (set back to defaults when the host resets the engine).
		public static ShowResult hostResult;      // how the viewer ends the next video (host: "ad finished|skipped|failed")
		public static int adsShown;
		public static string lastPlacement;

		public static bool isInitialized { get; private set; }

		static bool isShowing;
		static bool initializing;

		static Advertisement()
		{
			reset();
			Host.Resetting += reset;
		}

		static void reset()
		{
			hostResult = ShowResult.Finished;
			adsShown = 0;
			lastPlacement = null;
			isInitialized = isShowing = initializing = false;
		}

		// The SDK starts on the next frame.
		public static void Initialize(string appId, bool testMode)
		{
			if (isInitialized || initializing)
				return;
			initializing = true;
			Host.Post(() =>
			{
				initializing = false;
				isInitialized = true;
			});
		}

		public static bool IsReady(string placementId = null)
		{
			return isInitialized && !isShowing && Application.internetReachability != NetworkReachability.NotReachable;
		}

		// The result comes on the next frame: hostResult (read then), or Failed when no video was ready.
		public static void Show(string placementId, ShowOptions options)
		{
			Action<ShowResult> callback = options != null ? options.resultCallback : null;
			if (!IsReady(placementId))
			{
				Debug.Log("[ad] video not ready: " + placementId);
				Host.Post(() => { if (callback != null) callback(ShowResult.Failed); });
				return;
			}
			isShowing = true;
			adsShown++;
			lastPlacement = placementId;
			Debug.Log("[ad] video shown: " + placementId);
			Host.Post(() =>
			{
				isShowing = false;
				ShowResult result = hostResult;
				Debug.Log("[ad] video " + result.ToString().ToLowerInvariant());
				if (callback != null)
					callback(result);
			});
		}
	}
}
