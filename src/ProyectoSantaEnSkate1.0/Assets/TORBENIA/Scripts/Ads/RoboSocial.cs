/*
 * Passes scores on to the Play Games controller, unlocks achievements by an id built from their
 * index, and shares by opening a Twitter or Facebook web share page with the text URL-escaped.
 */
using System;
using UnityEngine;

public class RoboSocial : SingletonBehaviour<RoboSocial>
{
	public void PostScore (int score)
	{
		SingletonBehaviour<PlayGamesServicesController>.Instance.PostScore (score);
	}

	// index: the achievement's place across all GAchievementLibrary sets.
	public void UnlockAchievement (int index)
	{
		// The id is "achievement_" plus the index, so index 3 unlocks "achievement_3".
		PlayGameServices.unlockAchievement ("achievement_" + index, true);
	}

	public static void TwitterShare (string text)
	{
		Application.OpenURL ("https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString (text));
	}

	public static void FacebookShare (string caption, string description)
	{
		// Caption and description are joined by a space and trimmed, so an empty description
		// leaves no trailing space.
		Application.OpenURL ("https://www.facebook.com/sharer/sharer.php?quote=" + Uri.EscapeDataString ((caption + " " + description).Trim ()));
	}
}
