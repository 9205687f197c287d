/*
 * On start, if the IAP_ANDROID preference is 1, destroys the Ads object and calls disableAds on
 * the current Android activity.
 */
using UnityEngine;

public class AdsEnabler : MonoBehaviour {

	public GameObject Ads;
	void Start() {

		if (PlayerPrefs.GetInt("IAP_ANDROID", 0) == 1) {

			Destroy(Ads);

			//---ANDROID

			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

			jo.Call("disableAds");

		}
	}
}
