/*
 * Forwards Unity's renderer visibility callbacks as events, which CharCan subscribes to in Awake
 * to keep its Visible flag current.
 */
using UnityEngine;

public class CharCanObject : MonoBehaviour
{
	// EVENTS.
	public event System.Action EventBecameInvisible;
	public event System.Action EventBecameVisible;

	// MONOBEHAVIOUR.
	private void OnBecameInvisible()
	{
		if ( EventBecameInvisible != null )
		{
			EventBecameInvisible();
		}
	}

	private void OnBecameVisible()
	{
		if ( EventBecameVisible != null )
		{
			EventBecameVisible();
		}
	}
}
