// Stand-in for the Flurry analytics service wrapper: each event goes to the log as "[analytics] name" and is kept
// in FlurryWrapper.events for the host. Not Flurry's code.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryWrapper
{
	public static List<string> events = new List<string>();

	static FlurryWrapper()
	{
		Host.Resetting += () => events.Clear();
	}

	public static void logEvent(string eventName)
	{
		events.Add(eventName);
		Debug.Log("[analytics] " + eventName);
	}
}
