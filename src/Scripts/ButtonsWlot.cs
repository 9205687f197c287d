/*
 * Moves a button between a start and an end position with an ease-out curve, and raises an event
 * when either move finishes. It can also grow the button from zero scale and offset it while a
 * banner is active. Open and Close set the direction and an optional frame delay. Update then
 * steps a shared timer, and the timer's sign and limit decide which event fires.
 */
using UnityEngine;
using System;

public class ButtonsWlot : MonoBehaviour {
		
	public event Action EventEndShowing;
	public event Action EventEndHiding;
	
	private float org_local_x;
	private float loc_x;

	public float Delay;
	private bool animate = false;
	private bool delay = false;
	
	private float timer = 0;
	private float delay_timer = 0;
	
	private float dir = 0;
	
	public Vector3 start;
	public Vector3 end;
	
	public Vector3 pos;
	
	public Vector3 oScale;
	
	public Vector3 downMove;
	
	public bool	 specialObject = false;
	
	public bool 	showAtStart = true;
	
	public bool		iconButton = false;
	
	public GameObject	obj1;
	
	public GameObject   obj2;
	
	private float		startTime;
	
	private bool		startGrow = false;
	
	public bool			disableClose = false;
	
	private Transform	m_COTransform;
	
	void Awake () {
		m_COTransform = transform;
		oScale = m_COTransform.localScale;
		
		if (iconButton)
			SetInisible();
		
		if (showAtStart) {
			pos = start;
		}
		else {
			pos = end;
		}
		
		m_COTransform.localPosition = pos;
	}
	
	public void SetInisible() {
		Color color = GetComponent<Renderer>().material.GetColor("_Color");
		
		color.a = 0;
		
		GetComponent<Renderer>().material.SetColor("_Color", color);
	}
	
	public void SetVisible() {
		Color color = GetComponent<Renderer>().material.GetColor("_Color");
		
		color.a = 1;
		
		GetComponent<Renderer>().material.SetColor("_Color", color);
	}
	
	public void StartGrow() {
		startTime = Time.realtimeSinceStartup;
		startGrow = true;
		
		m_COTransform.localScale = Vector3.zero;
	}
	
	void Update () {
		if (delay) {			
			// The delay counts down 0.01 per frame, so it is measured in frames: a Delay of 0.5
			// waits 50 frames.
			delay_timer -= 0.01f;
			
			if(delay_timer <= 0.0f) {
				delay = false;
			}
			return;
		}
		
		if (animate) {
			// At 0.005 per frame the timer needs 200 frames to reach 1. Because the easing input
			// is timer times 7, the button reaches end after about 29 frames and then waits there
			// until the event fires.
			timer += dir;
			timer = Mathf.Clamp01(timer);
			
			pos = Vector3.Lerp(start,end,easing_function1(timer * 7));
	
			if(specialObject) {
				
				// A special object hides obj1 and obj2 once it is within 0.01 of start.
				if((start - pos).magnitude < 0.01f) {
					pos = start;
					obj1.SetActiveRecursively(false);
					obj2.SetActiveRecursively(false);
				}
			}
			
			
			if (dir > 0 && timer >= 1) {
				animate = false;
				pos = end;
				
				if (EventEndShowing != null) {
					EventEndShowing();
				}
			}
			
			if (dir < 0 && timer <= 0) {
				animate = false;
				pos = start;
				
				if (EventEndHiding != null) {
					EventEndHiding();
				}
			}
			
			m_COTransform.localPosition = pos;
		}
		
		if (startGrow) {
			float dt = Time.realtimeSinceStartup - startTime;
			// The grow takes 0.1 s of real time, and exact equality with 1 is reached because of
			// the clamp.
			float l = Mathf.Clamp01(dt / 0.1f);
			
			m_COTransform.localScale = Vector3.Lerp(Vector3.zero, oScale, l);
			
			if (l == 1.0f) {
				m_COTransform.localScale = oScale;
				startGrow = false;
			}
		}
	}
	
	void EvBannerNotActive() {
		m_COTransform.localPosition = pos;
	}
	
	void EvBannerActive() {
		// While a banner is active, the button sits downMove away from its tracked position, and
		// pos itself stays unchanged.
		m_COTransform.localPosition = pos + downMove;
	}
	
	public void Open() {
		if (!disableClose) {
			animate = true;
			dir = 0.005f;
			
			if (Delay > 0.0f) {
				delay = true;
				delay_timer = Delay;
			}
		}
	}
	
	public void SpecialOpen() {
		if (specialObject) {
			animate = true;
			dir = 0.005f;
			
			Delay = 0.0f;
			
			delay = false;
			delay_timer = Delay;
		}
	}	
	
	public void Close() {
		if (pos != start) {
			if (dir >= 0.0f) {
				animate = true;
				// Starting at 0.1 feeds 0.7 into the easing, which gives about 0.998, so the close
				// begins almost at end and takes 20 frames to reach start.
				timer = 0.1f;
				dir = -0.005f;
			}
		}
		else {
			// When the button is already at start, Close only sets the closing state, without
			// moving it or raising EventEndHiding.
			delay_timer = 0.0f;
			animate = false;
			dir = -0.005f;
			timer = 0.0f;
		}
	}
	
	public void SpecialClose() {
		if (specialObject) {
			animate = true;
			timer = 0.1f;
			dir = -0.005f;
		}
	}
	
	public void ResetButton(bool bVisible) {
		delay_timer = 0.0f;
		delay = false;
		animate = false;
		dir = 0.0f;
		timer = 0.0f;
		
		m_COTransform.localPosition = pos = (bVisible ? start : end);
	}
	
	public void ResetScale() {
		m_COTransform.localScale = oScale;
	}
	
	float easing_function1(float t) {
		t = Mathf.Clamp01(t);
		
		float b = 0;
		float c = 1;
		float d = 40;
		t *= d;
		float tc = t/d;
		t = tc;
		float ts=tc*t;
		float tt=ts*t;
		// The multiply and divide by d cancel, so the result is 1 − (1 − t)^5, a quintic ease-out;
		// for example, 0.3 gives about 0.83.
		return b+c*(tt*ts + -5*ts*ts + 10*tt + -10*ts + 5*t);
	}
}
