/*
 * Slides a dialog between two world positions using a four-state machine that Update advances each
 * frame. Setting Visible only starts a MOVE_IN or MOVE_OUT transition. Each frame m_fTimer moves
 * by GameInput.DeltaTimeNoScale, and SetPos maps timer/_MoveTime through _Anim onto the path from
 * _PositionFrom toward _PositionTo. Reaching either end fires _EvEndShowing or _EvEndHiding, which
 * are inherited from DialogInOut. SetVisible jumps straight to an end state and fires no event.
 * Awake caches the transform and direction before Start applies the initial visibility, because
 * SetPos needs both.
 */
using UnityEngine;

public class DialogMoveFromTo : DialogInOut 
{
	protected enum EState {HIDE, MOVE_IN, ACTIVE, MOVE_OUT};
	
	protected EState m_eState;
	protected float m_fTimer;
	protected Transform m_COTransform;
	/// <summary>
	/// Offset from _PositionFrom to _PositionTo. It is computed once in Awake, so later changes to
	/// either position through the context menu do not change it.
	/// </summary>
	protected Vector3 m_vDir;
	
	public float _MoveTime = 0.5f;
	
	public Vector3 _PositionFrom;
	public Vector3 _PositionTo;
    
	public AnimationCurve _Anim;

    public override bool Visible
    {
        get { return m_eState != EState.HIDE; }
        set 
        { 			 
			 if (value) 
			{			     
				gameObject.SetActive(true);
			    // Reversing direction mid-slide keeps m_fTimer. A dialog hidden halfway therefore
			    // slides back in from where it is rather than restarting from _PositionFrom.
			    if(m_eState == EState.HIDE || m_eState == EState.MOVE_OUT)
                    m_eState = EState.MOVE_IN;
            }
			else 
            { 
				// Hiding only starts the slide out. The GameObject stays active after it reaches
				// HIDE.
				if (m_eState == EState.ACTIVE || m_eState == EState.MOVE_IN)
                	m_eState = EState.MOVE_OUT;
            }
        }
    }
    public override bool IsActive
    {
        get { return m_eState == EState.ACTIVE; }
    }
	
	void Awake()
	{
		m_COTransform = transform;
		m_vDir = _PositionTo - _PositionFrom;
	}
	

	void Start () 
	{              
		SetVisible(!_HideOnAwake);                
	}
	
	void Update () 
	{
		switch(m_eState)
		{
		case EState.HIDE:
			break;
		case EState.MOVE_IN:
			UpdateMoveIn();
			break;
		case EState.ACTIVE:
			break;
		case EState.MOVE_OUT:
			UpdateMoveOut();
			break;
		}
	}
	

	void UpdateMoveOut()
	{
		m_fTimer -= GameInput.DeltaTimeNoScale;
		if(m_fTimer > 0)
		{
			// The timer counts down from _MoveTime. For example, with _MoveTime 0.5 and a timer of
			// 0.25, SetPos(0.5) places the dialog at the curve's value for the midpoint.
			SetPos(m_fTimer / _MoveTime); 
		}
		else		
		{
			m_fTimer = 0;
			SetPos(0);
			m_eState = EState.HIDE;
			
			if(_EvEndHiding != null) _EvEndHiding();
		}
	}
	
	void UpdateMoveIn()
	{
		m_fTimer += GameInput.DeltaTimeNoScale;
		if(m_fTimer < _MoveTime)
		{
			SetPos(m_fTimer / _MoveTime);
		}
		else
		{
			m_fTimer = _MoveTime;			
			SetPos(1);
			m_eState = EState.ACTIVE;
			
			if(_EvEndShowing != null) _EvEndShowing();
		}
	}

	protected virtual void SetPos(float fPos)
	{
		// With a curve that returns 0 at 0 and 1 at 1, fPos 0 lands on _PositionFrom and fPos 1
		// lands on _PositionTo. Curve values outside 0..1 overshoot or fall short of the ends.
		m_COTransform.position = _PositionFrom + m_vDir * _Anim.Evaluate(fPos);
	}
	

	/// <summary>
	/// Sets the timer to match the chosen end, so a later Visible change animates from that end.
	/// </summary>
	public void SetVisible(bool bVisible)
	{
		if(bVisible)
		{
			SetPos(1);
			m_eState = EState.ACTIVE;
			gameObject.SetActive(true);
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
	
	//========== Set new position as a from Vector position =========
	[ContextMenu("Save Vector From")]
	public void SaveVectorFrom()
	{
		_PositionFrom = transform.position;
	}
	
	[ContextMenu("Set Vector From")]
	public void SetVectorFrom()
	{
		transform.position = _PositionFrom;
	}
	
	//========== Set new position as a To Vector position =========
	[ContextMenu("Save Vector To")]
	public void SaveVectorTo()
	{   				
		_PositionTo = transform.position;		
	}
	
	[ContextMenu("Set Vector To")]
	public void SetVectorTo()
	{   				
		transform.position = _PositionTo;		
	}
}
