/*
 * Moves a renderer-bearing object once in Awake so its bounds touch an edge of _GUICamera's
 * screen, then disables the component because it has no per-frame work. For each axis, a bounds
 * corner is converted to screen space and one coordinate is replaced by the screen edge plus
 * _Offset. The point is converted back at the same depth and the transform shifts by the world
 * difference. An axis is left untouched when neither of its branches matches.
 */
using UnityEngine;

public class GUIIconGlue : MonoBehaviour {
    
	public Camera      _GUICamera;
	public eLepyVertical _Vertical;
	public eLepyHorizontal _Horizontal;
	
	public Vector2 _Offset;
	
	void Awake()
	{
		UpdateLepy();
		// There is no OnEnable handler, so re-enabling does not redo the alignment.
		enabled = false;
	}
	
	void UpdateLepy()
	{
		if(_Vertical == eLepyVertical.Gora)
		{
			Vector3 vMax = _GUICamera.WorldToScreenPoint(GetComponent<Renderer>().bounds.max);
			// Keeps the corner's depth vMax.z so the result lies in the plane of the bounds.
			// _Offset.y is in pixels, and a negative value pulls the top edge inward.
			Vector3 vPixMax = _GUICamera.ScreenToWorldPoint(new Vector3(vMax.x, Screen.height+_Offset.y , vMax.z));
			Vector3 vTempPos = transform.position;
			vTempPos.y += vPixMax.y - GetComponent<Renderer>().bounds.max.y;
			transform.position = vTempPos;
		}
		else
		if(_Vertical == eLepyVertical.Dol)
		{
			Vector3 vMin = _GUICamera.WorldToScreenPoint(GetComponent<Renderer>().bounds.min);
			// The bottom edge is screen y 0, so here a positive _Offset.y moves the icon upward,
			// inward.
			Vector3 vPixMin = _GUICamera.ScreenToWorldPoint(new Vector3(vMin.x, 0+_Offset.y , vMin.z));
			Vector3 vTempPos = transform.position;
			vTempPos.y += vPixMin.y - GetComponent<Renderer>().bounds.min.y;
			transform.position = vTempPos;
		}
		
		if(_Horizontal == eLepyHorizontal.Prawo)
		{
			Vector3 vMax = _GUICamera.WorldToScreenPoint(GetComponent<Renderer>().bounds.max);
			Vector3 vPixMax = _GUICamera.ScreenToWorldPoint(new Vector3(Screen.width+_Offset.x, vMax.y, vMax.z));
			Vector3 vTempPos = transform.position;
			// The shift is the world gap between the bounds' right side and the screen's right
			// edge. For example, with max.x at world 4 and the edge mapping to 5, the object moves
			// 1 unit right.
			vTempPos.x += vPixMax.x - GetComponent<Renderer>().bounds.max.x;
			transform.position = vTempPos;
		}
		else
		if(_Horizontal == eLepyHorizontal.Lewo)
		{
			Vector3 vMin = _GUICamera.WorldToScreenPoint(GetComponent<Renderer>().bounds.min);
			// Left edge at screen x 0, so a positive _Offset.x moves the icon rightward, inward.
			Vector3 vPixMin = _GUICamera.ScreenToWorldPoint(new Vector3(0+_Offset.x, vMin.y, vMin.z));
			Vector3 vTempPos = transform.position;
			vTempPos.x += vPixMin.x - GetComponent<Renderer>().bounds.min.x;
			transform.position = vTempPos;
		}
	}
}
