/*
 * UpdateName sets the TextMesh label from the IAP_ANDROID preference; an unset preference counts
 * as 0.
 */
using UnityEngine;

public class ChangeName : MonoBehaviour {
	public TextMesh text;

	void UpdateName () {
		if (PlayerPrefs.GetInt("IAP_ANDROID", 0) == 1) {
			
			text.text = ".: WINTER PLAY";
			
		}
		
		else{
			
			text.text = ".: BUY EXTRA STUFF";
			
		}
	}
}
