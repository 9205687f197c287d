/*
 * Keeps three pieces of state: a name-keyed registry of TDialog instances, an ordered list of open
 * dialogs whose last entry is the topmost, and the single dialog holding focus. ShowDialog and the
 * mouse handlers move focus and reorder that list. When a dialog finishes hiding, the
 * EvDialogEndHiding callback removes it and passes focus to the new last entry. Input arrives
 * through the mouse methods and EvKeyBackPressed and goes to the focused dialog, and a modal
 * focused dialog captures every press. With _SortDialogs on, open dialogs are restacked in depth
 * by list order.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogManager : TSingleton<DialogManager>
{
    public static System.Action<TDialog> EventDialogOpened;

    public Camera _Camera;
    public bool _SortDialogs;
    public int _DialogLayer = 8;
 
    public TDialog[] _Dialogs;

    /// <summary>
    /// Keyed by GameObject name, so callers must pass exactly those names. A second dialog with a
    /// name already taken is not registered.
    /// </summary>
    Dictionary<string, TDialog> m_vDialogs = new Dictionary<string, TDialog>();    
    /// <summary>
    /// Index 0 is the bottom dialog and the last index is the top. SetFocusOn keeps the focused
    /// dialog last.
    /// </summary>
    List<TDialog> m_vOpenedDialogs = new List<TDialog>();    
    TDialog     m_coFocusDialog;

    public int NumOpenedDialogs
    { 
        get {return m_vOpenedDialogs.Count;}
    }
    public int NumDialogs
    { 
        get {return m_vDialogs.Count;}
    }
    public TDialog this[string name]
    { 
        get {return m_vDialogs[name];}
    }

    /// <summary>
    /// Only the surviving singleton registers dialogs. A dialog starts in the open list when its
    /// object is active and it has either no DialogInOut or one not set to hide on awake. Focus
    /// goes to the earliest such entry in _Dialogs.
    /// </summary>
    protected override void Awake() 
    {
        base.Awake();

        if(this == singleton)
        {       
            for(int i=0; i<_Dialogs.Length; i++)
            {
                AddDialog(_Dialogs[i]);
                if(_Dialogs[i].gameObject.activeSelf && (!_Dialogs[i]._DialogInOut || 
                    (_Dialogs[i]._DialogInOut != null && !_Dialogs[i]._DialogInOut.HideOnAwake)))
                    m_vOpenedDialogs.Add(_Dialogs[i]);
            }
            if(m_vOpenedDialogs.Count > 0)
                m_coFocusDialog = m_vOpenedDialogs[0];
        }
    }
	
    void Update() 
    {	
    }
	
	public void AddDialog(TDialog coNewDialog)
	{
        if(!m_vDialogs.ContainsKey(coNewDialog.name))
        {
            m_vDialogs.Add(coNewDialog.name, coNewDialog);        
            // The manager learns of hide completion and destruction only through these
            // subscriptions, so dialogs created at runtime must be passed here too.
            coNewDialog.EvDialogEndHiding += EvDialogEndHiding;    
            coNewDialog.EvDialogDestroyed += RemoveDialog;    
        }
        else
        {
            print("Istnieje juz dialog o nazwie = " + coNewDialog.name);
        }
	}
	
	/// <summary>
	/// Unknown names are ignored. This method runs automatically from a dialog's OnDestroy through
	/// EvDialogDestroyed.
	/// </summary>
	public void RemoveDialog(string strDialogName)
	{
		if(m_vDialogs.ContainsKey(strDialogName))
		{
			m_vOpenedDialogs.Remove(m_vDialogs[strDialogName]);
			m_vDialogs.Remove(strDialogName);
		}
	}
    
    public void ShowDialogAt(string strDialogName, Vector3 vPos)
	{
        if(m_vDialogs.ContainsKey(strDialogName))
        {
            m_vDialogs[strDialogName].transform.position = vPos;
            ShowDialog(strDialogName);
        }
        else
        {
            print("Error - Nie ma dialogu o nazwie = " + strDialogName);
        }
	}
    
    public void ShowDialog(string strDialogName)
	{
        print("Show Dialog -> " + strDialogName);
        if(m_vDialogs.ContainsKey(strDialogName))
        {
            // The dialog is made visible even in the branch where it does not receive focus.
            m_vDialogs[strDialogName].Visible = true;

            //jesli nie ma aktualnego dialogu, ktory jest modal OR dialog, ktory chcem pokazac nie jest modalem
            if(m_coFocusDialog == null || !m_coFocusDialog.IsModal || m_vDialogs[strDialogName]._IsModal)
            {              
                // Focus branch: it is taken when nothing has focus, the focused dialog is not
                // modal, or the new dialog is modal itself. The dialog then moves to the top and
                // takes focus.
                if(!m_vOpenedDialogs.Contains(m_vDialogs[strDialogName]))
                    m_vOpenedDialogs.Add(m_vDialogs[strDialogName]);
                
                SetFocusOn(m_vDialogs[strDialogName]);
                if(EventDialogOpened != null)  EventDialogOpened(m_vDialogs[strDialogName]);
            }
            else //jesli dialog musi byc docisniety do kupy, czyli nie nadaje mu focusa
            {                
                // Otherwise the dialog is placed just below the topmost entry, so the modal dialog
                // stays on top. For example, opened [A, M] with M modal, showing B gives [A, B,
                // M].
                if(m_vOpenedDialogs.Contains(m_vDialogs[strDialogName]))
                    m_vOpenedDialogs.Remove(m_vDialogs[strDialogName]);
                m_vOpenedDialogs.Insert(m_vOpenedDialogs.Count-1, m_vDialogs[strDialogName]);
                if(_SortDialogs)
                    SimpleDialogSortZPlus();
                if(EventDialogOpened != null)  EventDialogOpened(m_vDialogs[strDialogName]);
            }
        }
        else
        {
            print("Error - Nie ma dialogu o nazwie = " + strDialogName);
        }
	}
    
    public void HideDialog(string strDialogName)
	{
        if(m_vDialogs.ContainsKey(strDialogName))
        {
            // Only starts hiding. The open list and focus are updated later, when the dialog
            // reports EvDialogEndHiding.
            m_vDialogs[strDialogName].Visible = false;
        }
        else
        {
            print("Error - Nie ma dialogu o nazwie = " + strDialogName);
        }
	}
	
	public bool IsDialogVisible(string strDialogName)
	{
		if(m_vDialogs.ContainsKey(strDialogName))
			return m_vDialogs[strDialogName].Visible;
		else
        {
            print("Error - Nie ma dialogu o nazwie = " + strDialogName);
            return false;
        }
	}
	
	public bool HasFocus(string strDialogName)
	{
		if(m_coFocusDialog != null && m_coFocusDialog.name == strDialogName)
			return true;
		return false;
	}
    
    public void EvKeyBackPressed()
    {
        // Ignored while the focused dialog is animating, because IsActive is false then.
        if(m_coFocusDialog && m_coFocusDialog.IsActive)
            m_coFocusDialog.EvKeyESCPressed();
    }
    
    public void EvDialogEndHiding(string strDialogName)
    {
        // Focus falls back to the new topmost dialog. For example, opened [A, B, C] with C focused
        // becomes [A, B] with focus on B once C finishes hiding.
        m_vOpenedDialogs.Remove(m_vDialogs[strDialogName]);
        if(m_coFocusDialog != null && m_vDialogs[strDialogName] == m_coFocusDialog)
        {
            m_coFocusDialog = null;
            if(m_vOpenedDialogs.Count > 0)
				SetFocusOn(m_vOpenedDialogs[m_vOpenedDialogs.Count-1]);
        }
    }    
    
    public bool EvMouseButtonDown(int nID, Vector3 vPos)
    {
        // A modal focused dialog receives every press, wherever it lands, and the press is
        // reported as handled.
        if(m_coFocusDialog && m_coFocusDialog.IsModal)
        {
            m_coFocusDialog.EvMouseButtonDown(nID, vPos, _Camera);
            return true;
        }
        
        // The ray uses GameInput.GetPosition(nID) rather than vPos, and only colliders on
        // _DialogLayer. With the default layer 8, the mask is 1 << 8 = 256.
        Ray ray = _Camera.ScreenPointToRay(GameInput.GetPosition(nID));
        RaycastHit hit;
        if( Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << _DialogLayer))
        {        
            TDialog coDialog = hit.transform.GetComponent<TDialog>();
            // A hit on a dialog that is not active leaves focus unchanged and reports the press as
            // unhandled.
            if(coDialog && coDialog.IsActive)
            {                
                SetFocusOn(coDialog);
                m_coFocusDialog.EvMouseButtonDown(nID, vPos, _Camera);
                return true;
            }
            else
                return false;
        }
        return false;
    }    
    
    public bool EvMouseButtonUp(int nID, Vector3 vPos, bool bClicked)
    {
        // The release always goes to the focused dialog, even if the pointer has left it, and the
        // click is delivered before the button-up.
        if(m_coFocusDialog)
        {            
            if(bClicked) //jesli zostal klikniety
                m_coFocusDialog.EvMouseClick(nID, vPos, _Camera);
            m_coFocusDialog.EvMouseButtonUp(nID, vPos, _Camera);
            return true;
        }
        return false;
    }    

    public bool EvMouseButton(int nID, Vector3 vPos)//Dodane by moc dralowac w oknie aktualnie
    {        
        if(m_coFocusDialog)
        {
            m_coFocusDialog.EvMouseButton(nID, vPos, _Camera);
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Notifies the old dialog before the new one. It then moves the new dialog to the end of the
    /// open list and restacks when sorting is on. Passing the current focus does nothing.
    /// </summary>
    void SetFocusOn(TDialog coDialog)
    {
        if(m_coFocusDialog != coDialog)
        {
            if(m_coFocusDialog)            
                m_coFocusDialog.EvLostFocus();			
            
            m_coFocusDialog = coDialog;
            if(m_coFocusDialog)
            {
                m_coFocusDialog.EvGotFocus();
                print("Ustawilem focus -> " + m_coFocusDialog.name);
                
                if(m_vOpenedDialogs[m_vOpenedDialogs.Count-1] != m_coFocusDialog)
                {
                    m_vOpenedDialogs.Remove(m_coFocusDialog);
                    m_vOpenedDialogs.Add(m_coFocusDialog);
                }

                if(_SortDialogs && m_vOpenedDialogs.Count > 1)
                    SimpleDialogSortZPlus();
            }
        }
    }
    
    /// <summary>
    /// Splits the camera's clip range into Count+2 slices and places dialog i at far minus (i+2)
    /// slices along the camera forward, so later entries sit nearer the camera. For example, with
    /// near 0, far 100 and three dialogs, the slice is 20 and the depths are 60, 40 and 20. Only z
    /// is written, and it uses the forward vector's z part.
    /// </summary>
    void SimpleDialogSortZPlus()
    {
        float fZdiff = (_Camera.far - _Camera.near) / (m_vOpenedDialogs.Count+2);
        Vector3 vTemp;

        Vector3 vCameraPos = _Camera.transform.position;
        for(int i=0; i<m_vOpenedDialogs.Count; i++)
        {
            vTemp = m_vOpenedDialogs[i].transform.position;
            vTemp.z = (_Camera.transform.forward * (_Camera.far - (i+2)*fZdiff)).z + vCameraPos.z;
            m_vOpenedDialogs[i].transform.position = vTemp;
        }        
    }
    
    void DialogSort()
	{            
		float fZdiff = (_Camera.far - _Camera.near) / (m_vOpenedDialogs.Count+2);
		
		Vector3 screenCenterPos;            
		for(int i=0; i<m_vOpenedDialogs.Count; i++)
		{
			screenCenterPos = _Camera.WorldToScreenPoint(m_vOpenedDialogs[i].transform.position);
			screenCenterPos.z = 0;
			
			screenCenterPos = _Camera.ScreenToWorldPoint(screenCenterPos);
			screenCenterPos += _Camera.transform.forward * (_Camera.far - (i+2)*fZdiff);
			
			m_vOpenedDialogs[i].transform.position = screenCenterPos;
		}   
	}
}
