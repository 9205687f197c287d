using UnityEngine;

/// <summary>
/// Places every IconGlue below this object, inactive ones included, once on Awake. In the editor,
/// setting UpdateMe repeats the placement every frame.
/// </summary>
public class IconGlueMaster : MonoBehaviour {
	public Camera GUICamera;
	public bool UpdateMe;
	
	private int updated_width, updated_height;
	
	void Awake() {
		UpdateMe = false;
		UpdateGlue();
	}
	
	void Update() {
		if (Application.isEditor) {
			if (UpdateMe)
				UpdatePositions();
		}
	}
	
	public void UpdatePositions() {
		IconGlue[] icons = gameObject.GetComponentsInChildren<IconGlue>(true);

		for (int i = 0; i != icons.Length; i++) {
			icons[i].UpdateLepy(GUICamera);
		}
		
		updated_width = Screen.width;
		updated_height = Screen.height;
	}
	
	private void UpdateGlue() {
		UpdatePositions();
	}
}
