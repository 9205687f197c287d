using UnityEngine;

/// <summary>
/// Drives a light's animations through four clips registered under the names 1 to 4. Start plays
/// clip 1 when the FirstRound preference was set and clip 2 otherwise; Update crossfades from 1 to
/// 2 when clip 1 is half done. The end and extra-ball calls crossfade into clip 3, and when it
/// nearly finishes Update stops clips 1 to 3. If an extra ball is pending, it then loops clip 4 at
/// 0.375 speed.
/// </summary>
public class LightControl : MonoBehaviour {
	public AnimationClip StartAnim;
	public AnimationClip GameAnim;
	public AnimationClip EndAnim;
	public AnimationClip ExtraBallAnim;
	
	bool start=false;
	bool end=false;
	bool extraBall = false;
	
	Color m_LightColor;
	
	void Start () {	
		
		// Stores the starting colour so that ResetAnim can restore it after the clips have changed
		// it.
		m_LightColor = light.color;
		
		GetComponent<Animation>().AddClip(StartAnim,"1");
		GetComponent<Animation>().AddClip(GameAnim,"2");
		GetComponent<Animation>().AddClip(EndAnim,"3");
		GetComponent<Animation>().AddClip(ExtraBallAnim,"4");
		
		RunStartAnim();
	
	}
	
	void Update () {	
		
		if (start){		
			if (GetComponent<Animation>()["1"].normalizedTime >= 0.5f){				
				start = false;
				GetComponent<Animation>().CrossFade("2", 2.0f);	
			}
		}
		
		if (end){		
			// The 0.99 threshold catches the end of clip 3 before it stops, so clips 1 to 3 are
			// stopped together.
			if (GetComponent<Animation>()["3"].normalizedTime >= 0.99f){	
				GetComponent<Animation>().Stop("1");
				GetComponent<Animation>().Stop("2");
				GetComponent<Animation>().Stop("3");
				
				end = false;
				
				if (extraBall){
					GetComponent<Animation>().Play("4");
					GetComponent<Animation>()["4"].wrapMode = WrapMode.Loop;
					
					GetComponent<Animation>()["4"].normalizedSpeed = 0.375f;					
				}	
			}	
		}		
	}
	

	
	public void RunEndAnim()
	{
		
		GetComponent<Animation>().Stop("4");
		GetComponent<Animation>().Rewind("3");		
		GetComponent<Animation>().CrossFade("3", 0.5f);
		
		extraBall = false;
		end = true;
		
	}
	
	public void RunExtraBallEndAnim()
	{
		// ClampForever makes clip 4 hold its last frame instead of looping while clip 3 runs.
		GetComponent<Animation>()["4"].wrapMode = WrapMode.ClampForever;
		end = true;
		
	}
	
	public void RunExtraBallAnim()
	{
		GetComponent<Animation>().Rewind("3");
		GetComponent<Animation>()["4"].wrapMode = WrapMode.Loop;
		
		GetComponent<Animation>()["4"].normalizedSpeed = 0.375f;
		
		// Clip 3 plays first; extraBall makes Update start the looping clip 4 when clip 3
		// finishes.
		GetComponent<Animation>().CrossFade("3", 0.25f);
		
		end = true;	
		extraBall = true;
		
	}
	
	public void ResetAnim()
	{
		light.color = m_LightColor;
		
		GetComponent<Animation>().Stop("4");
		GetComponent<Animation>()["4"].wrapMode = WrapMode.ClampForever;
		
		GetComponent<Animation>()["2"].normalizedSpeed = 0.03f;
		GetComponent<Animation>()["3"].normalizedSpeed = 4.00f;
		
		GetComponent<Animation>().Rewind("1");
		GetComponent<Animation>().Play("1");
		
		start = true;
		extraBall = false;	
	}
	

	void RunStartAnim()
	{	
		GetComponent<Animation>()["2"].normalizedSpeed = 0.03f;
		
		// On the last ball, clip 3 runs at four times speed.
		if ((bool)GameStatus.instance && GameStatus.instance.BallsNo_Local == 1) {
			GetComponent<Animation>()["3"].normalizedSpeed = 4.0f;
		}

		if (PlayerPrefs.GetInt("FirstRound", 0) == 1) {
			// Clearing the flag means the clip 1 intro plays only once each time FirstRound is
			// set.
			PlayerPrefs.SetInt("FirstRound", 0);
			GetComponent<Animation>().Play("1");
		}
		else {
			GetComponent<Animation>().Play("2");
		}
		
		start = true;
	}
	
}
