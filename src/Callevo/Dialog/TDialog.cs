/*
 * Base class for a dialog window that DialogManager routes input to. When a DialogInOut is set,
 * visibility and readiness come from it. Otherwise they come from the GameObject's active flag,
 * and the end events fire immediately instead of after an animation. Awake forwards the
 * DialogInOut completion callbacks into EvEndShowing and EvEndHiding, which raise the string
 * events carrying the dialog's name. A mouse press picks a button by raycasting each collider in
 * _Buttons, and subclasses react by overriding ButtonPressed.
 */
using UnityEngine;
using System.Collections.Generic;

public class TDialog : MonoBehaviour 
{        
	public enum EButtonType {YES, NO}
  
    public DialogInOut _DialogInOut;
    /// <summary>
    /// Order matters: CheckBtnPressed returns the first collider hit in array order.
    /// </summary>
    public Collider[] _Buttons;
        
    public System.Action<string> EvDialogEndShowing;
    public System.Action<string> EvDialogEndHiding;
    public System.Action<string> EvDialogDestroyed;
    
    public bool IsModal
    {
        get {return _IsModal;}
        set {_IsModal = value;}
    }
    
    public virtual bool Visible
    {
        get 
        { 
            if(_DialogInOut) 
                return _DialogInOut.Visible; 
            else 
                return gameObject.activeSelf;
        }
        set 
        { 
            if(_DialogInOut) 
                _DialogInOut.Visible = value; 
            else 
            {
                gameObject.SetActive(value);
                
                if(value)
                    EvEndShowing();
                else
                    EvEndHiding();
            }                 
        }
    }
    public virtual bool IsActive
    {
        get 
        { 
            if(_DialogInOut) 
                return _DialogInOut.IsActive; 
            else 
                return gameObject.activeSelf;
        }
    }
    public virtual bool IsDraging
    {
        get { return false;}
	    set{}
    }

    public bool _IsModal;

	public virtual void Awake()
	{
        // Without these subscriptions, the name-carrying events would never fire for animated
        // dialogs. DialogManager would then never learn that such a dialog finished hiding.
        if(_DialogInOut)
        {            
            _DialogInOut._EvEndHiding += EvEndHiding;
            _DialogInOut._EvEndShowing += EvEndShowing;
        }
	}

    /// <summary>
    /// Returns the index of the first button hit by the screen ray, or -1. It also returns -1
    /// whenever IsActive is false, so presses during show or hide animations are ignored.
    /// </summary>
    protected virtual int CheckBtnPressed(Vector3 vPos, Camera coCamera)
    {
		if(IsActive)
		{
           Ray ray = coCamera.ScreenPointToRay(vPos);
           RaycastHit hit;
            for(int i=0; i<_Buttons.Length; i++)
            {
                // Collider.Raycast tests only this one collider, so other geometry cannot block
                // it. Overlapping buttons are resolved by array order.
                if(_Buttons[i].Raycast(ray, out hit, float.PositiveInfinity))
                    return i;                
			}     	
		}
        return -1;
    }
    
    public virtual bool EvMouseClick(int nID, Vector3 vPos, Camera coCamera)
    {
        return false;
    }
    
    /// <summary>
    /// Returns true only when a button received the press.
    /// </summary>
    public virtual bool EvMouseButtonDown(int nID, Vector3 vPos, Camera coCamera)
    {
        int nBtnIndex = CheckBtnPressed(vPos, coCamera);
        if(nBtnIndex != -1)
        {
            ButtonPressed(_Buttons[nBtnIndex].name, nID, vPos, coCamera);
            return true;
        }        
        return false;
    }    
    public virtual void EvMouseButtonUp(int nID, Vector3 vPos, Camera coCamera)
    {
    }    
    public virtual void EvMouseButton(int nID, Vector3 vPos, Camera coCamera)
    {
    }    
    public virtual void EvGotFocus()
    {     
    }
    
    public virtual void EvLostFocus()
    {        
    }
    
    public virtual void EvKeyESCPressed()
    {
    }
	
	public virtual void EvEndShowing()
	{
		if(EvDialogEndShowing != null) 
			EvDialogEndShowing(name);
	}
	
	public virtual void EvEndHiding()
	{
		if(EvDialogEndHiding != null) 
			EvDialogEndHiding(name);
    }
    
    /// <summary>
    /// The default handler only logs the name and its parent. Subclasses override it to act on
    /// specific button names.
    /// </summary>
    protected virtual void ButtonPressed(string strName, int nTouchID, Vector3 vPos, Camera coCamera)
    {
        print("Mouse button pressed on " + strName + " Parent -> " + (transform.parent != null ? transform.parent.name : ""));
        switch(strName)
        {
            default:
                break;
        }
    }
    
    public virtual void OnDestroy()
    {
        if(EvDialogDestroyed != null)
            EvDialogDestroyed(name);
    }

    /// <summary>
    /// Linear search by GameObject name. It returns null when nothing matches and the first match
    /// when names repeat.
    /// </summary>
    protected Collider GetButtonCollider(string strName)
    {
        for(int i=0; i<_Buttons.Length; i++)
        {
            if(_Buttons[i].name == strName)
                return _Buttons[i];
        }
        return null;
    }
    
    /// <summary>
    /// Editor helper that rebuilds _Buttons from every collider on this object and its children,
    /// except the dialog's own collider. Without that exclusion, a press anywhere on the dialog
    /// body would count as a button.
    /// </summary>
    [ContextMenu("Set Buttons")]
    public void SetButtons()
    {
        // GetComponentsInChildren without arguments skips inactive children, so buttons on
        // disabled objects are left out.
        List<Collider> vButtons = new List<Collider>(GetComponentsInChildren<Collider>());
        if(vButtons.Contains(GetComponent<Collider>()))
            vButtons.Remove(GetComponent<Collider>());
            
        _Buttons = vButtons.ToArray();
    }
}
