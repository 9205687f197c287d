/*
 * Menu actions that store the chosen board in PlayerPrefs and load the matching scene, or show the
 * leaderboard when its wrapper exists. Awake keeps the most recently woken instance in instance.
 */
using UnityEngine;

// The main menu's actions: Container calls them for its buttons, icon for its icons.
public class MenuGUI : MonoBehaviour
{
	public static MenuGUI instance;
	
	public bool upsell = false;
	
	// Full version owned
	public bool IAP_1
	{
		// A missing key reads as 0, so the winter level stays locked until the value is 1.
		get { return PlayerPrefs.GetInt("IAP_ANDROID", 0) == 1; }
	}
	
	void Awake()
	{
		instance = this;
	}
	
	public static bool CheckInternetConnection()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
	
	public void Play_Action()
	{
		PlayerPrefs.SetString("SelectedBoard", "barlocation");
		Application.LoadLevel("Level 1");
	}
	
	public void WinterPlay_Action()
	{
		if (IAP_1)
		{
			PlayerPrefs.SetString("SelectedBoard", "winterlocation");
			Application.LoadLevel("Level 2");
		}
	}
	
	public void Highscores_Action()
	{
		if (TGameCenterWrapper.singleton != null)
		{
			TGameCenterWrapper.singleton.ShowLeaderboard();
		}
	}
	
	public void CanKnockdown3_Action()
	{
		Application.LoadLevel("Promo");
	}
	
	public void Minigame_Action()
	{
		Application.LoadLevel("Minicans");
	}
}
