/*
 * Pulses the alpha of a set of renderer materials through a fade-in, hold and fade-out cycle,
 * driven each frame by the state switch in Update. While bounce is enabled, each fade-out loops
 * back into fade-in, so the glow keeps pulsing. Turning Visible off disables bounce, so the next
 * fade-out ends in HIDE_GLOW, raises the hiding event and deactivates the object. One timer serves
 * every phase: it counts up during fade-in, down from _ActiveTime while active and down from
 * _FadeInOutTime during fade-out. Awake caches a material and base color per renderer, which
 * SetBlend then rewrites.
 */
using UnityEngine;

public class DialogBounceFadeInOut : DialogInOut
{
    protected enum EState
    {
        HIDE_GLOW = 0,
        FADE_IN_GLOW,
        ACTIVE_GLOW,
        FADE_OUT_GLOW
    };

    public Renderer[] _Renderers;
    public float _FadeInOutTime = 0.5f;
    public float _ActiveTime = 0.5f;
    public float _MaxBlend = 1.0f;

    protected EState m_eState;
    /// <summary>
    /// Shared phase timer whose meaning depends on m_eState; see the Update helpers below.
    /// </summary>
    float m_fTimer;
    Material[] m_COMaterials;
    Color[] m_vColor;
    protected float m_fActiveTimer;
    /// <summary>
    /// When false, the current fade-out is the last one and ends hidden instead of fading back in.
    /// </summary>
    bool m_bBounceEnabled = true;

    public override bool Visible
    {
        get
        {
            return !(m_eState == EState.HIDE_GLOW);
        }

        set
        {
            if(value)
            {
                gameObject.SetActive(true);
                m_fActiveTimer = 0.0f;
                // The timer is not reset, so coming from FADE_OUT the fade-in resumes from the
                // current brightness instead of jumping.
                if (m_eState == EState.HIDE_GLOW || m_eState == EState.FADE_OUT_GLOW)
                {
                    m_eState = EState.FADE_IN_GLOW;
                }
            }
            else if(m_eState == EState.ACTIVE_GLOW || m_eState == EState.FADE_IN_GLOW)
            {
                m_eState = EState.FADE_OUT_GLOW;
            }
            m_bBounceEnabled = value;
        }
    }

    public override bool IsActive
    {
        get
        {
            return m_eState == EState.ACTIVE_GLOW;
        }
    }

    void Awake()
    {
        m_COMaterials = new Material[_Renderers.Length];
        m_vColor = new Color[_Renderers.Length];

        for(int nIndex = 0; nIndex < m_COMaterials.Length; nIndex ++)
        {
            // Renderer.material gives each renderer its own material instance, so blending here
            // leaves shared assets untouched; OnDestroy destroys these instances.
            m_COMaterials[nIndex] = _Renderers[nIndex].material;
            // The base color is kept so SetBlend only has to change alpha.
            m_vColor[nIndex] = _Renderers[nIndex].material.GetColor("_Color");
        }
        SetVisible(!_HideOnAwake);
    }

    void OnDestroy()
    {
        for(int nIndex = 0; nIndex < m_COMaterials.Length; nIndex ++)
            Destroy(m_COMaterials[nIndex]);
    }

    // Use this for initialization
    void Start()
    {
    }

    void Update()
    {
        switch(m_eState)
        {
            case EState.HIDE_GLOW:
            {
                break;
            }

            case EState.FADE_IN_GLOW:
            {
                UpdateFadeInGlow();
                break;
            }

            case EState.ACTIVE_GLOW:
            {
                UpdateActive();
                break;
            }

            case EState.FADE_OUT_GLOW:
            {
                UpdateFadeOutGlow();
                break;
            }
        }
    }

    void UpdateFadeOutGlow()
    {
        m_fTimer -= Time.deltaTime;

        if (m_fTimer > 0.0f)
        {
            // Linear ramp down: with _FadeInOutTime 0.5 and 0.1 s left, the blend is 0.2.
            SetBlend(m_fTimer / _FadeInOutTime);
        }
        else
        {
            m_fTimer = 0.0f;
            SetBlend(0.0f);
            if(!m_bBounceEnabled)
            {
                m_eState = EState.HIDE_GLOW;
                if(_EvEndHiding != null)
                    _EvEndHiding();
                gameObject.SetActive(false);
            }
            else
            {
                // Bounce: the timer is already 0, which is where fade-in starts counting up.
                m_eState = EState.FADE_IN_GLOW;
            }
        }
    }

    void UpdateFadeInGlow()
    {
        m_fTimer += Time.deltaTime;

        if (m_fTimer < _FadeInOutTime)
        {
            SetBlend(m_fTimer / _FadeInOutTime);
        }
        else
        {
            // The timer is handed to the active phase, which counts it down from _ActiveTime
            // before switching to fade-out.
            m_fTimer = _ActiveTime;
            SetBlend(1.0f);
            m_eState = EState.ACTIVE_GLOW;
            m_fActiveTimer = 0.0f;
            if(_EvEndShowing != null)
            {
                _EvEndShowing();
            }
        }
    }

    protected virtual void UpdateActive()
    {
        m_fTimer -= Time.deltaTime;
        if (m_fTimer <= 0.0f)
        {
            m_eState = EState.FADE_OUT_GLOW;
            m_fTimer = _FadeInOutTime;
        }
    }

    void SetBlend(float fBlend)
    {
        for (int nIndex = 0; nIndex < m_COMaterials.Length; nIndex++)
        {
            // Alpha is blend times _MaxBlend, e.g. blend 0.5 with _MaxBlend 0.8 gives alpha 0.4.
            m_vColor[nIndex].a = fBlend * _MaxBlend;
            m_COMaterials[nIndex].SetColor("_Color", m_vColor[nIndex]);
        }
    }

    public void SetVisible(bool bVisible)
    {
        if (bVisible)
        {
            SetBlend(_MaxBlend);
            // An instant show starts at full fade-out time with bounce on, so the glow begins
            // bright and then keeps pulsing.
            m_eState = EState.FADE_OUT_GLOW;
            gameObject.SetActive(true);
            m_fTimer = _FadeInOutTime;
            m_bBounceEnabled = true;
        }
        else
        {
            SetBlend(0.0f);
            m_eState = EState.HIDE_GLOW;
            gameObject.SetActive(false);
            m_fTimer = 0.0f;
            m_bBounceEnabled = false;
        }
    }

    public override void Reset()
    {
        SetVisible(false);
    }

    [ContextMenu("Find Renderers")]
    public void FindRenderers()
    {
        // Only MeshRenderers on this object and its children are collected, replacing whatever
        // list was set before.
        _Renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
    }
}
