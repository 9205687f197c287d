/*
 * In-game HUD for a timed stage: it shows points, multiplier, best score and a countdown, and
 * handles mute, restart, back-to-menu and the ZajawkaButton. It reacts to static events from
 * CanHitManager, SlowMotion, TimeCan, DialogGameOver, FadeMiniGame and DialogConfirm, subscribed
 * in Awake and removed in OnDestroy. The countdown runs on real time in Update, which stays
 * disabled until EvStartGame and only advances while Time.timeScale is at least 2. Restart and
 * back-to-menu freeze time, open a DialogConfirm and subscribe a one-shot handler that restores
 * time or restarts. Each step is reported to outside listeners through the class's own static
 * events.
 */
using System;
using UnityEngine;

public class DialogStagePanel : TDialog
{
    public GameObject _DialogConfirmLeft;
    public GameObject _DialogConfirmRight;

    public Animation _AnimBounceMultiplie;

    public MeshRenderer _IconMute;
    public Texture _TextureSoundOn;
    public Texture _TextureSoundOff;

    public TextMesh _Points;
    public TextMesh _Multiplier;
    public TextMesh _Time;
    public TextMesh _MyBest;

    public DialogInOut _MultiplierInOut;
    public GameObject _NewHiScore;

    public DialogInOut _BtnZajawkaMove;

    public AudioSource _SfxBtnClick;
    public AudioSource _SfxTickTak;
    public AnimationCurve _PichTickTak;
    public AudioSource _SfxNakrecanie;

    bool m_bSlowMotionEnabled = false;
    bool m_bIsGameOver = false;

    /// <summary>
    /// Base stage length in seconds, replaced by the value passed to EvStartGame.
    /// </summary>
    int m_nPlayTime = 60;
    /// <summary>
    /// Seconds earned during the stage, one per correct hit plus time-can bonuses; added to
    /// m_nPlayTime to give the limit.
    /// </summary>
    int m_nExtraTime = 0;
    /// <summary>
    /// Last multiplier reported by a completed string; it is shown when slow motion ends.
    /// </summary>
    int m_nMultiplier = 1;
    int m_nHiScore;

    float m_fTimeStartStage;
    /// <summary>
    /// Real seconds counted in Update while the game runs; frames with timeScale below 2 are left
    /// out.
    /// </summary>
    float m_fTimePassed;
    /// <summary>
    /// realtimeSinceStartup at the end of the previous frame, so deltas do not depend on
    /// Time.timeScale.
    /// </summary>
    float m_fTimeLastFrame;
    /// <summary>
    /// Time scale saved when a confirm dialog freezes time and restored afterwards; it starts at 2,
    /// the running value EvStartGame sets.
    /// </summary>
    float m_fTimeScale = 2.0f;
    /// <summary>
    /// Accumulates real time for the ticking in the last ten seconds; starting at 1 makes the first
    /// tick play at once.
    /// </summary>
    float m_fSecondPassed = 1;

    /// <summary>
    /// Name of the button pressed and not yet released; empty means none, and while it is set
    /// further presses are ignored.
    /// </summary>
    string m_strLastButtonPressed = string.Empty;

    static Action m_EventBtnZajawkaPressed;
    public static event Action EventBtnZajawkaPressed { add { m_EventBtnZajawkaPressed += value; } remove { m_EventBtnZajawkaPressed -= value; } }
    static Action m_EventBtnBackToMainMenuPressed;
    public static event Action EventBtnBackToMainMenuPressed { add { m_EventBtnBackToMainMenuPressed += value; } remove { m_EventBtnBackToMainMenuPressed -= value; } }
    static Action m_EventBtnRestartPressed;
    public static event Action EventBtnRestartPressed { add { m_EventBtnRestartPressed += value; } remove { m_EventBtnRestartPressed -= value; } }
    static Action m_EventYesRestartPressed;
    public static event Action EventYesRestartPressed { add { m_EventYesRestartPressed += value; } remove { m_EventYesRestartPressed -= value; } }
    static Action m_EventNoRestartPressed;
    public static event Action EventNoRestartPressed { add { m_EventNoRestartPressed += value; } remove { m_EventNoRestartPressed -= value; } }
    static Action m_EventYesBackToMainMenuPressed;
    public static event Action EventYesBackToMainMenuPressed { add { m_EventYesBackToMainMenuPressed += value; } remove { m_EventYesBackToMainMenuPressed -= value; } }
    static Action m_EventNoBackToMainMenuPressed;
    public static event Action EventNoBackToMainMenuPressed { add { m_EventNoBackToMainMenuPressed += value; } remove { m_EventNoBackToMainMenuPressed -= value; } }

