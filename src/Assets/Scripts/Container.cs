/*
 * Runs the main-menu panel as a state machine driven once per frame. Update polls for mouse clicks
 * with a raycast against each button's collider, and each hit stores the pressed object in button,
 * sets buttonNr and calls push. The push, hide, show and release phases each animate over real
 * time: a pressed button shrinks to 75% of the stored scale, and the panel slides between ShowPos
 * and HidePos along ScreenAnimCurve. Each phase then hands over to the next, and doAction runs the
 * step for buttonNr before returning to waiting. Downloaded news can queue an automatic open of
 * the extras screen once the panel is idle.
 */
using UnityEngine;
using System.Collections;
using Prime31;

public class Container : MonoBehaviour
{
	/// <summary>
	/// Phase codes kept in the public int action, which Update switches on; waiting does nothing
	/// per frame.
	/// </summary>
	enum action_type
	{
		show = 0,
		waiting = 1,
		push = 2,
		hide = 3,
		action = 4,
		release = 5
	}
	
	public static event System.Action EventPromoBannerPressed;
	public static event System.Action EventBtnCloseBannerPressed;
	public static event System.Action<int> EventPromoBannerSelected;
	public static event System.Action EventBtnBannerPressed;
	public static event System.Action EventBtnInAppPressed;
	public static event System.Action EventBtnNewsPressed;
	
	public Vector3 ShowPos;
	public Vector3 HidePos;
	public float ScreenAnimTime=1.0f;
	public ButtonsWlot backButton;
	public BlackStrip[] Buttons;
	public GameObject PlayButton;
	public GameObject WinterPlayButton;
	public GameObject HighscoresButton;
	public GameObject BuyExtraStuff_Android;
	public GameObject ExtrasButton;
	public GameObject CK2Preview;
	public GameObject Baner;
	public GameObject Screen1;
	public GameObject Screen2;
	public AnimationCurve ScreenAnimCurve;
	public GameObject Exclamation;
	public GameObject ExclamationPromo;
	public Light light1;
	public Camera camera;
	
	public IDNews _IDNews;
	
	/// <summary>
	/// Sub-step within the current phase; every phase setter resets it to 0, so the first frame of
	/// show or hide snaps to the starting position.
	/// </summary>
	int state=0;
	/// <summary>
	/// Set to 0 by show and to 1–6 by the click handlers; doAction branches on it, and values of
	/// 100 or more skip the panel hide in pushButton_iteration.
	/// </summary>
	int buttonNr;
	/// <summary>
	/// Uses realtimeSinceStartup, so the menu animations keep running whatever Time.timeScale is.
	/// </summary>
	float startTime;
	/// <summary>
	/// Captured from this panel in Awake; push and release scale the pressed button relative to
	/// this value, not to the button's own scale.
	/// </summary>
	Vector3 oScale;
	GameObject button;
	
	public bool ScreenInMotion;
	
	public static Container instance=null;
	
	public int action=(int)action_type.waiting;
	/// <summary>
	/// Set by a banner click and consumed on the next Update, so the banner is destroyed one frame
	/// after the click.
	/// </summary>
	bool turnOffBaner = false;
	public static int SelectedBanner;
	public float lightFactor=0.1f;
	/// <summary>
	/// Pending automatic news open, raised by EvNewsDownloaded and cleared by HideAndShowNews.
	/// </summary>
	bool m_bShowNews;
	
	void Awake()
	{
		instance = this;
		oScale = transform.localScale;
		// OnDestroy removes a new delegate built from the same method, which C# event removal
		// matches by target and method.
		IDNews.EventTextureDownloaded+=new System.Action<int>(EvNewsDownloaded);
	}
	
	void OnDestroy()
	{
		IDNews.EventTextureDownloaded-=new System.Action<int>(EvNewsDownloaded);
	}
	
