/*
 * Keeps one MyAdManager: Awake destroys any later copy before it can overwrite instance, and Start
 * keeps the first one across scene loads.
 */
using UnityEngine;

public class MyAdManager : MonoBehaviour {
	public static MyAdManager instance;
	
	public bool iAdManagedToOpen;
	
	
	public bool InterstitialAllowed=false;
	
	void Awake()
	{
		
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		
	}
	// Use this for initialization
	void Start () {
		
		DontDestroyOnLoad(gameObject);
		
	}
}
