/*
 * Anchors an object inside its parent's bounds, or inside the screen when it has no parent, and
 * moves a ButtonsWlot path to match. Each call places the parent first, so a chain of glued
 * objects resolves from the top down. Bounds come from the Renderer when there is one, and from
 * the BoxCollider otherwise.
 */
using UnityEngine;

public class IconGlue : MonoBehaviour {
	public IconGlue Parent;
	public Vector2 ParentDelta;
	public Vector2 LocalDelta;
	public ButtonsWlot button;

	void Awake() {
		button = GetComponent(typeof(ButtonsWlot)) as ButtonsWlot;
	}

	public void UpdateLepy(Camera GUICamera) {
		Bounds parent_bounds = new Bounds(Vector3.zero, Vector3.zero);

		if (Parent == null) {
			parent_bounds.SetMinMax(GUICamera.ScreenToWorldPoint(new Vector3(0, 0, 0)),
							 GUICamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)));
		} else {
			Parent.UpdateLepy(GUICamera);
			if (Parent.GetComponent<Renderer>() != null)
				parent_bounds = Parent.GetComponent<Renderer>().bounds;
			else
				parent_bounds = (Parent.GetComponent(typeof(BoxCollider)) as BoxCollider).bounds;
		}
		Vector3 p = transform.position;
		Vector3 pos = parent_bounds.min;
		pos.z = p.z;

		Bounds local_bounds;

		if (GetComponent<Renderer>() != null)
			local_bounds = GetComponent<Renderer>().bounds;
		else
			local_bounds = (GetComponent(typeof(BoxCollider)) as BoxCollider).bounds;

		// ParentDelta.x runs from 0, left edges flush, to 1, right edges flush. With a parent
		// spanning 0 to 10, an extent of 1 and a ParentDelta.x of 0.5, the centre lands at 5.
		pos.x += local_bounds.extents.x + ((parent_bounds.max.x - local_bounds.extents.x)-(parent_bounds.min.x + local_bounds.extents.x)) * ParentDelta.x;
		// The y term uses 1 − ParentDelta.y, so 0 places the object against the parent's top edge.
		pos.y += local_bounds.extents.y + ((parent_bounds.max.y - local_bounds.extents.y)-(parent_bounds.min.y + local_bounds.extents.y)) * (1.0f - ParentDelta.y);

		// LocalDelta adds a further shift measured in fractions of the object's own size.
		pos.x += local_bounds.size.x * LocalDelta.x;
		pos.y += local_bounds.size.y * LocalDelta.y;

		transform.position = pos;
		
		if (button) {
			// Keeps the start-to-end offset unchanged while moving start to the newly placed
			// position.
			Vector3 delta = button.end - button.start;
			button.start = button.transform.localPosition;
			button.end = (button.start + delta);
		}
	}
}
