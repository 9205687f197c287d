/*
 * Static helpers: material and text tinting that can keep alpha, a signed angle and easing,
 * lookups that throw when an object is absent, timestamps kept in PlayerPrefs as en-US text, file
 * and byte I/O, an MD5 digest with byte comparison, camera captures into textures and sharing a
 * JPEG through the Android native share intent. ShareScreenshot renders Camera.main into a
 * temporary render texture, encodes it as JPEG at quality 50 and writes it under
 * persistentDataPath. It then passes the path to the path-based ShareImage, which records it in
 * the ShareImgPath pref so that EvShareCompleted can later delete the file. Each share method
 * catches exceptions, logs them and shows an error alert instead of throwing.
 */
using UnityEngine;
using System.Text;
using System;
using System.IO;
using System.Security.Cryptography;

public static class Util {

	public static void SetMaterialColor(Material coMaterial, Color coColor )
	{
		// Shaders without a _Color property are given the tint through _TintColor; coColor's alpha
		// is applied unchanged.
		if(coMaterial.HasProperty("_Color"))
			coMaterial.color = coColor;
		else
			coMaterial.SetColor("_TintColor", coColor);
	}
	
	/// <summary>
	/// Uses the same _Color/_TintColor choice as SetMaterialColor, but swaps coColor's alpha for
	/// the material's current one. Example: with a current alpha of 0.3, the color (1,0,0,1) is
	/// stored as (1,0,0,0.3).
	/// </summary>
	public static void SetMaterialColorKeepAlpha(Material coMaterial, Color coColor)
	{
		if(coMaterial.HasProperty("_Color"))
		{
			coColor.a = coMaterial.color.a;
			coMaterial.color = coColor;
		}
		else
		{
			coColor.a = coMaterial.GetColor("_TintColor").a;
			coMaterial.SetColor("_TintColor", coColor);
		}
	}
	
	public static void SetMaterialKeepAlpha(Renderer coRenderer, Material coMaterial)
	{
		// A null or destroyed renderer or material makes the call do nothing, through
		// UnityEngine.Object's bool conversion.
		if(coRenderer && coMaterial)
		{
			Color vColorFrom, vColorTo;
			// The property names are chosen separately for the old and the new material, because
			// one may use _Color and the other _TintColor.
			string strFromVarName = (coRenderer.material.HasProperty("_Color") == true) ? "_Color" : "_TintColor";
			string strToVarName = (coMaterial.HasProperty("_Color") == true) ? "_Color" : "_TintColor";
			
			// The old alpha must be read before the material is replaced.
			vColorFrom = coRenderer.material.GetColor(strFromVarName);
			coRenderer.material = coMaterial;
			vColorTo = coRenderer.material.GetColor(strToVarName);
			vColorTo.a = vColorFrom.a;
			
			coRenderer.material.SetColor(strToVarName, vColorTo);	
		}
	}
	
	public static void SetTextColorKeepAlpha(TextMesh coTextMesh, Color vColor)
	{
		// The TextMesh must not be null; only the RGB part of vColor is used.
		vColor.a = coTextMesh.color.a;
		coTextMesh.color = vColor;
	}

	public static float Angle( Vector3 from, Vector3 to)
	{
		// Vector3.Angle gives 0 to 180 degrees, and the result is negated when the cross product's
		// y is negative. Example: from (0,0,1) to (1,0,0) the cross y is 1*1 - 0*0 = 1, giving
		// +90; swapping the vectors gives -90.
		return Vector3.Angle( to, from ) * (Vector3.Cross( from, to ).y < 0 ? -1f : 1f );
	}
	
	public static bool Approximately( float a, float b, float epsilon )
	{
		// The comparison is strict, so a difference exactly equal to epsilon counts as unequal,
		// and an epsilon of 0 always returns false.
		return Mathf.Abs(a - b) < epsilon;
	}
	
	//linear interpolation
	public static float Lerp( float a, float b, float t )
	{
		// t is not clamped, so values outside 0..1 extrapolate: Lerp(0, 10, 1.5) = 15.
		return (1.0f - t) * a + b * t;
	}
	
