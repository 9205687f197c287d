/*
 * Yes/No confirmation dialog that reports its results through static events, so listeners hear
 * every instance. A click is hit-tested to a button index, that button gets a press animation, and
 * its object name picks the handler; "Yes" and "No" raise EventButtonPressed and hide the dialog.
 * Visibility is the modal flag itself. The Escape key answers No while the dialog is modal and is
 * otherwise forwarded through EventESCPressed.
 */
using System;
using UnityEngine;

public class DialogConfirm : TDialog {
    public TextMesh _Text;

    int m_nLastBtnPressed;

    /// <summary>
    /// Static backing delegates behind explicit add/remove, so subscriptions outlive any single
    /// dialog instance and each subscriber must remove its own.
    /// </summary>
    static Action m_EventESCPressed;
    public static event Action EventESCPressed { add { m_EventESCPressed += value; } remove { m_EventESCPressed -= value; } }
    static Action<EButtonType> m_EventButtonPressed;
    public static event Action<EButtonType> EventButtonPressed { add { m_EventButtonPressed += value; } remove { m_EventButtonPressed -= value; } }
    static Action m_EventEndHiding;
    public static event Action EventEndHiding { add { m_EventEndHiding += value; } remove { m_EventEndHiding -= value; } }

    public override bool Visible {
        get {
            return IsModal;
        }

        // Showing sends SetOriginalScale to every button so each one starts from its stored scale;
        // buttons without a receiver are skipped without error.
        set {
            IsModal = value;
            if (value) {
                for (int nIndex = 0; nIndex < _Buttons.Length; nIndex++) {
                    _Buttons[nIndex].BroadcastMessage("SetOriginalScale", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    private void Update() {
        if (GameInput.GetKeyUp(KeyCode.Escape) && IsActive)
        {
            ButtonPressed("NO", 0, Vector3.zero, null);
        }
    }

    override public bool EvMouseButtonDown(int nID, Vector3 vPos, Camera coCamera) {
		// CheckBtnPressed gives the index of the hit button or -1 on a miss; only a hit is
		// consumed, by returning true.
		m_nLastBtnPressed = CheckBtnPressed(vPos, coCamera);
		if(m_nLastBtnPressed != -1) {
			_Buttons[m_nLastBtnPressed].BroadcastMessage("pressButton", SendMessageOptions.DontRequireReceiver);
			ButtonPressed(_Buttons[m_nLastBtnPressed].name, nID, vPos, coCamera);
			return true;
		}
		return false;
    }

    protected override void ButtonPressed(string strName, int nTouchID, Vector3 vPos, Camera coCamera)
    {
        // Names are matched exactly; any other button name does nothing and leaves the dialog
        // shown.
        switch (strName)
        {
            case "Yes":
                {
                    if (m_EventButtonPressed != null)
                        m_EventButtonPressed(EButtonType.YES);
                    Visible = false;
                    break;
                }
            case "No":
                {
                    if (m_EventButtonPressed != null)
                        m_EventButtonPressed(EButtonType.NO);
                    Visible = false;
                    break;
                }
        }
    }

    public void InitText(string strText)
    {
		_Text.text = strText;
    }

    public override void EvEndHiding()
    {
        // Base handling runs first, then listeners of the static event learn that the hide has
        // ended.
        base.EvEndHiding();
        if (m_EventEndHiding != null)
            m_EventEndHiding();
    }

    public override void EvKeyESCPressed()
    {
        // While modal, Escape counts as No; DialogStagePanel listens to EventESCPressed for the
        // non-modal case.
        if(IsModal)
        {
            if (m_EventButtonPressed != null)
                m_EventButtonPressed(EButtonType.NO);
            Visible = false;
        }
        else
        {
            if (m_EventESCPressed != null)
                m_EventESCPressed();
        }
    }
}
