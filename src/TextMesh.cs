/*
 * Shows a localized string on a TextMesh and keeps it inside a fixed box. On each language change
 * it either swaps in the language's font and texture page or restores the defaults captured in
 * Awake. It then reads the string for _TextID from LocalizationManager and scales the character
 * size to fit _MaxSize, capped at _MaxCharacterSize. Sizing needs the renderer's bounds, so an
 * inactive object defers it to OnEnable through m_bUpdateScale. Subclasses can override
 * UpdateFontAndMaterial and UpdateText to change what a language switch does.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(TextMesh), typeof(MeshRenderer))]
public class LocalizationTextMesh : MonoBehaviour
{
	/// <summary>
	/// Must be assigned before Awake, which reads it at once; the Init context menu fills it from
	/// this object.
	/// </summary>
	public TextMesh _TextMesh;

	public string _TextID;
	public Vector3 _MaxSize = new Vector3(2, 2, 0);
	public float _MaxCharacterSize = 1;

	protected bool m_bUpdateScale;
	/// <summary>
	/// Texture page index used for that language by UpdateFontAndMaterial and reported by GetPage.
	/// </summary>
	protected int _ChineseTraditionalPage;
	protected int _ChineseSimpliefiedPage;
	protected int _JapanesePage;
	protected int _KoreanPage;
	protected int _RussiamPage;
	protected int _ArabicPage;

	protected Renderer m_CORenderer;
	protected Font m_COFontDefault;
	protected Texture m_COFontTextureDefault;
	/// <summary>
	/// Starts at the enum default NOTES, so the call in Start applies any other selected language.
	/// </summary>
	protected LocalizationManager.ELanguageID m_eCurrLanguage;

	/// <summary>
	/// Raised after every UpdateCharacterSize, even when the bounds were empty and nothing was
	/// scaled.
	/// </summary>
	public event Action EventTextSizeUpdated;

	public virtual string Text
	{
		get { return _TextMesh.text; }
		set
		{
			// Setting Text resizes at once whether or not the object is active, unlike UpdateText.
			_TextMesh.text = value;
			UpdateCharacterSize();
		}
	}

	public Vector3 BoundsSize
	{
		get
		{
			return m_CORenderer.bounds.size;
		}
	}

	//-------------------------------------------------------------------------
	private void Awake()
	{
		m_CORenderer = _TextMesh.GetComponent<Renderer>();
		m_COFontDefault = _TextMesh.font;
		// These defaults are what the default branch of UpdateFontAndMaterial restores for
		// languages without their own font.
		m_COFontTextureDefault = m_CORenderer.material.GetTexture("_MainTex");

		LocalizationManager.EventNewLanguageLoaded += EvNewLanguageLoaded;
	}

	//-------------------------------------------------------------------------
	private void Start()
	{
		// Catches up with the language already selected, since the event only reports later
		// changes.
		EvNewLanguageLoaded(TSingleton<LocalizationManager>.singleton.SelectedLanguage);
	}

	//-------------------------------------------------------------------------
	private void OnDestroy()
	{
		LocalizationManager.EventNewLanguageLoaded -= EvNewLanguageLoaded;
	}

	//objects which are word from deactive state !
	//-------------------------------------------------------------------------
	private void OnEnable()
	{
		// Finishes a resize that UpdateText skipped while the object was inactive.
		if (m_bUpdateScale)
		{
			m_bUpdateScale = false;
			UpdateCharacterSize();
		}
	}

	//-------------------------------------------------------------------------
	protected void EvNewLanguageLoaded(LocalizationManager.ELanguageID eLanguageID)
	{
		// Notices for the language already shown are ignored, so a repeated LoadLanguage does not
		// fetch the text or rescale again.
		if(m_eCurrLanguage != eLanguageID)
		{
			m_eCurrLanguage = eLanguageID;

			UpdateFontAndMaterial(eLanguageID);
			UpdateText();
		}
	}

	//-------------------------------------------------------------------------
	public virtual void UpdateFontAndMaterial(LocalizationManager.ELanguageID eLanguageID)
	{
		LocalizationManager.LanguageData vLanguageData = null;
		// Only these languages take a font from LocalizationManager, and GetFontData throws if one
		// of them has no LanguageData entry. Polish always uses texture page 0.
		switch (eLanguageID)
		{
			case LocalizationManager.ELanguageID.CHINESE_SIMPLIFIED:
				vLanguageData = TSingleton<LocalizationManager>.singleton.GetFontData(eLanguageID);
				m_CORenderer.material.SetTexture("_MainTex", vLanguageData._TexturePage[_ChineseSimpliefiedPage]);
				_TextMesh.font = vLanguageData._Font;
				break;
			case LocalizationManager.ELanguageID.CHINESE_TRADITIONAL:
				vLanguageData = TSingleton<LocalizationManager>.singleton.GetFontData(eLanguageID);
				m_CORenderer.material.SetTexture("_MainTex", vLanguageData._TexturePage[_ChineseTraditionalPage]);
				_TextMesh.font = vLanguageData._Font;
				break;
			case LocalizationManager.ELanguageID.JAPANESE:
				vLanguageData = TSingleton<LocalizationManager>.singleton.GetFontData(eLanguageID);
				m_CORenderer.material.SetTexture("_MainTex", vLanguageData._TexturePage[_JapanesePage]);
				_TextMesh.font = vLanguageData._Font;
				break;
			case LocalizationManager.ELanguageID.KOREAN:
				vLanguageData = TSingleton<LocalizationManager>.singleton.GetFontData(eLanguageID);
				m_CORenderer.material.SetTexture("_MainTex", vLanguageData._TexturePage[_KoreanPage]);
				_TextMesh.font = vLanguageData._Font;
				break;
			case LocalizationManager.ELanguageID.RUSSIAN:
				vLanguageData = TSingleton<LocalizationManager>.singleton.GetFontData(eLanguageID);
				m_CORenderer.material.SetTexture("_MainTex", vLanguageData._TexturePage[_RussiamPage]);
				_TextMesh.font = vLanguageData._Font;
				break;
			case LocalizationManager.ELanguageID.POLISH:
				vLanguageData = TSingleton<LocalizationManager>.singleton.GetFontData(eLanguageID);
				m_CORenderer.material.SetTexture("_MainTex", vLanguageData._TexturePage[0]);
				_TextMesh.font = vLanguageData._Font;
				break;
			case LocalizationManager.ELanguageID.ARABIC:
				vLanguageData = TSingleton<LocalizationManager>.singleton.GetFontData(eLanguageID);
				m_CORenderer.material.SetTexture("_MainTex", vLanguageData._TexturePage[_ArabicPage]);
				_TextMesh.font = vLanguageData._Font;
				break;
			// Every other language, English included, returns to the font and texture found on the
			// object in Awake.
			default: 
				m_CORenderer.material.SetTexture("_MainTex", m_COFontTextureDefault); 
				_TextMesh.font = m_COFontDefault;
				break;
		}
	}

	//-------------------------------------------------------------------------
	public virtual void UpdateText()
	{
		// An empty or null ID leaves the current text and size untouched.
		if (string.IsNullOrEmpty(_TextID) == false)
		{
			_TextMesh.text = TSingleton<LocalizationManager>.singleton.GetText(_TextID);

			// An empty result, which GetText also returns for a missing ID, skips sizing and
			// clears any pending resize.
			if(_TextMesh.text.Length > 0)
			{
				// Bounds come from the renderer, so sizing waits for OnEnable while the object is
				// inactive.
				if (gameObject.activeInHierarchy)
				{
					UpdateCharacterSize();
				}
				else
				{
					m_bUpdateScale = true;
				}
			}
			else m_bUpdateScale = false;	
		}
	}

	//-------------------------------------------------------------------------
	public int GetPage(LocalizationManager.ELanguageID eLanguageID)
	{
		// Matches the page choice in UpdateFontAndMaterial; Polish and every other language report
		// 0.
		switch (eLanguageID)
		{
			case LocalizationManager.ELanguageID.CHINESE_SIMPLIFIED:
				return _ChineseSimpliefiedPage;
			case LocalizationManager.ELanguageID.CHINESE_TRADITIONAL:
				return _ChineseTraditionalPage;
			case LocalizationManager.ELanguageID.JAPANESE:
				return _JapanesePage;
			case LocalizationManager.ELanguageID.KOREAN:
				return _KoreanPage;
			case LocalizationManager.ELanguageID.RUSSIAN:
				return _RussiamPage;
			case LocalizationManager.ELanguageID.ARABIC:
				return _ArabicPage;
		}

		return 0;
	}

	//-------------------------------------------------------------------------
	public void UpdateCharacterSize()
	{
		Vector3 boundsSize = m_CORenderer.bounds.size;

		// Zero bounds, as with empty text, would divide by zero, so scaling is skipped.
		if (boundsSize.x > 0 && boundsSize.y > 0)
		{
			// The smaller factor is used so both axes fit. With _MaxSize (2,2) and bounds (4,1),
			// the factors are 0.5 and 2, so a size of 1 becomes 0.5. Bounds (1,0.5) give 2 and 4,
			// so the size doubles before the cap below.
			float fScaleFactorX = _MaxSize.x / boundsSize.x;
			float fScaleFactorY = _MaxSize.y / boundsSize.y;

			// Which scale factor needs adjusting more? Need to reduce by the largest factor so that text displays fully
			float scaleFactor = fScaleFactorX;
			if (fScaleFactorX > fScaleFactorY)
				scaleFactor = fScaleFactorY;

			_TextMesh.characterSize *= scaleFactor;
			// Text may grow to fill the box, but never past _MaxCharacterSize.
			if(_TextMesh.characterSize > _MaxCharacterSize) _TextMesh.characterSize = _MaxCharacterSize;
		}

		if (EventTextSizeUpdated != null)
		{
			EventTextSizeUpdated();
		}

		m_bUpdateScale = false;
	}

	//-------------------------------------------------------------------------
	private void OnDrawGizmos()
	{
		if (_TextMesh)
		{
			Vector3 vPlace = _TextMesh.transform.position;

			// Bounds are centred on the text while the transform sits at the anchor, so the gizmo
			// centre moves half the bounds away from the anchor; LowerLeft, for instance, moves
			// right and up.
			switch (_TextMesh.anchor)
			{
				case TextAnchor.LowerLeft:
					vPlace.x += _TextMesh.GetComponent<Renderer>().bounds.size.x / 2;
					vPlace.y += _TextMesh.GetComponent<Renderer>().bounds.size.y / 2;
					break;
				case TextAnchor.LowerCenter:
					vPlace.y += _TextMesh.GetComponent<Renderer>().bounds.size.y / 2;
					break;
				case TextAnchor.LowerRight:
					vPlace.x -= _TextMesh.GetComponent<Renderer>().bounds.size.x / 2;
					vPlace.y += _TextMesh.GetComponent<Renderer>().bounds.size.y / 2;
					break;
				case TextAnchor.MiddleLeft:
					vPlace.x += _TextMesh.GetComponent<Renderer>().bounds.size.x / 2;
					break;
				case TextAnchor.MiddleCenter: break;
				case TextAnchor.MiddleRight:
					vPlace.x -= _TextMesh.GetComponent<Renderer>().bounds.size.x / 2;
					break;
				case TextAnchor.UpperLeft:
					vPlace.x += _TextMesh.GetComponent<Renderer>().bounds.size.x / 2;
					vPlace.y -= _TextMesh.GetComponent<Renderer>().bounds.size.y / 2;
					break;
				case TextAnchor.UpperCenter:
					vPlace.y -= _TextMesh.GetComponent<Renderer>().bounds.size.y / 2;
					break;
				case TextAnchor.UpperRight:
					vPlace.x -= _TextMesh.GetComponent<Renderer>().bounds.size.x / 2;
					vPlace.y -= _TextMesh.GetComponent<Renderer>().bounds.size.y / 2;
					break;
			}
			Gizmos.color = Color.blue;
			Gizmos.DrawWireCube(vPlace, _TextMesh.GetComponent<Renderer>().bounds.size);
			Gizmos.color = Color.red;
			// Blue shows the current text bounds and red the allowed _MaxSize, both drawn around
			// the same centre.
			Gizmos.DrawWireCube(vPlace, _MaxSize);
		}
	}


	//-------------------------------------------------------------------------
	[ContextMenu("Init")]
	public void Init()
	{
		_TextMesh = GetComponent<TextMesh>();
	}

	//-------------------------------------------------------------------------
	[ContextMenu("InitBoundingBox")]
	public void InitBoundingBox()
	{
		// Records the current rendered size and character size as the limits for later text, so
		// run it while the object shows its reference text.
		_MaxSize = GetComponent<Renderer>().bounds.size;
		_MaxCharacterSize = _TextMesh.characterSize;
	}
}
