/*
 * Fetches a news banner from the network and lets the player open the matching link. Start, and
 * any resume while no texture has been applied yet, request a version number from the Android
 * version address. If that number parses and differs from the stored one, the texture and link
 * downloads start together: the texture goes onto _Board and the link text becomes the URL opened
 * on a banner press. Failures raise the static EventTextureFailDownloaded, and most of them reset
 * the version to -1, which blocks the banner press.
 */
using UnityEngine;
using System.Collections;
public class IDNews : MonoBehaviour {
	
	public Renderer _Board;
	
	public string _TextureAdressiOS;
	public string _TextureAdressAndroid;
	public string _iOSNewsVersionAdress;
	public string _AndroidNewsVersionAdress;
	public string _IOSLink;
	public string _AndroidLink;

	public string _TESTNewsVersionAdress;
	public string _TESTTextureAdress;
	public string _TESTIOSLink;

	private bool m_bTextureDownloaded = false;
	/// <summary>
	/// -1 means no valid version is known. Because parse, link and texture failures reset the
	/// version to -1, the next successful fetch always differs from it and triggers the downloads
	/// again.
	/// </summary>
	private int m_nNewsVersion = -1;
	private string m_strIOSRedirect = "www.newsstudio.example";

	public int NewsVersion
	{
		get { return(m_nNewsVersion);}
	}
	/// <summary>
	/// Both events are static, so subscribers hear every instance. The int argument is the version
	/// that produced the texture.
	/// </summary>
	public static event System.Action<int> EventTextureDownloaded;
	public static event System.Action EventTextureFailDownloaded;
	void Start()
	{
		//start loading textures right away.
		StartLoading();
		
	}
	
	void Awake()
	{
		// Added in Awake and removed in OnDestroy, so the handler is not called on a destroyed
		// object. Removal with a new delegate works because delegates compare equal by target and
		// method.
		Container.EventBtnBannerPressed += new System.Action( EvBtnBannerPressed );
	}
	void OnDestroy()
	{
		Container.EventBtnBannerPressed -= new System.Action( EvBtnBannerPressed );
	}
	void OnApplicationPause(bool bPause)
	{
		// Retries only when the app resumes (bPause false) and no texture has been applied yet.
		if(bPause==false&&m_bTextureDownloaded==false)
		{
			//try again to download texture, when the app is switched back to focus
			StartLoading();
		}
	}

	void StartLoading()
	{
		StartLoadingAndroid();
	}
	
	
	void StartLoadingAndroid()
	{
		// With an empty texture address nothing is requested and no fail event is raised.
		if(_TextureAdressAndroid!=string.Empty)
		{
			if(Application.internetReachability!=NetworkReachability.NotReachable)//no point to check when not reachable, download with fail anyway
			{
				StartCoroutine(DownloadNewsVersion(_AndroidNewsVersionAdress));
			}
			else 
			{
				if(EventTextureFailDownloaded!=null)
					EventTextureFailDownloaded();
			}
		}
	}
	
	IEnumerator DownloadNewsVersion(string strTexName) 
	{
		// Time.time changes between calls, so each request gets a different URL, for example
		// "...?dummy=12.5".
		strTexName += "?dummy=" + Time.time; // knocks the server's cache
		WWW www = new WWW(strTexName);
		yield return www;
		
		if (www.error != null)
		{
			print("No text file with version number "+strTexName + " Error = " + www.error);
			if(EventTextureFailDownloaded!=null)
				EventTextureFailDownloaded();
		}
		else
		{
			string strVersion = www.text;
			try {
				// Non-numeric text such as "abc" or "" makes int.Parse throw, which is handled by
				// the catch below.
				int nDownloadedersion = int.Parse(strVersion);
				// A version equal to the stored one starts no downloads, so the current texture
				// and link stay.
				if(nDownloadedersion!=m_nNewsVersion)
				{
					m_nNewsVersion = nDownloadedersion;
					// Both coroutines run at the same time and may finish in either order.
					StartCoroutine(DownloadTexture(_TextureAdressAndroid));
					StartCoroutine(DownloadNewsLink(_AndroidLink));
				}
			}
			catch (System.Exception tExcept)
			{
				m_nNewsVersion = -1;
				print("Error = " + tExcept.Message + "\nNiepoprawna zawartosc pliku txt z " +strTexName + " = " + strVersion);
				if(EventTextureFailDownloaded!=null)
					EventTextureFailDownloaded();
			}
			
		}
		www.Dispose();
		www = null;
		yield return 0; 
	}
	
	IEnumerator DownloadNewsLink(string strTexName) 
	{
		strTexName += "?dummy=" + Time.time; // knocks the server's cache
		WWW www = new WWW(strTexName);
		yield return www;
		
		if (www.error != null)
		{
			m_nNewsVersion = -1;

			if(EventTextureFailDownloaded!=null)
					EventTextureFailDownloaded();
		}
		else
		{
			string strVersion = www.text;
			// The whole response body becomes the URL opened by EvBtnBannerPressed.
			m_strIOSRedirect = strVersion;
		}
		www.Dispose();
		www = null;
		yield return 0; 
	}

	IEnumerator DownloadTexture(string strTexName) 
	{
		strTexName += "?dummy=" + Time.time; // knocks the server's cache
		WWW www = new WWW(strTexName);
		yield return www;
		

		if (www.error != null) // oups try again or in other server or no file.
		{
			m_nNewsVersion = -1;
			
			print("No texture to download from " + strTexName);
			if(EventTextureFailDownloaded!=null)
				EventTextureFailDownloaded();
		}
		else
		{
			
			Texture2D tex;
			tex = www.texture;
			
			_Board.material.SetTexture("_MainTex", tex);

			// Once set, OnApplicationPause stops retrying.
			m_bTextureDownloaded = true;
			
			if(EventTextureDownloaded!=null)
				EventTextureDownloaded(m_nNewsVersion);
		}

		www.Dispose();
		www = null;
		yield return 0; 
	}
	
	void EvBtnBannerPressed()
	{
		// The version is stored before the link download finishes, so a press in between opens the
		// earlier value of m_strIOSRedirect.
		if(m_nNewsVersion!=-1)
		{
			Application.OpenURL(m_strIOSRedirect);
		}
	}
	
	
}
