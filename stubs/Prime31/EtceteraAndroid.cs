// Stand-in for the Prime31 Etcetera plug-in (Android): alerts, toasts, progress dialog, review prompt, share intent,
// runtime permissions. Not Prime31's code. What would be on the device's screen is kept in public static state that the
// host reads; the host answers alerts (pressAlertButton) and permission requests (grantPermissions), and changes a
// permission in the system settings (setPermissionInSettings).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public enum AlertDialogStyle
	{
		TRADITIONAL = 1,
		HOLO_DARK,
		HOLO_LIGHT,
		DEVICE_DEFAULT_DARK,
		DEVICE_DEFAULT_LIGHT
	}

	public static class EtceteraAndroid
	{
		public class Alert
		{
			public string Title;
			public string Message;
			public string[] Buttons;
			public bool IsReviewPrompt; // the review prompt: its buttons are handled by the plug-in, not the game
		}

		const string ReviewRateButton = "Rate it now", ReviewLaterButton = "Remind me later", ReviewNeverButton = "No, thanks";

		// Host-facing state (cleared when the host resets the engine).
		public static List<Alert> openAlerts;               // open alerts, oldest first
		public static Alert currentProgress;                // progress dialog shown, or null
		public static string lastSharedText, lastSharedPath;
		public static bool grantPermissions;                // the user's answer to permission requests

		static bool reviewDone;                             // the user rated or declined: no more prompts
		static HashSet<string> granted, denied;
		static int reviewCalls;
		static DateTime firstReviewCall, lastReviewPrompt;

		static EtceteraAndroid()
		{
			reset();
			Host.Resetting += reset;
		}

		static void reset()
		{
			openAlerts = new List<Alert>();
			currentProgress = null;
			lastSharedText = lastSharedPath = null;
			grantPermissions = false;
			reviewDone = false;
			granted = new HashSet<string>();
			denied = new HashSet<string>();
			reviewCalls = 0;
			firstReviewCall = lastReviewPrompt = DateTime.MinValue;
		}

		public static void setAlertDialogTheme(AlertDialogStyle style)
		{
		}

		public static void showAlert(string title, string message, string positiveButton)
		{
			openAlert(title, message, new[] { positiveButton }, false);
		}

		public static void showAlert(string title, string message, string positiveButton, string negativeButton)
		{
			openAlert(title, message, new[] { positiveButton, negativeButton }, false);
		}

		static void openAlert(string title, string message, string[] buttons, bool review)
		{
			openAlerts.Add(new Alert { Title = title, Message = message, Buttons = buttons, IsReviewPrompt = review });
			Debug.Log("[alert] " + title + " | " + message + " | " + string.Join(" / ", buttons));
		}

		// Host: presses the button with this text on the newest open alert that has it. False when no alert has it.
		public static bool pressAlertButton(string text)
		{
			for (int i = openAlerts.Count - 1; i >= 0; --i)
			{
				Alert alert = openAlerts[i];
				if (Array.IndexOf(alert.Buttons, text) < 0)
					continue;
				openAlerts.RemoveAt(i);
				Debug.Log("[alert] pressed " + text);
				if (alert.IsReviewPrompt)
				{
					if (text != ReviewLaterButton)
						reviewDone = true;
					if (text == ReviewRateButton)
						Debug.Log("[review] store page opened");
				}
				else
				{
					EtceteraAndroidManager.raiseAlertButtonClicked(text);
				}
				return true;
			}
			return false;
		}

		public static void showToast(string text, bool useShortDuration)
		{
			Debug.Log("[toast] " + text);
		}

		public static void showProgressDialog(string title, string message)
		{
			currentProgress = new Alert { Title = title, Message = message, Buttons = new string[0] };
			Debug.Log("[progress] shown " + title + " | " + message);
		}

		public static void hideProgressDialog()
		{
			if (currentProgress != null)
				Debug.Log("[progress] hidden");
			currentProgress = null;
		}

		// Counts the calls as launches; prompts once enough launches and hours have passed, until the user rated or declined.
		public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore)
		{
			DateTime now = DateTime.UtcNow;
			if (reviewCalls++ == 0)
				firstReviewCall = now;
			if (reviewDone || openAlerts.Exists(a => a.IsReviewPrompt))
				return;
			if (reviewCalls < launchesUntilPrompt || (now - firstReviewCall).TotalHours < hoursUntilFirstPrompt)
				return;
			if (lastReviewPrompt != DateTime.MinValue && (now - lastReviewPrompt).TotalHours < hoursBetweenPrompts)
				return;
			lastReviewPrompt = now;
			openAlert(title, message, new[] { ReviewRateButton, ReviewLaterButton, ReviewNeverButton }, true);
		}

		public static void shareWithNativeShareIntent(string text, string subject, string chooserText, string fullPathToImage)
		{
			lastSharedText = text;
			lastSharedPath = fullPathToImage;
			Debug.Log("[share] " + chooserText + " | " + subject + " | " + text + " | " + fullPathToImage);
		}

		public static bool checkSelfPermission(string permission)
		{
			return granted.Contains(permission);
		}

		// True after the user denied the permission, until it is granted.
		public static bool shouldShowRequestPermissionRationale(string permission)
		{
			return denied.Contains(permission) && !granted.Contains(permission);
		}

		// Host: the user allows or revokes one permission in the system settings; the game sees it when it checks again.
		public static void setPermissionInSettings(string permission, bool allowed)
		{
			if (allowed)
				granted.Add(permission);
			else
				granted.Remove(permission);
			Debug.Log("[perm] settings " + permission + (allowed ? " -> allowed" : " -> revoked"));
		}

		// The user answers with grantPermissions (already granted ones stay granted); the result comes on the next frame.
		public static void requestPermissions(string[] permissions, int requestCode)
		{
			string[] asked = (string[])permissions.Clone();
			var results = new bool[asked.Length];
			for (int i = 0; i < asked.Length; ++i)
				results[i] = granted.Contains(asked[i]) || grantPermissions;
			Debug.Log("[perm] request " + string.Join(", ", asked) + (grantPermissions ? " -> granted" : " -> denied"));

			Host.Post(() =>
			{
				for (int i = 0; i < asked.Length; ++i)
				{
					if (results[i])
						granted.Add(asked[i]);
					else
						denied.Add(asked[i]);
				}
				EtceteraAndroidManager.raisePermissionsResult(new EtceteraAndroidManager.PermissionsResult
				{
					requestCode = requestCode,
					permissions = asked,
					grantResults = results
				});
			});
		}
	}

	public class EtceteraAndroidManager : AbstractManager
	{
		public class PermissionsResult
		{
			public int requestCode;
			public string[] permissions;
			public bool[] grantResults;
		}

		public static event Action<string> alertButtonClickedEvent;
		public static event Action<PermissionsResult> onRequestPermissionsResultEvent;

		static EtceteraAndroidManager()
		{
			Host.Resetting += () =>
			{
				alertButtonClickedEvent = null;
				onRequestPermissionsResultEvent = null;
			};
		}

		internal static void raiseAlertButtonClicked(string text) { if (alertButtonClickedEvent != null) alertButtonClickedEvent(text); }
		internal static void raisePermissionsResult(PermissionsResult result) { if (onRequestPermissionsResultEvent != null) onRequestPermissionsResultEvent(result); }
	}
}
