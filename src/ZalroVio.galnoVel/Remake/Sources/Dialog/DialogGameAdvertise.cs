/*
 * Drives a modal advert dialog: showing it saves Time.timeScale and sets it to zero, and
 * EvEndHiding restores it once the hide finishes. Input arrives as press, drag and release events
 * keyed by touch ID. A press records the button name and touch, slider drags follow only that
 * touch, and the action runs on release. Learn More opens a URL after a short wait, Play and ESC
 * raise EventBtnPlayPressed and hide the dialog, and Notify Me registers for push notifications
 * once.
 */
using UnityEngine;
using System.Collections;

public class DialogGameAdvertise : TDialog
{
	/* ======================================================================== */
	public string			   _URLGameIsOut		   = default(string);
	public string              _URLGameIsOutAndroid    = default(string);
	public string              _URLMoreInfoAboutGame   = default(string);
       
	public GameObject		   _BtnNotifyMe		  = null;
	public LocalizationTextMesh _TextLearnMore		  = null;

	public ImageSliderComponent _ImageSlider = null;

	public DialogLocalMoveFromTo _BtnNotifyMeFromTo;

	/// <summary>
	/// Stored in PlayerPrefs under BtnNotifyPressed; while it is true, showing the dialog hides the
	/// Notify Me mover.
	/// </summary>
	private bool m_bBtnNotifyPressed	  = false;
	private bool m_bSliderEnabled		  = false;
	private bool m_bGameIsOut			  = false;
	
	private float	m_fSavedScale		   = 2.0f;

	private string	m_strNameLastBtnPressed = string.Empty;
	private int m_nPressedTouchID = default(int);
	/* ======================================================================== */

	public static event System.Action EventEndHiding	= delegate{};
	public static event System.Action EventBtnPlayPressed	= delegate{};
	
	/* ======================================================================== */

	public override bool Visible
	{
		get
		{ 
			return base.Visible;
		}
		
		set
		{
			base.Visible = value;
			if ( value == true )
			{
				m_fSavedScale = Time.timeScale;
				Time.timeScale = 0;

				// SetVisible snaps the Notify Me button into place, or hides it, without the move
				// animation.
				_BtnNotifyMeFromTo.SetVisible(m_bBtnNotifyPressed == false);
			}
		}
	}
	public override void Awake()
	{
		base.Awake();

		FadeMiniGame.EventEndHiding += EvFadeEndHiding;

		m_bGameIsOut =  PlayerPrefs.GetInt("GameIsOut",0) == 1;
		PlayerPrefs.SetInt("BtnNotifyPressed",1);
		m_bBtnNotifyPressed =  PlayerPrefs.GetInt("BtnNotifyPressed",0) == 1;
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();

		FadeMiniGame.EventEndHiding -= EvFadeEndHiding;
	}
	
	void Start () 
	{
		if ( m_bGameIsOut == true )
		{
			_TextLearnMore.Text = LocalizationManager.singleton.GetText("CK1_005");
		}
	}

	void Update()
	{

	}
	
	protected override void ButtonPressed( string strName , int nTouchID , Vector3 vPos , Camera coCamera )
	{
		// Only one button is tracked at a time; while a name is stored, further presses are
		// ignored until the matching release clears it.
		if ( string.IsNullOrEmpty(m_strNameLastBtnPressed) == true )
		{
			m_strNameLastBtnPressed = strName;
			m_nPressedTouchID = nTouchID;

			switch ( strName )
			{
			case "LearnMore"			:
				{
					_Buttons[1].BroadcastMessage ("pressButton", SendMessageOptions.DontRequireReceiver);
				}break;

			case "PlayMiniGame"	:
				{
					_Buttons[0].BroadcastMessage ("pressButton", SendMessageOptions.DontRequireReceiver);
				}break;

			case "Slider"	:
				{
					m_bSliderEnabled = true;
					_ImageSlider.EvStartDrag(vPos);

				}break;

			case "NotifyMe" :
				{
					_BtnNotifyMe.BroadcastMessage("pressButton",SendMessageOptions.DontRequireReceiver);
				}break;
			}
		}

	}
	
