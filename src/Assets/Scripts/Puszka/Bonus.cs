/*
 * Calls SwipeControl.instance.BonusBall the first time a ball-tagged object hits this object; the
 * hit flag blocks repeat calls.
 */
using UnityEngine;

public class Bonus : MonoBehaviour {

	private bool hit = false;
	private Vector3 s=new Vector3();

	// Use this for initialization
	void Start () {
	
	}
	
	void OnCollisionEnter(Collision collision) {
	
		if(!hit && collision.gameObject.tag == "ball")
		{
			hit=true;
			if(SwipeControl.instance){
				SwipeControl.instance.BonusBall();
			}
		}
	}
}
