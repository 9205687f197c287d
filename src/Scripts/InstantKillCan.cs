/*
 * Implements a can variant that ignores text and ball speed-ups. It walks kinematically and is
 * handed to physics when a fast enough ball hits it while visible, or when slow motion starts. The
 * overrides replace CharCan's hit and leave-screen handling with static events of this type. Those
 * events hide CharCan's own events, so the CharCan events are never raised for these cans.
 */
using UnityEngine;

public class InstantKillCan : CharCan
{
	// EVENTS.
	public new static event System.Action<InstantKillCan, Ball> EventHitByBall;
	public new static event System.Action<InstantKillCan> EventLeftScreen;

	/// <summary>
	/// This override never calls the base method, so there is no flag drop, no text change, and no
	/// repeat event during slow motion. The event fires only on the first qualifying hit. The hit
	/// sounds still play on every qualifying hit.
	/// </summary>
	protected override void EvHitByBall( Collision coCollision )
	{
		if ( coCollision.rigidbody.velocity.sqrMagnitude >= _MinBallVelocityToHit && Visible )
		{
			if ( !m_bHitByBall )
			{
				// This releases the can to the physics engine so the ball's impact can knock it
				// off its path. CheckLeftScreen then switches from its x-distance test to its
				// falling test.
				m_CORigidbody.isKinematic = false;
				m_bHitByBall = true;
				Ball coBall = coCollision.gameObject.GetComponent<Ball>();
				coBall.NumHitCans++;

				if ( EventHitByBall != null )
				{
					EventHitByBall( this, coBall );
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

	protected override void EvLeftScreen()
	{
		SetActive( false );

		if ( EventLeftScreen != null )
		{
			EventLeftScreen( this );
		}
	}
	
	// Do not set text.
	public override void SetText( string strText )
	{
	}

	/// <summary>
	/// While the can is still walking (kinematic), it leaves 2 units past its target along x. For
	/// example, moving from x=-10 to x=10, it leaves once x &gt; 12. After a hit, it leaves when it
	/// falls below y=-14.
	/// </summary>
	protected override void CheckLeftScreen()
	{
		if ( m_CORigidbody.isKinematic )
		{
			if ( m_vMoveTo.x > m_vMoveFrom.x )
			{
				if ( m_COTransform.position.x > m_vMoveTo.x + 2 )
				{
					EvLeftScreen();
				}
			}
			else
			{
				if ( m_COTransform.position.x < m_vMoveTo.x - 2 )
				{
					EvLeftScreen();
				}
			}
		}
		else
		{
			if ( m_COTransform.position.y < -14f )
			{
				EvLeftScreen();
			}
		}
	}


	public override void StartMoving( Vector3 vFrom, Vector3 vTo, float fVelocity, int nShelfIndex, string strText, int nPoints )
	{
		// Leftover velocity from a previous knocked-over run is cleared while the body is still
		// dynamic. The body is then made kinematic again.
		if ( !m_CORigidbody.isKinematic )
		{
			m_CORigidbody.velocity = Vector3.zero;
			m_CORigidbody.angularVelocity = Vector3.zero;
		}
		m_CORigidbody.isKinematic = true;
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

	// When slow motion is enabled.
	public void EvSlowMotionEnabled()
	{
		// Marking the can as hit makes the scare handlers ignore it. The can is then released to
		// physics and given a forward impulse of 3 along +z.
		m_bHitByBall = true;
		m_CORigidbody.isKinematic = false;
		m_CORigidbody.AddForce( Vector3.forward * 3, ForceMode.Impulse );
	}
}
