// Stand-in for the device's push notification service (the registration the Android push plug-in does with the
// cloud messaging service): register asks for a device token; the token comes a frame later when online, else the
// registration fails. Not the service's code. The token is the SHA-256 of the device id and the sender id.
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class PushService
{
	public static byte[] deviceToken { get; private set; }
	public static string registrationError { get; private set; }

	static PushService()
	{
		Host.Resetting += () => { deviceToken = null; registrationError = null; };
	}

	public static void register(string senderId)
	{
		Host.Post(() =>
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				registrationError = "SERVICE_NOT_AVAILABLE";
				Debug.Log("[push] registration failed: " + registrationError);
				return;
			}
			registrationError = null;
			deviceToken = SHA256.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier + ":" + senderId));
			Debug.Log("[push] registered");
		});
	}
}
