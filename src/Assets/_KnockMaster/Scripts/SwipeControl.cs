/*
 * Player launcher for the main game. Start fills a pool of BallsNo hidden balls. Each Update may
 * show a tutorial, then tracks a touch that must begin in the bottom fifth of the screen. While it
 * is held over the launcher's collider, the launcher and table ball follow the finger's X. Release
 * above that band fires the next pooled ball with a velocity built from hold time, launcher
 * offset, sideways swipe and release height, and updates GameStatus counters. Extra-ball events
 * and BonusBall add balls to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SwipeControl : MonoBehaviour 
{
	public static SwipeControl instance;
	private bool button_down;
	private Vector3 prev_pos;
	private Vector3 dir = Vector3.zero;
	private Vector3 Kierunek1;
	private float Sila;
	private GameObject pocisk;
	private List<GameObject> pociski;
	public PilkaNaBlacie KulkaNaBlacie;
	private float lift_time;
	
	public GameObject Bullet;
	private bool leci;
	
	public float PredkoscMinimalna = 16.0f;
	public float MnoznikPredkosci = 34.0f;	
	
	public float MnoznikPrawoLewoPolozenia = 4.0f;
	public float MnoznikPrawoLewoStrzalu = 0.2f;
	
	private float respawn_timer;
	
	private float timer;
	
	public AnimationCurve Converter;
	
	private Vector3 armata_orginal;
	
	private Vector3 finger_start;
	private Vector3 finger_end;
	
	private float d_predkosc;
	private float d_wysokosc;
	
	public bool TutorialOn = true;
	public GameObject TutorialPrefab;
	public GameObject TutorialParent;
	public float tutorial_time = 30.0F;
	/// <summary>
	/// Starts at 9, so with +0.1 per frame the first tutorial shows after about 211 frames, later
	/// ones about every 111 frames.
	/// </summary>
	private float tutorial_timer = 14.0F - 5.0F;
	
	void Awake()
	{
		instance = this;
		
		if(GameStatus.Level == 0)
			PlayerPrefs.SetInt("Tutorial", 1);

		// Paired with the unsubscribe in OnDestroy so the static event does not keep calling a
		// destroyed launcher.
		GameStatus.EventExtraBall += EvExtraBall;
	}	
	
	void OnDestroy()
	{
		GameStatus.EventExtraBall -= EvExtraBall;
	}

	void Start()
	{	
		armata_orginal = gameObject.transform.position;
		pociski = new List<GameObject>();
		for(int i=0; i!= GameStatus.BallsNo; ++i)
		{
			// Pooled balls are parked at x = 10, 20, ... and hidden until fired.
			GameObject p = (GameObject)Instantiate(Bullet, Vector3.right * (i + 1) * 10.0F, Quaternion.identity);
			p.SendMessage("Hide",SendMessageOptions.DontRequireReceiver);
			pociski.Add(p);
		}
	}
	
	void Update()
	{
		// No input is handled while the game is blocked or has no balls.
		if(GameStatus.instance.block == true || GameStatus.BallsNo == 0) return;
		
		if(GameStatus.Points == 0 && TutorialOn)
		{
			tutorial_timer += 0.1F;
			if(tutorial_timer > tutorial_time)
			{
				tutorial_time = 5.0F + 6.0F;
				tutorial_timer = 0.0F;
				// Only while the score is still 0 and TutorialOn is set.
				GameObject go = (GameObject)Instantiate(TutorialPrefab);
			}
		}
		
		if(Input.GetMouseButtonDown(0))
		{
			Vector3 p = Input.mousePosition;
    		// Converts to 0..1 screen fractions so the 0.2 thresholds work at any resolution.
    		p.x /= Screen.width;
			p.y /= Screen.height;		
			
			if(p.y < 0.2f)
			{
				button_down = true;
				timer = Time.time;
			}
		}
		
		if(Input.GetMouseButton(0)  && button_down == true)
		{

			Vector3 pos = Input.mousePosition;
			pos.x /= Screen.width;
			pos.y /= Screen.height;
			
			RaycastHit hit = new RaycastHit();
			
			// While the finger is on the launcher collider, the hold timer keeps restarting, so
			// power is measured from the moment the finger leaves it.
			if(GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 10.0F))
			{
				KulkaNaBlacie.Move(hit.point);

				Vector3 pp = armata_orginal;
				pp.x = hit.point.x;
				transform.position = pp;
				
				finger_start = pos;
				// Only finger_end gets this y, in the frames where the finger is on the collider.
				pos.y = -0.4F;
				
				timer = Time.time;
			}
			
			finger_end = pos;
		}
		
		if(Input.GetMouseButtonUp(0) && button_down == true)
		{
			button_down = false;
			Vector3 pos = Input.mousePosition;
			// Only y is normalized here; the release must be above the bottom fifth or the touch
			// is dropped without firing.
			pos.y /= Screen.height;
			if(pos.y > 0.2f)
			{
				Sila = 0.0F;
				
				Kierunek1 = finger_start - finger_end;
				
				Sila = Vector3.Distance(finger_start, finger_end);
				float h_sila = pos.y - 0.2f;
				
				// Power depends only on elapsed time: 0.2 s or less gives 1, 0.7 s gives 0.5, 1.2
				// s or more gives 0.
				Sila = Time.time - timer;
				Sila = 1.0F - (Mathf.Clamp(Sila, 0.2F, 0.2F + 1.0F) - 0.2F) / 1.0F;
				
				// Aim X combines the launcher's offset from its start times 0.09 with the reversed
				// sideways swipe times MnoznikPrawoLewoStrzalu, then is normalized with forward Z
				// = 1.
				float prawo_lewo = (transform.position.x - armata_orginal.x) * 0.09F;
				dir.x = prawo_lewo - Kierunek1.x * MnoznikPrawoLewoStrzalu;
				
				dir.y = 0;
				dir.z = 1;
				dir.Normalize();
				
				
				float speed = Sila * MnoznikPredkosci + PredkoscMinimalna;
				// With the defaults, full power gives 1 * 34 + 16 = 50 and zero power gives 16.
				speed = Mathf.Clamp(speed, PredkoscMinimalna, 200.0F);
				
				float angle = 0.0F;
				
				h_sila -= 0.1F;
				
				angle = Converter.Evaluate(speed);
				
				// Release height adds up to 13.5 degrees: h_sila is pos.y - 0.3 clamped to 0..0.8,
				// so releasing at y 0.7 adds 6.75 on top of the curve's angle for this speed.
				angle += Mathf.Clamp(h_sila, 0.0F, 0.8F) / 0.8F * (20.0F - 6.5F);
				
				// A negative angle about +X pitches the forward direction upward.
				dir = Quaternion.AngleAxis(-angle, Vector3.right) * dir;
				dir *= speed;
				
				// With an empty pool the release is consumed but nothing is fired.
				if(pociski.Count > 0)
				{
					pocisk = pociski[0];
					pocisk.SetActiveRecursively(true);
					pociski.RemoveAt(0);
					
					pocisk.GetComponent<Rigidbody>().velocity = dir;
					lift_time = 0.0F;
					leci = true;
	
					pocisk.transform.position = transform.position;	
					// The thrown ball takes the table ball's texture so it looks like the ball
					// that was aimed.
					pocisk.GetComponent<Renderer>().material.SetTexture("_MainTex", KulkaNaBlacie.GetComponent<Renderer>().material.GetTexture("_MainTex"));
					GameStatus.instance.BallsNo_Local --;
					GameStatus.instance.balls_used ++;
					GameStatus.instance.BallThrow();
					KulkaNaBlacie.RespawnBall();
				}
			}
			
		}
	}
	
	void EvExtraBall()
	{
		StartCoroutine(DelayedBonusBall(2.0F));
	}
	
	public void BonusBall()
	{
		StartCoroutine(DelayedBonusBall(0.0F));
	}
	
	IEnumerator DelayedBonusBall(float fDelay)
	{
		// Counters change at once; only the table-ball respawn waits for the delay.
		GameStatus.instance.BallsNo_Local ++;
		GameStatus.instance.balls_used --;
		
		GameObject ball = (GameObject)Instantiate(Bullet, Vector3.right * 10, Quaternion.identity);
		ball.SendMessage("Hide",SendMessageOptions.DontRequireReceiver);
		pociski.Add(ball);
		
		yield return new WaitForSeconds(fDelay);
		
		// Respawns the table ball only if this is the sole local ball after the wait.
		if(GameStatus.instance.BallsNo_Local == 1)
			KulkaNaBlacie.RespawnBall();
	}
}
