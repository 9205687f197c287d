/*
 * Plays particle effects in response to static game events: hitting the correct can, completing
 * the string, and ball hits on instant-kill and time cans. Correct-can hits can overlap, so they
 * draw from a pool of FxData instances. The pool grows on demand, and an instance is reused once
 * none of its particle systems is alive. Each of the other effects is a single scene object that
 * is moved into place and replayed. OnDestroy removes the same four handlers that Awake adds.
 */
using UnityEngine;

public class FxManager : MonoBehaviour {

	// PUBLIC VARIABLES.
	public GameObject _FxStringCompleted;
	public GameObject _FxHitCorrectCan;
	public GameObject _FxHitInstantKill;
	public GameObject _FxHitTimeCan;
	public StringManager _StringManager;

	// PRIVATE VARIABLES.
	private Transform m_COTransform;

	// Fx.
	private ParticleSystem[] m_tFxStringCompleted;
	private ParticleEmitter[] m_tFxHitInstantKill;
	private ParticleEmitter[] m_tFxHitTimeCan;

	// The list of live particles.
	private System.Collections.Generic.List<FxData> m_vFxDataHitCan = new System.Collections.Generic.List<FxData>();

	/// <summary>
	/// Wraps one instantiated copy of the correct-hit prefab, parented under the manager, along
	/// with all ParticleSystems in its hierarchy.
	/// </summary>
	private class FxData
	{
		private GameObject m_GOFx;
		private Transform m_COTransform;
		private ParticleSystem[] m_COEmiters;

		public FxData( GameObject goPrefab, Transform coParent )
		{
			m_GOFx = Instantiate( goPrefab ) as GameObject;
			m_COEmiters = m_GOFx.GetComponentsInChildren<ParticleSystem>();
			m_COTransform = m_GOFx.transform;
			m_COTransform.parent = coParent;
		}

		public void Emit( bool bEmit )
		{
			for ( int i = 0; i < m_COEmiters.Length; i++ )
			{
				m_COEmiters[ i ].Play(true);
			}
		}

		/// <summary>
		/// IsAlive(true) also checks child systems, so an instance counts as busy while any of its
		/// systems still has particles.
		/// </summary>
		public bool IsEmitting()
		{
			for ( int i = 0; i < m_COEmiters.Length; i++ )
			{
				if ( m_COEmiters[ i ].IsAlive(true) )
					return true;
			}

			return false;
		}

		public Vector3 Position { get { return m_COTransform.position; } set { m_COTransform.position = value; } }
	}

	// MONOBEHAVIOUR.
	private void Awake()
	{
		m_COTransform = transform;

		m_tFxStringCompleted = _FxStringCompleted.GetComponentsInChildren<ParticleSystem>();
		m_tFxHitInstantKill = _FxHitInstantKill.GetComponentsInChildren<ParticleEmitter>();
		m_tFxHitTimeCan = _FxHitTimeCan.GetComponentsInChildren<ParticleEmitter>();

		// Add listeners.
		CanHitManager.EventHitCorrectCan += EvHitCorrectCan;
		CanHitManager.EventStringCompleted += EvStringCompleted;
		InstantKillCan.EventHitByBall += EvHitInstantKillCan;
		TimeCan.EventHitByBall += EvHitTimeCan;
	}

	private void OnDestroy()
	{
		CanHitManager.EventHitCorrectCan -= EvHitCorrectCan;
		CanHitManager.EventStringCompleted -= EvStringCompleted;
		InstantKillCan.EventHitByBall -= EvHitInstantKillCan;
		TimeCan.EventHitByBall -= EvHitTimeCan;
	}

	private void EvHitCorrectCan( CharCan coCan, int nPoints, int nMultiplier, int nCharIndex )
	{
		FxData coFxData = GetFreeFxHitCan();
		// The effect goes to the string slot for the hit character, offset by -0.5 on z, not to
		// the can itself.
		coFxData.Position = _StringManager._StringData[ nCharIndex ]._GOCharOn.transform.position + new Vector3(0,0,-0.5f);
		coFxData.Emit( true );
	}

	private void EvStringCompleted( int nMultiplier )
	{
		PlayFx( m_tFxStringCompleted );
	}

	private void EvHitInstantKillCan( InstantKillCan coCan, Ball coBall )
	{
		// The ball's counter is incremented before this event is raised. A value of 1 therefore
		// means this can was the first one the ball hit: if the ball had already hit another can,
		// the count is 2 and no effect plays.
		if ( coBall.NumHitCans == 1 )
		{
			_FxHitInstantKill.transform.position = coCan._Flag.transform.position;
			// The effect is turned to face the main camera.
			_FxHitInstantKill.transform.LookAt( Camera.main.transform );
			PlayFx( m_tFxHitInstantKill );
		}
	}

	private void EvHitTimeCan( TimeCan coCan )
	{
		_FxHitTimeCan.transform.position = coCan._Root.position;
		PlayFx( m_tFxHitTimeCan );
	}

	/// <summary>
	/// This is a linear scan for an idle instance. If every instance is still alive, a new one is
	/// created and kept, and the pool never shrinks.
	/// </summary>
	private FxData GetFreeFxHitCan()
	{
		for ( int i = 0; i < m_vFxDataHitCan.Count; i++ )
		{
			if ( !m_vFxDataHitCan[ i ].IsEmitting() )
			{
				return m_vFxDataHitCan[ i ];
			}
		}

		FxData coFxData = new FxData( _FxHitCorrectCan, m_COTransform );

		m_vFxDataHitCan.Add( coFxData );

		return coFxData;
	}

	private void PlayFx( ParticleSystem[] tFx )
	{
		for ( int i = 0; i < tFx.Length; i++ )
		{
			tFx[ i ].Play();
		}
	}

	private void PlayFx( ParticleEmitter[] tFx )
	{
		for ( int i = 0; i < tFx.Length; i++ )
		{
			tFx[ i ].Emit();
		}
	}
}
