/*
 * Physics-driven promo object. Start lowers its centre of mass and, for the main-menu item, turns
 * on gravity after two seconds. Once it falls below y -15 it destroys itself, has the spawner
 * create the next item, and then fades to the menu or opens a store search and loads Menu. Hitting
 * an edge plays its sound at half pitch, and a ball pushes it away with an explosion force.
 */
using UnityEngine;

public class PromoItem : MonoBehaviour 
{

	public float RandomAngleMin = 10.0F;
	public float RandomAngleMax = 20.0F;
	public float CenterOfMass = 2.0F;

	public bool GoToMainMenu = false;
	public bool GoToBuyGame = false;
	
	void Start () 
	{
		// Moving the centre of mass CenterOfMass units below the pivot makes the item settle
		// upright.
		GetComponent<Rigidbody>().centerOfMass = -(Vector3.up * CenterOfMass);
		
		if(GoToMainMenu)
			Invoke("DelayedDrop", 2.0F);
	}


	void DelayedDrop()
	{
		GetComponent<Rigidbody>().useGravity = true;
	}

	void Update()
	{
		if(transform.position.y < -15.0F)
		{
			Destroy(gameObject);
			PromoSpawner.instance.SpawnNextPromoItem();
			
			if(GoToMainMenu)
				PromoSpawner.instance.StartFade();
			
			if(GoToBuyGame)
			{
				IDTools.OpenWWW("market://search?q=pname:com.example.sequel");
				Application.LoadLevel("Menu");
			}
			
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		if(collision.gameObject.tag == "edge")
		{
			GetComponent<AudioSource>().pitch = 0.5F;
			GetComponent<AudioSource>().Play();
		}
		
		if(collision.gameObject.tag == "ball")
			GetComponent<Rigidbody>().AddExplosionForce((0.01F/125)* 125.0F * 1000000.0F * 2.0F, collision.contacts[0].point, 5.0F, 1.0F);
	}
}
