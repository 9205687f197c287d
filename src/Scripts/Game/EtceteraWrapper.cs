/*
 * Shows a native Android alert and passes the text of the pressed button to every delegate added
 * through AddAlertDelegate.
 */
using UnityEngine;
using System;
using Prime31;

// Native alerts over the Etcetera plug-in; each delegate gets the pressed button's text.
public static class EtceteraWrapper
{
	private static Action<string> m_AlertDelegates;
	
	public static void showAlertWithTitleMessageAndButtons(string strTitle, string strMessage, string[] arrButtons)
	{
		// Removing before adding keeps a single subscription however often alerts are shown.
		EtceteraAndroidManager.alertButtonClickedEvent -= EvAlertButtonClicked;
		EtceteraAndroidManager.alertButtonClickedEvent += EvAlertButtonClicked;
		
		// Needs at least one button; only the first two are shown.
		if (arrButtons.Length > 1)
			EtceteraAndroid.showAlert(strTitle, strMessage, arrButtons[0], arrButtons[1]);
		else
			EtceteraAndroid.showAlert(strTitle, strMessage, arrButtons[0]);
	}
	
	public static void AddAlertDelegate(Action<string> alertDelegate)
	{
		m_AlertDelegates += alertDelegate;
	}
	
	public static void RemoveAlertDelegate(Action<string> alertDelegate)
	{
		m_AlertDelegates -= alertDelegate;
	}
	
	private static void EvAlertButtonClicked(string strButton)
	{
		// With no delegates added, a click is dropped.
		if (m_AlertDelegates != null)
			m_AlertDelegates(strButton);
	}
}
