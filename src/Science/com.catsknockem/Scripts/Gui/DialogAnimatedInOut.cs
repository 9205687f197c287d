/*
 * Plays show and hide animation clips on a dialog object and tracks a four-state cycle, HIDE →
 * MOVE_IN → ACTIVE → MOVE_OUT → HIDE. Setting Visible starts a clip. The transition only finishes
 * when AnimEndShowing or AnimEndHiding is called; these also raise the end events and, after
 * hiding, deactivate the object. SetVisible skips the animation for instant changes, and Awake
 * uses it to set the starting state.
 */
using UnityEngine;

public class DialogAnimatedInOut : DialogInOut
{
    protected enum EState
    {
        HIDE = 0,
        MOVE_IN,
        ACTIVE,
        MOVE_OUT
    };

    public Animation _Animation;
    public AnimationClip _ClipShow;
    public AnimationClip _ClipHide;

    protected EState m_eState;
    protected Transform m_COTransform;

    public override bool Visible
    {
        get
        {
            return !(m_eState == EState.HIDE);
        }

        set
        {
            // Requests made while any clip is still playing are dropped, so a hide asked for
            // during the show clip is lost rather than queued.
            if (!_Animation.isPlaying)
            {
                if (value)
                {
                    gameObject.SetActive(true);
                    // Show only starts from HIDE and hide only from ACTIVE, so calls made in
                    // MOVE_IN or MOVE_OUT change nothing.
                    if(m_eState == EState.HIDE)
                    {
                        m_eState = EState.MOVE_IN;
                        _Animation.Rewind(_ClipShow.name);
                        _Animation.Play(_ClipShow.name);
                    }
                }
                else if(m_eState == EState.ACTIVE)
                {
                    m_eState = EState.MOVE_OUT;
                    _Animation.Rewind(_ClipHide.name);
                    _Animation.Play(_ClipHide.name);
                }
            }
        }
    }

    public override bool IsActive
    {
        get
        {
            return m_eState == EState.ACTIVE;
        }
    }

    void Awake()
    {
        m_COTransform = transform;
        SetVisible(!_HideOnAwake);
    }

    // Use this for initialization
    void Start()
    {
    }

    public void SetVisible(bool bVisible)
    {
        if (bVisible)
        {
            m_eState = EState.ACTIVE;
            gameObject.SetActive(true);
            // Starting the show clip at 99% of its length puts the dialog at its end pose almost
            // at once instead of animating it in.
            _Animation[_ClipShow.name].normalizedTime = 0.99f;
            _Animation.Play(_ClipShow.name);
        }
        else
        {
            m_eState = EState.HIDE;
            gameObject.SetActive(false);
        }
    }

    public override void Reset()
    {
        SetVisible(false);
    }

    /// <summary>
    /// Until this runs the state stays MOVE_IN, so IsActive is false and Visible = false is
    /// ignored.
    /// </summary>
    public void AnimEndShowing()
    {
        _Animation.Stop(_ClipShow.name);
        m_eState = EState.ACTIVE;

        if(_EvEndShowing != null)
            _EvEndShowing();
    }

    public void AnimEndHiding()
    {
		_Animation.Stop(_ClipHide.name);
		m_eState = EState.HIDE;

		if(_EvEndHiding != null)
			_EvEndHiding();

        gameObject.SetActive(false);
    }
}
