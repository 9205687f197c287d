/*
 * Drives can spawning for one shelf. While enabled, Update counts a timer down; on expiry it
 * raises EventSpawnCan with the shelf index and a randomised speed, then schedules the next spawn
 * so that cans are spaced about _MinDistance apart. Awake moves both start positions just outside
 * the left and right screen edges as seen from the main camera. Game events switch spawning on and
 * off, reset or raise the speed multiplier, and speed up spawns while only the last letter
 * remains. Init sets the index and the first delay.
 */
using UnityEngine;
using System;

public class Shelf : MonoBehaviour
{
    public static event Action<int, float> EventSpawnCan;

    public float _MinDistance = 1f;
    public float _VelocityMultipiePercent = 0.25f;
    public Vector2 _MinMaxVelocity = new Vector2(1f, 2f);
    public float _LastCharVelocityFactor = 1.5f;
    public float _LastCharDistanceFactor = 0.75f;

    public Vector3 _LeftStartPos;
    public Vector3 _RightStartPos;

    private int m_nMultiplier = 1;
    private float _PercentMultiplier = 0.2f;

    private int m_nShelfIndex;

    private bool m_bLastCharToLightUp;
    private int m_nNumActiveCans;

    private float m_fSpawnOffset = 1f;
    private float m_fTimer;


    public float Velocity
    {
        get
        {
            float fVel = UnityEngine.Random.Range(_MinMaxVelocity.x, _MinMaxVelocity.y);
            // Each multiplier step above 1 adds _VelocityMultipiePercent of the rolled speed, e.g.
            // a roll of 1.5 at multiplier 3 gives 1.5 + 1.5*2*0.25 = 2.25.
            return fVel + (fVel * (m_nMultiplier - 1) * _VelocityMultipiePercent);
        }
    }

    public Vector3 LeftGlobalStartPos
    {
        get
        {
            return transform.position + _LeftStartPos;
        }
    }

    public Vector3 RightGlobalStartPos
    {
        get
        {
            return transform.position + _RightStartPos;
        }
    }

    public int NumActiveCans
    {
        get { return m_nNumActiveCans; }
        set { m_nNumActiveCans = value; }
    }

    private void Awake()
    {
        // Starts disabled, so no cans spawn until the game starts or the timer is restarted.
        enabled = false;

        CanHitManager.EventStartGame += EvStartGame;
        CanHitManager.EventGameOver += EvGameOver;
        CanHitManager.EventStringCompleted += EvStringCompleted;
        CanHitManager.EventHitWrongCan += EvHitWrongCan;
        CanHitManager.EventLastCharLeft += EvLastCharLeft;
        DialogStagePanel.EventYesRestartPressed += RestartTimer;
        DialogGameOver.EventBtnContinuePressed += RestartTimer;
        SlowMotion.EventSlowMotionDisabled += EvSlowMotionDisabled;

        Transform coTransform = transform;
        Vector3 vCameraPos = Camera.main.transform.position;

        Vector3 vLeftSpawnPoint = coTransform.position + _LeftStartPos;
        vLeftSpawnPoint.x = vCameraPos.x;

        // Depth for the screen-edge projection is the distance from the camera to the left start
        // point moved onto the camera's x.
        float fVectorScale = (vLeftSpawnPoint - vCameraPos).magnitude;

        Vector3 vLeftEdge = Camera.main.WorldToScreenPoint(vLeftSpawnPoint);
        Vector3 vRightEdge = vLeftEdge;

        // Keeps the start point's screen height but snaps x to the left edge (0) and the right
        // edge (Screen.width), then projects both points back into the world at that depth.
        vLeftEdge.x = 0;
        vLeftEdge.z = fVectorScale;

        vRightEdge.x = Screen.width;
        vRightEdge.z = fVectorScale;

        vLeftSpawnPoint = Camera.main.ScreenToWorldPoint(vLeftEdge);
        vLeftSpawnPoint = coTransform.worldToLocalMatrix.MultiplyPoint3x4(vLeftSpawnPoint);
        

        // Whichever start point lies further left receives the left-edge x minus m_fSpawnOffset,
        // and the other the right-edge x plus it, both in this shelf's local space, so cans appear
        // just off screen. Only x changes; y and z keep their inspector values.
        if (_LeftStartPos.x < _RightStartPos.x)
        {
            _LeftStartPos.x = vLeftSpawnPoint.x - m_fSpawnOffset;
            vLeftSpawnPoint = Camera.main.ScreenToWorldPoint(vRightEdge);        
            vLeftSpawnPoint = coTransform.worldToLocalMatrix.MultiplyPoint3x4(vLeftSpawnPoint);

            _RightStartPos.x = vLeftSpawnPoint.x + m_fSpawnOffset;
        }
        else
        {
            _RightStartPos.x = vLeftSpawnPoint.x - m_fSpawnOffset;
            vLeftSpawnPoint = Camera.main.ScreenToWorldPoint(vRightEdge);        
            vLeftSpawnPoint = coTransform.worldToLocalMatrix.MultiplyPoint3x4(vLeftSpawnPoint);
            
            _LeftStartPos.x = vLeftSpawnPoint.x + m_fSpawnOffset;
        }
    }

