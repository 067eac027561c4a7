// Stand-in for the Prime31 Play Game Services plugin: a plain stand-in (no network; sign-in, leaderboards and achievements are local).
using System;
using System.Collections.Generic;
using UnityEngine;

public class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;
	public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
	public static event Action<string, string> submitScoreFailedEvent;

	internal static void AuthenticationSucceeded(string playerId)
	{
		if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerId);
	}

	internal static void AuthenticationFailed(string error)
	{
		if (authenticationFailedEvent != null) authenticationFailedEvent(error);
	}

	internal static void SubmitScoreSucceeded(string leaderboardId, Dictionary<string, object> report)
	{
		if (submitScoreSucceededEvent != null) submitScoreSucceededEvent(leaderboardId, report);
	}

	internal static void SubmitScoreFailed(string leaderboardId, string error)
	{
		if (submitScoreFailedEvent != null) submitScoreFailedEvent(leaderboardId, error);
	}
}

public static class PlayGameServices
{
	public static Dictionary<string, long> leaderboards = new Dictionary<string, long>();
	public static HashSet<string> unlockedAchievements = new HashSet<string>();

	static bool signedIn;

	public static bool isSignedIn()
	{
		return signedIn;
	}

	// No account is signed in on this device, so the silent attempt fails.
	public static void attemptSilentAuthentication()
	{
		if (signedIn) GPGManager.AuthenticationSucceeded("player");
		else GPGManager.AuthenticationFailed("not signed in");
	}

	public static void authenticate()
	{
		// Sign-in always succeeds at once here, with no account picker; the real plugin can also
		// fail.
		signedIn = true;
		Debug.Log("PlayGameServices: signed in");
		GPGManager.AuthenticationSucceeded("player");
	}

	public static void submitScore(string leaderboardId, long score)
	{
		if (!signedIn)
		{
			GPGManager.SubmitScoreFailed(leaderboardId, "not signed in");
			return;
		}
		long best;
		bool isHigh = !leaderboards.TryGetValue(leaderboardId, out best) || score > best;
		if (isHigh) leaderboards[leaderboardId] = best = score;
		Debug.Log("PlayGameServices: score " + score + " to " + leaderboardId + ": best " + best);
		Dictionary<string, object> report = new Dictionary<string, object>();
		report["isHighScoreForLocalPlayerAllTime"] = isHigh;
		report["highScoreForLocalPlayerAllTime"] = new Dictionary<string, object> { { "value", best } };
		GPGManager.SubmitScoreSucceeded(leaderboardId, report);
	}

	/// <summary>
	/// Only logs the stored best; the real call opens the Play Games leaderboard screen.
	/// </summary>
	public static void showLeaderboard(string leaderboardId)
	{
		long best;
		leaderboards.TryGetValue(leaderboardId, out best);
		Debug.Log("PlayGameServices: leaderboard " + leaderboardId + ": best " + best);
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		// showsCompletionNotification is ignored here, and no notification is shown.
		if (signedIn && unlockedAchievements.Add(achievementId))
			Debug.Log("PlayGameServices: achievement unlocked " + achievementId);
	}
}
