/*
 * Sets up a bomb's explosion. Start spawns the fx prefab inactive and dims its light. The first
 * ball collision runs Bum, which pushes nearby rigidbodies away. At the end of that frame it shows
 * the effect here, counts GameStatus.AchievementsBombHitNo and moves the bomb to (20, -10, 0).
 */
using UnityEngine;
using System.Collections;

public class Explode : MonoBehaviour {


	public GameObject fx;
	private bool boom=false;
	private Vector3 s=new Vector3();
	private GameObject light;
	private GameObject fx_obj;

	// Use this for initialization
	void Start () {
	
		fx_obj = (GameObject) Instantiate(fx, transform.position, Quaternion.identity);

		Light L1 = fx_obj.GetComponentInChildren<Light>();
		light = L1.gameObject;
		L1.renderMode = LightRenderMode.ForceVertex;
		
		fx_obj.SetActiveRecursively(false);
		light.SetActiveRecursively(true);

		L1.intensity = 0.1f;

	}
	
	void OnCollisionEnter(Collision collision) {
	
		if(!boom && collision.gameObject.tag == "ball")
		{
			boom=true;
			StartCoroutine(Bum());
		}
	}
	
	[ContextMenu("Bum")]
	IEnumerator Bum()
	{
		Collider[] colliders = Physics.OverlapSphere(transform.position, 5);
	    foreach (Collider hit in colliders)
	    {
	        // Skips colliders without a rigidbody and the bomb itself; force 4000 at radius 6 with
	        // upward modifier 1.
	        if (hit.GetComponent<Rigidbody>() && hit.transform != transform)
	        {
	            hit.GetComponent<Rigidbody>().AddExplosionForce(4000, transform.position, 6.0F, 1);
	        }
	    }

        // Waiting for the end of the frame lets the forces above be applied before the effect
        // appears and the bomb is moved away.
        yield return new WaitForEndOfFrame();

        fx_obj.transform.position = transform.position;
        fx_obj.SetActiveRecursively(true);
		GameStatus.AchievementsBombHitNo++;

		transform.position = new Vector3(20, -10, 0);
		light.GetComponent<Animation>().Play();

	}
}
