/*
 * Runs the promo scene as a singleton. It spawns PromoItems one at a time in array order and
 * handles taps on the buy and exit buttons. It also drives a full-screen fader: it fades out from
 * opaque at start, and a fade-in ending at full opacity loads Menu. PromoItem calls
 * SpawnNextPromoItem and StartFade as items fall away.
 */
using UnityEngine;

public class PromoSpawner : MonoBehaviour 
{
	public static PromoSpawner instance;

	public Camera GUICamera;
	public GameObject ExitButton;
	public GameObject BuyButton;
	
	public GameObject[] PromoItems;

	private int items_counter = 0;
	
	private AudioSource Click;
	
	public GameObject Fader;
	private int ButtonNumber;
	
	private float fade;
	private float fade_dir;
	
	public bool openWWW = false;
	
	void Awake()
	{
		instance = this;
		
		// Starting at alpha 1 and stepping -0.015 per frame, the scene fades in from white over
		// about 67 frames.
		fade = 1.0F;
		fade_dir = -0.015f;
	}
	
	void Start () 
	{
		SpawnNextPromoItem();
	}
	
	void Update()
	{	
		if(Input.GetMouseButtonDown(0))
		{
			RaycastHit hit = new RaycastHit();
			
			// Each button is hit-tested against its own collider with a GUI-camera ray; both
			// presses wait 0.5 s, so the button animation plays before the fade begins.
			if(BuyButton.GetComponent<Collider>().Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100.0F))
			{
				Sounds.instance.click_in.Play();
				BuyButton.GetComponent<Animation>().Play("make_small_buy");
				// Records which button was chosen; this class only stores the flag.
				openWWW = true;
				Invoke("FadeIn", 0.5F);
			}
			
			if(ExitButton.GetComponent<Collider>().Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100.0F))
			{
				Sounds.instance.click_in.Play();
				ExitButton.GetComponent<Animation>().Play("make_small_skip");
				openWWW = false;
				Invoke("FadeIn", 0.5F);
			}
		}
		
		// A fade_dir of zero means no fade is running.
		if(fade_dir > 0.0F || fade_dir < 0.0F)
		{
			fade += fade_dir;
			
			if(fade < 0.0F)
			{
				fade_dir = 0.0F;
				// Once fully transparent, the fader is deactivated so it no longer covers the
				// scene.
				Fader.SetActiveRecursively(false);
			}
				
			if(fade > 1.0F)
			{
				fade_dir = 0.0F;
				// The fade-in from FadeIn ends here once alpha passes 1.
				Application.LoadLevel("Menu");
			}
				
			Color c = Color.white;
			c.a = fade;
			Fader.GetComponent<Renderer>().material.SetColor("_Color", c);
		}
		
		// Escape skips the fade and loads Menu right away.
		if(Input.GetKeyUp(KeyCode.Escape))
			Application.LoadLevel("Menu");
	}
	
	void FadeIn()
	{
   		Fader.SetActiveRecursively(true);
		fade = 0.0F;
		fade_dir = 0.015F;
	}
	
	public void SpawnNextPromoItem()
	{
		// After the last item nothing is spawned, so extra calls do nothing.
		if(items_counter != PromoItems.Length)
		{
			Instantiate(PromoItems[items_counter], transform.position, Quaternion.identity);
			items_counter++;
		}
	}
	
	/// <summary>
	/// Same 0.5 s delayed fade as the buttons; the fade ends by loading Menu.
	/// </summary>
	public void StartFade()
	{
		Invoke("FadeIn", 0.5F);
	}
}
