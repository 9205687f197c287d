using UnityEngine;

public class CharCan : MonoBehaviour
{
	// PUBLIC VARIABLES.
	public GameObject _Flag;
	public GameObject _FlagAfterHit;
	public GameObject _Shadow;
	public Transform _CanCollider;
	public CharCanObject _Object;
	public Transform _Root;
	public TextMesh _LeftText;
	public TextMesh _RightText;
	public ScareArea _ScareAreaFront;
	public ScareArea _ScareAreaBack;
	public AudioSource _CanHitByBall;
	public AudioClip[] _HitClips;
	public AudioClip[] _SlowMotionHitClips;
	public Renderer _BodyRenderer;
	public Material[] _BodyMaterials;
	public bool _DropFlagAfterHit = true;
	// The time to see if the legs of the can are on the shelf.
	public float _TimeRaycastLegsOnTheShelf = 1;
	// Random angular velocity for the flag when thrown away.
	public float _FlagRandAngularVelocity = 0.1f;
	// Extra velocity when scaring it and the can gets back
	public float _ScareBackExtraVelocity = 1;
	// Total time while the can goes faster.
	public float _ScareBackTime = 2;
	// The min velocity for the ball to hit the can.
	public float _MinBallVelocityToHit = 1000;

	public float _TimeTurning = 0.5f;
	public float _HitVolume = 0.3f;
	public float _HitPich = 1.6f;
	public float _SlowHitVolume = 0.3f;
	public float _SlowHitPich = 1.6f;

	// PROTECTED VARIABLES.
	protected bool m_bVisible;
	// Flag used to evaluated if the can was hit by the ball.
	protected bool m_bHitByBall;
	// Flag used to know if the can hits the shelf.
	protected bool m_bOnTheShelf;
	// Flag used to know if the legs of the can hits the shelf.
	protected bool m_bLegsOnTheShelf = true;
	protected bool m_bPlayedGleba;
	// The state of the can.
	protected EState m_eState;
	// Index of the shelf where the can is.
	protected int m_nShelfIndex;
	// Number of points for this can.
	protected int m_nPoints;
	// The timer for the Scare State.
	protected float m_fTimerScared;
	// Initial speed to move.
	protected float m_fInitVelocity;
	protected float m_fTimerTurning;
	protected float m_fTimerLegsOnTheShelf;
	// Start position of the can.
	protected Vector3 m_vMoveFrom;
	// Move to position of the can.
	protected Vector3 m_vMoveTo;
	// Direction vector to move.
	protected Vector3 m_vDir;
	protected Vector3 m_vShadowInitScale;
	protected Quaternion m_vStartTurning;
	protected Quaternion m_vEndTurning;
	protected Rigidbody m_CORigidbody;
	protected Transform m_COTransform;
	protected Transform m_COShadowTransform;
	protected GameObject m_GOShadow;
	protected AudioSource m_COAudioSource;
	protected Collider m_COShelfCollider;

	// EVENTS.
	public static event System.Action<CharCan, Ball> EventHitByBall;
	public static event System.Action<CharCan> EventLeftScreen;

	// ENUMS.
	protected enum EState
	{
		RUNNING,
		TURNING
	}

	// GET/SETS.
	public bool HitByBall { get { return m_bHitByBall; } }
	public bool Visible { get { return m_bVisible; } }
	public char SavedChar { get { return _LeftText.text[ 0 ]; } }
	public int Points { get { return m_nPoints; } }
	public int ShelfIndex { get { return m_nShelfIndex; } }
	public Vector3 Position { get { return m_COTransform.position; } }

	// MONOBEHAVIOUR.
	private void Awake()
	{
		m_COAudioSource = GetComponent<AudioSource>();
		m_CORigidbody = GetComponent<Rigidbody>();
		m_COTransform = transform;

		// Texture.
		_BodyRenderer.material = _BodyMaterials[ Random.Range( 0, _BodyMaterials.Length ) ];
		// Set random mass.
		m_CORigidbody.mass = Random.Range( 6, 7.5f );
		// Avoid tuning of the can.
		m_CORigidbody.angularDrag = 0;
		// Reduce angular velocity.
		m_CORigidbody.maxAngularVelocity = 7;

		// Instantiate Shadow.
		m_GOShadow = Instantiate( _Shadow ) as GameObject;
		m_COShadowTransform = m_GOShadow.transform;
		m_vShadowInitScale = m_COShadowTransform.localScale;

		// Add Listeners.
		_Object.EventBecameInvisible += EvBecameInvisible;
		_Object.EventBecameVisible += EvBecameVisible;
		if ( _ScareAreaBack )
			_ScareAreaBack.EventScared += EvScaredBack;
		if ( _ScareAreaFront )
			_ScareAreaFront.EventScared += EvScaredFront;

		SetActive( false );
	}

