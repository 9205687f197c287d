using UnityEngine;

public class Reklama : MonoBehaviour
{
	enum DeviceType
	{
		iPhone, iPad, Android
	}
	
	// odwolanie do kamery wyswietlajacej reklame
	public Camera GUICamera;
	
	// aktualny baner
	public static int banner {
		get{return PlayerPrefs.GetInt("banner", 0);}
		set{PlayerPrefs.SetInt("banner", value);}
	}
		
	// baneryIPHONE
	public Texture2D[] Reklamy;
	public Texture2D[] ReklamyHD;
	public Texture2D[] ReklamyAndroid;

    // Linki do stron promowanych.
	public string[] AppURL;
	public string[] AppURLHD;
	public string[] AppAndroidURL;
	
	/// obiekt z texturą reklamy
	public GameObject Banner;
	
	// urzadzenie
	DeviceType deviceType;
	
	// domyslna pozycja reklamy
	Vector3 orginal_pos;
	
    // Wskaznik na bierzacy banner.
	int current_banner_id;

	// animacja reklamy do orginalnej pozycji
	bool animate;

    /// <summary>
    /// Start this instance.
    /// Inicjalizacja wartownikow kolejki bannerow.
    /// Wysylanie kolejnej reklamy.
    /// </summary>
	void Start ()
    {
		PlayerPrefs.SetInt("ShowPromoReklama", 0);
		
		deviceType = DeviceType.Android;
		
		orginal_pos = Banner.transform.position;
		
		if (PlayerPrefs.GetInt("Banners", 0) == 1)
        {
			PlayerPrefs.SetInt("Banners", 0);
		}
        else 
        {
			Invoke("ShowReklama", 0.8f);
		}
	
	}

    /// <summary>
    /// Update this instance.
    /// Czeka na klikniecie w reklame.
    /// </summary>
	void Update () 
    {
		if(animate)
        {
			Banner.transform.position = Vector3.Lerp(Banner.transform.position, orginal_pos, 0.1f);
			
			if (Vector3.Distance(Banner.transform.position, orginal_pos) <= 0.01f)
            {
				animate = false;
			
                if (deviceType != DeviceType.Android)
                {
			    	Invoke("ShowReklama", 1.0f);
			    }
			}
		}
		
		// if tap banner open AppStore
		if (Input.GetMouseButtonUp(0))
        {
			RaycastHit hit = new RaycastHit();
			
			// jezeli tak otwieramy appstore
			if(Banner.GetComponent<Collider>().Raycast(GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100))
            {
                ReklamyManaga.instance.HideBanner();
				
                #if !UNITY_WEBPLAYER
                // Otwieranie url w przegladarce.
                if (deviceType == DeviceType.iPad)
                {
                    IDTools.OpenWWW(AppURLHD[current_banner_id]);
                }
                else if (deviceType == DeviceType.Android)
                {
                    IDTools.OpenWWW(AppAndroidURL[current_banner_id]);
                }
                else
                {
					IDTools.OpenWWW(AppURL[current_banner_id]);
                }
                #endif
			}
		}
	}

    /// <summary>
    /// Shows the reklama.
    /// </summary>
	void ShowReklama()
	{
		// jezeli pierwsza odslona, to wysylamy reklame w bannerze
		if (PlayerPrefs.GetInt("ShowPromoReklama", 0) == 0)
        {
			PlayerPrefs.SetInt("ShowPromoReklama", 1);
    		
			if (deviceType == DeviceType.iPad)
            {
                banner = ReklamyHD.Length - 1;
            }
            else
            {
                if (deviceType == DeviceType.Android)
                {
                    banner = ReklamyAndroid.Length - 1;
                }
                else
                {
                    banner = Reklamy.Length - 1;
                }
			
            }

		}

		// wysylamy ze reklama jest po prawej stronie od ekranu
		Banner.transform.position = orginal_pos + Vector3.right * 5f;
		
		// ustawiamy bierzaca reklame
		if (deviceType == DeviceType.iPad)
		{
			Banner.GetComponent<Renderer>().material.mainTexture = (Texture)ReklamyHD[banner];
			Banner.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(1,1));
			
            current_banner_id = banner;
    		
    		if( ++banner >= ReklamyHD.Length)
            {
                banner = 0;
            }
		}
        else
        {
            if (deviceType == DeviceType.Android)
            {
            	Banner.GetComponent<Renderer>().material.mainTexture = (Texture)ReklamyAndroid[banner];
            	Banner.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(1,1));
			
                current_banner_id = banner;
    		
    		    if( ++banner >= ReklamyAndroid.Length)
                {
                    banner = 0;
                }
            }
            else
            {
			    Banner.GetComponent<Renderer>().material.mainTexture = (Texture)Reklamy[banner];
			    Banner.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(1,1));
			
                current_banner_id = banner;
    		
    		    if( ++banner >= Reklamy.Length)
                {
                    banner = 0;
                }
            }
		}

		// animujemy wjazd banneru
		animate = true;
	}
}
