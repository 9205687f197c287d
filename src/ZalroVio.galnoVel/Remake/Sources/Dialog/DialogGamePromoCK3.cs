/*
 * A promotion dialog with the same press-release and pause scheme as the advert dialog: showing it
 * saves Time.timeScale and sets it to zero, and EvEndHiding restores it. Both Learn More and
 * PromoCK3 log an analytics event and start the same delayed coroutine, which shows a toast when
 * offline and otherwise opens a URL. Back and ESC only raise EvBtnBackToMainMenuPressed, without
 * hiding the dialog here.
 */
using UnityEngine;
using System.Collections;

public class DialogGamePromoCK3 : TDialog
{
	/* ======================================================================== */
	public string			   _URLGameIsOut		   = default(string);
	public string              _URLGameIsOutAndroid    = default(string);
	public string              _URLMoreInfoAboutGame   = default(string);

	public string              _IOSAppID			   = default(string);
       
	public LocalizationTextMesh _TextLearnMore		  = null;
	public ImageSliderComponent	_ImageSlider = null;

	private bool		m_bSliderEnabled	 = false;
	/// <summary>
	/// Set to true again in Awake, so the coroutine opens _URLGameIsOutAndroid rather than
	/// _URLMoreInfoAboutGame.
	/// </summary>
	private bool		m_bGameIsOut		 = true;
	private float		m_fSavedScale		 = 2.0f;
	private string		m_strNameLastBtnPressed = string.Empty;
	private int m_nPressedTouchID = default(int);
	/* ======================================================================== */

	public static event System.Action EventEndHiding = delegate{};
	public static event System.Action EventBtnPlayPressed = delegate{};
	public static event System.Action EvBtnBackToMainMenuPressed = delegate{};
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
				// Saved before pausing so that EvEndHiding can restore the previous scale.
				m_fSavedScale = Time.timeScale;
				Time.timeScale = 0;
			}
		}
	}

	public override void Awake()
	{
		base.Awake();
		
		FadeMiniGame.EventEndHiding += EvFadeEndHiding;
		m_bGameIsOut = true;
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		FadeMiniGame.EventEndHiding -= EvFadeEndHiding;
	}
	
	protected override void ButtonPressed( string strName , int nTouchID , Vector3 vPos , Camera coCamera )
	{
		// A press is stored only when none is pending, and only the release with the same touch ID
		// clears it.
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

			case "PromoCK3"	:
				{
					_Buttons[0].BroadcastMessage ("pressButton", SendMessageOptions.DontRequireReceiver);
				}break;
			
			case "Back"	:
				{
					// Back uses index 3 of _Buttons, PromoCK3 index 0 and LearnMore index 1.
					_Buttons[3].BroadcastMessage ("pressButton", SendMessageOptions.DontRequireReceiver);
				}break;

			case "Slider"	:
				{
					m_bSliderEnabled = true;
					_ImageSlider.EvStartDrag(vPos);
				
				}break;
			}
		}
	}
	
	/// <param name="nID">Touch ID</param>
	/// <param name="vPos">Position on screen</param>
	public override void EvMouseButton( int nID , Vector3 vPos , Camera coCamera )
	{
		base.EvMouseButton(nID,vPos,coCamera);
		
		// Slider drags follow only the touch that started them.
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
					// Input stays disabled until the coroutine ends, and it is enabled again after
					// the URL opens or the toast shows.
					GameInput.IsActive = false;
				}break;
			case "PromoCK3"	:
				{
					IDAnalytics.logEvent("Btn Promo CK3 Pressed");
					_Buttons[0].BroadcastMessage ("releaseButton", SendMessageOptions.DontRequireReceiver);
					
					StartCoroutine(EvBtnLearnMorePressed());
					
					GameInput.IsActive = false;
				}break; 
			case "Back" :	
				{
					_Buttons[3].BroadcastMessage ("releaseButton", SendMessageOptions.DontRequireReceiver);
					EvBtnBackToMainMenuPressed();
				}break;

			case "Slider"		:
				{
					m_bSliderEnabled = false;
					_ImageSlider.EvEndDrag(vPos);
				}break;
			}

			// Cleared after every tracked release, including names with no case, so the next press
			// can register.
			m_strNameLastBtnPressed = string.Empty;
		}
	}

	
	protected IEnumerator EvBtnLearnMorePressed()
	{
		float time = 0;
		// Waits about 0.2 s of GameInput.DeltaTimeNoScale before acting; the time is added after
		// each yielded frame.
		while ( time < 0.2f )
		{
			yield return null;
			time += GameInput.DeltaTimeNoScale;
		}
		
		// The offline check comes first, so no URL is opened without network reachability; input
		// is enabled again in every branch.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			Prime31.EtceteraAndroid.showToast(LocalizationManager.singleton.GetText("CK1_SYS_010"), true);
		}
		else if( m_bGameIsOut == true)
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
		Time.timeScale = m_fSavedScale;
		EventEndHiding();
	}
	public override void EvEndShowing()
	{
		base.EvEndShowing();
		// The slider is enabled only after the show transition has ended.
		_ImageSlider.Enable = true;
	}
	
	private void EvFadeEndHiding()
	{
		// Shows the CK3Zajawka dialog whenever FadeMiniGame finishes hiding.
		TSingleton<DialogManager>.singleton.ShowDialog("CK3Zajawka");
	}
	
	public override void EvKeyESCPressed()
	{
		EvBtnBackToMainMenuPressed();
	}
} // DialogGamePromoCK3