	private void Update()
	{
		if ( m_bOnTheShelf )
		{
			m_fTimerLegsOnTheShelf += GameInput.DeltaTimeNoScale;
			if ( m_fTimerLegsOnTheShelf >= _TimeRaycastLegsOnTheShelf )
			{
				m_fTimerLegsOnTheShelf = 0;
				RaycastLegsAndShelf();
			}
		}

		switch ( m_eState )
		{
			case EState.RUNNING:
				UpdateRunning();
				break;
			case EState.TURNING:
				UpdateTurning();
				break;
		}
	}

	// PRIVATE METHODS.
	private void UpdateRunning()
	{
		// Only update movement if is on the shelf.
		if ( m_bLegsOnTheShelf || !Visible )
		{
			m_CORigidbody.MovePosition( m_COTransform.position + m_vDir * Time.deltaTime );
		}

		# region SetMaxVelocity

		if ( !m_CORigidbody.isKinematic )
		{
			if ( m_CORigidbody.velocity.magnitude > 25 )
			{
				m_CORigidbody.velocity = m_CORigidbody.velocity.normalized * 25;
			}
		}

		#endregion

		UpdateShadow();
		CheckLeftScreen();

		if ( m_fTimerScared > 0 )
		{
			m_fTimerScared -= Time.deltaTime;
			if ( m_fTimerScared <= 0 )
			{
				m_vDir = m_vDir.normalized * m_fInitVelocity;
			}
		}
	}

	private void UpdateTurning()
	{
		m_fTimerTurning += Time.deltaTime;
		if ( m_fTimerTurning >= _TimeTurning )
		{
			m_eState = EState.RUNNING;
			m_fTimerTurning = _TimeTurning;
		}
		float fTime = m_fTimerTurning / _TimeTurning;
		m_COTransform.localRotation = Quaternion.Slerp( m_vStartTurning, m_vEndTurning, fTime );
	}

	// PROTECTED METHODS.
	protected virtual void CheckLeftScreen()
	{
		if ( m_COTransform.position.y < -14f )
		{
			EvLeftScreen();
		}
	}

	protected void UpdateShadow()
	{
		if ( m_GOShadow.activeSelf )
		{

			// Position Shadow.
			Vector3 vShadowPos = transform.position;
			float fShadowFactor = Mathf.Clamp( 6.9f - vShadowPos.z, 0, 30 ) / 30;

			vShadowPos.x += fShadowFactor * 10;
			vShadowPos.z = 9.8f;
			m_COShadowTransform.position = vShadowPos;
			if ( m_COShadowTransform.position.y < -14f )
				m_GOShadow.SetActive( false );

			Vector3 vOrigin = transform.position;
			Vector3 vTo = transform.position + transform.up * 1;

			// Scale.
			m_COShadowTransform.localScale = Vector3.Lerp( m_vShadowInitScale, m_vShadowInitScale * 1.3f, fShadowFactor );

			vOrigin.z = 0;
			vTo.z = 0;
			Debug.DrawLine( vOrigin, vTo );
			Vector3 vDir = ( vTo - vOrigin ).normalized;
			// Rotation.
			float fRot = Mathf.Atan2( vDir.y, vDir.x ) * Mathf.Rad2Deg - 90;

			m_COShadowTransform.localRotation = Quaternion.AngleAxis( fRot, Vector3.forward );
		}
	}

	// EVENTS.
	private void EvBecameInvisible()
	{
		m_bVisible = false;
	}

	private void EvBecameVisible()
	{
		m_bVisible = true;
	}

	private void OnCollisionEnter( Collision collision )
	{
		string strTag = collision.gameObject.tag;

		if ( strTag == "ball" )
		{
			EvHitByBall( collision );
		}

		if ( strTag == "shelf" )
		{
			m_COShelfCollider = collision.collider;
			m_bOnTheShelf = true;
		}
	}


	private void OnCollisionExit( Collision collision )
	{
		if ( collision.collider.tag == "shelf" )
		{
			m_bOnTheShelf = false;
			m_COShelfCollider = null;
			m_bLegsOnTheShelf = false;
		}
	}

	/// Raycasts the legs on the shelf.
	protected void RaycastLegsAndShelf()
	{
		if ( m_COShelfCollider )
		{
			Ray coRay = new Ray( m_COTransform.position, m_COTransform.up * -1 );

			RaycastHit coHit;

			m_bLegsOnTheShelf = m_COShelfCollider.Raycast( coRay, out coHit, 1.4f );
		}
	}

	protected void EvScaredFront()
	{
		if ( m_bLegsOnTheShelf && !m_bHitByBall && m_eState == EState.RUNNING )
		{
			m_vDir = Quaternion.Euler( 0, 180, 0 ) * m_vDir;
			m_eState = EState.TURNING;
			m_vStartTurning = m_COTransform.localRotation;
			m_vEndTurning = m_vStartTurning * Quaternion.Euler( 0, 180, 0 );
			m_fTimerTurning = 0;
		}
	}

