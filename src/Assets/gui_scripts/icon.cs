/*
 * Menu icon that pulses its glow and eases its own renderer toward full or reduced opacity
 * depending on sign-in state. A click that hits this icon's collider sets pressed and broadcasts
 * pressButton to the object's hierarchy, and a later mouse-up broadcasts releaseButton.
 * TakeButtonAction then consumes the press and picks its action by the GameObject's exact name.
 * The authentication event handlers and SwitchGooglePlus change only the target alpha, which
 * Update blends toward.
 */
using UnityEngine;
using Prime31;

public class icon : MonoBehaviour {
	
	public GameObject glow;
	public Renderer iconRenderer;
	
	public Camera GUICamera;
	
	private bool  pressed = false;
	Color iconColor;
	float inactiveIconTransparency;
	
	void Awake() {
		inactiveIconTransparency = 0.35f;
		if (iconRenderer) {
			iconColor = iconRenderer.material.color;
		}
		// Alpha starts at 1 when already signed in, else 0.35; the RGB comes from the material
		// only when iconRenderer is set, and otherwise stays at Color's default.
		iconColor.a = (PlayGameServices.isSignedIn() ? 1.0f : inactiveIconTransparency);
		
		// Paired with the removals in OnDestroy so a destroyed icon is not called back by these
		// static events.
		GPGManager.authenticationSucceededEvent += EvAuthenticationSucceeded;
		GPGManager.authenticationFailedEvent += EvAuthenticationFailed;
	}
	
	void OnDestroy(){
		GPGManager.authenticationSucceededEvent -= EvAuthenticationSucceeded;
		GPGManager.authenticationFailedEvent -= EvAuthenticationFailed;
	}
	
	void EvAuthenticationSucceeded(string name) {
		iconColor.a = 1.0f;
		
		
	}
	
	void EvAuthenticationFailed(string error) {
		iconColor.a = inactiveIconTransparency;
		
		
	}
	
	// Update is called once per frame
	void Update () {
	
		Color c = glow.GetComponent<Renderer>().material.GetColor("_Color");		
		// sin(2t) maps to 0..1, so the glow fades in and out once every pi (about 3.14) seconds.
		c.a = Mathf.Sin(Time.realtimeSinceStartup*2) * 0.5f + 0.5f;
		
		if (iconRenderer) {
			// Blending 10% of the remaining gap per frame eases the color over several frames
			// instead of snapping, so the speed depends on frame rate.
			iconRenderer.material.color = Color.Lerp( iconRenderer.material.color, iconColor, 0.1f);
			// Scales the pulse by the icon alpha: while signed out the glow peaks at 0.35 instead
			// of 1.
			c.a *= iconColor.a;
		}
		
		glow.GetComponent<Renderer>().material.SetColor("_Color", c);
		
		if( Input.GetMouseButtonDown( 0 ) == true)
		{
			RaycastHit hit;
			hit = new RaycastHit();
			
			// Tests the ray only against this icon's own collider, up to 100 units, so overlapping
			// icons each decide for themselves.
			if (GetComponent<Collider>().Raycast(GUICamera.ScreenPointToRay(Input.mousePosition) ,out hit , 100f))
			{				
				base.gameObject.BroadcastMessage("pressButton", SendMessageOptions.DontRequireReceiver);
				pressed = true;
			}
		}
		
		// Requires a press that began on this icon; pressed is not cleared here but in
		// TakeButtonAction.
		if( Input.GetMouseButtonUp( 0 ) == true && pressed)
		{
			base.gameObject.BroadcastMessage("releaseButton", SendMessageOptions.DontRequireReceiver);
			
		}
		
	}
	
	public void TakeButtonAction() {
		// Clearing pressed first means a repeated call without a new press does nothing.
		if (pressed) {
			
			pressed = false;
			
			IDAnalytics.logEvent("Icon pressed: " + transform.name);
			
			// Specific actions (not very nice, but time is short)
				// OPEN HOME WEBSITE
				if (transform.name == "1 iD" && MenuGUI.CheckInternetConnection())
				{
					// Each branch compares the full object name, so renaming an icon in the scene
					// silently disables its action; the web links also require a connection check.
					IDTools.OpenWWW ("http://www.studio.example");
				}
			
				// OPEN FACEBOOK PAGE
				if (transform.name == "2 facebook" && MenuGUI.CheckInternetConnection())
				{
					IDTools.OpenWWW("http://www.facebook.com/examplestudio.fan?sk=wall");
				}
			
				// OPEN TWITTER PAGE
				if (transform.name == "3 twitter" && MenuGUI.CheckInternetConnection())
				{
					IDTools.OpenWWW("https://twitter.com/#!/examplestudiogames");
				}
			
				// SHOW GAME CENTER ACHIEVEMENTS
				if (transform.name == "4 Game Center" && TGameCenterWrapper.singleton != null)
				{
					// Achievements are shown when the service is ready, or otherwise when there is
					// a connection.
					if( TGameCenterWrapper.IsGameCenterReady() || MenuGUI.CheckInternetConnection()){
						TGameCenterWrapper.singleton.ShowAchievements();
					}
				}
				
				// SWITCH GOOGLE+ LOGIN
				if (transform.name == "5 Google Plus")
				{
					SwitchGooglePlus();
				}
				
				// OPEN MORE GAMES LINK
				if (transform.name == "6 more games" && MenuGUI.CheckInternetConnection())
				{
					IDTools.OpenWWW("http://studio.example/MoreGames/");
				}
				
				// SHOW MINIGAME
				if (transform.name == "Minicans") {
					MenuGUI.instance.Minigame_Action();
				}
		}
	}
	
	// Login/out to Google Plus.
	void SwitchGooglePlus() {
		// Check if we have the networkmanager prepared
		if (TGameCenterWrapper.singleton != null) {
			// Signing out dims the icon at once; after a login the alpha only rises when the
			// success event arrives.
			if (PlayGameServices.isSignedIn()) {
				
				iconColor.a = inactiveIconTransparency;
				TGameCenterWrapper.SignOut();
				
			}else{
				if(MenuGUI.CheckInternetConnection()){
					// Login is attempted only when online, and its outcome reaches this icon
					// through the authentication events.
					TGameCenterWrapper.LoginToGameCenter( false );
				}
				
			}
		}
	}
	
}
