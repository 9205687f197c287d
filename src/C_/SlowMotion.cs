/*
 * Runs a slow-motion phase through four states. Completing a string starts ENABLING, which fades
 * Time.timeScale from m_fNormalTimeScale down to _SlowMotionTimeScale while fading in music and
 * shifting the light's intensity and colour. ACTIVE holds that for _ActiveTime, and DISABLING
 * fades everything back and raises EventSlowMotionDisabled. Timing uses Time.realtimeSinceStartup
 * differences, so the phases last real seconds whatever time scale they set. The component is
 * enabled only while a phase runs, and stage-panel dialog events pause, resume, shorten or cancel
 * the phase.
 */
using UnityEngine;
using System;

public class SlowMotion : TSingleton<SlowMotion> 
{
    public static event Action<int> EventSlowMotionEnabled;
    public static event Action EventSlowMotionDisabled;

    public AudioSource _MusicSlowMotion;
    public Light _Light;
    public Color _LightColor;
    public int _SlowMontionPoints = 10;

    public float _FadeInTime = 0.5f;
    public float _FadeOutTime = 1f;

    public float _ActiveTime = 10f;
    public float _SlowMotionTimeScale = 0.2f;

    public float _LightIntensity = 8f;

    private EState m_eState;
    private float m_fTimePassed;
    
    /// <summary>
    /// Time scale written to Time.timeScale when a phase fades out or ends.
    /// </summary>
    private float m_fNormalTimeScale = 2f;
    /// <summary>
    /// Real time at the previous Update, used to measure each frame's real elapsed time.
    /// </summary>
    private float m_fTimeLastFrame;
    private Color m_vInitLightColor = Color.white;
    private float m_fInitLightIntensity = 1f;

    public bool Enabled
    {
        get
        {
            return (m_eState != EState.NONE);
        }
    }

    protected override void Awake()
    {
        base.Awake();

        CanHitManager.EventStringCompleted += EvStringCompleted;
        DialogStagePanel.EventYesRestartPressed += EvRestartStage;
        DialogStagePanel.EventYesBackToMainMenuPressed += EvQuitStage;
        DialogStagePanel.EventBtnBackToMainMenuPressed += EvBtnBackToMainMenuPressed;
        DialogStagePanel.EventBtnRestartPressed += EvBtnRestartPressed;
        DialogStagePanel.EventNoBackToMainMenuPressed += EvNoBackToMainMenuPressed;
        DialogStagePanel.EventNoRestartPressed += EvNoRestartPressed;
        DialogStagePanel.EventBtnZajawkaPressed += EvBtnStageAdPressed;
        
        enabled = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        CanHitManager.EventStringCompleted -= EvStringCompleted;
        DialogStagePanel.EventYesRestartPressed -= EvRestartStage;
        DialogStagePanel.EventYesBackToMainMenuPressed -= EvQuitStage;
        DialogStagePanel.EventBtnBackToMainMenuPressed -= EvBtnBackToMainMenuPressed;
        DialogStagePanel.EventBtnRestartPressed -= EvBtnRestartPressed;
        DialogStagePanel.EventNoBackToMainMenuPressed -= EvNoBackToMainMenuPressed;
        DialogStagePanel.EventNoRestartPressed -= EvNoRestartPressed;
        DialogStagePanel.EventBtnZajawkaPressed -= EvBtnStageAdPressed;
    }

    private void Update()
    {
        if(Time.timeScale > 0f)
        {
            switch(m_eState)
            {
                case EState.NONE:
                {
                    enabled = false;
                }
                break;
                case EState.ENABLING:
                {
                    UpdateEnabling();
                }
                break;
                case EState.ACTIVE:
                {
                    UpdateActive();
                }
                break;
                case EState.DISABLING:
                {
                    UpdateDisabling();
                }
                break;
            }
        }

        // Updated every frame, even while timeScale is 0, so time spent paused is not counted
        // toward the fades.
        m_fTimeLastFrame = Time.realtimeSinceStartup;
    }

    private void UpdateEnabling()
    {
        m_fTimePassed += Time.realtimeSinceStartup - m_fTimeLastFrame;

        if (m_fTimePassed < _FadeInTime)
        {
            float t = m_fTimePassed / _FadeInTime;
            // E.g. with _FadeInTime 0.5, after 0.25 s t is 0.5, and the defaults give timeScale
            // Lerp(2, 0.2, 0.5) = 1.1 and music volume 0.5.
            Time.timeScale = Mathf.Lerp(m_fNormalTimeScale, _SlowMotionTimeScale, t);
            _MusicSlowMotion.volume = t;
            _Light.intensity = Mathf.Lerp(m_fInitLightIntensity, _LightIntensity, t);
            _Light.color = Color.Lerp(m_vInitLightColor, _LightColor, t);
        }
        else
        {
            // On finishing, values snap to their targets and the elapsed time resets so that
            // ACTIVE counts from zero.
            m_eState = EState.ACTIVE;
            Time.timeScale = _SlowMotionTimeScale;
            m_fTimePassed = 0f;
            _MusicSlowMotion.volume = 1f;
            _Light.intensity = _LightIntensity;
            _Light.color = _LightColor;
        }
    }

