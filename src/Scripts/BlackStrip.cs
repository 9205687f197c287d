/*
 * Slides the object from start to stop along a curve over _TimeEnter seconds of unscaled time,
 * after an optional delay. It disables itself once the slide ends. The static freeze flag pauses
 * every instance at once.
 */
using UnityEngine;

public class BlackStrip : MonoBehaviour {
	public Vector3 start;
	public Vector3 stop;
	
	public Vector3 start_adnroid;
	public Vector3 stop_adnroid;
	
	public float delay = 0.0f;
	
	public static bool freeze = false;
	
	public float	 _TimeEnter	= 0.5f;
	
	public AnimationCurve	_AnimWlot;
	
	
	
	private Transform	m_COTransform;
	
	private float		m_fTimer;
	
	
	// Use this for initialization
	void Start () {
		// The _adnroid positions overwrite start and stop each time the component starts.
		start = start_adnroid;
		stop = stop_adnroid;
	
		m_COTransform = transform;
		m_COTransform.localPosition = start;
	}

	void Update () {
		
		if (freeze)
			return;
		
		if (delay <= 0.0f) 
		{
			
			m_fTimer += GameInput.DeltaTimeNoScale;

			if (m_fTimer >= _TimeEnter)
			{
				m_fTimer = _TimeEnter;
				enabled = false;
			}
			
			// Because the timer is clamped at _TimeEnter, the last frame lands exactly on stop.
			m_COTransform.localPosition = Vector3.Lerp(start, stop, _AnimWlot.Evaluate(m_fTimer / _TimeEnter));
		} else {
			delay -= GameInput.DeltaTimeNoScale;
		}
	}
}
