/*
 * At start, deactivates every DisableMe object unless the device model name contains a given
 * substring, ignoring case.
 */
using System;
using UnityEngine;
public class AndroidLOD : MonoBehaviour
{
	public GameObject[] DisableMe;

	private void Start()
	{
		if (iPhoneSettings.model.ToLower().IndexOf("samsung") != -1)
		{
		}
		else
		{
			for (int i = 0; i != this.DisableMe.Length; i++)
			{
				this.DisableMe[i].SetActiveRecursively(false);
			}
		}
	}
}