	/// Event called when the can is scared on back.
	protected void EvScaredBack()
	{
		if ( m_bLegsOnTheShelf && !m_bHitByBall && m_fTimerScared <= 0 && m_eState == EState.RUNNING )
		{
			m_vDir = m_vDir.normalized * ( m_fInitVelocity + _ScareBackExtraVelocity );
			m_fTimerScared = _ScareBackTime;
		}
	}

	protected virtual void EvLeftScreen()
	{
		SetActive( false );

		if ( EventLeftScreen != null )
		{
			EventLeftScreen( this );
		}
	}

	protected virtual void EvHitByBall( Collision coCollision )
	{
		// If ball velocity is high enough and the can is visible.
		if ( coCollision.rigidbody.velocity.sqrMagnitude >= _MinBallVelocityToHit && Visible )
		{
			if ( !m_bHitByBall || SlowMotion.singleton.Enabled )
			{
				Ball coBall = coCollision.gameObject.GetComponent<Ball>();
				coBall.NumHitCans++;

				if ( EventHitByBall != null )
				{
					EventHitByBall( this, coBall );
				}

				m_bHitByBall = true;

				// Change flag position.
				if ( _DropFlagAfterHit )
				{
					if ( _Flag.activeSelf )
					{
						GameObject goFlag = Instantiate( _FlagAfterHit, _Flag.transform.position, _Flag.transform.rotation ) as GameObject;
						TextMesh[] tTextMesh = goFlag.GetComponentsInChildren<TextMesh>();
						for ( int i = 0; i < tTextMesh.Length; i++ )
						{
							tTextMesh[ i ].text = _LeftText.text;
						}
						Rigidbody coBody = goFlag.GetComponent<Rigidbody>();
						coBody.velocity = m_CORigidbody.velocity;
						coBody.angularVelocity = Random.onUnitSphere * _FlagRandAngularVelocity;

						_Flag.SetActive( false );
					}
				}
				else
				{
					SetText( string.Empty );
				}
			}

			// Play can hit sound.
			if ( !_CanHitByBall.isPlaying )
			{
				_CanHitByBall.Play();
			}

			if ( !m_COAudioSource.isPlaying )
			{
				// Play normal hit.
				if ( !SlowMotion.singleton.Enabled )
				{
					m_COAudioSource.clip = _HitClips[ Random.Range( 0, _HitClips.Length ) ];
					m_COAudioSource.volume = _HitVolume;
					m_COAudioSource.pitch = _HitPich;
				}
				else
				{
					m_COAudioSource.clip = _SlowMotionHitClips[ Random.Range( 0, _SlowMotionHitClips.Length ) ];
					m_COAudioSource.volume = _SlowHitVolume;
					m_COAudioSource.pitch = _SlowHitPich;
				}
				m_COAudioSource.Play();
			}
		}
	}

	public void SetActive( bool bActive )
	{
		gameObject.SetActive( bActive );
		m_GOShadow.SetActive( bActive );
	}

	public virtual void SetText( string strText )
	{
		_LeftText.text = strText;
		_RightText.text = strText;
	}

	public void SetPointsAndText( int nPoints )
	{
		m_nPoints = nPoints;
		string strText = "+" + m_nPoints.ToString();
		_LeftText.text = strText;
		_RightText.text = strText;
	}

	/// Pushes the can away with an impulse.
	public void EvHitInstantKill( Vector3 vForce )
	{
		m_CORigidbody.AddForce( vForce, ForceMode.Impulse );
	}

	public virtual void StartMoving( Vector3 vFrom, Vector3 vTo, float fVelocity, int nShelfIndex, string strText, int nPoints )
	{
		SetText( strText );
		_Flag.SetActive( true );
		m_bLegsOnTheShelf = true;
		m_bPlayedGleba = false;
		m_bOnTheShelf = false;
		m_bHitByBall = false;
		m_nPoints = nPoints;
		m_nShelfIndex = nShelfIndex;
		m_vMoveFrom = vFrom;
		m_vMoveTo = vTo;
		m_fInitVelocity = fVelocity;

		m_fTimerScared = 0;
		m_fTimerLegsOnTheShelf = 0;

		m_CORigidbody.velocity = Vector3.zero;
		m_CORigidbody.angularVelocity = Vector3.zero;

		if ( vFrom.x > vTo.x )
		{
			_Root.localRotation = Quaternion.Euler( 0, 0, 0 );
			_CanCollider.localRotation = Quaternion.Euler( 0, 0, 0 );
		}
		else
		{
			_Root.localRotation = Quaternion.Euler( 0, -180, 0 );
			_CanCollider.localRotation = Quaternion.Euler( 0, -180, 0 );
		}

		m_COTransform.localRotation = Quaternion.identity;

		m_vDir = ( m_vMoveTo - m_vMoveFrom ).normalized * fVelocity;
		m_COTransform.position = m_vMoveFrom;
		SetActive( true );

		UpdateShadow();
	}
}
