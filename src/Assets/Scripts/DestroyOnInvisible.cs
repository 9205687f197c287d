/*
 * Removes its game object once no camera renders it, or when a stage restart or game-over continue
 * is raised.
 */
using UnityEngine;

public class DestroyOnInvisible : MonoBehaviour {
	
	//
	// metody Unity
	//
	
	private void Awake()
	{
		//
		// podpinamy zdarzenia
		//
		DialogStagePanel.EventYesRestartPressed += EvRestartStage;
		DialogGameOver.EventBtnContinuePressed 	+= EvRestartStage;
	}
	
	private void OnDestroy()
	{
		//
		// odpinamy zdarzenia
		//
		DialogStagePanel.EventYesRestartPressed -= EvRestartStage;
		// Unsubscribing stops the static events from calling into a destroyed object.
		DialogGameOver.EventBtnContinuePressed 	-= EvRestartStage;
	}
		
	private void OnBecameInvisible()
	{
		Destroy(gameObject);
	}
	
	//
	// metody prywatne
	//
	
	private void EvRestartStage()
	{
		Destroy(gameObject);	
	}
}
