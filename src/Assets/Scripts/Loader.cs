using UnityEngine;
using System.Collections;
using Prime31;
using SecurePrefs = PlayerPrefsWrapper.SecurePrefs;


public class Loader : MonoBehaviour
{
    public static System.Action EventGameLaunched;

	float timeScale=1.0f;
	// Use this for initialization
	void Start()
	{
		#if UNITY_ANDROID    
		
		EtceteraAndroid.setAlertDialogTheme( AlertDialogStyle.DEVICE_DEFAULT_LIGHT );
		
		#endif
		Time.timeScale = 1.0f;
		DontDestroyOnLoad(gameObject);
		LaunchCounter.Launch();
		PushNotifications.singleton.Register();
		if(SystemInfo.processorCount<2 && SystemInfo.systemMemorySize<1000)
		{
			Application.targetFrameRate = 30;
		}
		else
		{
			Application.targetFrameRate = 60;
		}
		PlayerPrefs.SetInt("BannerDisplayed", 0);
		PlayerPrefs.SetInt("Logging", 0);
		PlayerPrefs.SetString( "SelectedBoard", string.Empty );
		
		// Log launch event
		IDAnalytics.logEvent("Game started");
		
		IDPermissionsManager.Init();
		StartCoroutine(LoadMenu());
	}

	void GCLogin()
	{
		if (TSingleton<TGameCenterWrapper>.singleton != null)
		{
			PlayerPrefs.SetInt("Logging", 1);
			TGameCenterWrapper.LoginToGameCenter(true);
		}

		if( PlayerPrefs.GetInt("ConvertSave", 0) == 0 )
		{
			int oHS1 = SecurePrefs.GetInt("HighScore1", 0);
			int nHS1 = PlayerPrefs.GetInt("HighScore1", 0);
			if(nHS1 > oHS1)
			{
				PlayerPrefs.SetInt("HighScore1", nHS1);
			}
			else
			{
				PlayerPrefs.SetInt("HighScore1", oHS1);
			}
			int oHS2 = SecurePrefs.GetInt("HighScore2", 0);
			int nHS2 = PlayerPrefs.GetInt("HighScore2", 0);
			if(nHS2 > oHS2)
			{
				PlayerPrefs.SetInt("HighScore2", nHS2);
			}
			else
			{
				PlayerPrefs.SetInt("HighScore2", oHS2);
			}
			print("oHS1 = " + oHS1 + " nHS1=" + nHS1 + " oHS2=" + oHS2 + " nHS2=" + nHS2);
			PlayerPrefs.SetInt("ConvertSave", 1);
		}
	}
	IEnumerator LoadMenu()
	{
#if UNITY_ANDROID || UNITY_WINRT
        GCLogin();
		yield return new WaitForEndOfFrame();
       	if (TSingleton<IDRewardedAdsManager>.singleton)
       	{
       		TSingleton<IDRewardedAdsManager>.singleton.InitAds();
       	}
			
		if (TSingleton<IDAdsManager>.singleton)
		{
			TSingleton<IDAdsManager>.singleton.ShowInterstitial(IDAdsManager.AdsLocation.Loading);
		}

		#endif

		yield return new WaitForSeconds(0.5f);
		EventGameLaunched();
		yield return new WaitForSeconds(0.5f);
		PlayerPrefs.SetInt("Banners", 1);
		yield return Application.LoadLevelAsync(1);
		Destroy(gameObject);
	}
}
