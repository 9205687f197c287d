/*
 * A base show/hide component: by default it always reports visible and active, ignores writes to
 * Visible, and prints a message from Reset.
 */
using UnityEngine;

public class DialogInOut : MonoBehaviour
{
    public System.Action _EvEndShowing = null;
    public System.Action _EvEndHiding = null;

    public bool _HideOnAwake = true;

	public virtual bool Visible { get { return true; } set{} }
	public virtual bool IsActive { get { return true; } }

    public virtual bool HideOnAwake { get { return _HideOnAwake; } }
    
	public virtual void Reset()
	{
		print("Metoda niezdefiniowana");
	}
} // DialogInOut