	public static float Slerp( float a, float b, float t )
	{
		// Eases out by mapping t through sin(t·π/2) before Mathf.Lerp, which clamps. Example: t =
		// 0.5 gives n ≈ 0.707, so Slerp(0, 10, 0.5) ≈ 7.07.
		float n = Mathf.Sin(t * Mathf.PI * 0.5f);
		return Mathf.Lerp(a, b, n);	
	}
	
	//
	// metody szukajace
	//
	
	/// <summary>
	/// Szuka obiektu <see cref="UnityEngine.GameObject"/> o podanej nazwie i jak go nie znajdzie to wyrzuca wyjatek <see cref="System.Exception"/>.
	/// </summary>
	/// <returns>Znaleziony obiekt.</returns>
	/// <param name="name">Nazwa obiektu.</param>
	public static GameObject Find(string name)
	{
		// GameObject.Find sees only active objects, so an inactive object also raises the
		// exception naming it.
		GameObject go = GameObject.Find(name);
		
		if(go == null)
			 throw new Exception("Brakuje obiektu: " + name); 
		
		return go;
	}
	
	public static Component FindObjectOfType(Type type)
	{
		// The cast throws InvalidCastException when type is a UnityEngine.Object that is not a
		// Component.
		UnityEngine.Object found = UnityEngine.Object.FindObjectOfType(type);
		
		if(found == null)
			throw new MissingComponentException("Brakuje obiektu o typie " + type.Name);
		
		return (Component)found;
	}
	
	public static GameObject FindGameObjectWithTag(string tag)
	{
		// Throws instead of returning null when no active object carries the tag.
		GameObject found = GameObject.FindWithTag(tag);
		
		if(found == null)
			throw new MissingComponentException("Brakuje obiektu o tagu " + tag);
				
		return found;
	}
	
	/// <summary>
	/// Wlacza albo wylacza obiekt o danej nazwie.
	/// </summary>
	/// <param name="name">Nazwa obiektu.</param>
	/// <param name="enable">Enable.</param>
	public static void EnableGameObject(string name, bool enable = true)
	{
		// A missing name is ignored, and because GameObject.Find skips inactive objects, this can
		// deactivate an object found by name but cannot reactivate one.
		GameObject go = GameObject.Find(name);
		
		if(go)
			go.SetActive(enable);
	}

	//CZAS
	public static System.TimeSpan GetPassedTimeSinceLastTime(string strTimeID)
	{
		// en-US formatting makes a stored timestamp parse the same way whatever the device culture
		// is.
		System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("en-US");
		string strTemp;
		System.DateTime cTime;
		
		// With no stored value the default is the current time, so the span comes out near zero.
		// The stored text uses the general date/time pattern, so sub-second precision is lost.
		strTemp = PlayerPrefs.GetString(strTimeID, System.DateTime.Now.ToString(cultureInfo.DateTimeFormat));
		
		try
		{
			cTime = System.DateTime.Parse(strTemp, cultureInfo);
			
			System.DateTime cTimeNow = System.DateTime.Now;
			return cTimeNow.Subtract(cTime);
		}
		catch(System.Exception ex)
		{
			// Unparseable stored text yields a zero span rather than an exception.
			Debug.LogWarning("Nie udało sie wczytywanie date wyjscia = " + ex.Message);
			
			return new TimeSpan(0,0,0);
		}
	}
	
	public static System.TimeSpan GetPassedTime(System.DateTime prevDate, System.DateTime nextDate)
	{
		// The result is negative when nextDate is earlier than prevDate.
		return nextDate.Subtract(prevDate);
	}
	
	public static void SaveTime(string strTimeID, System.DateTime cDate)
	{
		System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("en-US");
		// Written in the same en-US form that LoadTime and GetPassedTimeSinceLastTime parse.
		PlayerPrefs.SetString(strTimeID, cDate.ToString(cultureInfo.DateTimeFormat));
	}
	