    private void OnDestroy()
    {
        CanHitManager.EventStartGame -= EvStartGame;
        CanHitManager.EventGameOver -= EvGameOver;
        CanHitManager.EventStringCompleted -= EvStringCompleted;
        CanHitManager.EventHitWrongCan -= EvHitWrongCan;
        CanHitManager.EventLastCharLeft -= EvLastCharLeft;
        DialogStagePanel.EventYesRestartPressed -= RestartTimer;
        DialogGameOver.EventBtnContinuePressed -= RestartTimer;
        SlowMotion.EventSlowMotionDisabled -= EvSlowMotionDisabled;
    }

    public void Init(int nIndex)
    {
        m_nShelfIndex = nIndex;
        m_fTimer = GetTimeForNextCan(_MinMaxVelocity.x);
    }

    private void Update()
    {
        m_fTimer -= Time.deltaTime;
        if (m_fTimer <= 0f)
        {
            float fVel = Velocity;

            if(m_bLastCharToLightUp)
            {
                // While the last letter is pending, cans move faster by _LastCharVelocityFactor
                // and the delay is then scaled by _LastCharDistanceFactor. For example, speed 2
                // becomes 3, and a delay of 1/3 s becomes 0.25 s.
                fVel *= _LastCharVelocityFactor;
            }

            if (EventSpawnCan != null)
            {
                EventSpawnCan(m_nShelfIndex, fVel);
            }
                    
            // The next delay is added to the timer rather than assigned, so any overshoot past
            // zero carries over and spawn spacing does not drift with frame time.
            m_fTimer += GetTimeForNextCan(fVel);

            if (m_bLastCharToLightUp)
            {
                // The factor scales the whole timer, including the carried-over remainder.
                m_fTimer *= _LastCharDistanceFactor;
            }
        }
    }

    /// <summary>
    /// Delay is the travel time across _MinDistance at the given speed, e.g. 1 / 2 = 0.5 s.
    /// </summary>
    private float GetTimeForNextCan(float fVel)
    {
        return _MinDistance / fVel;
    }

    public void EvStartGame(int nPlayTime)
    {
        enabled = true;
    }

    private void EvGameOver()
    {
        m_bLastCharToLightUp = false;
        enabled = false;
    }

    private void EvLastCharLeft()
    {
        m_bLastCharToLightUp = true;
        // Halving the pending delay brings the next can in sooner once the last letter is reached.
        m_fTimer /= 2f;
    }

    private void EvHitWrongCan(int nCurrLetter, int nMultiplier)
    {
        m_bLastCharToLightUp = false;
    	m_nMultiplier = 1;
    }

    /// <summary>
    /// Used for stage restart and continue. It clears the speed bonus and last-letter mode,
    /// restarts the first delay at minimum speed, and re-enables spawning.
    /// </summary>
    public void RestartTimer()
    {
        m_bLastCharToLightUp = false;
        m_nMultiplier = 1;
        m_fTimer = GetTimeForNextCan(_MinMaxVelocity.x);
        enabled = true;
    }
    
    private void EvStringCompleted(int nMultiplier)
    {
    	m_nMultiplier = nMultiplier;
    }

    private void EvSlowMotionDisabled()
    {
        m_bLastCharToLightUp = false;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.localPosition + _LeftStartPos, 1f);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.localPosition + _RightStartPos, 1f);
    }
}
