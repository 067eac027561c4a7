// Stand-in for NGUI 3: Localization (language choice only, kept in PlayerPrefs as NGUI does; no text tables).
using System;
using UnityEngine;

public static class Localization
{
	public static string[] knownLanguages = { "English", "Spanish", "French", "German", "Italian", "Portuguese" };

	public static string language
	{
		get { return PlayerPrefs.GetString("Language", knownLanguages[0]); }
		set
		{
			if (Array.IndexOf(knownLanguages, value) >= 0) PlayerPrefs.SetString("Language", value);
		}
	}
}