    public override void Awake()
    {
        base.Awake();

        // Handlers are added as new delegate instances; the matching removal in OnDestroy works
        // because delegates to the same method and target compare equal.
        CanHitManager.EventHitCorrectCan += new Action<CharCan, int, int, int>(EvHitCorrectCan);
        CanHitManager.EventHitWrongCan += new Action<int, int>(EvHitWrongCan);
        CanHitManager.EventStartGame += new Action<int>(EvStartGame);
		CanHitManager.EventGameOver += new Action(EvGameOver);
		CanHitManager.EventStringCompleted += new Action<int>(EvStringCompleted);
		CanHitManager.EventNewHiScore += new Action<int>(EvNewHiScore);

		DialogGameOver.EventBtnContinuePressed+= new Action(EvBtnContinuePressed);
		SlowMotion.EventSlowMotionEnabled += new Action<int>(EvSlowMotionEnabled);
		SlowMotion.EventSlowMotionDisabled += new Action(EvSlowMontionDisabled);
		CanHitManager.EventHitCanInSlowMotion+= new Action<CharCan, int, int, int>(EvHitCanInSlowMotion);
		FadeMiniGame.EventEndHiding+= new Action(EvFadeEndHiding);
		TimeCan.EventHitByBall += new Action<TimeCan>(EvHitTimeCanByBall);
		DialogConfirm.EventESCPressed += new Action(EvDialogConfirmESCPressed);
		DialogGameOver.EventESCPressed += new Action(EvDialogGameOverESCPressed);

		// When the multiplier indicator finishes hiding, its text is reset to "1".
		_MultiplierInOut._EvEndHiding += new Action(EvEndHidingMultiplier);

        // Mute
        if (GameStatus.MuteSound == 1)
        {
            // MuteSound 1 means muted; AudioListener.volume silences all audio globally.
            AudioListener.volume = 0.0f;
            _IconMute.material.SetTexture("_MainTex", _TextureSoundOff);
        }
        else
        {
            AudioListener.volume = 1.0f;
            _IconMute.material.SetTexture("_MainTex", _TextureSoundOn);
        }

        _Points.text = "0";
        // Matches the default 60-second play time.
        _Time.text = "01:00";
        _NewHiScore.SetActive(false);

        // Best score stored in PlayerPrefs, 0 when nothing has been saved.
        m_nHiScore = PlayerPrefs.GetInt("CK3HiScore", 0);
		_MyBest.text = m_nHiScore.ToString();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        CanHitManager.EventHitCorrectCan -= new Action<CharCan, int, int, int>(EvHitCorrectCan);
        CanHitManager.EventHitWrongCan -= new Action<int, int>(EvHitWrongCan);
        CanHitManager.EventStartGame -= new Action<int>(EvStartGame);
		CanHitManager.EventGameOver -= new Action(EvGameOver);
		CanHitManager.EventStringCompleted -= new Action<int>(EvStringCompleted);
		CanHitManager.EventNewHiScore -= new Action<int>(EvNewHiScore);

		DialogGameOver.EventBtnContinuePressed-= new Action(EvBtnContinuePressed);
		SlowMotion.EventSlowMotionEnabled -= new Action<int>(EvSlowMotionEnabled);
		SlowMotion.EventSlowMotionDisabled -= new Action(EvSlowMontionDisabled);
		CanHitManager.EventHitCanInSlowMotion-= new Action<CharCan, int, int, int>(EvHitCanInSlowMotion);
		FadeMiniGame.EventEndHiding-= new Action(EvFadeEndHiding);
		TimeCan.EventHitByBall -= new Action<TimeCan>(EvHitTimeCanByBall);
        DialogConfirm.EventESCPressed -= new Action(EvDialogConfirmESCPressed);
        DialogGameOver.EventESCPressed -= new Action(EvDialogGameOverESCPressed);
    }