	public static System.DateTime LoadTime(string strTimeID)
	{
		System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("en-US");
		// A missing key and unparseable text both fall back to the current time.
		string strTemp = PlayerPrefs.GetString(strTimeID, System.DateTime.Now.ToString(cultureInfo.DateTimeFormat));
		
		try
		{
			return System.DateTime.Parse(strTemp, cultureInfo);
		}
		catch(System.Exception ex)
		{
			Debug.LogWarning("Nie udało sie wczytywanie date wyjscia = " + ex.Message);
			
			return System.DateTime.Now;
		}
	}
	
	/// <summary>
	/// Gets the string.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="strBytes">String bytes.</param>
	public static string GetString(byte[] strBytes)
	{
		System.Text.UnicodeEncoding encoding = new System.Text.UnicodeEncoding();
		// Decodes UTF-16 little-endian, the counterpart of GetBytes, so the two round-trip any
		// string.
		return encoding.GetString(strBytes);
	}
	
	/// <summary>
	/// Gets the bytes.
	/// </summary>
	/// <returns>The bytes.</returns>
	/// <param name="strText">String text.</param>
	public static byte[] GetBytes(string strText)
	{
		System.Text.UnicodeEncoding encoding = new System.Text.UnicodeEncoding();
		// Each UTF-16 code unit becomes two bytes with the low byte first: "AB" gives 41 00 42 00,
		// with no byte order mark.
		return encoding.GetBytes(strText);
	}
	
	/// <summary>
	/// Reads all lines.
	/// </summary>
	/// <param name="path">Path file.</param>
	public static string[] ReadAllLines(string path)
	{
		return File.ReadAllLines(path);
	}
	
	/// <summary>
	/// Writes all lines to file.
	/// </summary>
	/// <param name="path">Path.</param>
	/// <param name="vAllLines">All lines.</param>
	public static void WriteAllLines(string path, string[] vAllLines)
	{
		// Replaces an existing file.
		File.WriteAllLines(path, vAllLines);
	}
	
	/// <summary>
	/// Reads all bytes.
	/// </summary>
	/// <returns>The all bytes.</returns>
	/// <param name="filename">Filename.</param>
	public static byte[] ReadAllBytes( string filename )
    {  
        // Returns null rather than throwing when the file does not exist, so callers must check.
        if (File.Exists( filename ) == true)
        {
			byte[] buffer;
			long lenght = new System.IO.FileInfo(filename).Length;
			
	        using (System.IO.BinaryReader br = new System.IO.BinaryReader(File.Open(filename, FileMode.Open)))
	        {
				buffer = new byte[lenght];
				// ReadBytes returns only the bytes actually read, which can be fewer than the
				// FileInfo length if the file changed in between; the int cast limits sizes to
				// int.MaxValue.
				buffer = br.ReadBytes((int)lenght);
	        }           
            
			return buffer;
        }
        
        return null;
    }
	
	/// <summary>
	/// Writes all bytes.
	/// </summary>
	/// <param name="filename">Filename.</param>
	/// <param name="bytes">Bytes.</param>
	public static void WriteAllBytes( string filename, byte[] bytes )
    {    
        // FileMode.Create truncates an existing file; a null bytes array throws only after the
        // file has been created or emptied.
        using (System.IO.BinaryWriter br = new System.IO.BinaryWriter(File.Open(filename, FileMode.Create)))
        {
            br.Write(bytes, 0, bytes.Length);
        }        
    }
	
	/// <summary>
	/// Reads all text.
	/// </summary>
	/// <returns>The all text.</returns>
	/// <param name="filename">Filename.</param>	
	public static string ReadAllText(string filename)
	{
		string buffer = string.Empty;
				
		// The true argument turns on byte-order-mark detection, so UTF-8, UTF-16 and UTF-32 files
		// with a mark decode correctly; without one UTF-8 is assumed.
		using (StreamReader sr = new StreamReader(filename, true))
		{
        	buffer = sr.ReadToEnd();
		}     
            
		return buffer;
	}
	
