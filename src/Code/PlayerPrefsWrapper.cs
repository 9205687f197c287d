#define ENABLE_LOGS
using UnityEngine;
using System.Diagnostics;
using System;

/// <summary>
/// Game player prefs wrapper.
/// </summary>
public static class PlayerPrefsWrapper
{
	/// <summary>
	/// The M_T byte key.
	/// </summary>
	private static byte[] m_tByteKey = new byte[] {0x01,0x02,0x03,0x04,0x05,0x06};
	
	#region Parse
	
	/// <summary>
	/// Parses the int.
	/// </summary>
	/// <returns>The int.</returns>
	/// <param name="strValue">String value.</param>
	/// <param name="nDefaultValue">N default value.</param>
	public static int ParseInt( string strValue, int nDefaultValue )
	{
		int nValue;
		
		if ( Int32.TryParse( strValue, out nValue ) == true )
		{
			return nValue;
		}
		
		return nDefaultValue;
	}
	
	/// <summary>
	/// Parses the float.
	/// </summary>
	/// <returns>The float.</returns>
	/// <param name="strValue">String value.</param>
	/// <param name="fDefaultValue">F default value.</param>
	public static float ParseFloat( string strValue, float fDefaultValue )
	{
		float fValue;
		
		if ( float.TryParse( strValue, out fValue ) == true )
		{
			return fValue;
		}
		
		return fDefaultValue;
	}
	
	#endregion
	
	#region PlayerPrefs
	
	/// <summary>
	/// Checks if it has the key.
	/// </summary>
	/// <returns><c>true</c>, if key was hased, <c>false</c> otherwise.</returns>
	/// <param name="strKey">String key.</param>
	public static bool HasKey( string strKey )
	{
		return PlayerPrefs.HasKey( strKey );
	}
	
	/// <summary>
	/// Checks if it has the key with a secured prefsWrapper.
	/// </summary>
	/// <returns><c>true</c>, if secured key was hased, <c>false</c> otherwise.</returns>
	/// <param name="strSecuredKey">String key.</param>
	public static bool HasKeySecure( string strKey )
	{
		return SecurePrefs.HasKey( strKey );
	}
	
	/// <summary>
	/// Deletes the key.
	/// </summary>
	/// <param name="strKey">String key.</param>
	public static void DeleteKey( string strKey )
	{
		PlayerPrefs.DeleteKey( strKey );
	}
	
	/// <summary>
	/// Deletes the key with secured prefsWrapper.
	/// </summary>
	/// <param name="strKey">String key.</param>
	public static void DeleteKeySecure( string strKey )
	{
		SecurePrefs.DeleteKey( strKey );
	}
	
	#endregion
	
	#region Repository (SQL, cloud?)
	
	/// <summary>
	/// Loads the repository.
	/// </summary>
	/// <param name="repository_name">Repository_name.</param>
	public static void LoadRepository( string repository_name )
	{
	}
	
	/// <summary>
	/// Saves the repository.
	/// </summary>
	/// <param name="repository_name">Repository_name.</param>
	public static void SaveRepository( string repository_name )
	{
	}
	
	/// <summary>
	/// Saves the repository cloud.
	/// </summary>
	/// <param name="repository_name">Repository_name.</param>
	public static void SaveRepositoryCloud( string repository_name )
	{
	}
	
	/// <summary>
	/// Deletes the repository.
	/// </summary>
	/// <param name="repository_name">Repository_name.</param>
	public static void DeleteRepository( string repository_name )
	{
		if ( PlayerPrefs.HasKey( repository_name ) == true )
		{
			PlayerPrefs.DeleteKey( repository_name );
		}
	}
	
	#endregion
	
	#region PlayerPrefs Wrappers
	
	/// <summary>
	/// Sets the int.
	/// </summary>
	/// <param name="strKey">String key.</param>
	/// <param name="nValue">N value.</param>
	public static void SetInt( string strKey, int nValue ) 	
	{
		PlayerPrefs.SetInt( strKey, nValue );
	}
	
	/// <summary>
	/// Sets the int wrapper key (secured).
	/// </summary>
	/// <param name="strKey">String key.</param>
	/// <param name="nValue">N value.</param>
	public static void SetIntSecure( string strKey, int nValue ) 	
	{
		SecurePrefs.SetInt( strKey, nValue );
	}
	
	/// <summary>
	/// Gets the int.
	/// </summary>
	/// <returns>The int.</returns>
	/// <param name="strKey">String key.</param>
	/// <param name="nDefaultValue">N default value.</param>
	public static int GetInt( string strKey, int nDefaultValue = 0 )
	{
		return PlayerPrefs.GetInt( strKey, nDefaultValue);
	}
	
