using UnityEngine;

public class MyAdManager : MonoBehaviour {
	public static MyAdManager instance;
	
	public bool iAdManagedToOpen;
	
	
	public bool InterstitialAllowed=false;
	
	void Awake()
	{
		
		instance = this;
		
	}
	// Use this for initialization
	void Start () {
		
		DontDestroyOnLoad(gameObject);
		
	}
}
