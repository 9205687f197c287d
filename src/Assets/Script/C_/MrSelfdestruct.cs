/*
 * Destroys its own game object KillDelay seconds after the component starts.
 */
using System;
using UnityEngine;
public class MrSelfdestruct : MonoBehaviour
{
	public float KillDelay;

	private void Start()
	{
		UnityEngine.Object.Destroy(base.gameObject, this.KillDelay);
	}
}