	/// <summary>
	/// Gets the int wrapper key (secured).
	/// </summary>
	/// <returns>The int.</returns>
	/// <param name="strKey">String key.</param>
	/// <param name="nDefaultValue">N default value.</param>
	public static int GetIntSecure( string strKey, int nDefaultValue = 0 )
	{
		return SecurePrefs.GetInt( strKey, nDefaultValue);
	}
	
	/// <summary>
	/// Sets the float.
	/// </summary>
	/// <param name="strKey">String key.</param>
	/// <param name="fValue">F value.</param>
	public static void SetFloat( string strKey, float fValue ) 	
	{
		PlayerPrefs.SetFloat( strKey, fValue );
	}
	
	/// <summary>
	/// Sets the float wrapper key (secured).
	/// </summary>
	/// <param name="strKey">String key.</param>
	/// <param name="fValue">F value.</param>
	public static void SetFloatSecure( string strKey, float fValue ) 	
	{
		SecurePrefs.SetFloat( strKey, fValue );
	}
	
	/// <summary>
	/// Gets the float.
	/// </summary>
	/// <returns>The float.</returns>
	/// <param name="strKey">String key.</param>
	/// <param name="fDefaultValue">F default value.</param>
	public static float GetFloat( string strKey, float fDefaultValue = 0.0f )
	{
		return PlayerPrefs.GetFloat( strKey, fDefaultValue );
	}
	
	/// <summary>
	/// Gets the float wrapper key (secured).
	/// </summary>
	/// <returns>The float.</returns>
	/// <param name="strKey">String key.</param>
	/// <param name="fDefaultValue">F default value.</param>
	public static float GetFloatSecure( string strKey, float fDefaultValue = 0.0f )
	{
		return SecurePrefs.GetFloat( strKey, fDefaultValue );
	}
	
	/// <summary>
	/// Sets the string.
	/// </summary>
	/// <param name="strKey">String key.</param>
	/// <param name="strValue">String value.</param>
	public static void SetString( string strKey, string strValue )
	{
		PlayerPrefs.SetString( strKey, strValue );
	}
	
	/// <summary>
	/// Sets the string wrapper key (secured).
	/// </summary>
	/// <param name="strKey">String key.</param>
	/// <param name="strValue">String value.</param>
	public static void SetStringSecure( string strKey, string strValue )
	{
		SecurePrefs.SetString( strKey, strValue );
	}
	
	/// <summary>
	/// Gets the string.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="strKey">String key.</param>
	/// <param name="strDefaultValue">String default value.</param>
	public static string GetString( string strKey, string strDefaultValue = "" )
	{
		return PlayerPrefs.GetString( strKey, strDefaultValue );
	}
	
	/// <summary>
	/// Gets the string wrapper key (secured).
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="strKey">String key.</param>
	/// <param name="strDefaultValue">String default value.</param>
	public static string GetStringSecure( string strKey, string strDefaultValue = "" )
	{
		return SecurePrefs.GetString( strKey, strDefaultValue );
	}
	
	#endregion
	
	#region Encryption
	
