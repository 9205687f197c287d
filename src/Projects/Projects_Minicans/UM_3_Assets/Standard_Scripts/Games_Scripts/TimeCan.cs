/*
 * A bonus can that Activate shows and animates kinematically until a ball hits it, after which
 * physics launches it. It is hidden, returned to its start position and reported through
 * EventCanDeactivated 3 s after falling below y -14, or 5 s after EvEndAnimation. Game over only
 * disables its collider, while restart hides it at once.
 */
using UnityEngine;
using System.Collections;

public class TimeCan : MonoBehaviour
{
	public float	_HitForceFactor;
	public float	_HitRotationFactor;
	public Collider	_Collider;
	
	public TrailRenderer _Trail;
	public AudioClip	_ClipActive;
	public AudioClip	_ClipHitByBall;
	
	public int			_ExtraSeconds = 5;
	public float		_ClipActiveVolume = 1;
	public float		_ClipActivePitch = 1;
	public float		_ClipHitByBallVolume = 1;
	public float		_ClipHitByBallPitch = 1;
	
	public Transform	_Root;
	public AudioSource	_AudioSource;
	
	private bool		m_bIsActive;
	private bool		m_bHitByBall;
	private Vector3		m_vInitPos;
	private Transform	m_COTransform;
	
	public static event System.Action<TimeCan> EventHitByBall;
	public static event System.Action<TimeCan> EventCanDeactivated;
	
	public bool IsActive { get { return m_bIsActive; } }
	
	void Awake()
	{
		CanHitManager.EventGameOver			+= EvGameOver;
		DialogStagePanel.EventYesRestartPressed	+= EvRestartGame;
		
		m_COTransform	= transform;
		m_vInitPos		= m_COTransform.position;
		// Update, which watches for the fall, runs only between Activate and deactivation.
		enabled			= false;
		
		// Deactivates the GameObject, but the handlers added above stay subscribed until
		// OnDestroy.
		SetActive( false );
	}
	
	void OnDestroy()
	{
		CanHitManager.EventGameOver			-= EvGameOver;
		DialogStagePanel.EventYesRestartPressed	-= EvRestartGame;
	}
	
	void OnCollisionEnter( Collision collision )
	{
		if( collision.gameObject.CompareTag( "ball" ) )
		{
			EvHitByBall( collision.gameObject.transform.position );
		}
	}
	
	public void Activate()
	{
		_Collider.enabled = true;
		
		GetComponent<Animation>().enabled = true;
		GetComponent<Animation>().Play();
		
		GetComponent<Rigidbody>().useGravity = false;	
		GetComponent<Rigidbody>().isKinematic = true;
		
		_AudioSource.clip = _ClipActive;
		
		SetActive( true );
		m_bHitByBall = false;
				
		enabled = true;
		
		PlaySound( _ClipActive, _ClipActiveVolume, _ClipActivePitch );
	}
	
	public void EvEndAnimation()
	{
		StartCoroutine( DelayDisabled( 5 ) );
	}
	
	private void EvGameOver()
	{
		_Collider.enabled = false;	
	}
	
	private void EvHitByBall( Vector3 vCollisionPos )
	{
		// Only the first ball hit launches the can and raises EventHitByBall; the hit sound plays
		// on every hit.
		if( !m_bHitByBall )
		{
			GetComponent<Animation>().enabled = false;
			
			Rigidbody	currentRigidbody = GetComponent<Rigidbody>();
			
			currentRigidbody.useGravity = true;	
			currentRigidbody.isKinematic = false;
			
			// Uses only the sideways offset from the ball plus a fixed forward part. A can at x 2
			// hit by a ball at x 1.5 with a factor of 10 gets velocity (5, 0, 10).
			currentRigidbody.velocity = ( ( m_COTransform.position - vCollisionPos ).x * Vector3.right + Vector3.forward ) * _HitForceFactor;
			currentRigidbody.angularVelocity = Random.onUnitSphere * _HitRotationFactor;
		
			if( EventHitByBall != null )
			{
				EventHitByBall( this );
			}		
			
			m_bHitByBall = true;
		}
		
		PlaySound( _ClipHitByBall, _ClipHitByBallVolume, _ClipHitByBallPitch );
	}
	
	private void EvRestartGame()
	{
		enabled = false;	
		SetActive( false );
	}
	
	private void Update()
	{
		if( m_COTransform.position.y < -14 )
		{
			EvLeftScreen();
		}
	}
	
	public void SetActive( bool bActive )
	{
		gameObject.SetActive( bActive );
		m_bIsActive = bActive;
		
		if( !m_bIsActive )
		{
			// Restores the position captured in Awake, so the next Activate starts from the same
			// place.
			m_COTransform.position = m_vInitPos;	
		}
	}
	
	private void EvLeftScreen()
	{
		// Disabled first so Update does not start another delayed coroutine every frame while the
		// can is below the threshold.
		enabled = false;
		
		StartCoroutine( DelayDisabled( 3 ) );
	}
	
	private IEnumerator DelayDisabled( float fDelay )
	{
		yield return new WaitForSeconds( fDelay );
			
		enabled = false;	
		SetActive( false );
		
		if( EventCanDeactivated != null )
		{
			EventCanDeactivated( this );
		}
	}
	
	private void PlaySound( AudioClip coClip, float fVolume, float fPitch )
	{
		_AudioSource.clip	= coClip;
		_AudioSource.volume	= fVolume;
		_AudioSource.pitch 	= fPitch;
	
		_AudioSource.Play();
	}
}
