// Stand-in for the Nextpeer plugin: a plain stand-in (no network; launching the dashboard starts one local tournament,
// whose end shows the results dashboard until the player leaves it a moment later).
using System;
using UnityEngine;

public enum NPNotificationPosition { TOP }

public enum NPRankingDisplayStyle { FRIENDS }

public class NPGameSettings
{
	public NPNotificationPosition NotificationPosition;
	public NPRankingDisplayStyle RankingDisplayStyle;
}

public class NPTournamentStartDataContainer
{
}

public class NPTournamentEndDataContainer
{
}

public class NPTournamentCustomMessageContainer
{
}

public class NPTournamentStatusInfo
{
}

public static class Nextpeer
{
	/// <summary>
	/// Nothing here raises DashboardDidReturnToGame, DidReceiveTournamentCustomMessage,
	/// DidReceiveTournamentResults or DidReceiveTournamentStatus, which Nextpeer raises from its
	/// dashboard and server.
	/// </summary>
	public static event Action DashboardWillAppear;
	public static event Action DashboardDidAppear;
	public static event Action DashboardWillDisappear;
	public static event Action DashboardDidDisappear;
	public static event Action DashboardDidReturnToGame;
	public static event Action<NPTournamentStartDataContainer> WillTournamentStartWithDetails;
	public static event Action<NPTournamentStartDataContainer> DidTournamentStartWithDetails;
	public static event Action<NPTournamentCustomMessageContainer> DidReceiveTournamentCustomMessage;
	public static event Action DidTournamentEnd;
	public static event Action<NPTournamentEndDataContainer> DidReceiveTournamentResults;
	public static event Action<NPTournamentStatusInfo> DidReceiveTournamentStatus;

	public static uint LastReportedScore;

	static bool inTournament;

	/// <summary>
	/// The game key and settings are ignored; nothing connects.
	/// </summary>
	public static void Init(string gameKey, NPGameSettings settings)
	{
		Debug.Log("Nextpeer: init");
	}

	public static bool IsCurrentlyInTournament()
	{
		return inTournament;
	}

	// The dashboard opens, the player picks a tournament, the dashboard closes and the tournament starts.
	public static void LaunchDashboard()
	{
		if (DashboardWillAppear != null) DashboardWillAppear();
		if (DashboardDidAppear != null) DashboardDidAppear();
		NPTournamentStartDataContainer start = new NPTournamentStartDataContainer();
		inTournament = true;
		LastReportedScore = 0;
		if (WillTournamentStartWithDetails != null) WillTournamentStartWithDetails(start);
		if (DashboardWillDisappear != null) DashboardWillDisappear();
		if (DashboardDidDisappear != null) DashboardDidDisappear();
		if (DidTournamentStartWithDetails != null) DidTournamentStartWithDetails(start);
	}

	public static void ReportScoreForCurrentTournament(uint score)
	{
		if (!inTournament) return;
		LastReportedScore = score;
		Debug.Log("Nextpeer: score " + score);
	}

	public static void ReportControlledTournamentOverWithScore(uint score)
	{
		if (!inTournament) return;
		LastReportedScore = score;
		Debug.Log("Nextpeer: tournament over, final score " + score);
		EndTournament();
	}

	static void EndTournament()
	{
		inTournament = false;
		if (DidTournamentEnd != null) DidTournamentEnd();
		if (DashboardWillAppear != null) DashboardWillAppear();
		if (DashboardDidAppear != null) DashboardDidAppear();
		GameObject results = new GameObject("NextpeerResults");
		UnityEngine.Object.DontDestroyOnLoad(results);
		results.AddComponent<ResultsDashboard>();
	}

	// The results dashboard on screen, over the game's own scene loads, until the player leaves it.
	class ResultsDashboard : MonoBehaviour
	{
		void Start()
		{
			// The results dashboard closes itself after two seconds here; in Nextpeer it stays
			// until the player closes it.
			Invoke("Leave", 2f);
		}

		void Leave()
		{
			if (DashboardWillDisappear != null) DashboardWillDisappear();
			if (DashboardDidDisappear != null) DashboardDidDisappear();
			Destroy(gameObject);
		}
	}
}
