using UnityEngine;

/// <summary>
/// Klasa wyswietlajaca teksture
/// </summary>
public class SplashTexture : MonoBehaviour 
{
	/// <summary>
	/// LEpak vertykalny
	/// </summary>
	public eLepyVertical alignVertical = eLepyVertical.NieLep;
	/// <summary>
	/// Lepak horyzontalny
	/// </summary>
	public eLepyHorizontal alignHorizontal = eLepyHorizontal.NieLep;
	/// <summary>
	/// The texture.
	/// </summary>
	public Transform texture;
	/// <summary>
	/// Animacja wejscia splasha
	/// </summary>
	public AnimationCurve fadeInAnim = null;
	/// <summary>
	/// szybkosc animacji wejscia.
	/// </summary>
	public float fadeInSpeed;

	/// <summary>
	/// Animacja wyjscia splasha
	/// </summary>
	public AnimationCurve fadeOutAnim = null;
	/// <summary>
	/// szybkosc animacji wyjscia.
	/// </summary>
	public float fadeOutSpeed;
	
	/// <summary>
	/// The fade.
	/// </summary>
	public bool fade = false;
	/// <summary>
	/// zmienna informujaca o wyjsciu splasha
	/// </summary>
	private bool fadeOut = false;
	/// <summary>
	/// Zmenna informujaca o wejsciu splasha
	/// </summary>
	private bool fadeIn = false;
	/// <summary>
	/// skala dla tabletow
	/// </summary>
	public float	scaleIPad;
	/// <summary>
	/// skala dla iPhone
	/// </summary>
	public float	scaleIPhone;
	/// <summary>
	/// skala dla iPhone5
	/// </summary>
	public float 	scaleIPhone5;
	/// <summary>
	/// The splash camera.
	/// </summary>
	public Camera 	splashCamera;
	/// <summary>
	/// The size.
	/// </summary>
	public Vector2 size;
	/// <summary>
	/// The offset.
	/// </summary>
	public Vector2 offset;
	
	/// <summary>
	/// zmienna przechowuje obecna animacje w splashu
	/// </summary>
	private AnimationCurve	anim = null;
	/// <summary>
	/// zmienna przechowuje obecna szybkosc animacji splash 
	/// </summary>
	private float 			speed;
	/// <summary>
	/// Zmienna informuje o animacji
	/// </summary>
	private float			animTimer;
	
	/// <summary>
	/// The anim timer start time.
	/// </summary>
	private double 			animStartTime;
	
	/// <summary>
	/// The pixel inset.
	/// </summary>
	private Rect			pixelInset;
	
	/// <summary>
	/// Color of the start.
	/// </summary>
	private Color			startColor;
	/// <summary>
	/// Color of the target.
	/// </summary>
	private Color			targetColor;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		animStartTime = Time.realtimeSinceStartup + 100f;
		
		splashCamera.orthographicSize = 1f;
		splashCamera.aspect = 1f;


		
		float width = (float)1;
		float aspect = (float)Screen.height / (float)Screen.width;

		Vector3 localScale = texture.localScale;
		Vector3 p = texture.position;
		
			localScale.x = width;
		

	
		localScale.y = localScale.x / aspect;	
		localScale = Vector3.Scale(localScale, size);
		
		texture.localScale = localScale;
		
        if (alignVertical == eLepyVertical.Dol )
		{
		  p.y = localScale.y * 0.5f;
		}
		else if (alignVertical == eLepyVertical.Gora)
		{
		  p.y = 1f - localScale.y*0.5f;
		}
		
		if (alignHorizontal == eLepyHorizontal.Lewo)
		{
		  p.x = localScale.x * 0.5f ;
		}
		else if (alignHorizontal == eLepyHorizontal.Prawo)
		{
		  p.x = 1f - localScale.x * 0.5f ;
		}
		
		texture.transform.position = p;
		
		anim = fadeInAnim;
		speed = fadeInSpeed;
		startColor = Color.black;		
		targetColor = Color.gray;
		
		Loader.EventGameLaunched += EvGameLaunched;
		
		if (fade == true)
        {
          fadeIn = true;
        }
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		Loader.EventGameLaunched -= EvGameLaunched;
		
	}

	/// <summary>
	/// Laties the update.
	/// </summary>
	void LateUpdate()
	{
	  if (fadeIn == true)
      {
        fadeIn = false;
        fade = true;
		
		animStartTime = Time.realtimeSinceStartup;
      }
      
      if (fadeOut == true)
      {
        fadeOut = false;
        fade = true;
		
		anim = fadeOutAnim;
		speed = fadeOutSpeed;
		startColor = Color.gray;
		targetColor = Color.black;
		
		targetColor.a = 0f;
		
		animStartTime = Time.realtimeSinceStartup;
	  }
		
		
		animTimer = Mathf.Clamp01( (float)(Time.realtimeSinceStartup - animStartTime) * speed);
		
		if (fade)
		{
	     Vector3 p = base.transform.position;
		 float animTime = Mathf.Clamp01(animTimer);
	     p.y = anim.Evaluate( animTime ) * 0.25f - 0.25f;
	     base.transform.position = p;
	     
	     texture.GetComponent<GUITexture>().color = Color.Lerp( startColor,targetColor, animTime );
	   }
	}
	
	/// <summary>
	/// Zanikanie exit splasha.
	/// </summary>
	public void FadeOut()
	{
	  fadeOut = true;
	}
	
	public void EvGameLaunched()
	{
		FadeOut();
	}
}