    // Use this for initialization
    void Start ()
    {
        // Update stays off until EvStartGame enables it, so no countdown runs before a stage
        // starts.
        enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
    {
	    // Counting pauses whenever timeScale is below 2, such as while a confirm dialog sets it to
	    // 0; m_fTimeLastFrame is still refreshed below, so the paused interval is never counted
	    // later.
	    if(Time.timeScale >= 2.0f)
        {
            float fDeltaTime = Time.realtimeSinceStartup - m_fTimeLastFrame;

            m_fTimePassed += fDeltaTime;
            // Rounded up for display: a limit of 60 with 0.3 s passed gives (int)59.7 + 1 = 60, so
            // the clock opens at 01:00.
            int nTime = (int)((m_nPlayTime + m_nExtraTime) - m_fTimePassed) + 1;
            // Clamped at 0, and no tick plays in that case.
            if (nTime < 0)
            {
                nTime = 0;
            }
            else if (nTime <= 10)
            {
                m_fSecondPassed += fDeltaTime;
                if(m_fSecondPassed >= 1.0f)
                {
                    // Pitch follows _PichTickTak across the last ten seconds: nTime 10 samples the
                    // curve at 0 and nTime 1 at 0.9.
                    _SfxTickTak.pitch = _PichTickTak.Evaluate(1.0f - (nTime / 10.0f));
                    _SfxTickTak.Play();
                    // Subtracting keeps the leftover time, so ticks stay one real second apart.
                    m_fSecondPassed -= 1.0f;
                }
            }
            else
            {
                // Held at 1 so the first tick of the last ten seconds plays immediately.
                m_fSecondPassed = 1.0f;
            }
            SetTime(nTime);
        }

        m_fTimeLastFrame = Time.realtimeSinceStartup;
    }

	void OnApplicationPause(bool bPause)
	{
		// Re-basing the frame time stops the pause from counting as one huge delta.
		m_fTimeLastFrame = Time.realtimeSinceStartup;

		// On resume during a running, unfrozen game, the back-to-menu confirm opens, which freezes
		// time.
		if(!bPause && !m_bIsGameOver)
			if(Time.timeScale > 0.0f)
				EvBtnBackToMainMenuPressed();
	}

    protected override void ButtonPressed(string strName, int nTouchID, Vector3 vPos, Camera coCamera)
    {
        // The click sound and press animation play on press, but the action waits for release.
        if(string.IsNullOrEmpty(m_strLastButtonPressed))
        {
            _SfxBtnClick.Play();
            m_strLastButtonPressed = strName;

            switch (strName)
            {
                case "IAP":
                    GetButtonCollider("IAP").gameObject.BroadcastMessage("pressButton", SendMessageOptions.DontRequireReceiver);
                    break;
                case "Mute":
                    GetButtonCollider("Mute").gameObject.BroadcastMessage("pressButton", SendMessageOptions.DontRequireReceiver);
                    break;
                case "Restart":
                    GetButtonCollider("Restart").gameObject.BroadcastMessage("pressButton", SendMessageOptions.DontRequireReceiver);
                    break;
                case "ZajawkaButton":
                    break;
            }
        }
    }

    public override void EvMouseButtonUp(int nID, Vector3 vPos, Camera coCamera)
    {
        // The action fires for the recorded button wherever the release happens, and then the
        // record is cleared.
        if(!string.IsNullOrEmpty(m_strLastButtonPressed))
        {
            switch (m_strLastButtonPressed)
            {
                // "IAP" leads into the back-to-main-menu flow.
                case "IAP":
                    EvBtnBackToMainMenuPressed();
					GetButtonCollider("IAP").BroadcastMessage("releaseButton", SendMessageOptions.DontRequireReceiver);
					break;
                case "Mute":
                    EvBtnMutePressed();
					GetButtonCollider("Mute").BroadcastMessage("releaseButton", SendMessageOptions.DontRequireReceiver);
					break;
                case "Restart":
                    EvBtnRestartPressed();
					GetButtonCollider("Restart").BroadcastMessage("releaseButton", SendMessageOptions.DontRequireReceiver);
					break;
                case "ZajawkaButton":
                    EvBtnZajawkaPressed();
                    break;
            }
            m_strLastButtonPressed = string.Empty;
        }
    }

    private void SetTime(int nSeconds)
    {
        if (nSeconds > 0)
        {
            // e.g. 75 s gives 1 minute and 15 s, shown as "01:15".
            int nMinutes = nSeconds /60;
            int nSecondsMod = nSeconds - (nMinutes * 60);
            _Time.text = nMinutes.ToString("D2") + ":" + nSecondsMod.ToString("D2");
        }
        else
        {
            _Time.text = "00:00";
        }
    }

    private void EvBtnBackToMainMenuPressed()
    {
		// Holds seconds left, not a scale: with 60 + 5 s allowed and 20 passed it is 45.
		float fTimeScale = m_nPlayTime + m_nExtraTime - m_fTimePassed;
		// With time left the player is asked to confirm; once time is up the panel leaves at once
		// through the Yes event.
		if(fTimeScale > 0)
        {
			_SfxNakrecanie.Stop();
			_DialogConfirmLeft.BroadcastMessage("Open", SendMessageOptions.DontRequireReceiver);
            // The running scale is saved so it can be restored after the answer, then gameplay is
            // frozen.
            m_fTimeScale = Time.timeScale;
            Time.timeScale = 0.0f;

            // One-shot: EvConfirmMainMenuPressed removes itself when the answer arrives.
            DialogConfirm.EventButtonPressed += new Action<EButtonType>(EvConfirmMainMenuPressed);
			TSingleton<DialogManager>.singleton.ShowDialog("Are You SureL");

			if(m_EventBtnBackToMainMenuPressed != null)
				m_EventBtnBackToMainMenuPressed();
        }
        else
        {
			if(m_EventYesBackToMainMenuPressed!=null)
                m_EventYesBackToMainMenuPressed();

            // Restores whatever scale was last saved, or 2 if none was saved.
            Time.timeScale = m_fTimeScale;
        }
    }

    private void EvBtnMutePressed()
    {
        print("Mute pressed");

        // Toggles the setting, where 1 means muted, and swaps the icon texture to match.
        if (GameStatus.MuteSound == 1)
        {
            GameStatus.MuteSound = 0;
            AudioListener.volume = 1.0f;
			_IconMute.material.SetTexture("_MainTex", _TextureSoundOn);
        }
        else
        {
			_IconMute.material.SetTexture("_MainTex", _TextureSoundOff);
            GameStatus.MuteSound = 1;
            AudioListener.volume = 0.0f;
        }
    }

    private void EvBtnRestartPressed()
    {
		_SfxNakrecanie.Stop();
		_DialogConfirmRight.BroadcastMessage("Open", SendMessageOptions.DontRequireReceiver);
        m_fTimeScale = Time.timeScale;
        Time.timeScale = 0.0f;
        // As in the menu flow, the handler removes itself when the answer arrives.
        DialogConfirm.EventButtonPressed += new Action<EButtonType>(EvConfirmRestartPressed);
		TSingleton<DialogManager>.singleton.ShowDialog("Are You SureR");

		if(m_EventBtnRestartPressed!=null)
			m_EventBtnRestartPressed();
    }

    private void EvBtnZajawkaPressed()
    {
        _SfxNakrecanie.Stop();
		// Hides the button's in-out dialog before showing the CK3Zajawka dialog.
		_BtnZajawkaMove.Visible = false;
		TSingleton<DialogManager>.singleton.ShowDialog("CK3Zajawka");

		if(m_EventBtnZajawkaPressed != null)
			m_EventBtnZajawkaPressed();
    }

    private void EvConfirmRestartPressed(TDialog.EButtonType eButtonType)
    {
        // Unsubscribing first keeps later confirm answers, such as those for the main-menu flow,
        // away from this handler.
        DialogConfirm.EventButtonPressed -= new Action<EButtonType>(EvConfirmRestartPressed);

        if (eButtonType == TDialog.EButtonType.YES)
        {
            // Yes restarts with the same play time; EvStartGame sets timeScale to 2, so the saved
            // scale is not needed.
            EvStartGame(m_nPlayTime);

			if(m_EventYesRestartPressed != null)
				m_EventYesRestartPressed();
        }
        else
        {
			if(m_EventNoRestartPressed != null)
				m_EventNoRestartPressed();

            Time.timeScale = m_fTimeScale;
        }

		// The sound stopped when the confirm opened restarts on either answer.
		_SfxNakrecanie.Play();
		_DialogConfirmRight.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver);
   }

