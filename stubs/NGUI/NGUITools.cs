// Stand-in for NGUI 3: NGUITools (the UI sound volume only, kept in PlayerPrefs as NGUI does).
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume
	{
		get { return PlayerPrefs.GetFloat("Sound", 1f); }
		set { PlayerPrefs.SetFloat("Sound", value); }
	}
}
