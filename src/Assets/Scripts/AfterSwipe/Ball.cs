/*
 * Handles a thrown ball: it plays its AudioSource on hitting objects tagged wall, edge or shelf,
 * counts edge and shelf hits in GameStatus.AchievementsEdgeHitNo, and destroys itself once it
 * falls below y = -10. Hide starts a countdown that deactivates it a few frames later.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
	private int m_nNumHitCans;
	
	public int NumHitCans {
		get {
			return m_nNumHitCans;
		}
		
		set {
			m_nNumHitCans = value;
		}
	}
	
	private Transform m_COTransform;
	
	/// <summary>
	/// -1 means no countdown is running; Update only counts down positive values.
	/// </summary>
	private int born_counter = -1;
	
	void Awake()
	{
		m_COTransform = transform;
	}
	
	void Hide()
	{
		// Update lowers this by one per frame, so the ball is deactivated on the third Update
		// after Hide.
		born_counter = 3;
	}
	
	void Update()
	{
		if(born_counter > 0){
			born_counter--;
			
			if(born_counter == 0){
				gameObject.SetActiveRecursively(false);
			}
		}
		
	    if(m_COTransform.position.y < -10)
		{
            Destroy(gameObject);
		}
	
	}
	
void OnCollisionEnter(Collision collision) {

    if (collision.gameObject.CompareTag("wall"))
    {
        GetComponent<AudioSource>().Play();
    }
    else if (collision.gameObject.CompareTag("edge"))
    {
        GetComponent<AudioSource>().Play();
        GameStatus.AchievementsEdgeHitNo ++;
    }
    else if (collision.gameObject.CompareTag("shelf"))
    {
        GetComponent<AudioSource>().Play();
        GameStatus.AchievementsEdgeHitNo++;
    }
}

}
