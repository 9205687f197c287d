/*
 * Runs the in-game button overlay and its pause and confirm dialogs. Each frame, Update reads the
 * Escape key and the left mouse button, casts the pointer ray from GUICamera against each button's
 * collider, and sends broadcast messages such as pressButton, releaseButton, Open and Close to the
 * button objects. A press of the restart, IAP, mute or share button only records ButtonNumber; the
 * action runs when something calls TakeButtonAction, which then clears the number. Opening a
 * dialog saves Time.timeScale into time_scale and sets it to zero, while yesno_mode and
 * yes_no_option record which dialog is open so that Escape or No can close it and restore the
 * speed. Leaving to the menu or reloading goes through GoToMenu or Reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class GameGUI : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the most recently awakened instance is the one other code reaches.
	/// </summary>
	public static GameGUI instance;
	public Camera GUICamera;
	public GameObject RestartButton;
	public GameObject IAPButton;
	public GameObject YesNoDialogL;
	public GameObject YesNoDialogR;
	public GameObject YesButtonL;
	public GameObject NoButtonL;
	public GameObject YesButtonR;
	public GameObject NoButtonR;
	public GameObject Mute;
				
	public GameObject TryAgain;
	public GameObject ChallengeFriends;
	public GameObject Share;

	public GameObject ExtraBall;
	public GameObject ExtraBallLater;

	/// <summary>
	/// Which dialog is open: 1 for YesNoDialogR, opened by the restart action, and 2 for
	/// YesNoDialogL, opened by Escape or the IAP action. Escape reads it to close the matching
	/// dialog.
	/// </summary>
	private int yes_no_option;
	/// <summary>
	/// True while a dialog is open, and Update then tests only the Yes and No buttons. It is also
	/// set after the end-screen IAP press, which stops the normal buttons from reacting before the
	/// menu loads.
	/// </summary>
	private bool yesno_mode;

	private string challengeFriendsAlert = "Send a challenge to all your Game Center friends?";
	private string challengeFriendsMessage = "I've scored {0} points in Can Knockdown!\nI bet you can't do better than that!";
	private string challengeFriendsMessageWinter = "I've scored {0} points in Can Knockdown - Winter location!\nI bet you can't do better than that!";
	private string twitterLink = "http://store.example/app/can-knockdown";
    private string m_strTwitterLinkAndroid = "http://link.example/can-knockdown";

	/// <summary>
	/// Once set by ChallengeGCFriends, TryAgainFunc no longer sends Close to the ChallengeFriends
	/// button.
	/// </summary>
	private bool challenge_sent;
	private bool screenshot_sent;

	/// <summary>
	/// The time scale saved just before a dialog sets Time.timeScale to zero. Every path that
	/// closes a dialog writes it back.
	/// </summary>
	public static float time_scale;

	private int systemVersion = 3;

	/// <summary>
	/// The pressed button: 0 none, 1 restart, 2 IAP, 3 mute, 4 challenge, 5 share. A mouse-down
	/// sets it, the mouse-up sends the matching release, and TakeButtonAction acts on it and resets
	/// it to 0.
	/// </summary>
	private int ButtonNumber;
	
	/// <summary>
	/// Caches each button's Collider, so GetComponent runs once per button and not on every click.
	/// </summary>
	Dictionary<GameObject, Collider> m_CollidersDictionary = new Dictionary<GameObject, Collider>();

	void OnEnable()
	{
        // Paired with the removal in OnDisable, so a disabled overlay does not react to share
        // results.
        SocialManager.EventScreenshotSent += EvScreenshotSent;
	}

	void OnDisable()
	{
        SocialManager.EventScreenshotSent -= EvScreenshotSent;
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// Replaces the default alert text with the localized string.
		challengeFriendsAlert = LocalizationManager.singleton.GetText("CK1_040");

		// A MuteSound of 1 means muted. xchgTextures is sent so the mute button's look matches the
		// loaded setting.
		if (GameStatus.MuteSound == 1)
		{
			AudioListener.volume = 0;
			Mute.BroadcastMessage("xchgTextures", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			AudioListener.volume = 1;
		}

		ChallengeFriends.SetActive(false);

		if (ReklamyManaga.instance)
		{
			ReklamyManaga.instance.ShowBanner();
		}
	}

	/// <summary>
	/// Accepts the extra ball: it closes both extra-ball choices and shows the rewarded ad one
	/// second later.
	/// </summary>
	private void ExtraBallFunc()
	{
		ExtraBall.BroadcastMessage("pressButton", SendMessageOptions.DontRequireReceiver);
		ExtraBall.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver);
		ExtraBallLater.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver);

		Invoke("DelayedShowAd", 1F);
	}

	/// <summary>
	/// Declines the extra ball: it closes both choices and ends the game one second later.
	/// </summary>
	private void ExtraBallLaterFunc()
	{
		ExtraBallLater.BroadcastMessage("pressButton", SendMessageOptions.DontRequireReceiver);
		ExtraBallLater.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver);
		ExtraBall.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver);

		Invoke("DelayedGameOver", 1F);
	}

	private void DelayedShowAd()
	{
		IDRewardedAdsManager.ShowAd("RewardedAd");
	}

	private void DelayedGameOver()
	{
		GameStatus.instance.GameOver();
	}

	/// <summary>
	/// Closes the end-screen buttons, switches off the game-over lights and reloads the level 0.7
	/// seconds later.
	/// </summary>
	private void TryAgainFunc()
	{
		TryAgain.BroadcastMessage("pressButton", SendMessageOptions.DontRequireReceiver);
		TryAgain.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver);
		if (!challenge_sent) { ChallengeFriends.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver); }
		if (!screenshot_sent) { Share.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver); }
		GameStatus.instance.game_over_lights = false;
		Invoke("Reset", 0.7F);
	}

	private void ShareFunc()
	{
        // The progress dialog stays up until the permission path hides it or the share completes.
        EtceteraAndroid.showProgressDialog(string.Empty, string.Empty);
		StartCoroutine(ShareDelayed());
	}

	private IEnumerator ShareDelayed()
	{
		// The short delay lets the progress dialog appear before the permission check.
		yield return new WaitForSeconds(0.25F);

        if (!IDPermissionsManager.CheckSelfPermission("android.permission.WRITE_EXTERNAL_STORAGE"))
        {
            EtceteraAndroid.hideProgressDialog();
            // Removing the handler before adding it keeps at most one subscription, even when the
            // request is repeated.
            IDPermissionsManager.EventPermissionChanged -= EvPermissionChanged;
            IDPermissionsManager.EventPermissionChanged += EvPermissionChanged;

            string title = LocalizationManager.singleton.GetText("ID_PERM_STORAGE_TITLE");
            string description = LocalizationManager.singleton.GetText("ID_PERM_SSHOT_DESC");
            IDPermissionsManager.RequestPermission("android.permission.WRITE_EXTERNAL_STORAGE", title, description, false);
        }
        else
        {
            StartCoroutine(SaveScreenShot());
        }
	}

	/// <summary>
	/// Fills CK1_039 with the high score and a location suffix. The Winter level uses " - " plus
	/// CK1_007 with its first three characters removed, and other levels use an empty suffix.
	/// </summary>
	private IEnumerator SaveScreenShot()
	{
		string message = string.Empty;

		if (GameStatus.instance.LevelID == eLevelID.Winter)
		{
			message = string.Format(LocalizationManager.singleton.GetText("CK1_039"), GameStatus.HighScore.ToString(), 
				" - " + LocalizationManager.singleton.GetText("CK1_007").Remove(0, 3));
		}
		else
		{
			message = string.Format(LocalizationManager.singleton.GetText("CK1_039"), GameStatus.HighScore.ToString(), string.Empty);
		}

		// The share starts only after the current frame has finished rendering.
		yield return new WaitForEndOfFrame();

        SocialManager.singleton.LaunchShare(message);
	}

    private void EvPermissionChanged(string strPermission, bool bResult)
    {
        // The handler is one-shot and unsubscribes itself, whatever the result.
        IDPermissionsManager.EventPermissionChanged -= EvPermissionChanged;

        // Only a grant of the storage permission goes on to share. Any other result just hides the
        // progress dialog.
        if (strPermission == "android.permission.WRITE_EXTERNAL_STORAGE" && bResult == true)
        {
            EtceteraAndroid.showProgressDialog(string.Empty, string.Empty);
            StartCoroutine(SaveScreenShot());
        }
        else
        {
            EtceteraAndroid.hideProgressDialog();
        }
    }

    private void EvScreenshotSent()
    {
        // Stores the high score that was shared under a key for each location. Levels other than
        // Bar and Winter are neither logged nor stored.
        if (GameStatus.instance.LevelID == eLevelID.Bar)
        {
            IDAnalytics.logEvent("Share score: barlocation");
            PlayerPrefs.SetInt("ShareBar", GameStatus.HighScore);
        }
        else if (GameStatus.instance.LevelID == eLevelID.Winter)
        {
            IDAnalytics.logEvent("Share score: winterlocation");
            PlayerPrefs.SetInt("ShareWinter", GameStatus.HighScore);
        }
    }

	private void ChallengeGCFriends()
	{
		// Sends the challenge and stores the score for the Bar or Winter location. For any other
		// level, the button is still marked as sent and closed.
		if (GameStatus.instance.LevelID == eLevelID.Bar)
		{
			IDAnalytics.logEvent("Challenged friends: barlocation");
			TGameCenterWrapper.singleton.ChallengeFriends(GameStatus.HighScore, 0, "barlocation", string.Empty);
			PlayerPrefs.SetInt("ChallengeBar", GameStatus.HighScore);
		}
		else if (GameStatus.instance.LevelID == eLevelID.Winter)
		{
			IDAnalytics.logEvent("Challenged friends: winterlocation");
			TGameCenterWrapper.singleton.ChallengeFriends(GameStatus.HighScore, 0, "winterlocation", string.Empty);
			PlayerPrefs.SetInt("ChallengeWinter", GameStatus.HighScore);
		}

		challenge_sent = true;
		ChallengeFriends.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver);
	}

	// This is called when one of the alert buttons are pressed
	void sendButtonClicked( string buttonTitle )
	{
		// Only the exact title "Send" triggers the challenge. Any other button title does nothing.
		if(buttonTitle == "Send")
		{
			ChallengeGCFriends();
			EtceteraWrapper.showAlertWithTitleMessageAndButtons("Challenge Invitaion Succeed!", string.Empty, new string[] { "Ok" });
		}
	}

	void Update()
	{
		// Escape has three meanings. During play it opens or closes the pause dialog. On the end
		// screen it saves the local high score and goes to the menu. While the extra-ball dialog
		// shows, it acts as choosing "later".
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			YesNoDialogL.BroadcastMessage("ResetScale", SendMessageOptions.DontRequireReceiver);

			if (GameStatus.instance.tryAgain == false && GameStatus.instance.extraBallDialogVisible == false)
			{
				if (yesno_mode == false)
				{
					yesno_mode = true;
					YesNoDialogL.BroadcastMessage("Open", SendMessageOptions.DontRequireReceiver);
					// The current speed must be saved before it is zeroed, so that closing the
					// dialog can restore it.
					time_scale = Time.timeScale;
					Time.timeScale = 0F;
					yes_no_option = 2;
					GameStatus.instance.block = true;
				}
				else
				{
					// Closes whichever dialog is open, then restores the saved speed and unblocks
					// the game.
					if (yes_no_option == 1)
					{
						YesNoDialogR.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver);
						// Only closing the restart dialog allows try-again again.
						if (GameStatus.instance.tryAgain == false) { GameStatus.instance.allowTryAgain = true; }
					}
					else if (yes_no_option == 2)
					{
						YesNoDialogL.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver);
					}

					Time.timeScale = time_scale;
					GameStatus.instance.block = false;
					yesno_mode = false;
				}
			}
			else if (GameStatus.instance.extraBallDialogVisible == false)
			{
				// Copies the local high score into the shared static field before leaving.
				GameStatus.HighScore = GameStatus.instance.HighScore_Local;
				GoToMenu();
			}
			else
			{
				ExtraBallLaterFunc();
			}
		}

		// Each button is tested on its own within 100 units of the ray, so overlapping colliders
		// can all react, and the last match sets ButtonNumber.
		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			hit = new RaycastHit();

			if (yesno_mode == false)
			{
				// During play, pressing restart or IAP only records the press and blocks try-again
				// until TakeButtonAction runs.
				if (GameStatus.instance.tryAgain == false)
				{
					if (GetCollider(RestartButton).Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100F))
					{
						RestartButton.BroadcastMessage("pressButton", SendMessageOptions.DontRequireReceiver);
						GameStatus.instance.allowTryAgain = false;
						ButtonNumber = 1;
					}

					if (GetCollider(IAPButton).Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100F))
					{
						IAPButton.BroadcastMessage("pressButton", SendMessageOptions.DontRequireReceiver);
						GameStatus.instance.allowTryAgain = false;
						ButtonNumber = 2;
					}
				}
				else
				{
					// On the end screen, the IAP button acts at once: it closes every end-screen
					// button and goes to the menu after 0.7 seconds.
					if (GetCollider(IAPButton).Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100F))
					{
						IAPButton.BroadcastMessage("pressButton", SendMessageOptions.DontRequireReceiver);
						TryAgain.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver);
						if (ChallengeFriends.active) { ChallengeFriends.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver); }
						if (Share.active) { Share.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver); }
						Invoke("GoToMenu", 0.7F);
						// With tryAgain true, the dialog branch tests nothing, so later clicks are
						// ignored until the menu loads.
						yesno_mode = true;
					}
				}

				if (GetCollider(Mute).Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100F))
				{
					Mute.BroadcastMessage("pressButton", SendMessageOptions.DontRequireReceiver);
					ButtonNumber = 3;
				}

				// TryAgain and the two extra-ball buttons act on the press itself and do not use
				// ButtonNumber.
				if (GetCollider(TryAgain).Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100F))
				{
					TryAgainFunc();
				}

				if (GetCollider(ExtraBall).Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100F))
				{
					ExtraBallFunc();
				}

				if (GetCollider(ExtraBallLater).Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100F))
				{
					ExtraBallLaterFunc();
				}

				// Share and ChallengeFriends are tested only while active, since ChallengeFriends
				// is deactivated in Start.
				if (Share.active && GetCollider(Share).Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100F))
				{
					Share.BroadcastMessage("pressButton", SendMessageOptions.DontRequireReceiver);
					ButtonNumber = 5;
				}

				if (ChallengeFriends.active && GetCollider(ChallengeFriends).Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100F))
				{
					ChallengeFriends.BroadcastMessage("pressButton", SendMessageOptions.DontRequireReceiver);
					ButtonNumber = 4;
				}
			}
			else
			{
				if (GameStatus.instance.tryAgain == false)
				{
					if (GetCollider(YesButtonL).Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100F))
					{
						YesButtonL.BroadcastMessage("pressButton", SendMessageOptions.DontRequireReceiver);
						YesNoDialogL.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver);
						GameStatus.HighScore = GameStatus.instance.HighScore_Local;
						// The speed must be restored before Invoke, because Invoke counts scaled
						// time and would never fire at a time scale of zero.
						Time.timeScale = time_scale;
						Invoke("GoToMenu", 0.7F);
					}

					if (GetCollider(YesButtonR).Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100F))
					{
						YesButtonR.BroadcastMessage("pressButton", SendMessageOptions.DontRequireReceiver);
						YesNoDialogR.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver);
						GameStatus.HighScore = GameStatus.instance.HighScore_Local;
						Time.timeScale = time_scale;
						// Restarting clears the ball count in both places and the HiScoreStampUsed
						// flag, and shows a full-screen ad before the reload.
						GameStatus.BallsNo = 0;
						GameStatus.instance.BallsNo_Local = 0;
						PlayerPrefs.SetInt("HiScoreStampUsed", 0);
						GameStatus.instance.RunFullScreenAd();
						Invoke("Reset", 0.7F);
					}

					// The No buttons close their dialog, restore the speed and return input to the
					// normal buttons.
					if (GetCollider(NoButtonL).Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100F))
					{
						NoButtonL.BroadcastMessage("pressButton", SendMessageOptions.DontRequireReceiver);
						YesNoDialogL.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver);
						Time.timeScale = time_scale;
						yesno_mode = false;
						if (GameStatus.instance.tryAgain == false) { GameStatus.instance.allowTryAgain = true; GameStatus.instance.block = false; }
					}

					if (GetCollider(NoButtonR).Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100F))
					{
						NoButtonR.BroadcastMessage("pressButton", SendMessageOptions.DontRequireReceiver);
						YesNoDialogR.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver);
						Time.timeScale = time_scale;
						yesno_mode = false;
						if (GameStatus.instance.tryAgain == false) { GameStatus.instance.allowTryAgain = true; GameStatus.instance.block = false; }
					}
				}
			}
		}

		if (Input.GetMouseButtonUp(0))
		{
			// Releases the recorded button, but not while a dialog is open. ButtonNumber is left
			// for TakeButtonAction to clear.
			if (yesno_mode == false)
			{
				switch (ButtonNumber)
				{
					case 1:
						RestartButton.BroadcastMessage("releaseButton", SendMessageOptions.DontRequireReceiver);
						break;
					case 2:
						IAPButton.BroadcastMessage("releaseButton", SendMessageOptions.DontRequireReceiver);
						break;
					case 3:
						Mute.BroadcastMessage("releaseButton", SendMessageOptions.DontRequireReceiver);
						break;
					case 4:
						ChallengeFriends.BroadcastMessage("releaseButton", SendMessageOptions.DontRequireReceiver);
						break;
					case 5:
						Share.BroadcastMessage("releaseButton", SendMessageOptions.DontRequireReceiver);
						break;
					case 6:
						ExtraBall.BroadcastMessage("releaseButton", SendMessageOptions.DontRequireReceiver);
						break;
					case 7:
						ExtraBallLater.BroadcastMessage("releaseButton", SendMessageOptions.DontRequireReceiver);
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// Performs the action of the last recorded press and then clears ButtonNumber, including for
	/// numbers that have no case.
	/// </summary>
	public void TakeButtonAction()
	{
		switch(ButtonNumber)
		{
			case 1:
				YesNoDialogR.BroadcastMessage("SetOriginalScale", SendMessageOptions.DontRequireReceiver);
				NoButtonR.BroadcastMessage("SetOriginalScale", SendMessageOptions.DontRequireReceiver);
				yesno_mode = true;
				YesNoDialogR.BroadcastMessage("Open", SendMessageOptions.DontRequireReceiver);
				time_scale = Time.timeScale;
				Time.timeScale = 0F;
				GameStatus.instance.block = true;
				yes_no_option = 1;
			break;
			case 2:
				YesNoDialogL.BroadcastMessage("SetOriginalScale", SendMessageOptions.DontRequireReceiver);
				NoButtonL.BroadcastMessage("SetOriginalScale", SendMessageOptions.DontRequireReceiver);
				yesno_mode = true;
				YesNoDialogL.BroadcastMessage("Open", SendMessageOptions.DontRequireReceiver);
				time_scale = Time.timeScale;
				GameStatus.instance.block = true;
				// Besides opening the left dialog, this case submits the high score.
				GameStatus.instance.SubmitHighscore();
				Time.timeScale = 0F;
				yes_no_option = 2;
			break;
			case 3:
				// Flips between 0 and 1: 0 becomes 1 and mutes the sound, and 1 becomes 0 and sets
				// the volume back to 1.
				GameStatus.MuteSound = 1 - GameStatus.MuteSound;
				
				if (GameStatus.MuteSound == 1)
				{
					AudioListener.volume = 0;
				}
				else
				{
					AudioListener.volume = 1;
				}
			break;
			case 5:
				ShareFunc();
			break;
		}
		
		ButtonNumber = 0;
	}

	void GoToMenu()
	{
		// Makes the extra ball available again before leaving; Reset does the same before
		// reloading.
		GameStatus.extraBallAvailable = true;
		GameStatus.instance.Restart("Menu");
	}
	
	void Reset()
	{
		GameStatus.extraBallAvailable = true;
		GameStatus.instance.ReloadLevel();
	}

	/// <summary>
	/// Looks the collider up once per button and serves later calls from the dictionary.
	/// </summary>
	Collider GetCollider(GameObject goButton)
	{
		if (!m_CollidersDictionary.ContainsKey(goButton))
		{
			m_CollidersDictionary.Add(goButton, goButton.GetComponent<Collider>());
		}

		return m_CollidersDictionary[goButton];
	}
}
