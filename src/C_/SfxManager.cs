/*
 * Plays sound effects in response to static events from CanHitManager, SlowMotion, StringManager
 * and the dialogs, subscribing in Awake and unsubscribing in OnDestroy. _SfxNakrecanie runs
 * alongside the scene's background audio during play. Both stop when slow motion starts and
 * restart when it ends, on game start and on continue. Game over stops only _SfxNakrecanie. The
 * background source is looked up by object name in Start, and every use of it is guarded, so a
 * scene without that object plays no ambient.
 */
using UnityEngine;

public class SfxManager : MonoBehaviour
{
    public AudioSource _SfxHitWrongCan;
    public AnimationCurve _CharLightOnPichAnimation;
    public AudioSource _SfxHitCorrectCan;
    
    public AudioSource _SfxNakrecanie;

    public AudioSource _SfxGameOver;
    public AudioSource _SfxStringCompleted;

    /// <summary>
    /// Background source found in Start; it stays null if the named object is absent.
    /// </summary>
    private AudioSource m_COAmbient;

    
    private void Awake()
    {
        CanHitManager.EventHitWrongCan += EvHitWrongCan;
        CanHitManager.EventGameOver += EvGameOver;
        CanHitManager.EventStartGame += EvStartGame;
        CanHitManager.EventStringCompleted += EvStringCompleted;
        DialogGameOver.EventBtnContinuePressed += EvBtnContinuePressed;
        SlowMotion.EventSlowMotionEnabled += EvSlowMotionEnabled;
        SlowMotion.EventSlowMotionDisabled += EvSlowMotionDisabled;
        StringManager.EventCharLightOn += EvCharLightOn;
        DialogStagePanel.EventYesBackToMainMenuPressed += EvQuitGame;
    }

    private void OnDestroy()
    {
        CanHitManager.EventHitWrongCan -= EvHitWrongCan;
        CanHitManager.EventGameOver -= EvGameOver;
        CanHitManager.EventStartGame -= EvStartGame;
        CanHitManager.EventStringCompleted -= EvStringCompleted;
        DialogGameOver.EventBtnContinuePressed -= EvBtnContinuePressed;
        SlowMotion.EventSlowMotionEnabled -= EvSlowMotionEnabled;
        SlowMotion.EventSlowMotionDisabled -= EvSlowMotionDisabled;
        StringManager.EventCharLightOn -= EvCharLightOn;
        DialogStagePanel.EventYesBackToMainMenuPressed -= EvQuitGame;
    }

    private void Start()
    {
        GameObject goAmbient = GameObject.Find("Glos Tla");
        if(goAmbient)
        {
            m_COAmbient = goAmbient.GetComponent<AudioSource>();
            m_COAmbient.Play();
        }
    }

    private void EvHitWrongCan(int nCurrentChar, int nMultiplier)
    {
        // A miss plays a sound only once a letter has been lit or the multiplier exceeds 1. At
        // letter 0 with multiplier 1, nothing plays.
        if (nCurrentChar > 0 || nMultiplier > 1)
        {
            if(_SfxHitWrongCan)
            {
                _SfxHitWrongCan.Play();
            }
        }
    }

    private void EvHitCorrectCan(CharCan coCan, int nPoints, int nMultiplier, int nCharIndex)
    {
    }
    
    private void EvCharLightOn(int nCharIndex, int nMaxCharIndex)
    {
        // Pitch follows the curve over the letter's share of the string, e.g. index 2 of max 4
        // samples the curve at 0.5. The last letter, whose index equals the max, plays no sound
        // here.
        if(_SfxHitCorrectCan && nCharIndex < nMaxCharIndex)
        {
            _SfxHitCorrectCan.pitch = _CharLightOnPichAnimation.Evaluate((float)nCharIndex / (float)nMaxCharIndex);
            _SfxHitCorrectCan.Play();
        }
    }

    private void EvStringCompleted(int nMultiplier)
    {
        if(_SfxStringCompleted)
        {
            _SfxStringCompleted.Play();
        }
    }

    private void EvSlowMotionEnabled(int nCanHitPoints)
    {
        _SfxNakrecanie.Stop();
        PlayAmbient(false);
    }

    private void EvSlowMotionDisabled()
    {
        _SfxNakrecanie.Play();
        PlayAmbient(true);
    }

    private void EvGameOver()
    {
        _SfxNakrecanie.Stop();
        _SfxGameOver.Play();
    }

    private void EvStartGame(int nPlayTime)
    {
        _SfxNakrecanie.Play();
        PlayAmbient(true);
    }

    private void EvBtnContinuePressed()
    {
        _SfxNakrecanie.Play();
        PlayAmbient(true);
    }

    private void EvQuitGame()
    {
        if(m_COAmbient)
        {
            m_COAmbient.Stop();
        }
    }

    /// <summary>
    /// The ambient is started only when it is not already playing, because AudioSource.Play
    /// restarts the clip from its beginning.
    /// </summary>
    private void PlayAmbient(bool bPlay)
    {
        if(m_COAmbient)
        {
            if(bPlay)
            {
                if (m_COAmbient.isPlaying == false)
                {
                    m_COAmbient.Play();
                }
            }
            else
            {
                m_COAmbient.Stop();
            }
        }
    }
}
