/*
 * Holds every localized string and texture in serialized tables, picks the active language and
 * announces language changes. Awake first maps the system language to a language ID. A value saved
 * in PlayerPrefs overrides that choice, and the result is stored back. Awake then indexes the
 * serialized arrays into dictionaries: the runtime getters read those dictionaries, while the
 * editor helpers read and write the arrays directly. Text rows keep their ID in column 0 and each
 * language in column (int)language + 1. LoadLanguage persists the choice and raises the static
 * EventNewLanguageLoaded, which text and texture components use to refresh themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class LocalizationManager : TSingleton<LocalizationManager> 
{
	/// <summary>
	/// The numeric values are column offsets: a text row stores language L in column (int)L + 1, so
	/// NOTES reads column 1, ENGLISH column 2 and POLISH column 3. Reordering or inserting members
	/// shifts every column and makes ints already saved in PlayerPrefs name other languages.
	/// </summary>
	public enum ELanguageID
	{
		NOTES = 0,

		ENGLISH = 1,
		POLISH,
		ITALIAN,
		SPANISH,
		FRENCH,
		GERMAN,
		RUSSIAN,
		JAPANESE,
		CHINESE_SIMPLIFIED,
		KOREAN,
		PORTUGUESE,
		CHINESE_TRADITIONAL,
		ARABIC,
	}

	[System.Serializable]
	public class LanguageData
	{
		public ELanguageID _LanguageID;
		public Font _Font;
		/// <summary>
		/// Font texture pages; LocalizationTextMesh picks one of them by a per-language page index.
		/// </summary>
		public Texture[] _TexturePage;
	}

	[System.Serializable]
	public class Row
	{
		/// <summary>
		/// Column 0 is the string ID used as the dictionary key; later columns follow the
		/// ELanguageID offset rule.
		/// </summary>
		public string[] _Columns;
	}

	[System.Serializable]
	public class TextureRow
	{
		/// <summary>
		/// Indexed by (int)language directly, without the +1 offset used by Row, so ENGLISH reads
		/// column 1.
		/// </summary>
		public Texture[] _Columns;
		public string _TextID = string.Empty;
	}

	public LanguageData[] _LanguagesData;
	public Row[] _Text;
	public TextureRow[] _TextureText;

	/// <summary>
	/// Only Awake and LoadLanguage change this value.
	/// </summary>
	private ELanguageID m_eSelectedLanguage = ELanguageID.ENGLISH;
	private Dictionary<ELanguageID, LanguageData> m_vData = new Dictionary<ELanguageID, LanguageData>();
	/// <summary>
	/// Built once in Awake and holding the same Row objects as _Text, so in-place edits to those
	/// rows show up in GetText, but rows replaced later through SetLocalizationFromEditor do not.
	/// </summary>
	private Dictionary<string, Row> m_vText = new Dictionary<string, Row>();
	private Dictionary<string, TextureRow> m_vTextureText = new Dictionary<string, TextureRow>();
	/// <summary>
	/// Static, so components can subscribe in their own Awake without holding a manager reference;
	/// the subscribers in this code detach in OnDestroy.
	/// </summary>
	public static event Action<ELanguageID> EventNewLanguageLoaded;

	public ELanguageID SelectedLanguage
	{
		get{return m_eSelectedLanguage;}
	}

	protected override void Awake ()
	{
		base.Awake();
		// Only the instance left as the singleton after base.Awake builds the tables.
		if(singleton == this)
		{
			switch(Application.systemLanguage)
			{
				case SystemLanguage.English: m_eSelectedLanguage = ELanguageID.ENGLISH; break;
				case SystemLanguage.French: m_eSelectedLanguage = ELanguageID.FRENCH; break;
				case SystemLanguage.Polish: m_eSelectedLanguage = ELanguageID.POLISH; break;
				case SystemLanguage.Italian: m_eSelectedLanguage = ELanguageID.ITALIAN; break;
				case SystemLanguage.German: m_eSelectedLanguage = ELanguageID.GERMAN; break;
				case SystemLanguage.Spanish: m_eSelectedLanguage = ELanguageID.SPANISH; break;
				case SystemLanguage.Russian: m_eSelectedLanguage = ELanguageID.RUSSIAN; break;
				case SystemLanguage.Chinese: m_eSelectedLanguage = ELanguageID.CHINESE_SIMPLIFIED; break;
				case SystemLanguage.Japanese: m_eSelectedLanguage = ELanguageID.JAPANESE; break;
				case SystemLanguage.Korean: m_eSelectedLanguage = ELanguageID.KOREAN; break;
				default: m_eSelectedLanguage = ELanguageID.ENGLISH; break;
			}
			// A saved choice wins over the system language; the detected value is used only when
			// no key has been saved yet.
			m_eSelectedLanguage = (ELanguageID)PlayerPrefs.GetInt("SelectedLanguage", (int)m_eSelectedLanguage);

			//save current language
			PlayerPrefs.SetInt("SelectedLanguage", (int)m_eSelectedLanguage);

			// Dictionary.Add throws on a duplicate key, so two LanguageData entries with one ID,
			// two text rows with the same column 0, or two texture rows with the same _TextID stop
			// Awake here.
			for (int i = 0; i < _LanguagesData.Length; i++ )
			{
				m_vData.Add(_LanguagesData[i]._LanguageID, _LanguagesData[i]);
			}

			for (int i = 0; i < _Text.Length; i++)
			{
				m_vText.Add(_Text[i]._Columns[0], _Text[i]);
			}

			for (int i = 0; i < _TextureText.Length; i++)
			{
				m_vTextureText.Add(_TextureText[i]._TextID, _TextureText[i]);
			}
		}
	}

	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{	
		// Number keys 1 to 9 and 0 switch language at runtime; only the first pressed key in this
		// chain is applied in a frame.
		if(Input.GetKeyDown(KeyCode.Alpha1)) LoadLanguage(ELanguageID.ENGLISH);
		else if(Input.GetKeyDown(KeyCode.Alpha2)) LoadLanguage(ELanguageID.FRENCH);
		else if(Input.GetKeyDown(KeyCode.Alpha3)) LoadLanguage(ELanguageID.GERMAN);
		else if(Input.GetKeyDown(KeyCode.Alpha4)) LoadLanguage(ELanguageID.ITALIAN);
		else if(Input.GetKeyDown(KeyCode.Alpha5)) LoadLanguage(ELanguageID.JAPANESE);
		else if(Input.GetKeyDown(KeyCode.Alpha6)) LoadLanguage(ELanguageID.POLISH);
		else if(Input.GetKeyDown(KeyCode.Alpha7)) LoadLanguage(ELanguageID.RUSSIAN);
		else if(Input.GetKeyDown(KeyCode.Alpha8)) LoadLanguage(ELanguageID.SPANISH);
		else if(Input.GetKeyDown(KeyCode.Alpha9)) LoadLanguage(ELanguageID.CHINESE_SIMPLIFIED);
		else if(Input.GetKeyDown(KeyCode.Alpha0)) LoadLanguage(ELanguageID.KOREAN);
	}

	public LanguageData GetFontData(ELanguageID eLanguageID)
	{
		// Throws KeyNotFoundException when the language has no LanguageData entry, including any
		// call made before Awake fills the dictionary.
		return m_vData[eLanguageID];
	}

	public LanguageData GetFontDataFromTable(ELanguageID eLanguageID)
	{
		// Linear scan of the serialized array, so it works in the editor without Awake; the first
		// matching entry wins and null means no match.
		for(int i = 0; i < _LanguagesData.Length; ++i)
		{
			if(_LanguagesData[i]._LanguageID == eLanguageID)
			{
				return _LanguagesData[i];
			}
		}
		return null;
	}

	//-------------------------------------------------------------------------
	public void SetLocalizationFromEditor(List<List<string>> vText)
	{
		// An empty list leaves the existing table in place. The dictionary is not rebuilt, so
		// runtime lookups keep the rows indexed in Awake.
		if(vText.Count > 0)
		{
			_Text = new Row[vText.Count];

			for(int i = 0; i < vText.Count; ++i)
			{
				_Text[i] = new Row();
				_Text[i]._Columns = vText[i].ToArray();
			}
		}
	}

	//-------------------------------------------------------------------------
	public List<List<string>> GetLocalizationForEditor()
	{
		List<List<string>> vResult = new List<List<string>>();

		for(int i = 0; i < _Text.Length; ++i)
		{
			// Copies each row's columns, so editing the returned lists does not touch _Text until
			// they are passed back.
			vResult.Add(new List<string>(_Text[i]._Columns));
		}

		return vResult;
	}

	//-------------------------------------------------------------------------
	public List<TextureRow> GetLocalizationTextureForEditor()
	{
		List<TextureRow> vResult = new List<TextureRow>();

		for(int i = 0; i < _TextureText.Length; ++i)
		{
			// Returns the same TextureRow objects rather than copies, so changes to them write
			// straight into _TextureText.
			vResult.Add(_TextureText[i]);
		}
		return vResult;
	}

	//-------------------------------------------------------------------------
	public void SetLocalizationFromEditor(List<TextureRow> vText)
	{
		if(vText.Count > 0)
		{
			_TextureText = new TextureRow[vText.Count];

			for(int i = 0; i < vText.Count; ++i)
			{
				// The row objects are new, but _Columns keeps the caller's array reference rather
				// than a copy.
				_TextureText[i] = new TextureRow();
				_TextureText[i]._Columns = vText[i]._Columns;
				_TextureText[i]._TextID = vText[i]._TextID;
			}
		}
	}

	//-------------------------------------------------------------------------
	public string GetText(string strID)
	{
		// Any failure, such as an unknown ID or a row shorter than the language column, is logged
		// and yields an empty string instead of an exception.
		try
		{
			return m_vText[strID]._Columns[(int)m_eSelectedLanguage + 1];
		}
		catch (System.Exception ex)
		{
			Debug.LogError(ex.Message+" -> No Localized String ID -> "+strID);
			return string.Empty;
		}
	}

	//-------------------------------------------------------------------------
	public string GetTextID(string strText, int nIDColum, int nLanguageCoumn)
	{
		// Reverse lookup by exact text in column nLanguageCoumn; the first matching row wins and
		// no match returns an empty string. Both arguments are raw column indexes, so callers
		// apply the +1 language offset themselves.
		for (int i = 0; i < _Text.Length; i++)
		{
			if(_Text[i]._Columns[nLanguageCoumn] == strText)
			{
				return _Text[i]._Columns[nIDColum];
			}
		}
		return string.Empty;
	}

	//-------------------------------------------------------------------------
	public Texture GetTextureText(string strID)
	{
		// Unknown IDs are not caught here and throw KeyNotFoundException.
		return m_vTextureText[strID]._Columns[(int)m_eSelectedLanguage];
	}

	//-------------------------------------------------------------------------
	public string GetText(ELanguageID elanguageID, string strID)
	{
		// Same lookup as GetText, but for the given language rather than the selected one.
		try
		{
			return m_vText[strID]._Columns[(int)elanguageID + 1];
		}
		catch
		{
			Debug.LogError(string.Format("Nie znaleziono tekstu [{0}]->{1}", elanguageID, strID));
			return string.Empty;
		}
	}

	// use only at editor
	//-------------------------------------------------------------------------
	public string GetTextFromTable(ELanguageID elanguageID, string strID)
	{
		// Reads _Text directly so it works before Awake; the first row whose column 0 matches is
		// used.
		for(int i = 0; i < _Text.Length; ++i)
		{
			if(_Text[i]._Columns[0] == strID)
			{
				return _Text[i]._Columns[(int)elanguageID + 1];
			}
		}
		return string.Empty;
	}
	
	// use only at editor!
	//-------------------------------------------------------------------------
	public void SetTextToTable(ELanguageID elanguageID, string strID, string strValue)
	{
		// Only the first row with a matching ID changes, and an unknown ID changes nothing. The
		// row is the same object the dictionary holds, so GetText sees the new value at runtime.
		for(int i = 0; i < _Text.Length; ++i)
		{
			if(_Text[i]._Columns[0] == strID)
			{
				_Text[i]._Columns[(int)elanguageID + 1] = strValue;
				break;
			}
		}
	}

	public List<char> GetUsedCharacters(ELanguageID eLanguageID)
	{
		// Used as a set, so each distinct character is kept once.
		Dictionary<char, char> vResult = new Dictionary<char, char>();

		int nLanguageColumnID = (int)eLanguageID + 1;

		// Starts at row 1, so the first row's text is not counted; GetWholeText does the same.
		for(int i = 1; i < _Text.Length; ++i)
		{
			for(int j = 0; j < _Text[i]._Columns[nLanguageColumnID].Length; ++j)
			{
				if( vResult.ContainsKey(_Text[i]._Columns[nLanguageColumnID][j]) == false)
				{
					vResult.Add(_Text[i]._Columns[nLanguageColumnID][j], _Text[i]._Columns[nLanguageColumnID][j]);
				}
			}
		}

		return new List<char>(vResult.Values);
	}

	public string GetWholeText(ELanguageID eLanguageID)
	{
		string strResult = string.Empty;

		int nLanguageColumnID = (int)eLanguageID + 1;

		for(int i = 1; i < _Text.Length; ++i)
		{
			// Rows are joined with no separator, e.g. "Yes" and "No" give "YesNo".
			strResult += _Text[i]._Columns[nLanguageColumnID];
		}

		return strResult;
	}

	//-------------------------------------------------------------------------
	public void LoadLanguage(ELanguageID eLanguageID)
	{
		// Always persists the choice and raises the event, even when the language is unchanged;
		// LocalizationTextMesh ignores repeats on its own side.
		m_eSelectedLanguage = eLanguageID;

		PlayerPrefs.SetInt("SelectedLanguage", (int)m_eSelectedLanguage);

		if (EventNewLanguageLoaded != null)
		{
			EventNewLanguageLoaded(eLanguageID);
		}
	}

	[ContextMenu("InitBoundingBox")]
	public void InitBoundingBox()
	{
		// Editor helper that makes each LocalizationTextMesh in the scene record its current
		// bounds and character size as its limits.
		UnityEngine.Object[] TMeshList = UnityEngine.Object.FindSceneObjectsOfType(typeof(LocalizationTextMesh));
		
		for(int i = 0; i < TMeshList.Length; ++i)
		{
			(TMeshList[i] as LocalizationTextMesh).InitBoundingBox();
		}
	}
}
