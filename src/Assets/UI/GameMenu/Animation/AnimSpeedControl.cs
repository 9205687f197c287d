/*
 * Sets the normalized playback speed of the named animation clip once, at start.
 */
using UnityEngine;
public class AnimSpeedControl : MonoBehaviour {
	
public string AnimName = "Light";
public float speed = 0.05f;
	
	
	// Use this for initialization
	void Start () {
		animation[AnimName].normalizedSpeed = speed;
	}
}