	/// <summary>
	/// Writes all text.
	/// </summary>
	/// <param name="filename">Filename.</param>
	/// <param name="contents">Contents.</param>
	public static void WriteAllText( string filename, string contents )
    {   
        // StreamWriter writes UTF-8 with no byte order mark and replaces any existing file.
        using (StreamWriter sw = new StreamWriter(filename))
        {
            sw.Write(contents);
        }   
    }
	
	/// <summary>
	/// Gets the screen shot.
	/// </summary>
	/// <returns>The screen shot.</returns>
	/// <param name="coCamera">Co camera.</param>
    public static Texture2D GetScreenShot( Camera coCamera, int nWidth, int nHeight, int nDepthBuffer  )
    {
		// The temporary texture becomes both the active render texture and the camera target. Both
		// are reset before the release so that neither keeps pointing at freed memory. The caller
		// owns the returned Texture2D, whose pixels stay in CPU memory until Apply is called.
		RenderTexture oRenderTexture = RenderTexture.GetTemporary(nWidth, nHeight, nDepthBuffer);
		RenderTexture.active = oRenderTexture;
		coCamera.targetTexture = oRenderTexture;
		
		// ResetAspect makes the camera take its aspect from the new target size instead of the
		// screen's.
		if(nWidth != Screen.width || nHeight != Screen.height)
			coCamera.ResetAspect();
			
		coCamera.Render();
		
		Texture2D oTexture2D = new Texture2D( oRenderTexture.width, oRenderTexture.height, TextureFormat.ARGB32, false );
		
		// ReadPixels copies from RenderTexture.active, so that must still point at the rendered
		// texture here.
		oTexture2D.ReadPixels( new Rect(0, 0, oRenderTexture.width, oRenderTexture.height ), 0, 0);

		coCamera.targetTexture = null;
		RenderTexture.active = null;
		
		RenderTexture.ReleaseTemporary( oRenderTexture );
        
        return oTexture2D;
    }

	public static void OpenFacebookPage(string strFacebookHttp, string strFacebookLink)
	{
		float prevTime = Time.timeSinceLevelLoad;
		Application.OpenURL( strFacebookLink );
		// strFacebookHttp is opened too only when Time.timeSinceLevelLoad advanced by at most one
		// second across the first OpenURL call.
		if((Time.timeSinceLevelLoad-prevTime) <= 1.0f)
			Application.OpenURL( strFacebookHttp );
	}
    
    static private int FindCharacter(char id, Font font)
    {
        // Linear search of font.characterInfo for the entry whose index equals id's code; it
        // returns that entry's array position, or -1.
        int index = -1;
        // try to find the desired character
        for (int i = 0; i < font.characterInfo.Length; i++)
        {
            if (font.characterInfo[i].index == id) 
            {
                index = i;
                break;
            }
        }
        return index;
    }
    
	public static string ReduceTextSize(string strText, float fWidth, TextMesh textMesh , char cFinish = '…')
	{
		string strFullText = textMesh.text;
		string[] strWords = strText.Split(new char[] {' '});
		
		if(strWords == null || strWords.Length == 0)
			return strText;
			
		return strWords[0];
	}
	
