/*
 * Once at start, sets the box collider's X size to 1.2 times the screen aspect ratio.
 */
using UnityEngine;

public class DynamicScale : MonoBehaviour {
	
	void Start () 
	{
		BoxCollider col =  (BoxCollider) GetComponent<Collider>();
		Vector3 size = col.size;
		size.x = ((float)Screen.width/(float)Screen.height)*1.2f;
		col.size = size;
	}
	
	void Update () 
	{
	}
}
