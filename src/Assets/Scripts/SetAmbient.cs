using UnityEngine;

public class SetAmbient : MonoBehaviour {

	public Color Ambient;
	// Use this for initialization
	void Start () {
		RenderSettings.ambientLight = Ambient;
	}
}
