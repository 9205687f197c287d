/*
 * Cross-fades between the stage light and the game-over light along _AnimLight. The game-over
 * event runs m_fTimer up from 0 to _TimeLightFade, and the continue button runs it back down to 0.
 * Both directions use the same formula, so the two lights always sit at mirrored points on the
 * curve. The component stays disabled except while a fade is running.
 */
using UnityEngine;

public class LightManager : MonoBehaviour
{
	public Light _StageLight;
	public Light _GameOverLight;
	public AnimationCurve _AnimLight;
	public float _TimeLightFade = 2;

	private enum EState
	{
		NONE,
		GAME_OVER,
		START_GAME
	}

	private EState m_eState;
	private float m_fInitStageLightIntensity;
	private float m_fInitGameOverLightIntensity;
	private float m_fTimer;

	private void Awake()
	{
		m_fInitGameOverLightIntensity = _GameOverLight.intensity;
		m_fInitStageLightIntensity = _StageLight.intensity;
		_GameOverLight.intensity = 0;
		// Update runs only while a fade is active. The two event handlers enable the component.
		enabled = false;
		CanHitManager.EventGameOver += EvGameOver;
		DialogGameOver.EventBtnContinuePressed += EvBtnContinuePressed;
	}

	private void OnDestroy()
	{
		CanHitManager.EventGameOver -= EvGameOver;
		DialogGameOver.EventBtnContinuePressed -= EvBtnContinuePressed;
	}

	private void Update()
	{
		switch ( m_eState )
		{
			case EState.NONE:
				// This is a fallback: if Update ever runs in NONE, it turns the component off.
				enabled = false;
				break;
			case EState.START_GAME:
				UpdateContinueGame();
				break;
			case EState.GAME_OVER:
				UpdateGameOver();
				break;
		}
	}

	private void UpdateGameOver()
	{
		m_fTimer += Time.deltaTime;

		// At the end of the fade, the timer is clamped so the final frame evaluates the curve at
		// exactly 1. For example, with _TimeLightFade=2, a timer of 1 gives fT=0.5 for both
		// lights.
		if ( m_fTimer >= _TimeLightFade )
		{
			m_fTimer = _TimeLightFade;
			m_eState = EState.NONE;
			enabled = false;
			_StageLight.enabled = false;
		}

		float fT = m_fTimer / _TimeLightFade;

		_GameOverLight.intensity = _AnimLight.Evaluate( fT ) * m_fInitGameOverLightIntensity;
		_StageLight.intensity = _AnimLight.Evaluate( 1f - fT ) * m_fInitStageLightIntensity;
	}

	private void UpdateContinueGame()
	{
		m_fTimer -= Time.deltaTime;

		// Clamping at 0 leaves the game-over light at curve(0) and the stage light at curve(1)
		// before the game-over light is turned off.
		if ( m_fTimer <= 0 )
		{
			m_fTimer = 0;
			m_eState = EState.NONE;
			enabled = false;
			_GameOverLight.enabled = false;
		}

		float fT = m_fTimer / _TimeLightFade;

		_GameOverLight.intensity = _AnimLight.Evaluate( fT ) * m_fInitGameOverLightIntensity;
		_StageLight.intensity = _AnimLight.Evaluate( 1f - fT ) * m_fInitStageLightIntensity;
	}

	/// <summary>
	/// The timer is not reset here, so the fade runs down from wherever the game-over fade stopped.
	/// After a full fade, that is _TimeLightFade.
	/// </summary>
	private void EvBtnContinuePressed()
	{
		_StageLight.enabled = true;
		m_eState = EState.START_GAME;
		enabled = true;
	}

	private void EvGameOver()
	{
		_GameOverLight.enabled = true;
		m_eState = EState.GAME_OVER;
		m_fTimer = 0;
		enabled = true;
	}
}
