/*
 * Keeps an inspector-set array of button objects and loops over it on an Open message.
 */
using UnityEngine;
using Prime31;

public class HideButtons : MonoBehaviour
{
	public GameObject[] _Buttons;
	
	void Open()
	{
		foreach(GameObject _Button in _Buttons)
		{
			if (_Button)
			{
			}
		}
	}
}
