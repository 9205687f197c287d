/*
 * Wraps Unity's log, warning, error and assert calls; a call from another file is kept only where
 * DEBUG_MODE is defined for it, and an assert call also where UNITY_EDITOR is. The define here
 * keeps this file's own assert-to-assert calls.
 */
#define	DEBUG_MODE
using UnityEngine;
using System.Diagnostics;

public class IDebug {

	[Conditional("DEBUG_MODE")]
	public static void log(string strFormat, params object [] paramList)
	{
		// A placeholder index beyond paramList makes string.Format throw a FormatException, and
		// literal braces in strFormat must be doubled.
		UnityEngine.Debug.Log(string.Format(strFormat, paramList));
	}
	
	[Conditional("DEBUG_MODE")]
	public static void warn(string strFormat, params object [] paramList)
	{
		UnityEngine.Debug.LogWarning(string.Format(strFormat, paramList));
	}
	
	[Conditional("DEBUG_MODE")]
	public static void error(string strFormat, params object [] paramList)
	{
		UnityEngine.Debug.LogError(string.Format(strFormat, paramList));
	}
	
	[Conditional("DEBUG_MODE")]
	[Conditional("UNITY_EDITOR")]
	public static void assert(bool bCondition)
	{
		assert(bCondition, string.Empty, true);
	}
	
	[Conditional("DEBUG_MODE")]
	[Conditional("UNITY_EDITOR")]
	public static void assert(bool bCondition, string strAssetString)
	{
		assert(bCondition, strAssetString, true);
	}
	
	[Conditional("DEBUG_MODE")]
	[Conditional("UNITY_EDITOR")]
	public static void assert(bool bCondition, string strAssetString, bool bPauseOnFail)
	{
		if(!bCondition)
		{
			UnityEngine.Debug.LogError("assert failed! " + strAssetString);
			// Without bPauseOnFail only the error line is logged.
			if(bPauseOnFail)
				UnityEngine.Debug.DebugBreak();	
		}
	}
}