    private void EvConfirmMainMenuPressed(TDialog.EButtonType eButtonType)
    {
        DialogConfirm.EventButtonPressed -= new Action<EButtonType>(EvConfirmMainMenuPressed);

		if(eButtonType == TDialog.EButtonType.YES)
		{
			if(m_EventYesBackToMainMenuPressed != null)
                m_EventYesBackToMainMenuPressed();
        }
		else
		{
			if(m_EventNoBackToMainMenuPressed != null)
                m_EventNoBackToMainMenuPressed();

			_SfxNakrecanie.Play();
		}

        // Time resumes on both answers; on Yes, listeners of the Yes event run first.
        Time.timeScale = m_fTimeScale;
		_DialogConfirmLeft.BroadcastMessage("Close", SendMessageOptions.DontRequireReceiver);
	}

    private void EvHitCorrectCan(CharCan coCan, int nPoints, int nMultiplier, int nLetterIndex)
    {
        // Each correct hit adds one second to the limit.
        m_nExtraTime ++;
        _Points.text = nPoints.ToString();
        _Multiplier.text = nMultiplier.ToString();

        // Beating the best shown so far turns on the new-record marker once and updates My Best
        // live.
        if (nPoints > m_nHiScore)
        {
            if(!_NewHiScore.activeSelf)
            {
                _NewHiScore.SetActive(true);
                // The marker's localized text is refreshed when it first appears.
                _NewHiScore.GetComponent<LocalizationTexture>().UpdateText();
            }
            m_nHiScore = nPoints;
			_MyBest.text = m_nHiScore.ToString();
        }
    }

