/*
 * Counts launches in player preferences, and reports the larger of that count and
 * IDAdsManager.launchNo.
 */
using UnityEngine;

public static class LaunchCounter {
	static int m_nLaunchNum;
	
	static LaunchCounter()
	{
		m_nLaunchNum = PlayerPrefs.GetInt("LaunchNum", 0);
	}
	
	public static int LaunchNum
	{
		get { return Mathf.Max(m_nLaunchNum, IDAdsManager.launchNo); }
	}
	
	public static void Launch()
	{
		++m_nLaunchNum;
		PlayerPrefs.SetInt("LaunchNum", m_nLaunchNum);
	}
}
