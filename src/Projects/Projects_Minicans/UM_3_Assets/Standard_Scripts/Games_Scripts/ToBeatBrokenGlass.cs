/*
 * Glass that, on the first ball hit, swaps to a broken texture, plays its sound and disables its
 * collider. A new target from ToBeatManager or GameStatus, a restart, or a continue each restore
 * the original texture, the collider and the hit flag.
 */
using UnityEngine;

public class ToBeatBrokenGlass : MonoBehaviour
{
	public Renderer		_Renderer;
	public AudioSource	_SfxBrokenGlass;
	public Texture		_TextureBrokenGlass;
	public Collider		_Collider;
	
	private Texture		m_COMainTexture;
	private bool		m_bHitByBall;
	
	void Awake()
	{
		// Each reset handler restores this original texture.
		m_COMainTexture = _Renderer.material.mainTexture;
		
		ToBeatManager.EventNewPlayerToBeat		+= EvNewPlayerToBeat;
		GameStatus.EventNewPlayerToBeat			+= EvNewPlayerToBeat;
		DialogStagePanel.EventYesRestartPressed	+= EvBtnRestartPressed;
		DialogGameOver.EventBtnContinuePressed	+= EvBtnContinuePressed;
	}
	
	void OnDestroy()
	{
		ToBeatManager.EventNewPlayerToBeat		-= EvNewPlayerToBeat;
		GameStatus.EventNewPlayerToBeat			-= EvNewPlayerToBeat;
		DialogStagePanel.EventYesRestartPressed	-= EvBtnRestartPressed;
		DialogGameOver.EventBtnContinuePressed	-= EvBtnContinuePressed;
	}
	
	void OnCollisionEnter( Collision coCollision )
	{
		// The flag and the disabled collider together keep the break from repeating until a reset.
		if( !m_bHitByBall )
		{
			if( coCollision.gameObject.tag == "ball" )
			{
				_Renderer.material.mainTexture 	= _TextureBrokenGlass;
				_SfxBrokenGlass.Play();
				_Collider.enabled 				= false;
				m_bHitByBall					= true;
			}
		}
	}
	
	private void EvNewPlayerToBeat( string strPlayerID )
	{
		_Renderer.material.mainTexture 	= m_COMainTexture;
		_Collider.enabled 				= true;
		m_bHitByBall					= false;		
	}
	
	private void EvBtnRestartPressed()
	{
		_Renderer.material.mainTexture 	= m_COMainTexture;
		_Collider.enabled 				= true;
		m_bHitByBall					= false;
	}
	
	private void EvBtnContinuePressed()
	{
		_Renderer.material.mainTexture 	= m_COMainTexture;
		_Collider.enabled 				= true;
		m_bHitByBall					= false;
	}
}
