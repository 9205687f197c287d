/*
 * Shows and hides a dialog by scaling its transform between zero and the local scale it had in
 * Awake, using the same four-state pattern as the sliding variant. Visible only requests SCALE_IN
 * or SCALE_OUT. Update advances m_fTimer by Time.deltaTime, and SetScale multiplies the stored
 * scale by timer/_FadeInOutTime. Hitting either end fires _EvEndShowing or _EvEndHiding. Awake
 * captures the initial scale before calling SetVisible, because hiding sets the scale to zero and
 * reading it afterwards would lose the full size.
 */
using UnityEngine;

public class DialogScaleInOut : DialogInOut 
{
    protected enum EState {HIDE_SCALE, SCALE_IN, ACTIVE, SCALE_OUT};
    
    protected EState m_eState;
    protected float m_fTimer;
    protected Transform m_COTransform;
    protected Vector3 m_vInitScale;
    
    public float _FadeInOutTime = 0.5f;
    
    public override bool Visible
    {
        // Unlike IsActive, a dialog that is still scaling in already counts as visible, while a
        // dialog scaling out already counts as hidden.
        get { return m_eState == EState.ACTIVE || m_eState == EState.SCALE_IN; }
        set 
        { 			 
			 if (value) 
			{			     
				gameObject.SetActive(true);
			    if(m_eState == EState.HIDE_SCALE || m_eState == EState.SCALE_OUT)
                    m_eState = EState.SCALE_IN;
            }
			else 
            { 
				if (m_eState == EState.ACTIVE || m_eState == EState.SCALE_IN)
                	m_eState = EState.SCALE_OUT;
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
        m_vInitScale = m_COTransform.localScale;
        SetVisible(!_HideOnAwake);
    }
    void Start ()
    {        
    }
    
    void Update ()
    {
        switch(m_eState)
        {
            case EState.HIDE_SCALE:
                break;
            case EState.SCALE_IN:
                UpdateScaleIn();
                break;
            case EState.ACTIVE:
                break;
            case EState.SCALE_OUT:
                UpdateScaleOut();
                break;
        }
    }
    
    protected virtual void UpdateScaleOut()
    {
        // Uses scaled Time.deltaTime, so the animation halts while Time.timeScale is zero.
        m_fTimer -= Time.deltaTime;
        if(m_fTimer > 0)
        {
            // For example, _FadeInOutTime 0.5 and a timer of 0.1 give 0.2 of the initial scale.
            SetScale(m_fTimer / _FadeInOutTime); 
        }
        else		
        {
            m_fTimer = 0;
            SetScale(0);
            m_eState = EState.HIDE_SCALE;
            
            if(_EvEndHiding != null) _EvEndHiding();
        }
    }
    protected virtual void UpdateScaleIn()
    {
        m_fTimer += Time.deltaTime;
        if(m_fTimer < _FadeInOutTime)
        {
            SetScale(m_fTimer / _FadeInOutTime);
        }
        else
        {
            m_fTimer = _FadeInOutTime;			
            SetScale(1);
            m_eState = EState.ACTIVE;
			
			if(_EvEndShowing != null) _EvEndShowing();
        }
    }

    protected virtual void SetScale(float fScale)
    {
        m_COTransform.localScale = m_vInitScale * fScale;       
    }

    /// <summary>
    /// Jumps straight to fully shown or fully hidden without firing end events. The timer is
    /// aligned with the chosen end so that a later Visible change animates from there.
    /// </summary>
    public void SetVisible(bool bVisible)
    {
        if(bVisible)
        {
            SetScale(1);
            m_eState = EState.ACTIVE;
            gameObject.SetActive(true);
            m_fTimer = _FadeInOutTime;
        }
        else
        {
            SetScale(0);
            m_eState = EState.HIDE_SCALE;
            gameObject.SetActive(false);
            m_fTimer = 0;
        }
	}
	
	/// <summary>
	/// Takes the current local scale as the new full size and reapplies the current progress. The
	/// m_COTransform check skips the reapply when Awake has not yet run.
	/// </summary>
	public void UpdateInitScale()
	{
		m_vInitScale = transform.localScale;
		print("Init Scale = " + m_vInitScale);
		if(m_COTransform)
			SetScale(m_fTimer / _FadeInOutTime);
	}
}
