/*
 * A game-over dialog that opens when CanHitManager raises EventGameOver and lays out its Continue,
 * Challenge and Share buttons by rewriting their ButtonsWlot slide positions. Share and Challenge
 * appear only when the feature is allowed and the saved CK3HiScore is higher than the score stored
 * at the last share or challenge. A press records a button name, and the release runs that
 * button's action and raises the matching static event; touch IDs are not compared here. Sharing
 * checks network reachability first, shows a progress dialog, and starts the share a quarter
 * second later.
 */
using UnityEngine;
using System;

public class DialogGameOver : TDialog
{
	/* ======================================================================== */
	public class SlotData
	{
		/// <summary>
		/// Filled from a ButtonsWlot's Delay, start and end by the constructor.
		/// </summary>
		public float _Delay;
		public Vector3 _StartPos;
		public Vector3 _EndPos;
		
		public SlotData (ButtonsWlot coBtnWlot)
		{
			_Delay = coBtnWlot.Delay;
			_StartPos = coBtnWlot.start;
			_EndPos = coBtnWlot.end;
		}

		/// <summary>
		/// Writes the snapshot back and also moves pos and the local position to the start
		/// position.
		/// </summary>
		public void Set(ButtonsWlot coBtnWlot)
		{
			coBtnWlot.Delay = _Delay;
			coBtnWlot.start = _StartPos;
			coBtnWlot.end = _EndPos;
			coBtnWlot.pos = _StartPos;
			coBtnWlot.transform.localPosition = _StartPos;
		}
	};
	public GameObject _DialogGameOver		   ;


	private string challengeFriendsAlert       = "Send a challenge to all your Game Center friends?";

	/// <summary>
	/// Set in Awake from the Game Center wrapper, then combined with the score check at each game
	/// over.
	/// </summary>
	private bool m_bCanChallenge			  = true;
	private bool m_bCanShare				  = true;
	public GameObject _BtnChallenge			  ;
	public GameObject _BtnShare				  ;
	public GameObject _BtnContinue			  ;
	
	private string m_strNameLastBtnPressed	     = string.Empty;
	/* ======================================================================== */

	public static event System.Action EventBtnContinuePressed	   = delegate{};
	public static event System.Action EventBtnSharePressed		   = delegate{};
	public static event System.Action EventBtnChallengePressed	   = delegate{};
	public static event System.Action EventESCPressed			   = delegate{};
	

	public override void Awake()
	{
		base.Awake();

		m_bCanChallenge = TSingleton<TGameCenterWrapper>.singleton.SystemAllowChallenges;
		challengeFriendsAlert = TSingleton<LocalizationManager>.singleton.GetText("CK1_040");

		_BtnChallenge.SetActive(m_bCanChallenge);
		_BtnShare.SetActive(m_bCanShare);

		CanHitManager.EventGameOver			+= EvGameOver;
		DialogStagePanel.EventYesBackToMainMenuPressed	+= EvQuitStage ;
		SocialManager.EventScreenshotSent += EvScreenshotSent ;
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();

		CanHitManager.EventGameOver			-= EvGameOver;
		DialogStagePanel.EventYesBackToMainMenuPressed	-= EvQuitStage ;
		SocialManager.EventScreenshotSent -= EvScreenshotSent ;
	}

	protected override void ButtonPressed( string strName , int nTouchID , Vector3 vPos , Camera coCamera )
	{
		if ( string.IsNullOrEmpty(m_strNameLastBtnPressed) == true )
		{
			// The first press wins; later presses are ignored until a release clears the name.
			m_strNameLastBtnPressed = strName;

			switch ( strName )
			{
			case "Continue" :
				{
					_BtnContinue.BroadcastMessage("pressButton",SendMessageOptions.DontRequireReceiver);
				}break;

			case "GC_Challenge" :
				{
					_BtnChallenge.BroadcastMessage("pressButton",SendMessageOptions.DontRequireReceiver);
				}break;

			case "Share" :
				{
					_BtnShare.BroadcastMessage("pressButton",SendMessageOptions.DontRequireReceiver);
				}break;
			}
		}
	}
	