    /// <summary>
    /// Slow-motion hits update points and best score, but add no time and leave the multiplier text
    /// unchanged.
    /// </summary>
    private void EvHitCanInSlowMotion(CharCan coCan, int nPoints, int nMultiplier, int nCanPoints)
	{
		_Points.text = nPoints.ToString();

        if (nPoints > m_nHiScore)
        {
            if (!_NewHiScore.activeSelf)
            {
                _NewHiScore.SetActive(true);
            }
            m_nHiScore = nPoints;
            _MyBest.text = m_nHiScore.ToString();
        }
	}

    private void EvStringCompleted(int nMultiplier)
    {
        // Only stored here; it is displayed when slow motion ends.
        m_nMultiplier = nMultiplier;
    }

    private void EvHitWrongCan(int nCurrentLetter, int nMultiplier)
    {
        // A wrong hit stops the bounce and hides the multiplier; when the hide ends, the text
        // resets to "1".
        _AnimBounceMultiplie.Stop();
        _MultiplierInOut.Visible = false;
    }

    /// <summary>
    /// Starts a fresh stage: clocks re-based to now, extra time cleared, HUD texts reset, gameplay
    /// set to double speed and Update enabled.
    /// </summary>
    private void EvStartGame(int _PlayTime)
	{
        m_nPlayTime = _PlayTime;
        m_nExtraTime = 0;
        m_fTimeStartStage = Time.realtimeSinceStartup;
        m_fTimeLastFrame = m_fTimeStartStage;
        m_fTimePassed = 0.0f;
        m_fSecondPassed = 1;
        SetTime(_PlayTime);
        _Points.text = "0";
        _Multiplier.text = "1";

        _AnimBounceMultiplie.Stop();
        _MultiplierInOut.Visible = false;
        _NewHiScore.SetActive(false);

        // 2 is the running scale that the countdown check in Update expects.
        Time.timeScale = 2.0f;

        enabled = true;
        m_bIsGameOver = false;
    }

    private void EvGameOver()
    {
        m_bIsGameOver = true;
        // Marks the full limit as used so remaining time is 0, which makes back-to-menu skip the
        // confirm.
        m_fTimePassed = m_nPlayTime + m_nExtraTime;
        SetTime(0);
        enabled = false;

        // Two HUD buttons are hidden during game over; EvBtnContinuePressed shows them again.
        _Buttons[1].gameObject.SetActive(false);
        _Buttons[2].gameObject.SetActive(false);
    }

    private void EvBtnContinuePressed()
    {
        EvStartGame(m_nPlayTime);
        _Buttons[1].gameObject.SetActive(true);
        _Buttons[2].gameObject.SetActive(true);
    }

    private void EvSlowMotionEnabled(int nPointsHitCan)
    {
        m_bSlowMotionEnabled = true;
    }

    private void EvSlowMontionDisabled()
    {
        m_bSlowMotionEnabled = false;
        _Multiplier.text = m_nMultiplier.ToString();
        // Above 2 the multiplier text bounces; otherwise the in-out indicator is shown.
        if(m_nMultiplier > 2)
        {
            _AnimBounceMultiplie.Play();
        }
        else
        {
            _MultiplierInOut.Visible = true;
        }
    }

    private void EvNewHiScore(int nNewHiScore)
    {
        // Keeps the best score used for comparison in step with the value the hit manager reports.
        m_nHiScore = nNewHiScore;
    }

    private void EvFadeEndHiding()
    {
		// Starts the sound that the confirm and Zajawka flows stop.
		_SfxNakrecanie.Play();
    }

    private void EvEndHidingMultiplier()
    {
        _Multiplier.text = "1";
    }

    private void EvHitTimeCanByBall(TimeCan coTimeCan)
    {
		// Each time can adds its own bonus seconds to the limit.
		m_nExtraTime += coTimeCan._ExtraSeconds;
	}

	/// <summary>
	/// Escape on the panel, on a non-modal confirm or on the game-over dialog all lead to the
	/// back-to-menu flow.
	/// </summary>
	public override void EvKeyESCPressed()
	{
		EvBtnBackToMainMenuPressed();
	}

	private void EvDialogConfirmESCPressed()
	{
		EvBtnBackToMainMenuPressed();
	}

    private void EvDialogGameOverESCPressed()
    {
        EvBtnBackToMainMenuPressed();
    }
}
