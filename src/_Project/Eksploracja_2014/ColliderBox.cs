/*
 * On collision, the other body's velocity keeps only its X, reversed and doubled. For example, (3,
 * 1, 2) becomes (-6, 0, 0).
 */
using UnityEngine;

public class ColliderBox : MonoBehaviour
{
	void OnCollisionEnter(Collision aCollision)
	{
		Vector3 vDir = aCollision.gameObject.rigidbody.velocity;
		vDir.x *= -2.0f;
		vDir.y  = 0.0f;
		vDir.z  = 0.0f;
		
		aCollision.gameObject.rigidbody.velocity = vDir;
	}
}
