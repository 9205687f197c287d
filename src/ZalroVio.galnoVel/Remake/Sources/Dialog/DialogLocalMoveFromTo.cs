/*
 * Slides the object between two local positions along _Anim, using the same hide, move-in, active
 * and move-out states and timer scheme as the fade component. Awake caches the transform and the
 * from-to vector, so SetPos depends on Awake having run. Finishing a move-out raises _EvEndHiding
 * but leaves the GameObject active; only SetVisible(false) deactivates it.
 */
using UnityEngine;

public class DialogLocalMoveFromTo : DialogInOut
{
	protected enum EState
	{
		HIDE,
		MOVE_IN,
		ACTIVE,
		MOVE_OUT,
	}

	public float			_MoveTime		  = 0.5f;
	public Vector3			_PositionFrom	  = Vector3.zero;
	public Vector3			_PositionTo		 = Vector3.one;
	public AnimationCurve	_Anim			   = null;
	/* ======================================================================== */
	protected EState		m_eState			= default(EState);
	protected float			m_fTimer			= 0;
	protected Transform		m_COTransform		;
	/// <summary>
	/// Computed once in Awake; changing _PositionFrom or _PositionTo later through the context menu
	/// does not update it until the next Awake.
	/// </summary>
	protected Vector3		m_vDir				;
	/* ======================================================================== */
	
	public override bool Visible
	{ 
		get
		{ 
			return m_eState != EState.HIDE; 
		} 
		
		set
		{
			if ( value == true )
			{
				gameObject.SetActive(true);
				
				if ( m_eState == EState.HIDE ||
					m_eState == EState.MOVE_OUT)
				{
					m_eState = EState.MOVE_IN;
				}
			}
			else
			{
				if ( m_eState == EState.ACTIVE ||
					m_eState == EState.MOVE_IN)
				{
					m_eState = EState.MOVE_OUT;
				}
			}
		}
	}
	
	public override bool IsActive { get { return m_eState == EState.ACTIVE; } }
	/* ======================================================================== */
	
	void Awake()
	{
		m_COTransform = transform;

		m_vDir = _PositionTo - _PositionFrom;

		SetVisible(!_HideOnAwake);
	}
	
	void Start () {}
	
	void Update ()
	{
		switch ( m_eState )
		{
		case EState.HIDE       :
			{
				
			}break;
		case EState.MOVE_IN    :
			{
				UpdateMoveIn();
			}break;
		case EState.ACTIVE     :
			{
				
			}break;
		case EState.MOVE_OUT   :
			{
				UpdateMoveOut();
			}break;
		}
	}
	
	void UpdateMoveOut()
	{
		// Counting down from the current timer value lets a move-out that interrupts a move-in
		// start from the object's current position.
		m_fTimer -= GameInput.DeltaTimeNoScale;

		if ( m_fTimer > 0.0f )
		{
			SetPos(m_fTimer/_MoveTime);
		}
		else
		{
			m_fTimer = 0;
			SetPos(0);
			m_eState = EState.HIDE;
			if ( _EvEndHiding != null )_EvEndHiding();
		}
	}
	
	void UpdateMoveIn()
	{
		m_fTimer += GameInput.DeltaTimeNoScale;

		if ( m_fTimer < _MoveTime )
		{
			SetPos(m_fTimer/_MoveTime);
		}
		else
		{
			m_fTimer = _MoveTime;
			SetPos(1);
			m_eState = EState.ACTIVE;
			
			if ( _EvEndShowing != null )_EvEndShowing();
		}
	}

	
	protected virtual void SetPos(float fPos)
	{
		// Example: from (0,0,0) to (0,2,0) with _Anim.Evaluate(0.5) equal to 0.5, the object is
		// placed at (0,1,0).
		m_COTransform.localPosition = _PositionFrom + m_vDir * _Anim.Evaluate(fPos);
	}

	public void SetVisible(bool bVisible) 
	{
		if ( bVisible == true )
		{
			SetPos(1);
			m_eState = EState.ACTIVE;
			gameObject.SetActive(true);
			// The timer is set to the end of its range so that a following move-out starts from
			// the full position.
			m_fTimer = _MoveTime;
		}
		else
		{
			SetPos(0);
			m_eState = EState.HIDE;
			gameObject.SetActive(false);
			m_fTimer = 0;
		}
	}
	public override void Reset()
	{
		SetVisible(false);
	}

	/// <summary>
	/// Editor helpers: the Save items copy the current local position into a field, and the Set
	/// items move the object to it.
	/// </summary>
	[ContextMenu("Save Vector From")]
	public void SaveVectorFrom()
	{
		_PositionFrom = transform.localPosition;
	}
	
	[ContextMenu("Set Vector From")]
	public void SetVectorFrom()
	{
		transform.localPosition = _PositionFrom;
	}
	
	[ContextMenu("Save Vector To")]
	public void SaveVectorTo()
	{
		_PositionTo = transform.localPosition;
	}
	
	[ContextMenu("Set Vector To")]
	public void SetVectorTo()
	{
		transform.localPosition = _PositionTo;
	}
} // DialogLocalMoveFromTo