	/// <summary>
	/// Shares the image.
	/// </summary>
	/// <param name="strFileName">String file name.</param>
	/// <param name="coTexture2D">Co texture2 d.</param>
	/// <param name="strAlbumName">String album name.</param>
	/// <param name="strTitle">String title.</param>
	/// <param name="strSubject">String subject.</param>
	/// <param name="strText">String text.</param>
	/// <param name="strLink">String link.</param>
	/// <param name="actionCanceled">Action canceled.</param>
	/// <param name="actionCompleted">Action completed.</param>
	public static void ShareImage(string strFileName, Texture2D coTexture2D, string strAlbumName, string strTitle, string strSubject, string strText, string strLink, System.Action actionCanceled, System.Action<string> actionCompleted)
	{		
		try
		{
			int nWidth = Screen.width;
			int nHeight = Screen.height;
			int nMaxWidgetSize = 1024;
			
			// Frames taller than 1024 px are scaled to 1024 high, with the width scaled by the
			// same ratio in integer math: 1080x1920 becomes 1080*1024/1920 = 576 by 1024.
			if(nHeight > nMaxWidgetSize)
			{
				nWidth = nWidth * nMaxWidgetSize / nHeight;
				nHeight = nMaxWidgetSize;
			}
			
			Texture2D coScreenshoot = new Texture2D(nWidth, nHeight, TextureFormat.ARGB32, false);
				
			RenderTexture renderTexture = RenderTexture.GetTemporary(nWidth, nHeight, 16, RenderTextureFormat.ARGB32);
			
			Camera coCamera = Camera.main;
			coCamera.targetTexture = renderTexture;
				
			coCamera.Render();
			
			RenderTexture.active = renderTexture;
			coScreenshoot.ReadPixels (new Rect(0, 0, nWidth, nHeight), 0, 0);
			
			RenderTexture.active = null;
			coCamera.targetTexture = null;
			RenderTexture.ReleaseTemporary (renderTexture);
				
			JPGEncoder jPGEncoder = new JPGEncoder(coTexture2D, 50);
			jPGEncoder.doEncoding();
			
			byte[] fileContent = jPGEncoder.GetBytes();
			UnityEngine.Object.Destroy(coScreenshoot);
			
			// FileMode.Create overwrites an earlier share file of the same name.
			string strPath = Application.persistentDataPath + "/" + strFileName;
	        FileStream fs = new FileStream (strPath, FileMode.Create, FileAccess.Write);
	        fs.Write (fileContent, 0, fileContent.Length);
	        fs.Close ();	
			
			if(File.Exists(strPath) == true)
			{
				// The argument types select the path-based overload, not this method.
				ShareImage(strPath, strAlbumName, strTitle, strSubject, strText, strLink, actionCanceled, actionCompleted);
			}
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogError(e);
			EtceteraWrapper.showAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new string[]{"OK"});
		}
	}
	
	/// <summary>
	/// Shares the screenshot.
	/// </summary>
	/// <param name="strFileName">String file name.</param>
	/// <param name="strAlbumName">String album name.</param>
	/// <param name="strTitle">String title.</param>
	/// <param name="strSubject">String subject.</param>
	/// <param name="strText">String text.</param>
	/// <param name="strLink">String link.</param>
	/// <param name="actionCanceled">Action canceled.</param>
	/// <param name="actionCompleted">Action completed.</param>
	public static void ShareScreenshot(string strFileName, string strAlbumName, string strTitle, string strSubject, string strText, string strLink, System.Action actionCanceled = null, System.Action<string> actionCompleted = null)
	{
		try
		{
			string strPath = Application.persistentDataPath + "/" + strFileName;
			
			int nWidth = Screen.width;
			int nHeight = Screen.height;
			int nMaxWidgetSize = 1024;
			
			// Uses the same 1024-pixel height cap as the texture overload of ShareImage.
			if(nHeight > nMaxWidgetSize)
			{
				nWidth = nWidth * nMaxWidgetSize / nHeight;
				nHeight = nMaxWidgetSize;
			}
			
			Texture2D coScreenshoot = new Texture2D(nWidth, nHeight, TextureFormat.ARGB32, false);
				
			// A 16-bit depth buffer lets depth testing work in the off-screen render.
			RenderTexture renderTexture = RenderTexture.GetTemporary(nWidth, nHeight, 16, RenderTextureFormat.ARGB32);
			
			// With no camera tagged MainCamera this is null, and the resulting
			// NullReferenceException reaches the catch, which shows the alert.
			Camera coCamera = Camera.main;
			coCamera.targetTexture = renderTexture;
				
			coCamera.Render();
			
			// ReadPixels reads from the active render texture, so it is activated after rendering
			// and cleared right after the copy.
			RenderTexture.active = renderTexture;
			coScreenshoot.ReadPixels (new Rect(0, 0, nWidth, nHeight), 0, 0);
			
			RenderTexture.active = null;
			coCamera.targetTexture = null;
			RenderTexture.ReleaseTemporary (renderTexture);
			
				
			JPGEncoder jPGEncoder = new JPGEncoder(coScreenshoot, 50);
			jPGEncoder.doEncoding();
			
			byte[] fileContent = jPGEncoder.GetBytes();
			// The screenshot texture is destroyed as soon as its pixels are encoded, since only
			// the JPEG bytes are needed from here on.
			UnityEngine.Object.Destroy(coScreenshoot);
			
	        FileStream fs = new FileStream (strPath, FileMode.Create, FileAccess.Write);
	        fs.Write (fileContent, 0, fileContent.Length);
	        fs.Close ();	
			
			// Sharing starts only once the file is on disk.
			if(File.Exists(strPath) == true)
			{
				ShareImage(strPath, strAlbumName, strTitle, strSubject, strText, strLink, actionCanceled, actionCompleted);
			}
			
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogError(e);
			EtceteraWrapper.showAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new string[]{"OK"});
		}
	}
	
	/// <summary>
	/// Shares the image.
	/// </summary>
	/// <param name="path">Path.</param>
	/// <param name="strAlbumName">String album name.</param>
	/// <param name="strTitle">String title.</param>
	/// <param name="strSubject">String subject.</param>
	/// <param name="strText">String text.</param>
	/// <param name="strLink">String link.</param>
	/// <param name="actionCanceled">Action canceled.</param>
	/// <param name="actionCompleted">Action completed.</param>
	public static void ShareImage(string strPath, string strAlbumName, string strTitle, string strSubject, string strText, string strLink, System.Action actionCanceled = null, System.Action<string> actionCompleted = null)
	{
		try
		{
			// The path is stored before sharing starts so that EvShareCompleted can find and
			// delete the file later.
			PlayerPrefs.SetString("ShareImgPath", strPath);
			
			Prime31.EtceteraAndroid.shareWithNativeShareIntent(strText, strSubject, strTitle, strPath);
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogError(e);
			EtceteraWrapper.showAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new string[]{"OK"});
		}
	}
	
	/// <summary>
	/// Evs the share canceled.
	/// </summary>
	private static void EvShareCanceled()
	{
		// Cancel and completion are handled alike: both delete the shared file.
		EvShareCompleted("Canceled");
	}
	
	/// <summary>
	/// Evs the share completed.
	/// </summary>
	/// <param name="strType">String type.</param>
	private static void EvShareCompleted(string strType)
	{
		string strPath = PlayerPrefs.GetString("ShareImgPath", string.Empty);
		
		// An empty stored path means there is nothing to delete; a failed delete is logged and the
		// file is left in place.
		if(strPath != string.Empty)
		{
			try
			{
				File.Delete(strPath);
			}
			catch(Exception)
			{
				UnityEngine.Debug.LogError("EvShareCompleted: Nie udalo sie usunac pliku " + strPath);
			}
		}
	}
	
	/// <summary>
	/// Gets the C r.
	/// </summary>
	/// <returns>The C r.</returns>
	/// <param name="tData">T data.</param>
	public static byte[] GetCRC(byte[] tData)
    {
        // Despite the name, this returns a 16-byte MD5 digest, not a CRC; a null tData throws from
        // ComputeHash.
        using(MD5 coMD5 = MD5.Create())
        { 
        	return coMD5.ComputeHash(tData);
        }
    }
	
	/// <summary>
	/// Compares the C r.
	/// </summary>
	/// <returns><c>true</c>, if C r was compared, <c>false</c> otherwise.</returns>
	/// <param name="tData1">T data1.</param>
	/// <param name="tData2">T data2.</param>
    public static bool CompareCRC(byte[] tData1, byte[] tData2)
    {
        // Null on either side or differing lengths count as unequal, while two empty arrays
        // compare equal.
        if (tData1 == null || tData2 == null || (tData1.Length != tData2.Length))
        {
            return false;
        }
 
        for (int i = 0; i < tData1.Length; i++)
        {
            if (tData1[i] != tData2[i])
            {
                return false;
            }
        }
        return true;
    }	
}
