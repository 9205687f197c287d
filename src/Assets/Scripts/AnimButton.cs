/*
 * Gives a button press and release feedback by scaling it down and back over real time, and swaps
 * its two textures on release. A press runs state 1 up to the clock's midpoint. A release then
 * runs state 2 from 0.5 to 1. When state 2 ends, it can play a sound and broadcasts
 * TakeButtonAction to the client object.
 */
using UnityEngine;

public class AnimButton : MonoBehaviour {
	public Texture T1;
	public Texture T2;
	
	public float maxTime = 0.2f;
	public GameObject client;
	public bool soundOnRelease;
	public bool soundOnPress = true;
	private int animation;
	private int nextAnimation;
	
	private float localTime;
	private float lastTime;
	
	private Vector3 oScale;
	
	void Awake() {
		oScale = transform.localScale;
	}
	
	void Update () 
	{
		switch (animation) 
		{
			case 1: pressButtonAnim(); 	break;
			case 2: releaseButtonAnim(); break;
		}
	}
	
	private float getNormalizedTime()
	{
		localTime += Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;
		float t = localTime / maxTime;
		return t;
	}
	
	
	private void pressButton()
	{
		animation = 1;
		localTime = 0.0f;
		lastTime = Time.realtimeSinceStartup;
		if(soundOnPress){
			Sounds.instance.click_in.Play();
		}
	}

	private void releaseButton()
	{
		xchgTextures();
		if (animation == 1)
			nextAnimation = 2;
		else {
			animation = 2;
		}
		
		// Putting the clock at half of maxTime lets a running press cross 0.5 at once and switch
		// to the queued release.
		localTime = maxTime / 2;
		lastTime = Time.realtimeSinceStartup;
	}
	
	
	private void pressButtonAnim()
	{
		float t = getNormalizedTime();
		
		// When no release has been queued, nextAnimation is 0, and the button holds near half
		// size.
		if (t > 0.5f)
			animation = nextAnimation;
		
		SetScale(t);
	}
	
	
	private void releaseButtonAnim()
	{
		float t = getNormalizedTime();
		
		if (t > 1.0f) {
			animation = 0;
			nextAnimation = 0;
			if (soundOnRelease){	
				Sounds.instance.click_in.Play();
			}
            if(client) {
				client.BroadcastMessage("TakeButtonAction", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		SetScale(t);
	}
	
	void SetScale(float t) { 
		t = Mathf.Clamp01(t);
		// Scale falls linearly from 1.0 to 0.5 and then rises back: t 0.25 gives 0.75, t 0.5 gives
		// 0.5, and t 0.75 gives 0.75.
		if (t <= 0.5f) {
			transform.localScale = oScale * (0.5f + (0.5f - t));
		}
		else {
			transform.localScale = oScale * t;
		}
	}
	
	void xchgTextures() {
		Texture tmp = T1;
		T1 = T2;
		T2 = tmp;
		
		if (T1) {
			GetComponent<Renderer>().material.SetTexture("_MainTex", T1);
		}
	}
	
	void SetOriginalScale() {
		transform.localScale = oScale;
	}
}
