/*
 * Plays the attached AudioSource each time a collider tagged "ball" enters this object's trigger.
 */
using UnityEngine;
[RequireComponent(typeof(AudioSource))]
public class TriggerSfx : MonoBehaviour
{
#region Private Member Methods
	private void OnTriggerEnter( Collider other)
	{
		if( other.gameObject.tag == "ball" )
		{
			GetComponent<AudioSource>().Play();
		}
	}
#endregion
}
