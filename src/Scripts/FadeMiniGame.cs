/*
 * Runs the fade overlay around the mini-game scene. Input is switched off from Awake until the
 * overlay reports the end of hiding. A back-to-main-menu press from either dialog switches input
 * off again and fades the overlay in. When showing ends, the Menu scene loads.
 */
using UnityEngine;

public class FadeMiniGame : MonoBehaviour
{
	public DialogFadeInOut _FadeInOut;
	public static event System.Action EventEndShowing;
    public static event System.Action EventEndHiding;

	private void Awake()
	{
		_FadeInOut._EvEndShowing += EvEndShowing;
		_FadeInOut._EvEndHiding += EvEndHiding;
		// These are static events, so OnDestroy removes the handlers again to keep them from
		// outliving this object.
		DialogStagePanel.EventYesBackToMainMenuPressed += EvBtnBackToMainMenu;
		DialogGamePromoCK3.EvBtnBackToMainMenuPressed += EvBtnBackToMainMenu;
		GameInput.IsActive = false;
	}

	private void OnDestroy()
	{
		DialogStagePanel.EventYesBackToMainMenuPressed -= EvBtnBackToMainMenu;
		DialogGamePromoCK3.EvBtnBackToMainMenuPressed -= EvBtnBackToMainMenu;
	}

    private void Start()
	{
		_FadeInOut.SetVisible( true );
		_FadeInOut.Visible = false;
	}

    private void EvBtnBackToMainMenu()
	{
		GameInput.IsActive = false;
		_FadeInOut.Visible = true;
	}

    private void EvEndShowing()
	{
		GameInput.IsActive = true;

		// EventEndShowing is raised before LoadLevel, so listeners run while the current scene is
		// still loaded.
		if ( EventEndShowing != null )
		{
			EventEndShowing();
		}

		Application.LoadLevel( "Menu" );
	}

	private void EvEndHiding()
	{
		IDebug.log( "End Hiding" );
		GameInput.IsActive = true;

		if ( EventEndHiding != null )
		{
			EventEndHiding();
		}
	}
}