	// Use this for initialization
	void Start()
	{
		startTime = Time.realtimeSinceStartup;
		transform.localPosition=ShowPos;
		TextMesh myText= (TextMesh)WinterPlayButton.GetComponent (typeof(TextMesh));
		myText.text = TSingleton<LocalizationManager>.singleton.GetText("CK1_007");
		
		//PROMO_CK3
		bool PromoSeen = (PlayerPrefs.GetInt("PROMO_CK3",0)!=0);
		// The promo exclamation stays visible until the preview button is pressed, which stores
		// PROMO_CK3 as 1.
		ExclamationPromo.SetActive(!PromoSeen);
		
		if (IDAdsManager.adsDisabled)
		{
			BuyExtraStuff_Android.SetActiveRecursively(false);
		}
		else
		{
			BuyExtraStuff_Android.SetActiveRecursively(true);
		}
	}
	
	void Update()
	{
		// This check runs only while the object is active, so once it hides the button here, it
		// stays hidden until something else activates it.
		if (BuyExtraStuff_Android.activeSelf)
		{
			if (IDAdsManager.adsDisabled)
			{
				BuyExtraStuff_Android.SetActiveRecursively(false);
			}
			else
			{
				BuyExtraStuff_Android.SetActiveRecursively(true);
			}
		}
		// The strips are restacked every frame, so toggling a strip's active state moves the
		// others on the next frame.
		BlackStripsOrder();
		if (turnOffBaner==true)
		{
			turnOffBaner=false;
			AdMobAndroid.destroyBanner();
		}
		
		checkClick();
		// buttonNr is 0 only after show and before any press, so the queued news opens only on an
		// idle menu that is not sliding.
		if (ScreenInMotion==false && m_bShowNews && buttonNr==0)
			HideAndShowNews();
		
		switch (action)
		{
		case (int)action_type.show:
			show_iteration();
			break;
		case (int)action_type.push:
			pushButton_iteration();
			break;
		case (int)action_type.hide:
			hide_iteration();
			break;
		case (int)action_type.action:
			doAction();
			break;
		case (int)action_type.release:
			releaseButton_iteration();
			break;
		default:
			break;
		}
		// Runs after the phase dispatch on every frame and keeps the preview and extras buttons
		// hidden for the first launches.
		if (LaunchCounter.LaunchNum<3)
		{
			CK2Preview.SetActive(false);
			ExtrasButton.SetActive(false);
		}
	}
	
	public void show()
	{
		ScreenInMotion=true;
		// Resetting buttonNr here is what lets a queued news open fire once the slide-in ends.
		buttonNr=0;
		startTime=Time.realtimeSinceStartup;
		action=(int)action_type.show;
		state=0;
	}
	
	public void push()
	{
		startTime=Time.realtimeSinceStartup;
		action=(int)action_type.push;
		state=0;
	}
	
	public void release()
	{
		startTime=Time.realtimeSinceStartup;
		action=(int)action_type.release;
		state=0;
	}
	
	public void hide()
	{
		ScreenInMotion=true;
		startTime=Time.realtimeSinceStartup;
		action=(int)action_type.hide;
		state=0;
	}
	
	/// <summary>
	/// Performs the same steps as an Extras click, and also clears ShowNewsOnStart and the pending
	/// flag so the automatic open happens only once.
	/// </summary>
	public void HideAndShowNews()
	{	
		
		Sounds.instance.click_in.Play();
		button=ExtrasButton.gameObject;
		Screen1.SetActiveRecursively(true);
		Screen2.SetActiveRecursively(false);
		push();
		light1.animation.Stop();
		// The clip plays backward from its end, running the light animation in reverse.
		light1.animation["light_menu_off"].speed= -1.0f;
		light1.animation["light_menu_off"].time = light1.animation["light_menu_off"].length;
		light1.animation.Play("light_menu_off");
		buttonNr=4;
		MenuGUI.instance.upsell = true;
		if(_IDNews.NewsVersion != -1)
			PlayerPrefs.SetInt("NewsVersion", _IDNews.NewsVersion);
		PlayerPrefs.SetInt("ShowNewsOnStart", 0);
		m_bShowNews = false;
		if(null != EventBtnNewsPressed)
		{
			EventBtnNewsPressed();
		}	
	}
	
	public void waitForClick()
	{
		startTime=Time.realtimeSinceStartup;
		action=(int)action_type.waiting;
		state=0;
	}
	