    private void UpdateActive()
    {
        m_fTimePassed += Time.realtimeSinceStartup - m_fTimeLastFrame;

        if (m_fTimePassed >= _ActiveTime)
        {
            // DISABLING counts m_fTimePassed down from _FadeOutTime to zero, so t runs from 1 to 0
            // and the same lerps play in reverse.
            m_fTimePassed = _FadeOutTime;
            m_eState = EState.DISABLING;
        }
    }

    private void UpdateDisabling()
    {
        m_fTimePassed -= Time.realtimeSinceStartup - m_fTimeLastFrame;

        if (m_fTimePassed > 0)
        {
            // Clamp keeps t at most 1 if the countdown started above _FadeOutTime, which
            // EvQuitStage can cause when called during ENABLING.
            float t = Mathf.Clamp01(m_fTimePassed / _FadeOutTime);
            Time.timeScale = Mathf.Lerp(m_fNormalTimeScale, _SlowMotionTimeScale, t);
            _MusicSlowMotion.volume = t;
            _Light.intensity = Mathf.Lerp(m_fInitLightIntensity, _LightIntensity, t);
            _Light.color = Color.Lerp(m_vInitLightColor, _LightColor, t);
        }
        else
        {
            Time.timeScale = m_fNormalTimeScale;
            m_fTimePassed = 0f;
            _MusicSlowMotion.Stop();
            m_eState = EState.NONE;
            enabled = false;
            _Light.intensity = m_fInitLightIntensity;
            _Light.color = m_vInitLightColor;

            // Shelf, StringManager and SfxManager subscribe here to leave last-letter mode, hide
            // the letters and restart their sounds.
            if (EventSlowMotionDisabled != null)
            {
                EventSlowMotionDisabled();
            }
        }
    }

    /// <summary>
    /// A restart cancels any phase at once, restoring the light and stopping the music without a
    /// fade-out.
    /// </summary>
    private void EvRestartStage()
    {
        if (m_eState != EState.NONE)
        {
            m_fTimePassed = 0f;
            _MusicSlowMotion.Stop();
            m_eState = EState.NONE;
            _Light.intensity = m_fInitLightIntensity;
            _Light.color = m_vInitLightColor;
            enabled = false;
        }
    }

    private void EvQuitStage()
    {
        // Leaving the stage fades out instead of cancelling. From ACTIVE the countdown starts at
        // _FadeOutTime; from ENABLING it starts at the fade-in time already elapsed, e.g. 0.3 s,
        // so the fade-out begins partway.
        if (m_eState != EState.NONE && m_eState != EState.DISABLING)
        {
            if (m_eState == EState.ACTIVE)
            {
                m_fTimePassed = _FadeOutTime;
            }

            m_eState = EState.DISABLING;
        }
    }

    private void EvGameOver()
    {
        Time.timeScale = m_fNormalTimeScale;
        m_eState = EState.NONE;
        enabled = false;
    }

    private void EvStringCompleted(int nMultipier)
    {
        _MusicSlowMotion.Play();
        _MusicSlowMotion.volume = 0f;
        // Resetting the last-frame time makes the first ENABLING delta start near zero instead of
        // including the time since the last phase.
        m_fTimeLastFrame = Time.realtimeSinceStartup;
        // Current light values are captured so that the fade-out returns to them.
        m_fInitLightIntensity = _Light.intensity;
        m_vInitLightColor = _Light.color;
        m_eState = EState.ENABLING;
        enabled = true;

        if (EventSlowMotionEnabled != null)
        {
            EventSlowMotionEnabled(_SlowMontionPoints);
        }
    }

    /// <summary>
    /// These dialog handlers pause the slow-motion music while a stage-panel prompt is open and
    /// resume it on a "No" answer, but only while a phase runs.
    /// </summary>
    private void EvBtnBackToMainMenuPressed()
    {
        if (m_eState != EState.NONE)
        {
            _MusicSlowMotion.Pause();
        }
    }

    private void EvBtnRestartPressed()
    {
        if (m_eState != EState.NONE)
        {
            _MusicSlowMotion.Pause();
        }
    }

    private void EvNoBackToMainMenuPressed()
    {
        if (m_eState != EState.NONE)
        {
            _MusicSlowMotion.Play();
        }
    }

    private void EvNoRestartPressed()
    {
        if (m_eState != EState.NONE)
        {
            _MusicSlowMotion.Play();
        }
    }

    private void EvBtnStageAdPressed()
    {
        if (m_eState != EState.NONE)
        {
            _MusicSlowMotion.Pause();
        }
    }

    private enum EState
    {
        NONE,
        ENABLING,
        ACTIVE,
        DISABLING
    }
}
