/*
 * Persistent singleton that registers the device for push notifications. Register starts
 * PushService registration and polls until a device token or an error appears. It sends a token as
 * hex in a form POST to URL + "/registertoken" and marks PlayerPrefs when the server replies with
 * text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PushNotifications : MonoBehaviour
{
	public static PushNotifications singleton;
	
	public string URL = "http://push.example";
	
	void Awake()
	{
		singleton = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	public void Register()
	{
		PushService.register("YOUR_PUSH_SENDER_ID");
		// First poll after 0.1 s, then every 0.5 s until GetToken cancels it.
		InvokeRepeating("GetToken", 0.1f, 0.5f);
	}
	
	void GetToken()
	{
		if (PushService.deviceToken != null)
		{
			CancelInvoke("GetToken");
			RegisterToken(PushService.deviceToken);
		}
		else if (PushService.registrationError != null)
		{
			// On a registration error, polling stops and nothing is sent.
			CancelInvoke("GetToken");
		}
	}
	
	void RegisterToken(byte[] token)
	{
		
		// With no network the token is not sent, and nothing here schedules a retry.
		if(Application.internetReachability == NetworkReachability.NotReachable)
			return;

		WWWForm form = new WWWForm();
		// BitConverter gives dash-separated hex such as "0A-FF"; removing the dashes sends "0AFF".
		form.AddField("token", System.BitConverter.ToString(token).Replace("-", string.Empty));
		StartCoroutine(_RegisterToken(form));
	}
	
	IEnumerator _RegisterToken(WWWForm form)
	{
        WWW www = new WWW(URL + "/registertoken", form);
        yield return www;

        // A request error leaves the flag unset; only a non-empty response body records the token
        // as sent.
        if (!string.IsNullOrEmpty(www.error)) 
		{
		}

        else if (!string.IsNullOrEmpty(www.text)) 
		{
			PlayerPrefs.SetInt("PushTokenSent2", 1);
        }
	}
}
