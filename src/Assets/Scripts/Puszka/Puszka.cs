/*
 * Drives a can. Awake registers it with GameStatus and gives it a random mass from 6 to 7.5. Start
 * spawns an optional inactive effect with a dim light. Update moves it by TasmaDir and caps its
 * speed at 25. A ball collision turns off the tutorial and runs Bum, which shows the effect at the
 * can and plays the light's animation.
 */
using UnityEngine;

public class Puszka : MonoBehaviour {

	public GameObject fx;

	private int boom = 0;

	public float TasmaDir = 0.0f;

    private GameObject m_goFX;
    private GameObject m_goLight;
	
	void Awake ()
	{
        // This runs in Awake, so GameStatus.instance must already exist when the can is created.
        GameStatus.instance.RegisterPuszka(gameObject);

        GetComponent<Rigidbody>().mass = Random.Range(6.0f, 7.5f);
        GetComponent<Rigidbody>().angularDrag = 0.0f;
        GetComponent<Rigidbody>().maxAngularVelocity = 7.0f;
	}

	void Start () {

				if(fx != null)
				{
					m_goFX = (GameObject) Instantiate(fx, transform.position, Quaternion.identity);

					Light L1 = m_goFX.GetComponentInChildren<Light>();
                    // The effect may have no light; m_goLight then stays null and Bum skips the
                    // animation.
                    if(L1 != null)
					{
                        m_goLight = L1.gameObject;
                        L1.renderMode = LightRenderMode.ForceVertex;
                    }

					m_goFX.SetActiveRecursively(false);
                    if(L1 != null)
					{
                        m_goLight.SetActiveRecursively(true);
                        L1.intensity = 0.1f;
                    }
				}
	}
	
	// Update is called once per frame
	void Update () {

	// Any nonzero TasmaDir moves the can along its own x axis by that amount each frame, so the
	// speed depends on frame rate.
	if(TasmaDir > 0 || TasmaDir < 0 ){
		transform.Translate(Vector3.right * TasmaDir);
	}

		if(boom>0){
			boom--;
		}

        #region Limit speed

        // Keeps the direction but limits the speed; e.g. a speed of 50 becomes 25 in the same
        // direction.
        if (GetComponent<Rigidbody>().velocity.magnitude > 25)
        {
            GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.normalized * 25;
        }

        #endregion


    }

	void OnCollisionEnter(Collision collision) {

        if (collision.gameObject.tag == "ball")
        {
            SwipeControl.instance.TutorialOn = false;
        }

		if (boom<=0 && collision.gameObject.tag == "ball") {
			// Update lowers boom once per frame, so after a hit the effect can't play again for 30
			// frames.
			boom = 30;
			Bum();
		
        }
		
	}
	
	public void Bum()
	{
        if (m_goFX != null)
		{
            m_goFX.transform.position = transform.position;

            m_goFX.SetActiveRecursively(true);

			
		}
        if (m_goLight != null)
		{

            m_goLight.GetComponent<Animation>().Play();


		}
		

	}
	
}
