using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PushNotifications : MonoBehaviour
{
	public static PushNotifications singleton;
	
	string URL = "http://push.example";
	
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
	}
	
	void GetToken()
	{
	}
	
	void RegisterToken(byte[] token)
	{
		
		if(Application.internetReachability == NetworkReachability.NotReachable)
			return;
	}
	
	IEnumerator _RegisterToken(WWWForm form)
	{
        WWW www = new WWW(URL + "/registertoken", form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error)) 
		{
		}

        if (!string.IsNullOrEmpty(www.text)) 
		{
			PlayerPrefs.SetInt("PushTokenSent2", 1);
        }
	}
}