	public void Action()
	{
		startTime=Time.realtimeSinceStartup;
		action=(int)action_type.action;
		state=0;
	}
	
	
	/// <summary>
	/// State 0 restores every button to unit scale and snaps the panel to HidePos. State 1 eases it
	/// toward ShowPos: with ScreenAnimTime 1.0 and 0.5 s elapsed, normalized is 0.5 and the curve
	/// value at 0.5 sets the position.
	/// </summary>
	void show_iteration()
	{
		switch (state)
		{
		case 0:
			PlayButton.transform.localScale=Vector3.one;
			WinterPlayButton.transform.localScale=Vector3.one;
			HighscoresButton.transform.localScale=Vector3.one;
			ExtrasButton.transform.localScale=Vector3.one;
			BuyExtraStuff_Android.transform.localScale=Vector3.one;
			CK2Preview.transform.localScale=Vector3.one;
			transform.localPosition=HidePos;
			state=1;
			ScreenInMotion=true;
			
			break;
		case 1:
			float t=Time.realtimeSinceStartup-startTime;
			float normalized=Mathf.Clamp01(t/ScreenAnimTime);
			transform.localPosition=Vector3.Lerp(HidePos,ShowPos,easing_function1(normalized));
			// The exact comparison works because Clamp01 returns exactly 1 once the elapsed time
			// reaches ScreenAnimTime.
			if (normalized==1.0f)
			{
				
				transform.localPosition=ShowPos;
				
				Screen1.SetActiveRecursively(false);
				Screen2.SetActiveRecursively(false);
				waitForClick();
				ScreenInMotion=false;
			}
			break;
		}
	}
	
	void hide_iteration()
	{
		switch (state)
		{
		case 0:
			transform.localPosition=ShowPos;
			state=1;
			ScreenInMotion=true;
			break;
		case 1:
			float t=Time.realtimeSinceStartup-startTime;
			float normalized=Mathf.Clamp01(t/ScreenAnimTime);
			transform.localPosition=Vector3.Lerp(ShowPos,HidePos,easing_function1(normalized));
			if (normalized==1.0f)
			{
				transform.localPosition=HidePos;
				// Ending the slide with Action makes doAction run on the next frame for the button
				// that started the sequence.
				Action();
				ScreenInMotion=false;
			}
			break;
		}
	}
	
	void releaseButton_iteration()
	{
		switch (state)
		{
		case 0:
			float t=Time.realtimeSinceStartup-startTime;
			// Restores the button over 0.05 s; after 0.025 s normalized is 0.5.
			float normalized=Mathf.Clamp01(t/0.05f);
			
			button.transform.localScale=Vector3.Lerp(oScale*0.75f,oScale,easing_function1(normalized));
			if (normalized==1.0f)
			{
				button.transform.localScale=oScale;
				Action();
			}
			break;
		}
	}
	
	void pushButton_iteration()
	{
		// Guards against a push before any button has been assigned.
		if (button==null)
			return;
		switch (state)
		{
		case 0:
			float t=Time.realtimeSinceStartup-startTime;
			float normalized=Mathf.Clamp01(t/0.05f);
			button.transform.localScale=Vector3.Lerp(oScale,oScale*0.75f,easing_function1(normalized));
			if (normalized==1.0f)
			{
				button.transform.localScale=oScale*0.75f;
				// The highscores button and codes of 100 or more go push, release, then action, so
				// the panel never slides out for them.
				if (button.name=="3 Highscores" || buttonNr>=100)
					release();
				else
					hide();
				
			}
			break;
		}
	}
	
	/// <summary>
	/// The buttons are tested one after another with no else, so every collider the ray hits runs
	/// its handler, and the last one sets button and buttonNr.
	/// </summary>
	void checkClick()
	{
		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit hit=new RaycastHit();
			
			if (PlayButton.collider.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, 100.0F))
			{
				Sounds.instance.click_in.Play();
				Screen1.SetActiveRecursively(false);
				Screen2.SetActiveRecursively(false);
				button=PlayButton.gameObject;
				PlayButton.animation.Stop();
				push();
				buttonNr=1;
				MenuGUI.instance.Play_Action();
			}
			
