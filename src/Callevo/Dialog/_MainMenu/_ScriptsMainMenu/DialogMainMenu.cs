/*
 * Main-menu controller that keeps the purchase price label, the news panels and an exclamation
 * mark beside the news text in step with outside events. Awake wires handlers to the news text's
 * size changes, to IDGoogleIABEventListener's price event and to Container's button events, and
 * OnDestroy removes the two static sets. The price label is filled once in Awake and again
 * whenever a price arrives. Awake also destroys the iOS purchase object, and the news button swaps
 * the iOS news panel for the Android one.
 */
using UnityEngine;
using System;

public class DialogMainMenu : MonoBehaviour 
{
    [Serializable]
    public class AndroidBtn
    {
        public Transform    _Button;
        public Vector3      _NewLocalPos;
    }
        
    [Serializable]
    public class BannerData
    {
        public string    _ProjectName;
        public string    _IOSAppID;
        public string    _URLGame;                 
        public string    _URLGameAndroid;  
        public Texture2D _Texture;
        public Vector2   _TextureOffset = Vector2.zero;
        public Vector2   _TextureScale = Vector2.one;            
    }
         
    public static event System.Action EventFailedToDownloadReleaseDate;

	public GameObject _BtnNews;
    public GameObject _BtnScores;
    public string _URLDateReleaseCK3;
    public GameObject _IAP_IOS;
    public GameObject _IAP_ANDROID;
    public TextMesh _IAP_Price;
	public GameObject _BtnGameCenter;

    public Transform _ExclamationMark;
	public LocalizationTextMesh _TextNews;

    public AndroidBtn[] _AndroidNewsButtons;   
    public GameObject _AndroidNews;
	public GameObject _iOSNews; 
    public GameObject BannerAnim;
    public BannerData[] _Banners;

    Vector3 m_vExclamationMarkInitPos;

    void Awake( )
    {         
        // Captured before any size event fires, because it is the base that the mark is offset
        // from.
        m_vExclamationMarkInitPos = _ExclamationMark.localPosition;
        EvBtnInAppPressed();

 		_TextNews.EventTextSizeUpdated += EvNewsTextSizeUpdated;

		IDGoogleIABEventListener.EventIAPPriceReceived += EvIAPPriceReceived;
		UpdatePrice();

        Destroy(_IAP_IOS);
		
        Container.EventBtnInAppPressed += EvBtnInAppPressed;
        Container.EventBtnNewsPressed += EvBtnNewsPressed;
	}
	
	void OnDestroy()
	{		  
		// These events are static, so without unsubscribing they would keep invoking this
		// destroyed component.
		IDGoogleIABEventListener.EventIAPPriceReceived -= EvIAPPriceReceived;
		
        Container.EventBtnInAppPressed -= EvBtnInAppPressed;
        Container.EventBtnNewsPressed -= EvBtnNewsPressed;
	}

    void Start()
    {
    }

    void EvDidLogInToUA(string strToken)
    {
        print("Zarejestrowalem sie z Tokenem = " + strToken);
        PlayerPrefs.SetString("UA_TOK", strToken);
    }
	
	void EvNewsTextSizeUpdated()
	{
		// Places the mark half a unit to the right of the text's width, measured from its start
		// position. For example, a text width of 3 gives an x offset of 3.5.
		_ExclamationMark.localPosition = m_vExclamationMarkInitPos + Vector3.right * (_TextNews.BoundsSize.x + 0.5f); 
    }	
    
    void EvBtnInAppPressed()
    {        
    }
	
	void EvIAPPriceReceived()
	{
		UpdatePrice();
	}
	
	void UpdatePrice()
	{
		// Wraps the leading digits in a rich-text size tag. The tag opens at the first digit, or
		// at index 0 if there is none. It closes at the first comma or, failing that, the first
		// dot, both searched after the opening tag is inserted. With neither, the unmodified price
		// is shown. For example, "$4.99" becomes "$<size=60>4</size>.99".
		string strPrice = IDGoogleIABEventListener.GetPrice("pl.lorlarix.canknockdownfull");
		if(!string.IsNullOrEmpty(strPrice))
		{ 			
			string strTemp = strPrice;
			int nDigitIndex = 0;
			for(int i=0; i<strTemp.Length; i++)
				if(strTemp[i] >= '0' && strTemp[i] <='9')
				{
					nDigitIndex = i;
					break;
				}
			strTemp = strTemp.Insert(nDigitIndex, "<size=60>");
			
			int nIndex = strTemp.IndexOf(",");
			if(nIndex < 1)
				nIndex = strTemp.IndexOf(".");
			if(nIndex > 0)
				strPrice = strTemp.Insert(nIndex, "</size>");		
				
			_IAP_Price.text = strPrice; 					
		}
	}
    
    void EvBtnNewsPressed()
    {
		// Always hides the iOS news panel and shows the Android one.
		_iOSNews.SetActive(false);
        _AndroidNews.SetActive(true);           
    }
}
