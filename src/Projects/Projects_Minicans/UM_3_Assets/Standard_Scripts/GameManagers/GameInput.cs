/*
 * Wraps Unity's Input touches and keys in static queries that return false while the shared
 * IsActive flag is off. Each Update turns touch phases into calls on an optional DialogManager and
 * into static events. On a touch-down the DialogManager gets the touch first, and EventTouchDown
 * is raised only when the manager does not consume it; on release and while held, both the manager
 * and the events are notified. Update also measures unscaled real time between frames into
 * DeltaTimeNoScale, for code that must keep timing when Time.timeScale changes. Two accelerometer
 * helpers build and apply a calibration rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameInput : MonoBehaviour 
{
	/// <summary>
	/// Seconds, measured with Time.time, between a touch's Began phase and its release within which
	/// the release counts as a click. Pressed at 3.00 and released at 3.15 gives 0.15, which is a
	/// click; released at 3.25 gives 0.25, which is not.
	/// </summary>
	public const float	TIME_CLICK			= 0.19f;
	
	public DialogManager	_DialogManager;
	
	/// <summary>
	/// Static, so every instance and every static query share this one flag.
	/// </summary>
	private static bool	m_bIsActive			= true;
	private static float m_fDeltaTimeNoScale;
	private static float m_fTimeLastFrame;
	
	/// <summary>
	/// Time.time of each finger's last Began phase, keyed by fingerId. An entry is overwritten when
	/// the same fingerId begins again and is never removed.
	/// </summary>
	private Dictionary< int, float > 	m_vTimeButtonPressed = new Dictionary<int, float>();
	
	public static event System.Action<int>		EventTouchDown;
	public static event System.Action<int>		EventTouchUp;
	public static event System.Action<int>		EventTouchClicked;
	public static event System.Action<int>		EventTouchPressed;
	
	public static event System.Action			EventBtnBackPressed;
	
	public static bool IsActive 
	{ 
		get { return m_bIsActive; } 
		set { m_bIsActive = value; }
	}
	
	public static float DeltaTimeNoScale 
	{ 
		get { return m_fDeltaTimeNoScale; } 
		set { m_fDeltaTimeNoScale = value; }
	}
	
	void Awake()
	{
		Input.multiTouchEnabled = true;
		m_fTimeLastFrame		= Time.realtimeSinceStartup;
	}
	
	void Update()
	{
		// Computed before the IsActive check, so DeltaTimeNoScale stays current even while input
		// is blocked.
		m_fDeltaTimeNoScale = Time.realtimeSinceStartup - m_fTimeLastFrame;
		m_fTimeLastFrame 	= Time.realtimeSinceStartup;
		
		if( !m_bIsActive )
		{
			return;
		}
		
		// Escape goes to both the DialogManager and EventBtnBackPressed; neither one suppresses
		// the other.
		if( GetKeyDown( KeyCode.Escape ) )
		{
			if( _DialogManager )
			{
				_DialogManager.EvKeyBackPressed();
			}
			
			if( EventBtnBackPressed != null )
			{
				EventBtnBackPressed();
			}
		}
		
		for( int nI = 0; nI < Input.touchCount; nI++ )
		{
			if( GetTouchDownByIndex( nI ) )
			{
				// Recorded before dispatch so the matching release, in a later frame, can be timed
				// against it.
				SetTouchPressedTime( GetTouchID( nI ), Time.time );
				
				// A true return from EvMouseButtonDown means the dialog took the touch, and
				// EventTouchDown is then skipped.
				if( !_DialogManager || !_DialogManager.EvMouseButtonDown( GetTouchID( nI ), GetTouchPositionByIndex( nI ) ) )
				{
					if( EventTouchDown != null )
					{
						EventTouchDown( GetTouchID( nI ) );
					}
				}
			}
			else if( GetTouchUpByIndex( nI  ) )
			{
				// A release with no recorded press gets 0 from GetTouchPressedTime, so it counts
				// as a click only within the first 0.19 s of game time.
				bool	bIsClick = ( Time.time - GetTouchPressedTime( GetTouchID( nI ) ) <= TIME_CLICK );
				
				if( _DialogManager )
				{
					_DialogManager.EvMouseButtonUp( GetTouchID( nI ), GetTouchPositionByIndex( nI ), bIsClick );
				}
				
				// The click is raised before EventTouchUp for the same release.
				if( EventTouchClicked != null && bIsClick )
				{
					EventTouchClicked( GetTouchID( nI ) );
				}
				
				if( EventTouchUp != null )
				{
					EventTouchUp( GetTouchID( nI ) );
				}
			}
			else if( GetTouchPressedByIndex( nI ) )
			{
				if( _DialogManager )
				{
					_DialogManager.EvMouseButton( GetTouchID( nI ), GetTouchPositionByIndex( nI ) );
				}
				
				if( EventTouchPressed != null )
				{
					EventTouchPressed( GetTouchID( nI ) );
				}
			}
		}				
	}
	
	/// <summary>
	/// Resets the frame stamp so the first Update after a pause does not report the whole paused
	/// span as one frame's delta.
	/// </summary>
	private void OnApplicationPause( bool bPause )
	{
		m_fTimeLastFrame = Time.realtimeSinceStartup;	
	}
	
	/// <summary>
	/// Falls back to Input.mousePosition when no current touch has the fingerId nID. Unlike the
	/// button queries, it ignores IsActive.
	/// </summary>
	public static Vector3 GetPosition( int nID )
	{
		for( int nI = 0; nI < Input.touchCount; nI++ )
		{
			if( GetTouchID( nI ) == nID )
			{
				return GetTouchPositionByIndex( nI );	
			}
		}
		
		return Input.mousePosition;
	}
	
	/// <summary>
	/// nID is a fingerId, not an index. This query and the two below scan the touches directly, so
	/// an absent ID returns false without the warning that GetTouchIndex logs.
	/// </summary>
	public static bool GetMouseButtonDown( int nID )
	{
		if( m_bIsActive )
		{
			for( int nI = 0; nI < Input.touchCount; nI++ )
			{
				if( GetTouchID( nI ) == nID )
				{
					return GetTouchDownByIndex( nI );
				}
			}
			
			return false;
		}
		
		return false;
	}
	
	public static bool GetMouseButton( int nID )
	{
		if( m_bIsActive )
		{
			for( int nI = 0; nI < Input.touchCount; nI++ )
			{
				if( GetTouchID( nI ) == nID )
				{
					return GetTouchPressedByIndex( nI );
				}
			}
			
			return false;
		}
		
		return false;
	}
	
	public static bool GetMouseButtonUp( int nID )
	{
		if( m_bIsActive )
		{
			for( int nI = 0; nI < Input.touchCount; nI++ )
			{
				if( GetTouchID( nI ) == nID )
				{
					return GetTouchUpByIndex( nI );
				}
			}
			
			return false;
		}
		
		return false;
	}
	
	public static bool GetKeyUp( KeyCode key )
	{
		return m_bIsActive && Input.GetKeyUp( key );
	}
	
	public static bool GetKeyDown( KeyCode key )
	{
		return m_bIsActive && Input.GetKeyDown( key );
	}
	
	public static bool GetKey( KeyCode key )
	{
		return m_bIsActive && Input.GetKey( key );
	}
	
	/// <summary>
	/// Takes a touch index, not a fingerId as Moved does, and the index must be below
	/// Input.touchCount.
	/// </summary>
	public static Vector3 DeltaPosition( int nIndex )
	{
		return Input.GetTouch( nIndex ).deltaPosition;
	}
	
	public static bool Moved( int nID )
	{
		return GetTouchPhaseByID( nID, TouchPhase.Moved );
	}
	
	private void SetTouchPressedTime( int nTouchID, float fTime )
	{
		if( m_vTimeButtonPressed.ContainsKey( nTouchID ) )
		{
			m_vTimeButtonPressed[ nTouchID ] = fTime;
		}
		else
		{
			m_vTimeButtonPressed.Add( nTouchID, fTime );
		}
	}
	
	/// <summary>
	/// Returns 0 and logs a warning when the fingerId has no recorded press.
	/// </summary>
	private float GetTouchPressedTime( int nTouchID )
	{
		if( m_vTimeButtonPressed.ContainsKey( nTouchID ) )
		{
			return m_vTimeButtonPressed[ nTouchID ];
		}
		
		Debug.Log( "Warning : TouchID = " + nTouchID + " not registered" );
		return 0;
	}
	
	/// <summary>
	/// The ByIndex queries do no bounds check, so nTouchIndex must be between 0 and
	/// Input.touchCount - 1.
	/// </summary>
	public static bool GetTouchDownByIndex( int nTouchIndex )
	{
		return Input.touches[ nTouchIndex ].phase == TouchPhase.Began;
	}
	
	public static bool GetTouchDownByID( int nTouchID )
	{
		int nIndex = GetTouchIndex( nTouchID );
		
		if( nIndex != -1 )
		{
			return Input.touches[ nIndex ].phase == TouchPhase.Began;
		}
		
		return false;
	}
	
	/// <summary>
	/// Held means Moved or Stationary; Began, Ended and Canceled frames do not count.
	/// </summary>
	public static bool GetTouchPressedByIndex( int nTouchIndex )
	{
		return 	Input.touches[ nTouchIndex ].phase == TouchPhase.Moved ||
				Input.touches[ nTouchIndex ].phase == TouchPhase.Stationary;
	}
	
	public static bool GetTouchPressedByID( int nTouchID )
	{
		int nIndex = GetTouchIndex( nTouchID );
		
		if( nIndex != -1 )
		{
			return 	Input.touches[ nIndex ].phase == TouchPhase.Moved || 
					Input.touches[ nIndex ].phase == TouchPhase.Stationary;
		}
		
		return false;
	}
	
	/// <summary>
	/// Canceled counts as a release, so a touch the system interrupts still produces up events and
	/// possibly a click.
	/// </summary>
	public static bool GetTouchUpByIndex( int nTouchIndex )
	{
		return 	Input.touches[ nTouchIndex ].phase == TouchPhase.Ended || 
				Input.touches[ nTouchIndex ].phase == TouchPhase.Canceled;
	}
	
	public static bool GetTouchUpByID( int nTouchID )
	{
 		int nIndex = GetTouchIndex( nTouchID );
		
		if( nIndex != -1 )
		{	
			return 	Input.touches[ nIndex ].phase == TouchPhase.Ended || 
					Input.touches[ nIndex ].phase == TouchPhase.Canceled;
		}
		
		return false;
	}
	
	public static bool GetTouchPhaseByIndex( int nTouchIndex, TouchPhase cPase )
	{
		return Input.touches[ nTouchIndex ].phase == cPase;
	}
	
	public static bool GetTouchPhaseByID( int nTouchID,  TouchPhase cPase )
	{
 		int nIndex = GetTouchIndex( nTouchID );
		
		if( nIndex != -1 )
		{
			return Input.touches[ nIndex ].phase == cPase;
		}
		
		return false;
	}
	
	public static Vector3 GetTouchPositionByIndex( int nTouchIndex )
	{
		return Input.touches[ nTouchIndex ].position;
	}
	
	/// <summary>
	/// Returns Vector2.zero, converted to a zero Vector3, when the ID is absent.
	/// </summary>
	public static Vector3 GetTouchPositionByID( int nTouchID )
	{
 		int nIndex = GetTouchIndex( nTouchID );
 		
		if( nIndex != -1 )
		{
			return Input.touches[ nIndex ].position;
		}
		
		return Vector2.zero;
	}
	
	public static int GetTouchID( int nTouchIndex )
	{
		return Input.touches[ nTouchIndex ].fingerId;
	}
	
	/// <summary>
	/// Scans the current touches in order. When none has the fingerId it logs and returns -1, which
	/// each ByID query checks before indexing.
	/// </summary>
	public static int GetTouchIndex( int nTouchID )
	{
		for( int nI = 0; nI < Input.touchCount; nI++ )
		{
			if( Input.touches[ nI ].fingerId == nTouchID )
			{
				return nI;
			}
		}

		Debug.Log( "Warning : TouchID = " + nTouchID + " not registered" );
		return -1;
	}
	
    /// <summary>
    /// Returns the inverse of the rotation that takes (0,0,-1) to the current acceleration reading.
    /// FixAcceleration applied to that same reading therefore yields a vector along (0,0,-1), and a
    /// reading of exactly (0,0,-1) gives the identity.
    /// </summary>
    public static Quaternion CalibrateAccelerometer() 
	{
        Quaternion    accelerometerRotation = Quaternion.FromToRotation( new Vector3( 0, 0, -1 ), Input.acceleration );
        return Quaternion.Inverse( accelerometerRotation );
    }
 
    public static Vector3 FixAcceleration( Vector3 acceleration, Quaternion calibrationQuaternion ) 
	{
        return calibrationQuaternion * acceleration;
    }
}
