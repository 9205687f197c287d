/*
 * Shows progress through a string of letters, with one "on" object per StringData entry. Correct
 * hits light letters in order and move the blinking cursor to the next letter, while a wrong hit
 * hides them all. Update runs only after the start animation. It blinks the current letter's
 * object every _SwitchTime, or the _Cans object instead while slow motion is on. Start, restart
 * and continue show everything and replay _AnimStartGame with Update off; the first correct hit
 * stops that animation early.
 */
using UnityEngine;
using System;

public class StringManager : MonoBehaviour
{
    public static event Action<int, int> EventCharLightOn;

    public Animation _AnimStartGame;
    public GameObject _Cans;

    public StringData[] _StringData;


	public float _SwitchTime = 0.5f;

	/// <summary>
	/// Index of the blinking letter. It is kept within the array by the wrap in EvHitCorrectCan and
	/// reset to 0 by SetAllCharVisible.
	/// </summary>
	private int m_nCurrentLetter;
	private bool m_bSlowMotionEnabled;
	private float m_fTimer;


	private void Awake()
	{
        SetAllCharVisible(false);

        CanHitManager.EventHitCorrectCan += EvHitCorrectCan;
        CanHitManager.EventHitWrongCan += EvHitWrongCan;
		CanHitManager.EventStringCompleted += EvStringCompleted;
		CanHitManager.EventStartGame += EvStartGame;
        SlowMotion.EventSlowMotionDisabled += EvSlowMotionDisabled;
		DialogStagePanel.EventYesRestartPressed += EvRestartStage;
        DialogGameOver.EventBtnContinuePressed += EvBtnContinuePressed;
		enabled = false;
	}

	private void OnDestroy()
	{
        CanHitManager.EventHitCorrectCan -= EvHitCorrectCan;
        CanHitManager.EventHitWrongCan -= EvHitWrongCan;
		CanHitManager.EventStringCompleted -= EvStringCompleted;
		CanHitManager.EventStartGame -= EvStartGame;
		DialogStagePanel.EventYesRestartPressed -= EvRestartStage;
        SlowMotion.EventSlowMotionDisabled -= EvSlowMotionDisabled;
        DialogGameOver.EventBtnContinuePressed -= EvBtnContinuePressed;
	}

	private void Update()
	{
        m_fTimer += GameInput.DeltaTimeNoScale;
		if(m_fTimer >= _SwitchTime)
		{
			m_fTimer = 0f;

			if(m_bSlowMotionEnabled == false)
			{
                // Toggling gives a blink period of twice _SwitchTime, e.g. 1 s at the default 0.5.
                _StringData[m_nCurrentLetter]._GOCharOn.SetActive(!_StringData[m_nCurrentLetter]._GOCharOn.activeSelf);
			}
			else
			{
				_Cans.SetActive(!_Cans.activeSelf);
			}
		}
	}

    private void EvHitCorrectCan(CharCan coCan, int nPoints, int nMultiplier, int nLetterIndex)
	{
        if (_AnimStartGame.isPlaying)
        {
            // A hit during the intro animation stops it and clears all letters before this one is
            // lit.
            AbordAnimation();
        }
		
            ActivateChar(nLetterIndex);

		m_fTimer = 0f;
		// Cursor moves past the lit letter and wraps, e.g. with 5 letters a hit on index 4 sets it
		// back to 0.
		m_nCurrentLetter = nLetterIndex + 1;
		if(m_nCurrentLetter >= _StringData.Length)
		{
			m_nCurrentLetter = 0;
		}
	}

    private void EvHitWrongCan(int nCurrentLetter, int nMultiplier)
	{
        // During the intro animation, a miss leaves the letters as the animation shows them.
        if (_AnimStartGame.isPlaying == false)
        {
            SetAllCharVisible(false);
        }
	}

	private void EvStringCompleted(int nMultiplier)
	{
		m_bSlowMotionEnabled = true;
	}

    private void AbordAnimation()
    {
        _AnimStartGame.Stop();
        for(int i = 0; i < _StringData.Length; i++)
        {
            // Renderers are switched back on for every letter and for the cans, so they draw when
            // later activated, whatever state the stopped animation left.
            _StringData[i]._GOCharOn.GetComponent<Renderer>().enabled = true;
        }
        _Cans.GetComponent<Renderer>().enabled = true;
        SetAllCharVisible(false);
        enabled = true;
    }

	private void EvRestartStage()
	{
        SetAllCharVisible(true);

        _AnimStartGame.Play();
        m_bSlowMotionEnabled = false;
		enabled = false;
        m_fTimer = 0f;
	}

    private void EvBtnContinuePressed()
    {
        SetAllCharVisible(true);
        _AnimStartGame.Play();
        m_fTimer = 0f;
        enabled = false;
    }

	private void EvStartGame(int nPlayTime)
	{
        SetAllCharVisible(true);
        _AnimStartGame.Play();
		enabled = false;
	}

    private void EvSlowMotionDisabled()
    {
        SetAllCharVisible(false);

        m_bSlowMotionEnabled = false;
    }

    private void ActivateChar(int nIndex)
    {
        if(nIndex < _StringData.Length)
        {
            _StringData[nIndex].SetOn(true);

            if (EventCharLightOn != null)
            {
                // Passes the last valid index as the maximum. SfxManager divides by it for pitch
                // and stays silent at the last letter.
                EventCharLightOn(nIndex, _StringData.Length - 1);
            }
        }
    }

    private void SetAllCharVisible(bool bVisible)
    {
        m_nCurrentLetter = 0;

        for(int i = 0; i < _StringData.Length; i++)
        {
            _StringData[i].SetOn(bVisible);
        }

        _Cans.SetActive(bVisible);
    }

    private void EvEndAnimation()
    {
        SetAllCharVisible(false);
        enabled = true;
    }

    [Serializable]
    public class StringData
    {
        public GameObject _GOCharOn;
        public string _StrChar;

        public void SetOn(bool bVisible)
        {
            _GOCharOn.SetActive(bVisible);
        }
    }

}