	/// <param name="nID">Touch ID</param>
	/// <param name="vPos">Position on screen</param>
	/// <param name="coCamera">Hit camera</param>
	public override void EvMouseButtonUp( int nID , UnityEngine.Vector3 vPos , Camera coCamera)
	{
		if ( string.IsNullOrEmpty(m_strNameLastBtnPressed) == false )
		{
			switch ( m_strNameLastBtnPressed )
			{
			case "Continue" :	
				{
					EventBtnContinuePressed();
					// Close is sent by name to every component on _DialogGameOver and its
					// children, and none has to handle it.
					_DialogGameOver.BroadcastMessage("Close",SendMessageOptions.DontRequireReceiver);
				}break;

			case "GC_Challenge":
				{
					EvBtnChallengeFriendsPressed();
					EventBtnChallengePressed();
					_BtnChallenge.BroadcastMessage("releaseButton",SendMessageOptions.DontRequireReceiver);
				}break;

			case "Share" :
				{
					EvBtnSharePressed();
					EventBtnSharePressed();
					_BtnShare.BroadcastMessage("releaseButton",SendMessageOptions.DontRequireReceiver);
				}break; 
			}

			m_strNameLastBtnPressed = string.Empty;
		}
	}

	
	private void EvGameOver()
	{
		Visible = true;

		// Example: with CK3HiScore 120 and ShareMinican 100, Share is shown; once a screenshot is
		// sent, ShareMinican becomes 120 and Share stays hidden until the high score rises again.
		_BtnShare.SetActive(m_bCanShare && PlayerPrefs.GetInt("CK3HiScore",0) > PlayerPrefs.GetInt("ShareMinican",0));
		_BtnChallenge.SetActive(m_bCanChallenge && PlayerPrefs.GetInt("CK3HiScore",0) > PlayerPrefs.GetInt("ChallengeMinican",0));

		ButtonsWlot continueColapse = _BtnContinue.GetComponent<ButtonsWlot>();
		ButtonsWlot shareColapse = _BtnShare.GetComponent<ButtonsWlot>();
		ButtonsWlot challengeColapse = _BtnChallenge.GetComponent<ButtonsWlot>();

		Vector3 move = Vector3.zero;

		Vector3 change = challengeColapse.end - continueColapse.end;
		// Each further button sits 1.4 units below the previous one.
		change = new Vector3(0f, -1.4f, 0f);

		// Example: with all three buttons active and Continue's end at (0,0,0), Continue ends at
		// (0,1,0), Challenge at (0,-0.4,0) and Share at (1,-1.8,0).
		if(_BtnChallenge.activeSelf && _BtnShare.activeSelf)
		{
			move = new Vector3(0f, 1.0f, 0f);
		}

		continueColapse.start+= move;
		continueColapse.end+= move;
		Vector3 actualStart = continueColapse.start;
		Vector3 actualEnd = continueColapse.end;
		actualStart+=change;
		actualEnd+=change;

		// Challenge takes the slot directly under Continue; Share takes the next free slot, one
		// unit to the right.
		if(_BtnChallenge.activeSelf)
		{
			challengeColapse.pos = challengeColapse.start = actualStart;
			challengeColapse.end = actualEnd;
			actualStart+=change;
			actualEnd+=change;
		}

		if(_BtnShare.activeSelf)
		{
			shareColapse.pos = shareColapse.start = actualStart + Vector3.right;
			shareColapse.end = actualEnd + Vector3.right;
			actualStart+=change;
			actualEnd+=change;
		}

		_BtnContinue.BroadcastMessage("SetOriginalScale",SendMessageOptions.DontRequireReceiver);
		_DialogGameOver.BroadcastMessage("Open",SendMessageOptions.DontRequireReceiver);

	}
	
	private void EvQuitStage()
	{
		_DialogGameOver.BroadcastMessage("Close",SendMessageOptions.DontRequireReceiver);
	}
	
	public override void EvKeyESCPressed()
	{
		EventESCPressed();
	}

	private void EvBtnSharePressed()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			Prime31.EtceteraAndroid.showToast(LocalizationManager.singleton.GetText("CK1_SYS_010"), true);
		}
		else
		{
			Prime31.EtceteraAndroid.showProgressDialog(string.Empty, string.Empty);
			// The IsInvoking check stops repeated taps within the 0.25 s window from queuing more
			// than one share.
			if(!IsInvoking("ShareDelayed"))
			{
				Invoke("ShareDelayed", 0.25f);
			}
		}
	}

	private void ShareDelayed()
	{
		// The localized CK1_039 text is used as a format string and filled with the high score and
		// the suffix string.
		string hs = string.Format(LocalizationManager.singleton.GetText("CK1_039"),PlayerPrefs.GetInt("CK3HiScore",0), " - Minigame");
		SocialManager.singleton.LaunchShare(hs);
	}

	private void EvScreenshotSent()
	{
		// Storing the shared score raises the threshold that EvGameOver checks.
		PlayerPrefs.SetInt("ShareMinican", PlayerPrefs.GetInt("CK3HiScore",0));
		_BtnShare.BroadcastMessage("Close",SendMessageOptions.DontRequireReceiver);
	}
	
	private void EvBtnChallengeFriendsPressed()
	{
	}
} // DialogGameOver
