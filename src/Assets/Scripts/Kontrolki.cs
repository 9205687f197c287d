/*
 * Plays the object's show clip three and a half seconds after it starts.
 */
using UnityEngine;

public class Kontrolki : MonoBehaviour {

	private Vector3 target;
	private bool anim=false;
	
	void Start () {
		Invoke("StartAnim", 3.5f);		
	}	
	
	void StartAnim()
	{
		GetComponent<Animation>().Play("show");
	}
}
