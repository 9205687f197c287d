/*
 * Variant of the scale dialog whose show grows the object along _BounceAnim and whose hide shrinks
 * it linearly, both over _FadeInOutTime. Both are expressed as a factor of m_vInitScale. Visible
 * only switches state; the overridden update methods advance m_fTimer, raise the end events and
 * deactivate the object once the hide finishes.
 */
using UnityEngine;

public class DialogBounceScaleInOut : DialogScaleInOut
{
    public AnimationCurve _BounceAnim;

    public override bool Visible
    {
        get
        {
            return !(m_eState == EState.HIDE_SCALE);
        }

        set
        {
            if (value)
            {
                gameObject.SetActive(true);
                // The timer keeps its value, so showing again during a shrink grows on from the
                // point it had reached.
                if (m_eState == EState.HIDE_SCALE || m_eState == EState.SCALE_OUT)
                {
                    m_eState = EState.SCALE_IN;
                }
            }
            else if (m_eState == EState.ACTIVE || m_eState == EState.SCALE_IN)
            {
                if(m_eState == EState.SCALE_IN) // adjust the timer to match the curve value
                {
					// e.g. with _FadeInOutTime 0.4 and a timer of 0.1, a curve value of 1.1 at
					// 0.25 sets the timer to 0.44, so the linear shrink starts at scale 1.1 with
					// no jump.
					m_fTimer = _BounceAnim.Evaluate(m_fTimer / _FadeInOutTime) * _FadeInOutTime;
                }
                m_eState = EState.SCALE_OUT;
            }
        }
    }

    protected override void UpdateScaleOut()
    {
        m_fTimer -= Time.deltaTime;

        if (m_fTimer > 0.0f)
        {
            // e.g. 0.2 s left of 0.4 gives half the initial scale.
            SetScale(m_fTimer / _FadeInOutTime);
        }
        else
        {
            m_fTimer = 0.0f;
            SetScale(0.0f);
            m_eState = EState.HIDE_SCALE;
            if(_EvEndHiding!= null)
                _EvEndHiding();
            gameObject.SetActive(false);
        }
    }

    protected override void UpdateScaleIn()
    {
        m_fTimer += Time.deltaTime;

        // The curve is sampled from 0 to 1 across the show, and its output is used directly as the
        // scale factor.
        if (m_fTimer < _FadeInOutTime)
        {
            // Bounce
            SetScale(_BounceAnim.Evaluate(m_fTimer / _FadeInOutTime));
        }
        else
        {
            // Clamped so that a later hide from ACTIVE shrinks over the full duration starting at
            // scale 1.
            m_fTimer = _FadeInOutTime;
            SetScale(1.0f);
            m_eState = EState.ACTIVE;
            if(_EvEndShowing != null)
            {
                _EvEndShowing();
            }
        }
    }

    protected override void SetScale(float fScale)
    {
        m_COTransform.localScale = m_vInitScale * fScale;
    }
}
