/*
 * Drives a mini-game ball and its shadow. Start moves the ball to the screen's left edge at its
 * original depth, and Update keeps the shadow under the ball at a fixed height. The throw event
 * and the game-start event both respawn the ball there with a rightward push. Events are hooked in
 * Awake and released in OnDestroy.
 */
using UnityEngine;

public class PilkaNaBlacieMiniGame : MonoBehaviour {
	
	//
	// zmienne widoczne
	//
	
	/// <summary>
	/// Cien od pilki.
	/// </summary>
	public GameObject Cien;
	
	
	//
	// zmienne niewidoczne
	//
	
	private float 			m_fInitPosY;
	private Vector3 		m_vOrginalBallPosition;
	
	private Texture 		m_COBallTexture;
	private Transform		m_COBallTransform;
	private Transform		m_COShadowTransform;
	private Rigidbody		m_CORigidbody;
	
	//
	// properties
	//
	
	public Texture BallTexture
	{
		get{return m_COBallTexture;}
	}
	
	//
	// metody Unity
	//
	
	private void Awake()
	{
		//
		// przypisanie zmiennych
		//
		m_COBallTexture 	= renderer.material.GetTexture("_MainTex");
		m_COBallTransform 	= transform;
		m_COShadowTransform = Cien.transform;
		m_CORigidbody		= rigidbody;
		
		//
		// podpinanie zdarzen
		//
		SwipeControlMiniGame.EventBallThrew +=	EvBallThrew;
		CanHitManager.EventStartGame 		+= 	EvStartGame;
	}
	
	private void OnDestroy()
	{
		//
		// odpinanie zdarzen
		//
		SwipeControlMiniGame.EventBallThrew -= 	EvBallThrew;
		CanHitManager.EventStartGame 		-= 	EvStartGame;	
	}
	
	private void Start ()
	{
		m_fInitPosY = m_COShadowTransform.position.y;
		Vector3 campos = Camera.main.transform.position;
		m_vOrginalBallPosition = m_COBallTransform.position;
		m_vOrginalBallPosition.x = campos.x;
		float dist = (m_vOrginalBallPosition - campos).magnitude;
		Vector3 v3view = Camera.main.WorldToScreenPoint(m_vOrginalBallPosition);
		v3view.x = 0.0f;
		// The distance to the camera serves as screen depth, so ScreenToWorldPoint maps screen x
		// 0, the left edge, back to a world x at the ball's own depth.
		v3view.z = dist;
		m_vOrginalBallPosition.x = Camera.main.ScreenToWorldPoint(v3view).x ;
		
		
		m_COBallTransform.position = m_vOrginalBallPosition;	
	}
	
	private void Update ()
	{
		Vector3 coShadowPos = m_COBallTransform.position;
		
		// The shadow follows the ball in x and z but keeps the height it had at Start.
		coShadowPos.y = m_fInitPosY;
		
		m_COShadowTransform.position = coShadowPos;
	}
	
	//
	// metody publiczne
	//
	
	public void RespawnBall()
	{
		gameObject.SetActiveRecursively(true);
		Cien.SetActiveRecursively(true);
		
		m_COBallTransform.position = m_vOrginalBallPosition;
		m_CORigidbody.AddForce(Vector3.right * 230f);	
	}
	
	public void Move (Vector2 p) {
		Vector3 v3 = m_COBallTransform.position;
		v3.x = p.x;
		// Only x follows p; y snaps back to the spawn height and z is kept.
		v3.y = m_vOrginalBallPosition.y;
		m_COBallTransform.position = v3;
	}
	
	//
	// metody prywatne
	//
	
	private void EvBallThrew()
	{
		RespawnBall();
	}

	void EvStartGame (int nPlayTime)
	{
		RespawnBall();
	}
}
