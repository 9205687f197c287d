/*
 * On Awake, sets this object's camera to the rendering path chosen in Player Settings.
 */
using UnityEngine;

public class SetRenderPath : MonoBehaviour {
	
	public RenderingPath mobileRenderingPath;

	// Use this for initialization
	void Awake () {
		GetComponent<Camera>().renderingPath = RenderingPath.UsePlayerSettings;
	}
}
