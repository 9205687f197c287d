/*
 * Fades a set of renderers in and out by changing only the alpha of their per-object material
 * colours, using a four-state machine. Setting Visible just switches the state. Update then moves
 * a shared timer each frame, and SetBlend turns timer/_FadeInOutTime into alpha through
 * _Animation. SetVisible jumps straight to the shown or hidden end state without fading, and Awake
 * must run first so the material and colour arrays exist.
 */
using UnityEngine;

public class DialogFadeInOut : DialogInOut
{
	protected enum EState
	{
		HIDE_GLOW,
		FADE_IN_GLOW,
		ACTIVE_GLOW,
		FADE_OUT_GLOW
	}

	public AnimationCurve	_Animation		= null;
	public Renderer[]		_Renderers			= null;
	public float			_FadeInOutTime	= 0.5f;
	/* ======================================================================== */
	protected EState				m_eState					= default(EState);
	/// <summary>
	/// Seconds of fade progress, kept between 0 and _FadeInOutTime; it is not reset when the
	/// direction changes, so a fade that reverses mid-way turns back from its current alpha.
	/// </summary>
	private float					m_fTimer					= 0;
	
	private Material[]				m_COMaterials				;
	private Color[]					m_vColor					;
	protected float					m_fActiveTimer				= 0;

	public override bool Visible
	{ 
		get
		{ 
			return m_eState != EState.HIDE_GLOW; 
		} 
	
		set
		{
			if ( value == true )
			{
				gameObject.SetActive(true);
				m_fActiveTimer = 0;

				// Setting true on a hidden or fading-out object starts the fade-in; an object
				// already fading in or active keeps its state.
				if ( m_eState == EState.HIDE_GLOW ||
					m_eState == EState.FADE_OUT_GLOW)
				{
					m_eState = EState.FADE_IN_GLOW;
				}
			}
			else
			{
				if ( m_eState == EState.ACTIVE_GLOW ||
					m_eState == EState.FADE_IN_GLOW)
				{
					m_eState = EState.FADE_OUT_GLOW;
				}
			}
		}
	}

	public override bool IsActive { get { return m_eState == EState.ACTIVE_GLOW; } }
	/* ======================================================================== */
	
	void Awake()
	{
		m_COMaterials = new Material[_Renderers.Length];
		m_vColor = new Color[_Renderers.Length];

		for ( int i = 0; i < m_COMaterials.Length; ++i )
		{
			// Renderer.material gives each renderer its own material instance, which OnDestroy
			// destroys; the starting colour is cached so that fades change only its alpha.
			m_COMaterials[i] = _Renderers[i].material;
			m_vColor[i] = _Renderers[i].material.GetColor ("_Color");
		}

		SetVisible(!_HideOnAwake);
	}
	
	void OnDestroy()
	{
		for ( int i = 0; i < m_COMaterials.Length; ++i )
			Destroy(m_COMaterials[i]);
	}
	
	void Start () {}
	
	void Update ()
	{
		switch ( m_eState )
		{
		case EState.HIDE_GLOW		:
			{

			}break;
		case EState.FADE_IN_GLOW	:
			{
				UpdateFadeInGlow();
			}break;
		case EState.ACTIVE_GLOW	:
			{
				UpdateActive();
			}break;
		case EState.FADE_OUT_GLOW	:
			{
				UpdateFadeOutGlow();
			}break;
		}
	}
	
	void UpdateFadeOutGlow()
	{
		m_fTimer -= GameInput.DeltaTimeNoScale;

		if ( m_fTimer > 0.0f )
		{
			// Example: with _FadeInOutTime 0.5 and 0.2 s left, blend is 0.4 and alpha becomes
			// _Animation.Evaluate(0.4).
			SetBlend(m_fTimer/_FadeInOutTime);
		}
		else
		{
			m_fTimer = 0;
			SetBlend(0);
			m_eState = EState.HIDE_GLOW;
			if ( _EvEndHiding != null )_EvEndHiding();
			// The GameObject is switched off only after _EvEndHiding has run, so the callback
			// still sees it active.
			gameObject.SetActive(false);
		}
	}
	
	void UpdateFadeInGlow()
	{
		m_fTimer += GameInput.DeltaTimeNoScale;

		if ( m_fTimer < _FadeInOutTime )
		{
			SetBlend(m_fTimer/_FadeInOutTime);
		}
		else
		{
			m_fTimer = _FadeInOutTime;
			SetBlend(1);
			m_eState = EState.ACTIVE_GLOW;
			m_fActiveTimer = 0;
			
			if ( _EvEndShowing != null )_EvEndShowing();
		}
	}
	
	
	protected virtual void UpdateActive()
	{

	}

	void SetBlend(float fBlend)
	{
		for ( int i = 0; i < m_COMaterials.Length; ++i )
		{
			m_vColor[i].a = _Animation.Evaluate(fBlend);
			m_COMaterials[i].SetColor("_Color",m_vColor[i]);
		}
	}
	
	
	public void SetVisible(bool bVisible) 
	{
		if ( bVisible == true )
		{
			SetBlend(1);
			m_eState = EState.ACTIVE_GLOW;
			gameObject.SetActive(true);
			m_fTimer = _FadeInOutTime;
		}
		else
		{
			SetBlend(0);
			m_eState = EState.HIDE_GLOW;
			gameObject.SetActive(false);
			m_fTimer = 0;
		}
	}
	public override void Reset()
	{
		SetVisible(false);
	}

	[ContextMenu("Find Renderers")]
	public void FindRenderers()
	{
		_Renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
	}
} // DialogFadeInOut