	/// <summary>
	/// Encrypt the specified strDecrypted.
	/// </summary>
	/// <param name="strDecrypted">String decrypted.</param>
	public static string Encrypt(string strDecrypted)
	{
		if(strDecrypted != string.Empty)
		{
			byte[] tBytesDecrypted = Util.GetBytes(strDecrypted);
			EncryptDecrypt(tBytesDecrypted, m_tByteKey);
			return System.BitConverter.ToString(tBytesDecrypted);
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Decrypt the specified strEncrypted.
	/// </summary>
	/// <param name="strEncrypted">String encrypted.</param>
	public static string Decrypt(string strEncrypted)
	{
		if(strEncrypted != string.Empty)
		{
			int nLength = (strEncrypted.Length + 1) / 3;
			
			byte[] tBytesEncrypted = new byte[nLength];
			
			for(int i = 0; i < nLength; i++)
			{
				tBytesEncrypted[i] = System.Convert.ToByte(strEncrypted.Substring((3 * i), 2), 16);
			}
			
			EncryptDecrypt(tBytesEncrypted, m_tByteKey);
			return Util.GetString(tBytesEncrypted);
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Encrypts the decrypt.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="key">Key.</param>
	public static void EncryptDecrypt( byte [] data, byte [] key )
    {
        if (data == null)
            throw new ArgumentNullException("data");
        if (key == null)
            throw new ArgumentNullException("key");
        if (key.Length == 0)
            throw new ArgumentOutOfRangeException("key cannot be empty");
         
        int i = 0;
        for (int j = 0 ; j < data.Length ; ++j)
        {
            data[j] = (byte)(data[j] ^ key[i]);
            ++i;
            if (i >= key.Length)
                i = 0;
        }
    }
	
	//
	// private methods
	//
	
	/// <summary>
	/// Log the specified strLog.
	/// </summary>
	/// <param name="strLog">String log.</param>
	[Conditional("ENABLE_LOGS")]
	private static void Log(string strLog)
	{
	}
	
	#endregion
	
	/// <summary>
	/// Secure prefs wrapper class.
	/// </summary>
	public static class SecurePrefs
	{
    	/// <summary>
		/// The S_ prefs.
		/// </summary>
		private static GetKeyDelegate[] s_GetPrefs;
		
		/// <summary>
		/// The S_ set prefs.
		/// </summary>
    	private static SetKeyDelegate[] s_SetPrefs;
    	
    	//
    	// metody statyczne
    	//
    	
		/// <summary>
		/// Initializes the <see cref="PlayerPrefsWrapper+SecurePrefs"/> class.
		/// </summary>
    	static SecurePrefs()
    	{
			s_GetPrefs = new GetKeyDelegate[3];
			s_GetPrefs[(int)KeyType.String] = (name, defaultValue) => { return PlayerPrefsWrapper.GetString(name, defaultValue); };
			s_GetPrefs[(int)KeyType.Int] = (name, defaultValue) => { return defaultValue != string.Empty ? PlayerPrefsWrapper.GetInt(name, int.Parse(defaultValue)) : PlayerPrefsWrapper.GetInt(name, 0); };
			s_GetPrefs[(int)KeyType.Float] = (name, defaultValue) => { return defaultValue != string.Empty ? PlayerPrefsWrapper.GetFloat(name, float.Parse(defaultValue)) : PlayerPrefsWrapper.GetFloat(name, 0f);};
			
			s_SetPrefs = new SetKeyDelegate[3];
			s_SetPrefs[(int)KeyType.String] = (name, value) => { PlayerPrefsWrapper.SetString(name, value); return value; };
			s_SetPrefs[(int)KeyType.Int] = (name, value) => { int value1 = int.Parse(value); PlayerPrefsWrapper.SetInt(name, value1); return value1; };
			s_SetPrefs[(int)KeyType.Float] = (name, value) => { float value1 = float.Parse(value); PlayerPrefsWrapper.SetFloat(name, float.Parse(value)); return value1; };
		}
		
		#region HasKey/DeleteKey
		
		/// <summary>
		/// Checks the has key.
		/// </summary>
		/// <returns><c>true</c>, if key has, <c>false</c> otherwise.</returns>
		/// <param name="name">Name.</param>
		public static bool HasKey( string name )
		{
			return PlayerPrefsWrapper.HasKey( PlayerPrefsWrapper.Encrypt( name ));
		}
		
		/// <summary>
		/// Checks the has key.
		/// </summary>
		/// <returns><c>true</c>, if key has, <c>false</c> otherwise.</returns>
		/// <param name="name">Name.</param>
		/// <param name="allowUncrypted">allowUncrypted.</param>
		public static bool HasKey( string name, bool allowUncrypted )
		{
			string strName = PlayerPrefsWrapper.Encrypt( name );
			
			if(PlayerPrefsWrapper.HasKey( strName ) == true)
			{
				return true;
			}
			
			return allowUncrypted && PlayerPrefsWrapper.HasKey( name );
		}

		/// <summary>
		/// Deletes the key.
		/// </summary>
		/// <param name="name">Name.</param>
		public static void DeleteKey( string name )
		{
			DeleteKey(name, true);
		}
		
		/// <summary>
		/// Deletes the key.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="allowUncrypted">allowUncrypted.</param>
		public static void DeleteKey( string name, bool allowUncrypted ) 	
		{
			string strName = PlayerPrefsWrapper.Encrypt( name );
			
			if ( PlayerPrefsWrapper.HasKey( strName ) == true )
			{
				PlayerPrefsWrapper.DeleteKey( strName );
			}
			
			if(allowUncrypted && PlayerPrefsWrapper.HasKey( name ))
			{
				PlayerPrefsWrapper.DeleteKey( name );
			}
		}
		
		#endregion
		
		#region Getters and Setters
		
		
		/// <summary>
		/// Sets the int.
		/// </summary>
		/// <param name="name">Key name.</param>
		/// <param name="value">Key value.</param>
		public static void SetInt( string name, int value )
		{
			SetString( name, value.ToString(), KeyType.Int );
		}
		
		/// <summary>
		/// Gets the int.
		/// </summary>
		/// <returns>The int.</returns>
		/// <param name="name">Key name.</param>
		/// <param name="defaultValue">Key default value.</param>
		public static int GetInt( string name, int defaultValue)
		{
			try
			{
				return Int32.Parse( GetString( name, defaultValue.ToString(), KeyType.Int ) );
			}
			catch( Exception e )
			{
				UnityEngine.Debug.LogError( "PlayerPrefsWrapper -> nie udalo sie sparsowac klucza = " + name + "\n" + e.Message );
				return defaultValue;
			}
		}
		
		/// <summary>
		/// Sets the float.
		/// </summary>
		/// <param name="name">Key name.</param>
		/// <param name="value">Key value.</param>
		public static void SetFloat( string name, float value )
		{
			SetString( name, value.ToString(), KeyType.Float );
		}
		
		/// <summary>
		/// Gets the float.
		/// </summary>
		/// <returns>The float.</returns>
		/// <param name="name">Key name.</param>
		/// <param name="defaultValue">Key default value.</param>
		public static float GetFloat( string name, float defaultValue )
		{
			try
			{
				return float.Parse( GetString( name, defaultValue.ToString(), KeyType.Float ) );
			}
			catch( Exception e )
			{
				UnityEngine.Debug.LogError( "PlayerPrefsWrapper -> nie udalo sie sparsowac klucza = " + name + "\n" + e.Message );
				return defaultValue;
			}
		}
		
		/// <summary>
		/// Sets the string.
		/// </summary>
		/// <param name="name">Key name.</param>
		/// <param name="value">Key value.</param>
		public static void SetString( string name, string value )
		{
			SetString( name, value, KeyType.String );
		}
		
		/// <summary>
		/// Gets the string.
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="name">Key name.</param>
		/// <param name="defaultValue">Key default value.</param>
		public static string GetString( string name, string defaultValue )
		{
			return GetString( name, defaultValue, KeyType.String );
		}
		
		#endregion
		
		//
		// Enum and delegates
		//
		
		/// <summary>
		/// The get key delegate
		/// </summary>
		private delegate object GetKeyDelegate( string name, string defaultValue );
		
		/// <summary>
		/// The set key delegate
		/// </summary>
		private delegate object SetKeyDelegate( string name, string value );
		
		/// <summary>
		/// Key type
		/// </summary>
		public enum KeyType { Float = 0, Int = 1, String = 2 }
		
		#region Other methods
		
		/// <summary>
		/// Froms the encrypted to unencrypted.
		/// </summary>
		/// <returns>The encrypted to unencrypted.</returns>
		/// <param name="name">Name.</param>
		/// <param name="type">Type.</param>
		public static object FromEncryptedToUnencrypted( string name, KeyType type  )
		{
			if(HasKey(name) == true)
			{
				string value = GetString( name, string.Empty, type );
				object returnValue = s_SetPrefs[(int)type].Invoke( name, value );
				DeleteKey( name, false );
				return returnValue;
			}
			
			return null;
		}
		
		/// <summary>
		/// Froms the unencrypred to encrypted.
		/// </summary>
		/// <returns>The unencrypred to encrypted.</returns>
		/// <param name="name">Name.</param>
		/// <param name="type">Type.</param>
		public static object FromUnencrypredToEncrypted(string name, KeyType type)
		{
			if(PlayerPrefsWrapper.HasKey(name) == true)
			{
				object value = s_GetPrefs[(int)type].Invoke( name, string.Empty );
				PlayerPrefsWrapper.DeleteKey( name );
				SetString( name, value.ToString(), type );
				return value;
			}
			
			return null;
		}
		
		//
		// private methods
		//
		
		/// <summary>
		/// Sets the string.
		/// </summary>
		/// <param name="name">Key name.</param>
		/// <param name="value">Key value.</param>
		/// <param name="type">Key type.</param>
		private static void SetString( string name, string value, KeyType type )
		{
			string sName    = PlayerPrefsWrapper.Encrypt( name );
			string sValue   = PlayerPrefsWrapper.Encrypt( value );
			
			PlayerPrefsWrapper.SetString( sName, sValue );
		}
		
		/// <summary>
		/// Gets the string.
		/// </summary>
		/// <returns>The string.</returns>
		/// <param name="name">Key name.</param>
		/// <param name="defaultValue">Key default value.</param>
		/// <param name="type">Key type.</param>
		private static string GetString( string name, string defaultValue, KeyType type )
		{
			string sName   = PlayerPrefsWrapper.Encrypt( name );
			
			if(PlayerPrefsWrapper.HasKey( sName ) == true)
			{	
				string sValue = PlayerPrefsWrapper.GetString( sName, string.Empty );
				string value  = PlayerPrefsWrapper.Decrypt( sValue );
				
				return value;
			}

			return defaultValue;
		}
		
		#endregion
	}
}
