/*
 * Tracks whether this trigger currently overlaps a collider tagged "shelf": entering sets
 * OnTheShelf and exiting clears it.
 */
using UnityEngine;

public class CharCanLegs : MonoBehaviour
{
	private bool m_bOnTheShelf;

	public bool OnTheShelf { get { return m_bOnTheShelf; } }

	private void OnTriggerEnter( Collider collider )
	{
		if ( collider.gameObject.tag == "shelf" )
		{
			m_bOnTheShelf = true;
		}
	}

	private void OnTriggerExit( Collider collider )
	{
		if ( collider.gameObject.tag == "shelf" )
		{
			m_bOnTheShelf = false;
		}
	}
}
