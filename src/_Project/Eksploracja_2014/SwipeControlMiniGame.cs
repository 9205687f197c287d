/*
 * Turns a mouse or touch drag that starts in the bottom fifth of the screen into a thrown ball.
 * While the button is held, a raycast against this object's collider slides this object along X to
 * the pointer and moves KulkaNaBlacie to the hit point. On release above the bottom fifth, a
 * velocity is built from hold time, sideways drag, X offset and release height. A Bullet clone is
 * launched with that velocity and EventBallThrew is raised. Static events from other components
 * switch the component on and off.
 */
using UnityEngine;

public class SwipeControlMiniGame : MonoBehaviour
{
	public static event System.Action EventBallThrew;
	
	public AnimationCurve Converter;
	public GameObject Bullet;
	
	public float PredkoscMinimalna = 16.0f;
	public float MnoznikPredkosci  = 34.0f;
	
	public float MnoznikPrawoLewoPolozenia = 4.0f;
	public float MnoznikPrawoLewoStrzalu   = 0.2f;
	
	public PilkaNaBlacieMiniGame KulkaNaBlacie;
	
	private bool m_bReadyToShoot;
	
	private float m_fTimer;
	private float m_fForce;
	
	private Vector3 m_vInitPos;
	private Vector3 m_vFingerStart;
	private Vector3 m_vFingerEnd;
	private Vector3 m_vThrowDir;
	private Vector3 m_vFinalThrowDir = Vector3.zero;	
	
	private GameObject m_GOThrewBall;
	
	void Awake()
	{
		if (GameStatus.Level == 0)
		{
			PlayerPrefs.SetInt("MiniGame", 1);
		}
		
		// Rejestracja eventów
		CanHitManager.EventGameOver  += EvGameOver;
		CanHitManager.EventStartGame += EvStartGame;
		DialogGameOver.EventBtnContinuePressed += EvStartGame;
		DialogStagePanel.EventBtnZajawkaPressed += EvGameOver;
		FadeMiniGame.EventEndHiding += EvStartGame;
	}
	
	void OnDestroy()
	{
		// Wyrejestrowanie eventów
		CanHitManager.EventGameOver -= EvGameOver;
		// These static events outlive this object, so each handler added in Awake is removed here.
		CanHitManager.EventStartGame -= EvStartGame;
		DialogGameOver.EventBtnContinuePressed -= EvStartGame;
		DialogStagePanel.EventBtnZajawkaPressed -= EvGameOver;
		FadeMiniGame.EventEndHiding -= EvStartGame;
	}
	
	void Start()
	{
		m_vInitPos = gameObject.transform.position;
		// Starts disabled, so Update ignores input until a start event sets enabled.
		enabled = false;
	}
	
	void Update ()
	{
		if (Input.GetMouseButtonDown(0) && (Time.timeScale > 0) )
		{
			Vector3 vPos = Input.mousePosition;
			vPos.x /= Screen.width;
			vPos.y /= Screen.height;
			
			// Only presses in the bottom 20% of the screen arm a throw.
			if (vPos.y < 0.2f)
			{
				m_bReadyToShoot = true;
				m_fTimer = Time.time;
			}
		}
		
		if (Input.GetMouseButton(0) && m_bReadyToShoot)
		{
			Vector3 vPos = Input.mousePosition;
			vPos.x /= Screen.width;
			vPos.y /= Screen.height;
			
			RaycastHit hit = new RaycastHit();
			// Each frame the ray hits, X follows the pointer, the drag start is reset and the
			// timer restarts, so hold time counts from the last frame spent over the collider.
			if (collider.Raycast( Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 10.0f) )
			{
				KulkaNaBlacie.Move(hit.point);
				
				Vector3 vTmp = m_vInitPos;
				vTmp.x = hit.point.x;
				
				gameObject.transform.position = vTmp;
				
				m_vFingerStart = vPos;
				vPos.y = -0.4f;
				m_fTimer = Time.time;			
			}
			
			m_vFingerEnd = vPos;
		}
		
		if (Input.GetMouseButtonUp(0) && m_bReadyToShoot)
		{
			m_bReadyToShoot = false;
			Vector3 vPos = Input.mousePosition;
			vPos.y /= Screen.height;
			
			if (vPos.y > 0.2f)
			{
				// Zmiana kierunku
				m_fForce = 0.0f;
				
				// Only the X of this difference is used below, as the sideways drag in screen
				// fractions.
				m_vThrowDir = m_vFingerStart - m_vFingerEnd;
				m_fForce = Vector3.Distance(m_vFingerStart, m_vFingerEnd);				
				
				float fAngle = (vPos.y - 0.2f);
				
				m_fForce = Time.time - m_fTimer;
				// Maps hold time onto force from 1 to 0. Up to 0.2 s gives 1, 0.7 s gives 0.5, and
				// 1.2 s or more gives 0.
				m_fForce = 1.0f - ( Mathf.Clamp(m_fForce, 0.2f, 1.2f) - 0.2f) / 1.0f;
				
				float fOffset = (gameObject.transform.position.x - m_vInitPos.x) * 0.09f;
				
				// Each unit this object moved from its start X adds 0.09 sideways before the
				// direction is normalized with forward Z.
				m_vFinalThrowDir.x = fOffset - m_vThrowDir.x * MnoznikPrawoLewoStrzalu;
			    m_vFinalThrowDir.y = 0.0f;
			    m_vFinalThrowDir.z = 1.0f;
			    m_vFinalThrowDir.Normalize();
				
				// With the default multipliers, speed lies between 16 and 50.
				float fSpeed = m_fForce * MnoznikPredkosci + PredkoscMinimalna;
				fSpeed = Mathf.Clamp(fSpeed, PredkoscMinimalna, 200.0f);
				
				float fLowerAngle = 0.0f;
				fAngle = fAngle - 0.1f;
					
				fLowerAngle = Converter.Evaluate(fSpeed);
				// Release height minus 0.3 is clamped to [0, 0.8] and scaled to 0–13.5 degrees.
				// For example, releasing at 0.7 adds 6.75 degrees to the curve value.
				fLowerAngle += Mathf.Clamp(fAngle, 0.0f, 0.8f) / 0.8f * 13.5f;
				
				// A negative angle about the right axis tilts the direction upward.
				m_vFinalThrowDir = Quaternion.AngleAxis(-fLowerAngle, Vector3.right) * m_vFinalThrowDir;
				m_vFinalThrowDir *= fSpeed;
				
	
		        m_GOThrewBall = (GameObject)Instantiate(Bullet, Vector3.right * 10.0f, Quaternion.identity);		
		        m_GOThrewBall.rigidbody.velocity = m_vFinalThrowDir;
				m_GOThrewBall.transform.position = gameObject.transform.position;
								
				m_GOThrewBall.renderer.material.SetTexture("_MainTex", KulkaNaBlacie.BallTexture);
				
				// The null check avoids a call when nothing is subscribed.
				if (EventBallThrew != null)
					EventBallThrew();
			}		
		}
    }
	
	private void EvBtnBackToMainMenuPressed()
	{
		enabled = false;
	}
	
	private void EvGameOver()
	{
		// Clears the armed flag, so a drag still in progress cannot throw after the game ends.
		m_bReadyToShoot = false;
		enabled = false;
	}
	
	private void EvStartGame()
	{
		enabled = true;
	}
	
	private void EvStartGame(int nPlayTime)
	{
		enabled = true;
	}
}
