/*
 * Wraps static methods of an Android Java class behind one persistent component. The first
 * instance becomes singleton, survives scene loads, creates the class handle, and calls init with
 * the current Unity activity; any later instance destroys its own object. Every wrapper forwards
 * its arguments only when the handle exists. Otherwise it does nothing, or returns false or an
 * empty string.
 */
using UnityEngine;

public class IDToolkit : MonoBehaviour
{
	public static IDToolkit singleton;
	private AndroidJavaClass cls_idtoolkit;

	private void Awake()
	{
		if (singleton == null)
		{
			singleton = this;
			DontDestroyOnLoad(gameObject);

			cls_idtoolkit = new AndroidJavaClass("pl.lorlarix.plugins.idtoolkit");
			init();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void init()
	{
		// Both using blocks dispose their Java references once init has been passed the activity.
		using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				if (cls_idtoolkit != null) cls_idtoolkit.CallStatic("init", currentActivity);
			}
		}
	}

	/// <summary>
	/// Returns 10 when the device has fewer than 2 cores or under 512 MB of memory, or when its
	/// graphics device name equals "nvidia tegra" ignoring case; otherwise it returns 0.
	/// </summary>
	public int getPerformanceLevel()
	{
		if (SystemInfo.processorCount < 2 || SystemInfo.systemMemorySize < 512 || SystemInfo.graphicsDeviceName.ToLower().Equals("nvidia tegra"))
		{
			return 10;
		}

		return 0;
	}

	public void shareImage(string path, string imageFileName, string albumName, string title, string subject, string text)
	{
		if (cls_idtoolkit != null) cls_idtoolkit.CallStatic("shareImage", path, imageFileName, albumName, title, subject, text);
	}

	public void addImageToAlbum(string path, string imageFileName, string albumName)
	{
		if (cls_idtoolkit != null) cls_idtoolkit.CallStatic("addImageToAlbum", path, imageFileName, albumName);
	}

	public void deleteImage(string imageFileName, string albumName)
	{
		if (cls_idtoolkit != null) cls_idtoolkit.CallStatic("deleteImage", imageFileName, albumName);
	}

	public void scheduleLocalNotification(int secondsFromNow, string title, string text)
	{
		// The Java call takes the title and text first and the delay in seconds last, in a
		// different order from this method's parameters.
		if (cls_idtoolkit != null) cls_idtoolkit.CallStatic("scheduleNotification", title, text, secondsFromNow);
	}

	public void cancelAllLocalNotifications()
	{
		if (cls_idtoolkit != null) cls_idtoolkit.CallStatic("cancelAllLocalNotifications");
	}

	public bool isAppInstalled(string uri)
	{
		if (cls_idtoolkit != null)
		{
			return cls_idtoolkit.CallStatic<bool>("isAppInstalled", uri);
		}

		return false;
	}

	public string getFilesDir()
	{
		if (cls_idtoolkit != null)
		{
			return cls_idtoolkit.CallStatic<string>("getFilesDir");
		}

		return string.Empty;
	}
}
