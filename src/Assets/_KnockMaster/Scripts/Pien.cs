/*
 * Plays the wooden wall hit sound on every collision.
 */
using UnityEngine;

public class Pien : MonoBehaviour 
{
	void OnCollisionEnter(Collision aCollision)
	{
		Sounds.instance.wall_wood_hit.Play();
	}
}