			if (WinterPlayButton.collider.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, 100.0F))
			{
				if (MenuGUI.instance.IAP_1)
					FlurryWrapper.logEvent("Button pressed: WinterPlay");
				else
					FlurryWrapper.logEvent("Button pressed: iAP");
				
				Sounds.instance.click_in.Play();
				// Without IAP_1 and with no network, the press only plays the sound and logs the
				// event.
				if(MenuGUI.instance.IAP_1 || Application.internetReachability != NetworkReachability.NotReachable)
				{
					button=WinterPlayButton.gameObject;
					if (MenuGUI.instance.IAP_1)
						Screen2.SetActiveRecursively(false);
					else
						Screen2.SetActiveRecursively(true);
					Screen1.SetActiveRecursively(false);
					light1.animation.Stop();
					light1.animation["light_menu_off"].speed=-1.0f;
					light1.animation["light_menu_off"].time=light1.animation["light_menu_off"].length;
					light1.animation.Play("light_menu_off");
					push();
					buttonNr=2;
					MenuGUI.instance.WinterPlay_Action();
					
					if (null != EventBtnInAppPressed)
					{
						EventBtnInAppPressed();
					}
				}
			}
			
			if (HighscoresButton.collider.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, 100.0F))
			{
				Sounds.instance.click_in.Play();
				button=HighscoresButton.gameObject;
				Screen1.SetActiveRecursively(false);
				Screen2.SetActiveRecursively(false);
				push();
				buttonNr=3;
			}
			
			if (ExtrasButton.collider.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, 100.0F))
			{
				FlurryWrapper.logEvent("Button pressed: Extras");
				Sounds.instance.click_in.Play();
				button=ExtrasButton.gameObject;
				Screen1.SetActiveRecursively(true);
				Screen2.SetActiveRecursively(false);
				push();
				light1.animation.Stop();
				light1.animation["light_menu_off"].speed= -1.0f;
				light1.animation["light_menu_off"].time = light1.animation["light_menu_off"].length;
				light1.animation.Play("light_menu_off");
				buttonNr=4;
				MenuGUI.instance.upsell = true;
				if(_IDNews.NewsVersion != -1)
					PlayerPrefs.SetInt("NewsVersion", _IDNews.NewsVersion);
				
				if(null != EventBtnNewsPressed)
				{
					EventBtnNewsPressed();
				}	
			}
			
			if (CK2Preview.collider.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, 100.0F))
			{
				FlurryWrapper.logEvent("Button pressed: CK3Preview");
				PlayerPrefs.SetInt("PROMO_CK3", 1);
				Sounds.instance.click_in.Play();
				button=CK2Preview.gameObject;
				Screen1.SetActiveRecursively(false);
				Screen2.SetActiveRecursively(false);
				push();
				buttonNr=5;
				MenuGUI.instance.CanKnockdown3_Action();
			}
			// A banner hit raises its event and queues the banner's removal, but leaves button,
			// buttonNr and the phase untouched.
			if (Baner.collider.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, 100.0F))
			{
				if (null != EventBtnBannerPressed)
				{
					EventBtnBannerPressed();
				}
				turnOffBaner = true;
			}
			
			if (BuyExtraStuff_Android.collider.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, 100.0F))
			{
				FlurryWrapper.logEvent("Button pressed: BuyExtraStuff_Android");
				Sounds.instance.click_in.Play();
				button=BuyExtraStuff_Android.gameObject;
				// Screen2 is shown only while the stored IAP_ANDROID value is 0.
				if (PlayerPrefs.GetInt("IAP_ANDROID", 0)==0)
					Screen2.SetActiveRecursively(true);
				else
					Screen2.SetActiveRecursively(false);
				Screen1.SetActiveRecursively(false);
				light1.animation.Stop();
				light1.animation["light_menu_off"].speed=-1.0f;
				light1.animation["light_menu_off"].time=light1.animation["light_menu_off"].length;
				light1.animation.Play("light_menu_off");
				push();
				buttonNr=6;
				MenuGUI.instance.upsell = true;
				if (null != EventBtnInAppPressed)
				{
					EventBtnInAppPressed();
				}
			}
		}
	}
	
	void doAction()
	{
		// Case 2 without IAP_1 jumps to case 6 to show the back button. Any unlisted number leaves
		// action unchanged, so doAction is called again on the next frame.
		switch (buttonNr)
		{
		case 1:
			action=(int)action_type.waiting;
			break;
		case 2:
			if (!MenuGUI.instance.IAP_1)
				goto case 6;
			action=(int)action_type.waiting;
			break;
		case 3:
			MenuGUI.instance.Highscores_Action();
			action=(int)action_type.waiting;
			break;
		case 4:
			//Back_Button
			backButton.gameObject.SetActiveRecursively(true);
			backButton.transform.localScale=Vector3.zero;
			backButton.SetVisible();
			backButton.StartGrow();
			Exclamation.SetActiveRecursively(false);
			action=(int)action_type.waiting;
			break;
		case 5:
			action=(int)action_type.waiting;
			break;
		case 6:
			//Back_Button
			backButton.gameObject.SetActiveRecursively(true);
			backButton.transform.localScale=Vector3.zero;
			backButton.SetVisible();
			backButton.StartGrow();
			action=(int)action_type.waiting;
			break;
		case 100://promo
			action=(int)action_type.waiting;
			break;
		case 101://upsell
			action=(int)action_type.waiting;
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Returns from a sub-screen: slides the panel back in, clears upsell and hides the back
	/// button.
	/// </summary>
	public void TakeButtonAction()
	{
		show();
		MenuGUI.instance.upsell = false;
		backButton.gameObject.SetActiveRecursively(false);
	}
	float easing_function1(float t)
	{
		return 	ScreenAnimCurve.Evaluate(Mathf.Clamp01(t));
	}
	
	public static string GetMasterPath()
	{
		string masterPath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
		masterPath = masterPath.Substring(0, masterPath.LastIndexOf('/'));
		masterPath = "/data/data/pl.lorlarix.pottery/";
		return masterPath;
	}
	
	public void BlackStripsOrder()
	{
		// Walks from the last strip to the first and raises each active one by 2 from -13, so
		// three active strips get y -11, -9 and -7, with the last element lowest. The start and
		// stop points are updated too, so the strips' own movement stays at the new height.
		float ypos = -13;
		for (int i = instance.Buttons.Length-1; i >= 0; i--)
		{
			if (Container.instance.Buttons[i].active == true)
			{
				ypos += 2;
				Vector3 newpos = instance.Buttons[i].transform.localPosition;
				newpos.y = ypos;
				instance.Buttons[i].transform.localPosition = newpos;
				instance.Buttons[i].start.y = ypos;
				instance.Buttons[i].stop.y = ypos;
				instance.Buttons[i].start_adnroid.y = ypos;
				instance.Buttons[i].stop_adnroid.y = ypos;
			}
		}
	}
	
	void EvNewsDownloaded(int nNewsVersion)
	{
		
		// A missing NewsVersion reads as -1, so any first download of version 0 or higher shows
		// the exclamation.
		if(PlayerPrefs.GetInt("NewsVersion", -1) < nNewsVersion )
		{
			Exclamation.SetActiveRecursively(true);
		}
		
		if (PlayerPrefs.GetInt("ShowNewsOnStart", 0) == 1)
		{
			// If the news screen is already open, the start-up request is just cleared; otherwise
			// it is queued for Update.
			if(buttonNr == 4)
			{
				PlayerPrefs.SetInt("ShowNewsOnStart", 0);
			}	
			else
			{
				m_bShowNews = true;
			}	
		}
	}
	
	/// <summary>
	/// Applies the same rule as the second half of EvNewsDownloaded and does not read the
	/// dictionary.
	/// </summary>
	void EvRemoteNotificationReceived(System.Collections.IDictionary vDictionary)
	{
		if(buttonNr == 4)
		{
			PlayerPrefs.SetInt("ShowNewsOnStart", 0);
		}	
		else
		{
			m_bShowNews = true;
		}		
	}
	
}
