/*
 * Keeps the first instance of each T that runs Awake as a static reference, readable through
 * singleton. Any later instance destroys its whole GameObject, and the reference is cleared when
 * the registered instance is destroyed.
 */
using UnityEngine;

public class TSingleton<T> : MonoBehaviour where T : class
{
	private static T ms_Singleton;
	
	public static T singleton {
		
		get {
			
			return TSingleton<T>.ms_Singleton;
			
		}
		
	}
	
	protected virtual void Awake()
	{
		if( TSingleton<T>.ms_Singleton == null )
		{
			TSingleton<T>.ms_Singleton = this as T;	
		}
		else
		{
			print( "Istnieje juz singleton typu " + TSingleton<T>.ms_Singleton.GetType().Name );	
			
			Destroy( gameObject );
		}
	}
	
	protected virtual void OnDestroy()
	{
		if( TSingleton<T>.ms_Singleton == this )
		{
			TSingleton<T>.ms_Singleton = null;
		}
	}
}