	/// <param name="nID">Touch ID</param>
	/// <param name="vPos">Position on screen</param>
	public override void EvMouseButton( int nID , Vector3 vPos , Camera coCamera )
	{
		base.EvMouseButton(nID,vPos,coCamera);
		
		// Drag updates come only from the touch that started the slider drag, so a second finger
		// cannot move it.
		if( m_bSliderEnabled == true &&
			nID == m_nPressedTouchID )
		{
			_ImageSlider.Drag(vPos,coCamera);
		}
	}
	
	/// <param name="nID">Touch ID</param>
	/// <param name="vPos">Position on screen</param>
	/// <param name="coCamera">Hit camera</param>
	public override void EvMouseButtonUp( int nID , Vector3 vPos , Camera coCamera )
	{
		base.EvMouseButtonUp(nID,vPos,coCamera);

		// A release from a different touch ID leaves the stored press in place.
		if ( string.IsNullOrEmpty(m_strNameLastBtnPressed) == false &&
			m_nPressedTouchID == nID )
		{
			switch ( m_strNameLastBtnPressed )
			{
			case "LearnMore" :	
				{
					IDAnalytics.logEvent("Btn Learn More Pressed");
					_Buttons[1].BroadcastMessage ("releaseButton", SendMessageOptions.DontRequireReceiver);
					StartCoroutine(EvBtnLearnMorePressed());
					// Input stays off until EvBtnLearnMorePressed finishes its wait and opens the
					// URL.
					GameInput.IsActive = false;
				}break;
			case "PlayMiniGame"	:
				{
					_Buttons[0].BroadcastMessage ("releaseButton", SendMessageOptions.DontRequireReceiver);
					EventBtnPlayPressed();
					Visible = false;
					_ImageSlider.Enable = false;
				}break; 

			case "Slider"		:
				{
					m_bSliderEnabled = false;
					_ImageSlider.EvEndDrag(vPos);
				}break;

			case "NotifyMe" :
				{
				
					// The guard runs registration only once, and the saved flag makes later
					// sessions skip it too.
					if ( m_bBtnNotifyPressed == false )
					{
						IDAnalytics.logEvent("BtnNotifyPressed");
						PushNotifications.singleton.Register();
						_BtnNotifyMeFromTo.Visible = false;
						m_bBtnNotifyPressed = true;
						PlayerPrefs.SetInt("BtnNotifyPressed",1);
					}
				}break;
			}

			m_strNameLastBtnPressed = string.Empty;
		}
	}
	
	protected IEnumerator EvBtnLearnMorePressed()
	{
		float time = 0;
		// Waits at least 0.2 s counted in GameInput.DeltaTimeNoScale; the time is added after each
		// yielded frame.
		while ( time < 0.2f )
		{
			yield return null;
			time += GameInput.DeltaTimeNoScale;
		}
		
		if( m_bGameIsOut == true)
		{
			Application.OpenURL (_URLGameIsOutAndroid);
		}
		else
		{
			Application.OpenURL (_URLMoreInfoAboutGame);
		}
		
		GameInput.IsActive = true;
	}
	

	public override void EvEndHiding()
	{
		base.EvEndHiding();
		// Puts back the time scale that was saved when Visible was set to true.
		Time.timeScale = m_fSavedScale;
		EventEndHiding();
	}
	public override void EvEndShowing()
	{
		base.EvEndShowing();

		_ImageSlider.Enable = true;
	}
	/// <summary>
	/// When FadeMiniGame finishes hiding, the dialog named CK3Zajawka is shown through
	/// DialogManager.
	/// </summary>
	private void EvFadeEndHiding()
	{
		TSingleton<DialogManager>.singleton.ShowDialog("CK3Zajawka");
	}
	private void EvRemoteRegistrationDidSucceed()
	{
		IDAnalytics.logEvent("DidRegisterToUA");
	}
	public override void EvKeyESCPressed()
	{
		EventBtnPlayPressed();
		Visible = false;
		_ImageSlider.Enable = false;
	}
} // DialogGameAdvertise
