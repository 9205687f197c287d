using UnityEngine;

/// <summary>
/// Title texture.
/// </summary>
public class TitleTexture : MonoBehaviour {

	/// <summary>
	/// The tex android.
	/// </summary>
	public Texture2D texAndroid;
	
 	/// <summary>
	/// The title.
	/// </summary>
	public GUITexture Title;
	/// <summary>
	/// The splash texture.
	/// </summary>
	public Texture splashTexture;
	/// <summary>
	/// The instance.
	/// </summary>
	public static TitleTexture instance;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		instance = this;
		
		GameObject.DontDestroyOnLoad(this);
	}
}
