/*
 * Reveals the three ButtonsWlot icons of a continue screen. When the "LevelFirstStart" pref is 1,
 * they appear after three seconds with a grow-in; otherwise they appear at once. ShowButtons
 * resets that pref to 0, so the delayed grow-in plays only until something sets it back to 1.
 */
using UnityEngine;

public class ContinueButton : MonoBehaviour {

	public ButtonsWlot Icon1;
	public ButtonsWlot Icon2;
	public ButtonsWlot Icon3;
	
	// Use this for initialization
	void Start ()
	{
		if (PlayerPrefs.GetInt("LevelFirstStart", 0) == 1)
		{
			Invoke("ShowButtons", 3.0f);
		}
		else
		{ 
			Icon1.SetVisible();
			Icon2.SetVisible();
			Icon3.SetVisible();
		}
	}
	
	public void ShowButtons()
	{
		// Scale is set to zero before SetVisible, so the icon does not flash at full size before
		// StartGrow runs.
		Icon1.transform.localScale = Vector3.zero;
		Icon1.SetVisible();
		Icon1.StartGrow();
		
		Icon2.transform.localScale = Vector3.zero;
		Icon2.SetVisible();
		Icon2.StartGrow();
		
		Icon3.transform.localScale = Vector3.zero;
		Icon3.SetVisible();
		Icon3.StartGrow();
		
		PlayerPrefs.SetInt("LevelFirstStart", 0);
	}

	public void HideButtons()
	{
		Icon1.disableClose = false; 
		Icon1.Open();
		Icon1.disableClose = true; 
		Icon2.Open();
		Icon3.Open();
	}
	
	public void ResetButtons(bool bVisible)
	{
		Icon1.ResetButton(bVisible);
		Icon2.ResetButton(bVisible);
		Icon3.ResetButton(bVisible);
		ShowButtons();
	}
	
	public void ShowBackButton()
	{
		Icon1.Close();
	}
}
