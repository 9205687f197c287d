using UnityEngine;

// Analytics events, handed to the analytics service.
public static class IDAnalytics
{
	public static void logEvent(string strEvent)
	{
		FlurryWrapper.logEvent(strEvent);
	}
}
