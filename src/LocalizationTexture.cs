/*
 * Swaps the main texture of this object's material for the texture row selected by _TextID
 * whenever the language changes. It subscribes to the manager's static event in Awake, detaches in
 * OnDestroy, and sets the first texture in Start.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class LocalizationTexture : MonoBehaviour 
{
	public string _TextID;
	
	private Material m_COMaterial;
	
	//-------------------------------------------------------------------------
	private void Awake ()
	{
		// Renderer.material gives this object its own material instance, so the swap leaves other
		// objects that share the material untouched.
		m_COMaterial = GetComponent<Renderer>().material;

		LocalizationManager.EventNewLanguageLoaded += EvNewLanguageLoaded;
	}

	//-------------------------------------------------------------------------
	private void OnDestroy()
	{
		LocalizationManager.EventNewLanguageLoaded -= EvNewLanguageLoaded;
	}

	//-------------------------------------------------------------------------
	private void Start()
	{
		UpdateText();
	}

	//-------------------------------------------------------------------------
	private void EvNewLanguageLoaded(LocalizationManager.ELanguageID eLanguageID)
	{		
		UpdateText();
	}

	//-------------------------------------------------------------------------
	public virtual void UpdateText()
	{
		// Throws if _TextID has no texture row, because GetTextureText does not catch failed
		// lookups.
		m_COMaterial.SetTexture("_MainTex", TSingleton<LocalizationManager>.singleton.GetTextureText(_TextID));
	}
}
