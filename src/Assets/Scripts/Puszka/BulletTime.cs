/*
 * When a ball enters this trigger from the lower-z side while GameStatus has no balls left,
 * Time.timeScale follows the TheTime curve for a moment. Then the original scale is restored and
 * the object destroys itself.
 */
using UnityEngine;

public class BulletTime : MonoBehaviour {

	private bool on_run = false;

	public AnimationCurve TheTime;

	float CzasTrwania = 1.0f;
	float timer = 0;
	float orginal_timescale;

	float fps = 30;

	void Start () {
		orginal_timescale = Time.timeScale;	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(on_run){
			Time.timeScale = orginal_timescale * TheTime.Evaluate(timer/CzasTrwania*2);

			// Adds one frame period per Update; at targetFrameRate 60 that is 1/60, so the effect
			// lasts about 60 frames and the curve is sampled from 0 to 2.
			timer += fps;
			if(timer >= CzasTrwania){
				on_run = false;
				Time.timeScale = orginal_timescale;
				timer = 0;

				Destroy(gameObject);
			}
		}	
	}

	void OnTriggerEnter(Collider other) {

		if(Application.targetFrameRate == -1){ //unlimited
			fps = 1.0f / 60.0f;
		}
		else {
			fps = 1.0f/Application.targetFrameRate;
		}

		if(other.gameObject.tag == "ball"){
			if(GameStatus.instance.BallsNo_Local == 0 && !on_run){

				if( other.gameObject.transform.position.z < transform.position.z){
					on_run = true;
					timer = 0;
				}
			}
		}
	}

}
