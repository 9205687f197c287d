/*
 * Runs a timed can-knocking round in which cans showing single characters of _StringToHit slide
 * across shelves and must be hit in string order. Shelves ask for spawns through
 * Shelf.EventSpawnCan, and the manager picks the current letter, a rotating other letter, or the
 * instant-kill can, drawing CharCan objects from an inactive list and returning them when they
 * leave the screen. Ball-hit events score correct hits, reset progress on wrong ones, and in slow
 * motion credit point cans instead. Awake leaves the component disabled; the fade-out event starts
 * the round, and Update ends it when real time passes play time plus earned extra seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CanHitManager : MonoBehaviour
{
    public static event Action<int> EventStartGame;
    public static event Action EventGameOver;
    public static event Action<int> EventStringCompleted;
    /// <summary>
    /// Receives the letter index reached and the multiplier as they were before the reset.
    /// </summary>
    public static event Action<int, int> EventHitWrongCan;
    /// <summary>
    /// Receives the hit can, the new point total, the multiplier and the index of the letter just
    /// hit.
    /// </summary>
    public static event Action<CharCan, int, int, int> EventHitCorrectCan;
    /// <summary>
    /// Receives the hit can, the new point total, the multiplier and the points that can gave.
    /// </summary>
    public static event Action<CharCan, int, int, int> EventHitCanInSlowMotion;
    public static event Action<int> EventNewHiScore;
    public static event Action EventLastCharLeft;

    [System.Serializable]
    public class iOSDeviceData
    {
        private iPhoneGeneration _IphoneModel;
        public GameObject _CanPrefab;
        public float _FixedDeltaFactor = 1f;
    }

    public float _MinCanDistOnShelf = 0.5f;
    public int _PlayTime = 60;
    public int _MaxNumMissed = 5;
    public float _VelPercentMulti = 0.5f;
    public float _InstantKillCanExtraSpeed = 1.75f;

    public GameObject _DefaultCanPrefab;
    public iOSDeviceData[] _iOSDeviceData;

    /// <summary>
    /// Starts at 1, grows by one per completed string and drops back to 1 on a wrong hit.
    /// Slow-motion cans are worth hit point times (multiplier - 1), so at multiplier 1 they give
    /// nothing.
    /// </summary>
    private int m_nMultiplier = 1;
    private int m_nSlowMontionHitPoint = 1;

    /// <summary>
    /// Three string indices cycled through for cans that do not show the current letter;
    /// SetCharRandomIndex refills it with consecutive wrapping indices.
    /// </summary>
    private int[] m_nIndexRandom = new int[] { 0, 1, 2 };

    public string _StringToHit;

    public GameObject _Chars;

    public TimeCan _TimeCan;
    public Vector2 _MinMaxTimeSpawnTimeCan;

    public InstantKillCan _InstantKillCan;
    public Vector2 _MinMaxTimeSpawnInstantKill;

    private float m_fTimeToSpawnTimeCan = 10f;
    private float m_fTimeToSpawnInstantKill = 10f;

    private bool m_bSlowMotionEnabled;
    private bool m_bSpawnInstantKill;

    private int m_nExtraTime;
    private int m_nLocalHiScore;
    private int m_nPoints;
    private int m_nCansKnocked;
    private int m_nCurrentLetter;
    private int m_nSpawnedCans;
    private int m_nCurrRandomIndex;

    private float m_fTimeStartGame;
    private float m_fTimePassed;
    /// <summary>
    /// Real-time stamp of the previous Update, used to measure unscaled elapsed time between
    /// frames.
    /// </summary>
    private float m_fTimeLastFrame;

    public Shelf[] _AllShelfs;

    /// <summary>
    /// Physics step saved in Awake so EvQuitGame can put it back.
    /// </summary>
    private float m_fInitPhysicUpdate = 1f;

    /// <summary>
    /// Pool of reusable cans; cans move between this list and m_vActiveCans and are not destroyed.
    /// </summary>
    List<CharCan> m_vNotActiveCans = new List<CharCan>();
    List<CharCan> m_vActiveCans = new List<CharCan>();


    void Awake()
    {
        // Captured first so the value from before this scene changes anything can be restored on
        // quit.
        m_fInitPhysicUpdate = Time.fixedDeltaTime;
        IDebug.assert(_StringToHit.Length > 0);

        // Update only advances the round clock while the scale is at least 2, so any lower scale
        // halts it.
        Time.timeScale = 2f;

        m_nLocalHiScore = PlayerPrefs.GetInt("CK3HiScore", 0);
        m_nCansKnocked = PlayerPrefs.GetInt("CansKnocked", 0);

        // Pre-creates three cans per shelf; ActivateCanOnShelf creates more if the pool runs dry.
        for (int nShelf = 0; nShelf < _AllShelfs.Length * 3; ++nShelf)
        {
            m_vNotActiveCans.Add(((GameObject)Instantiate(_DefaultCanPrefab)).GetComponent<CharCan>());
        }

        for (int nShelf = 0; nShelf < _AllShelfs.Length; ++nShelf)
        {
            _AllShelfs[nShelf].Init(nShelf);
        }

        m_fTimeToSpawnTimeCan = UnityEngine.Random.Range(_MinMaxTimeSpawnTimeCan.x, _MinMaxTimeSpawnTimeCan.y);
        m_fTimeToSpawnInstantKill = UnityEngine.Random.Range(_MinMaxTimeSpawnInstantKill.x, _MinMaxTimeSpawnInstantKill.y);

        // Handlers are attached to static events, so OnDestroy must remove each one.
        CharCan.EventHitByBall += EvCanHitByBall;
        CharCan.EventLeftScreen += EvCanLeftScreen;

        InstantKillCan.EventHitByBall += EvCanInstantKillHitByBall;
        InstantKillCan.EventLeftScreen += EvCanInstantKillLeftScreen;

        Shelf.EventSpawnCan += EvActivateCan;

        DialogStagePanel.EventYesRestartPressed += EvRestartStage;
        DialogStagePanel.EventYesBackToMainMenuPressed += EvQuitGame;

        DialogGameOver.EventBtnContinuePressed += EvRestartStage;

        FadeMiniGame.EventEndHiding += EvFadeEndHiding;

        SlowMotion.EventSlowMotionEnabled += EvSlowMotionEnabled;
        SlowMotion.EventSlowMotionDisabled += EvSlowMontionDisabled;

        TimeCan.EventHitByBall += EvHitTimeCanByBall;
        TimeCan.EventCanDeactivated += EvTimeCanDisabled;

        // Stays off until EvFadeEndHiding calls EvStartGame, so no time is counted before the
        // round begins.
        enabled = false;

    }

    /// <summary>
    /// Removes exactly the handlers Awake added; any new subscription there needs a matching
    /// removal here.
    /// </summary>
    void OnDestroy()
    {
        CharCan.EventHitByBall -= EvCanHitByBall;
        CharCan.EventLeftScreen -= EvCanLeftScreen;

        InstantKillCan.EventHitByBall -= EvCanInstantKillHitByBall;
        InstantKillCan.EventLeftScreen -= EvCanInstantKillLeftScreen;

        Shelf.EventSpawnCan -= EvActivateCan;

        DialogStagePanel.EventYesRestartPressed -= EvRestartStage;
        DialogStagePanel.EventYesBackToMainMenuPressed -= EvQuitGame;

        DialogGameOver.EventBtnContinuePressed -= EvRestartStage;

        FadeMiniGame.EventEndHiding -= EvFadeEndHiding;

        SlowMotion.EventSlowMotionEnabled -= EvSlowMotionEnabled;
        SlowMotion.EventSlowMotionDisabled -= EvSlowMontionDisabled;

        TimeCan.EventHitByBall -= EvHitTimeCanByBall;
        TimeCan.EventCanDeactivated -= EvTimeCanDisabled;
    }


    void Update()
    {
        // Elapsed time comes from realtimeSinceStartup, so the round lasts real seconds whatever
        // the time scale.
        if (Time.timeScale >= 2f && !m_bSlowMotionEnabled)
        {
            float fTimePassedBetweenFrames = Time.realtimeSinceStartup - m_fTimeLastFrame;
            m_fTimePassed += fTimePassedBetweenFrames;
            // With _PlayTime 60 and three correct hits (m_nExtraTime 3), the round ends once 63
            // real seconds have been counted.
            if (m_fTimePassed >= _PlayTime + m_nExtraTime)
            {
                EvGameOver();
            }

            // The countdown stops at zero and is re-armed only by EvTimeCanDisabled or a restart.
            // If the time can is still active when it expires, no new one spawns until then.
            if (m_fTimeToSpawnTimeCan > 0f)
            {
                m_fTimeToSpawnTimeCan -= fTimePassedBetweenFrames;
                if (m_fTimeToSpawnTimeCan <= 0f && !_TimeCan.IsActive)
                {
                    _TimeCan.Activate();
                }
            }

            // This timer only raises a flag and re-arms itself; the instant-kill can appears at
            // the next shelf spawn request.
            if (m_fTimeToSpawnInstantKill > 0f)
            {
                m_fTimeToSpawnInstantKill -= fTimePassedBetweenFrames;
                if (m_fTimeToSpawnInstantKill <= 0f)
                {
                    m_bSpawnInstantKill = true;
                    m_fTimeToSpawnInstantKill = UnityEngine.Random.Range(_MinMaxTimeSpawnInstantKill.x, _MinMaxTimeSpawnInstantKill.y);
                }
            }
        }

        // Updated every frame, even while the clock is halted, so halted stretches are never
        // counted later.
        m_fTimeLastFrame = Time.realtimeSinceStartup;
    }

    void OnApplicationPause(bool bPause)
    {
        // Resets the stamp around suspension so time spent paused is not added to the round.
        m_fTimeLastFrame = Time.realtimeSinceStartup;
    }

    private void GetActiveShefs()
    {

    }

    /// <summary>
    /// Counts on-screen cans that show the given character and have not been hit yet.
    /// </summary>
    private int GetNumChar(char cChar)
    {
        int nNum = 0;
        for (int nCan = 0; nCan < m_vActiveCans.Count; ++nCan)
        {
            if (m_vActiveCans[nCan].HitByBall == false && cChar == m_vActiveCans[nCan].SavedChar)
            {
                nNum++;
            }
        }
        return nNum;
    }

    /// <summary>
    /// An instant-kill spawn wins only outside slow motion. Otherwise the current letter is
    /// launched when no unhit can shows it; if not, the next letter from the rotation is used.
    /// </summary>
    private void EvActivateCan(int nShelfIndex, float fVelocity)
    {
        if (!m_bSpawnInstantKill || m_bSlowMotionEnabled)
        {
            if (GetNumChar(_StringToHit[m_nCurrentLetter]) == 0)
            {
                ActivateCanOnShelf(fVelocity, nShelfIndex, m_nCurrentLetter);
                // If the current letter is also the rotation's next entry, the rotation is
                // advanced so that letter is not sent twice in a row.
                if (m_nIndexRandom[m_nCurrRandomIndex] == m_nCurrentLetter)
                {
                    m_nCurrRandomIndex++;
                    if (m_nCurrRandomIndex >= 3)
                    {
                        m_nCurrRandomIndex = 0;
                    }
                }
            }
            else
            {
                ActivateCanOnShelf(fVelocity, nShelfIndex);
            }
        }
        else
        {
            ActivateInstantKillOnShelf(fVelocity, nShelfIndex);
        }
    }

    private void ActivateCanOnShelf(float fVelocity, int nShelfIndex)
    {
        // Takes the rotation entry and then advances the position, wrapping from 2 back to 0.
        ActivateCanOnShelf(fVelocity, nShelfIndex, m_nIndexRandom[m_nCurrRandomIndex]);
        m_nCurrRandomIndex++;
        if (m_nCurrRandomIndex >= 3)
        {
            m_nCurrRandomIndex = 0;
        }
    }

    private void ActivateCanOnShelf(float fVelocity, int nShelfIndex, int nStringIndex)
    {
        // Grows the pool by one can when all cans are already on screen.
        if (m_vNotActiveCans.Count == 0)
        {
            m_vNotActiveCans.Add(((GameObject)Instantiate(_DefaultCanPrefab)).GetComponent<CharCan>());
        }

        CharCan coChar = m_vNotActiveCans[0];
        if (!m_bSlowMotionEnabled)
        {
            coChar.StartMoving(_AllShelfs[nShelfIndex].LeftGlobalStartPos,
                                _AllShelfs[nShelfIndex].RightGlobalStartPos,
                                fVelocity, nShelfIndex, _StringToHit.Substring(nStringIndex, 1), 0);
        }
        else
        {
            // In slow motion the can shows a point label instead of a letter. For example, hit
            // point 5 and multiplier 3 give the label "+10" and a worth of 10.
            coChar.StartMoving(_AllShelfs[nShelfIndex].LeftGlobalStartPos,
                                    _AllShelfs[nShelfIndex].RightGlobalStartPos,
                                    fVelocity, nShelfIndex, "+" + (m_nSlowMontionHitPoint * (m_nMultiplier - 1)).ToString(),
                                    m_nSlowMontionHitPoint * (m_nMultiplier - 1));
        }

        // Paired with the decrement in EvCanLeftScreen, which keeps each shelf's count equal to
        // its cans on screen.
        _AllShelfs[nShelfIndex].NumActiveCans++;
        m_vNotActiveCans.RemoveAt(0);
        m_vActiveCans.Add(coChar);
    }

    private void ActivateInstantKillOnShelf(float fVelocity, int nShelfIndex)
    {
        // One instant-kill can is reused. Its speed is scaled, so a shelf velocity of 2 becomes
        // 3.5 with the default 1.75.
        _InstantKillCan.StartMoving(_AllShelfs[nShelfIndex].LeftGlobalStartPos,
                                    _AllShelfs[nShelfIndex].RightGlobalStartPos,
                                    fVelocity * _InstantKillCanExtraSpeed, nShelfIndex,
                                    string.Empty, 0);
        // Clearing the flag limits it to one instant-kill spawn per timer expiry.
        m_bSpawnInstantKill = false;
        _AllShelfs[nShelfIndex].NumActiveCans++;
    }

    /// <summary>
    /// Fills the rotation from nStartIndex, wrapping past the string end. For a 4-character string
    /// and start 3 the result is {3, 0, 1}.
    /// </summary>
    private void SetCharRandomIndex(int nStartIndex)
    {
        m_nCurrRandomIndex = 0;
        for (int i = 0; i < 3; i++)
        {
            if (nStartIndex >= _StringToHit.Length)
            {
                nStartIndex = 0;
            }

            m_nIndexRandom[i] = nStartIndex;
            nStartIndex++;
        }
    }

    #region EventListener

    private void EvCanHitByBall(CharCan coCan, Ball coBall)
    {
        // A normal letter can counts only when it is the first can the ball touched. Slow motion,
        // or a can still carrying points, goes to the point path, which credits each can once.
        if (!m_bSlowMotionEnabled && coCan.Points == 0)
        {
            if (coBall.NumHitCans == 1)
            {
                if (coCan.SavedChar == _StringToHit[m_nCurrentLetter])
                {
                    EvHitCorrectCan(coCan);
                }
                else
                {
                    EvHitWrongCan();
                }
            }
        }
        else
        {
            if (!coCan.HitByBall)
            {
                EvHitCanInSlowMotion(coCan);
            }
        }
    }

    private void EvCanInstantKillHitByBall(InstantKillCan coCan, Ball coBall)
    {
        // Only a first-contact hit ends the round. The clock is forced to its limit, game over
        // runs, and the cans are knocked alternately forward and back.
        if (coBall.NumHitCans == 1)
        {
            m_fTimePassed = _PlayTime + m_nExtraTime;
            EvGameOver();
            Vector3 v3Dir = Vector3.forward * 3f;
            for (int nCan = 0; nCan < m_vActiveCans.Count; ++nCan)
            {
                m_vActiveCans[nCan].EvHitInstantKill(v3Dir);
                v3Dir *= -1f;
            }
        }
    }

    private void EvCanLeftScreen(CharCan coCan)
    {
        // Only cans that were hit add to the lifetime knocked total saved at game over.
        if (coCan.HitByBall)
        {
            m_nCansKnocked++;
        }

        _AllShelfs[coCan.ShelfIndex].NumActiveCans--;
        m_vActiveCans.Remove(coCan);
        m_vNotActiveCans.Add(coCan);
    }

    private void EvCanInstantKillLeftScreen(InstantKillCan coCan)
    {
        _AllShelfs[coCan.ShelfIndex].NumActiveCans--;
    }

    private void EvHitCorrectCan(CharCan coCan)
    {
        // Worth rises with letter position. The third letter (index 2) at multiplier 2 gives 6
        // points, and each correct hit also adds one second.
        m_nPoints += (m_nCurrentLetter + 1) * m_nMultiplier;
        m_nExtraTime++;

        // Fires before the letter index advances, so listeners get the index of the letter just
        // hit.
        if (EventHitCorrectCan != null)
        {
            EventHitCorrectCan(coCan, m_nPoints, m_nMultiplier, m_nCurrentLetter);
        }

        m_nCurrentLetter++;
        // Finishing the string wraps to the first letter and raises the multiplier. Reaching the
        // final letter instead fires EventLastCharLeft.
        if (m_nCurrentLetter >= _StringToHit.Length)
        {
            m_nCurrentLetter = 0;
            m_nMultiplier++;
            if (EventStringCompleted != null)
            {
                EventStringCompleted(m_nMultiplier);
            }
        }
        else if (m_nCurrentLetter == _StringToHit.Length - 1)
        {
            if (EventLastCharLeft != null)
            {
                EventLastCharLeft();
            }
        }

        // Rebuilds the rotation from the new target letter.
        SetCharRandomIndex(m_nCurrentLetter);
    }

    private void EvHitCanInSlowMotion(CharCan coCan)
    {
        m_nPoints += coCan.Points;

        if (EventHitCanInSlowMotion != null)
        {
            EventHitCanInSlowMotion(coCan, m_nPoints, m_nMultiplier, coCan.Points);
        }
    }


    private void EvHitWrongCan()
    {
        if (EventHitWrongCan != null)
        {
            EventHitWrongCan(m_nCurrentLetter, m_nMultiplier);
        }

        // Any wrong hit drops all string progress and the multiplier.
        m_nCurrentLetter = 0;
        m_nMultiplier = 1;
        SetCharRandomIndex(m_nCurrentLetter);
    }

    private void EvStartGame()
    {
        m_fTimeStartGame = Time.realtimeSinceStartup;
        m_fTimePassed = 0f;
        m_fTimeLastFrame = m_fTimeStartGame;
        enabled = true;

        if (EventStartGame != null)
        {
            EventStartGame(_PlayTime);
        }

        int nRandomShelf = UnityEngine.Random.Range(0, _AllShelfs.Length);
        // The first can of a round always shows the first letter.
        ActivateCanOnShelf(_AllShelfs[nRandomShelf].Velocity, nRandomShelf, 0);
    }

    private void EvGameOver()
    {
        // Only a better score is stored and reported, but the knocked total is saved and reported
        // every time.
        if (m_nPoints > m_nLocalHiScore)
        {
            m_nLocalHiScore = m_nPoints;
            PlayerPrefs.SetInt("CK3HiScore", m_nLocalHiScore);

            // Report score to the Game Center
            TGameCenterWrapper.singleton.ReportScore(m_nLocalHiScore, "minicans");


            if (EventNewHiScore != null)
            {
                EventNewHiScore(m_nLocalHiScore);
            }
        }

        PlayerPrefs.SetInt("CansKnocked", m_nCansKnocked);
        TGameCenterWrapper.singleton.ReportScore(m_nCansKnocked, "canknocked");

        // Disabling stops Update, so the clock and spawn timers freeze until a restart.
        enabled = false;
        IDebug.log("Game Over");

        if (EventGameOver != null)
        {
            EventGameOver();
        }
    }

    private void EvRestartStage()
    {
        // Hides every on-screen can, then moves the whole active list into the pool at once.
        for (int i = m_vActiveCans.Count - 1; i >= 0; i--)
        {
            m_vActiveCans[i].SetActive(false);
        }

        _InstantKillCan.SetActive(false);
        _TimeCan.SetActive(false);
        for (int i = 0; i < _AllShelfs.Length; i++)
        {
            // Shelf counts are zeroed directly, not through the per-can decrement.
            _AllShelfs[i].NumActiveCans = 0;
            _AllShelfs[i].RestartTimer();
        }

        m_vNotActiveCans.AddRange(m_vActiveCans);
        m_vActiveCans.Clear();

        m_nPoints = 0;
        m_nExtraTime = 0;
        m_nCurrentLetter = 0;
        m_nMultiplier = 1;

        m_fTimeStartGame = UnityEngine.Time.realtimeSinceStartup;
        m_fTimePassed = 0f;
        m_fTimeLastFrame = m_fTimeStartGame;

        m_bSlowMotionEnabled = false;
        m_fTimeToSpawnTimeCan = UnityEngine.Random.Range(_MinMaxTimeSpawnTimeCan.x, _MinMaxTimeSpawnTimeCan.y);

        m_bSpawnInstantKill = false;
        m_fTimeToSpawnInstantKill = UnityEngine.Random.Range(_MinMaxTimeSpawnInstantKill.x, _MinMaxTimeSpawnInstantKill.y);

        enabled = true;

        // Rotation and first can are set up after all counters are cleared, so the round restarts
        // from the first letter.
        SetCharRandomIndex(m_nCurrentLetter);

        int nRandomShelf = UnityEngine.Random.Range(0, _AllShelfs.Length);
        ActivateCanOnShelf(_AllShelfs[nRandomShelf].Velocity, nRandomShelf, m_nCurrentLetter);
    }

    private void EvBtnbackToMainMenuPressed()
    {
    }

    private void EvQuitGame()
    {
        // Puts back the physics step captured in Awake.
        Time.fixedDeltaTime = m_fInitPhysicUpdate;
    }

    private void EvSlowMotionEnabled(int nPointsHitCan)
    {
        m_nSlowMontionHitPoint = nPointsHitCan;
        m_bSlowMotionEnabled = true;

        // Every can on screen becomes a point can with the same value. At multiplier 1 that value
        // is 0.
        int nPoints = m_nSlowMontionHitPoint * (m_nMultiplier - 1);
        for (int i = 0; i < m_vActiveCans.Count; i++)
        {
            m_vActiveCans[i].SetPointsAndText(nPoints);
        }

        if (_InstantKillCan.Visible)
        {
            _InstantKillCan.EvSlowMotionEnabled();
        }
    }

    private void EvSlowMontionDisabled()
    {
        m_bSlowMotionEnabled = false;
        // Only the rotation position is reset; its contents stay as last built.
        m_nCurrRandomIndex = 0;
    }

    private void EvFadeEndHiding()
    {
        EvStartGame();
    }

    private void EvHitTimeCanByBall(TimeCan coTimeCan)
    {
        // Earned seconds push back the end of the round in Update.
        m_nExtraTime += coTimeCan._ExtraSeconds;
    }

    private void EvTimeCanDisabled(TimeCan coTimeCan)
    {
        // Re-arms the countdown once the time can is gone, so the next one spawns after a fresh
        // random delay.
        m_fTimeToSpawnTimeCan = UnityEngine.Random.Range(_MinMaxTimeSpawnTimeCan.x, _MinMaxTimeSpawnTimeCan.y);
    }

    #endregion

    /// <summary>
    /// Editor menu action that fills _AllShelfs from the Shelf components under this object.
    /// </summary>
    [ContextMenu("Find Shelfs")]
    public void FindShelfs()
    {
        _AllShelfs = GetComponentsInChildren<Shelf>();
    }
}
