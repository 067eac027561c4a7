/*
 * Connects the game to Nextpeer tournaments. Start initializes the SDK and subscribes handlers. A
 * tournament start launches a run plus a coroutine that reports the live score every three
 * seconds, and tournament end or player exit stops that reporting. nextpeerGame marks a run under
 * way and gates every score report; the static isInNPGame mirrors tournament status each time the
 * dashboard closes.
 */
using UnityEngine;
using System.Collections;

public class NextPeerController : SingletonBehaviour<NextPeerController> {

	public bool nextpeerGame;
    public static bool isInNPGame; 
	public bool debug = true;
	
	private static bool _initialized = false;

	void Awake () {
		DontDestroyOnLoad (this);
		
		// The static flag keeps the first instance, which persists across scene loads; later
		// copies are destroyed.
		if (_initialized) {            
			Destroy (gameObject);
		} else {
			_initialized = true;
		}
	}

    private void Start()
    {
        InitNextPeer();
    }

	void InitNextPeer () {

        // Top notifications and friends-only rankings are fixed here, before Init receives the
        // settings.
        NPGameSettings settings = new NPGameSettings();
        settings.NotificationPosition = NPNotificationPosition.TOP;
        settings.RankingDisplayStyle = NPRankingDisplayStyle.FRIENDS;
        Nextpeer.Init (PluginsConfiguration.nextpeerAndroidKey, settings);

		// Dashboard events.
		Nextpeer.DashboardWillAppear += DashboardWillAppear;
		Nextpeer.DashboardDidAppear += DashboardDidAppear;
		Nextpeer.DashboardWillDisappear += DashboardWillDisappear;
		Nextpeer.DashboardDidDisappear += DashboardDidDisappear;
		Nextpeer.DashboardDidReturnToGame += DashboardDidReturnToGame;
		
        Nextpeer.WillTournamentStartWithDetails += WillTournamentStartWithDetails;
		// Tournaments events.
		Nextpeer.DidTournamentStartWithDetails += StartGame;
		
		// Get the per-tournament custom messages: (see how to generate a message in the editor page)
		Nextpeer.DidReceiveTournamentCustomMessage += DidReceiveTournamentCustomMessage;
		
		// Called when a tournament actually ends.
		Nextpeer.DidTournamentEnd += EndGame;
		
		// Called later, when our backend has posted the pre-computed
		// results of the tournament.
		// You can use those to display tournament leaderboards and such.
		Nextpeer.DidReceiveTournamentResults += DidReceiveTournamentResults;
		
		// Called to notify clients about an ongoing offline tournament
		Nextpeer.DidReceiveTournamentStatus += HandleNextpeerDidReceiveTournamentStatus;
	}

    void OnDisable ()
    {
    }
	

	void DashboardDidReturnToGame()
	{
		if (debug) {
			Debug.Log ("Dashboard did return to game..");
		}
	}

	void DashboardWillAppear ()
	{
		if (debug) {
			Debug.Log ("Dashboard will appear..");
		}
	}
	


	void DashboardDidAppear ()
	{
		if (debug) {
			Debug.Log ("Dashboard did appear...");
		}
	}

	void WillTournamentStartWithDetails (NPTournamentStartDataContainer startInfo)
	{
		if (debug) {
			Debug.Log ("Will tournament start with details...");
		}
	}
	
	void DashboardWillDisappear ()
	{
		if (debug) {
			Debug.Log ("Dashboard will disapear...");
		}
	}
	
	void DashboardDidDisappear ()
	{
        // Static, so other code can read tournament status without an instance; it is refreshed
        // only when the dashboard closes.
        isInNPGame = Nextpeer.IsCurrentlyInTournament();
		if (debug) {
            Debug.Log("Nextpeer: DashboardDidDisappear: is currently in tournament = " + Nextpeer.IsCurrentlyInTournament());
		}
	}
	
	void DidReceiveTournamentCustomMessage (NPTournamentCustomMessageContainer Mess)
	{
		if (debug) {
			Debug.Log ("DidReceiveTournamentCustomMessage");
		}

		
	}
	
	void HandleNextpeerDidReceiveTournamentStatus (NPTournamentStatusInfo status)
	{
		if (debug) {
			Debug.Log ("HandleNextpeerDidReceiveTournamentStatus");
		}

	}
	
	void DidReceiveTournamentResults (NPTournamentEndDataContainer endInfo)
	{

		if (debug) {
			Debug.Log ("DidReceiveTournamentResults");
		}
	}

	public void LaunchNextpeerGame ()
	{
		Nextpeer.LaunchDashboard ();
	}

	void StartGame (NPTournamentStartDataContainer container)
	{
		if (debug) {
			Debug.Log ("StartRun");
		}
		nextpeerGame = true;
		MenuManager.Instance.StartRun ();
		
		// Started by name so that StopCoroutine(string) in StopReportingScore can stop it; Unity
		// stops a string-started coroutine only through its name.
		StartCoroutine ("ReportScoreCoroutine");
	}
	

	public void EndGame ()
	{
		// Called by the SDK when the tournament ends; stops reporting and clears the run flag
		// without sending a final score.
		StopReportingScore ();
		nextpeerGame = false;
	}
	


	public void PlayerExitsTournament (uint finalScore)
	{
        // The nextpeerGame guard makes a second call a no-op, so the final score goes out at most
        // once per run.
        if (!nextpeerGame)
            return;
        
		nextpeerGame = false;
		StopReportingScore ();
        // The final score is sent only while the SDK still reports a tournament.
        if (Nextpeer.IsCurrentlyInTournament()) {
            Nextpeer.ReportControlledTournamentOverWithScore(finalScore);
        }
	}

	
	void BroadcastScore (uint score)
	{
        if (!nextpeerGame)
            return;
		if (Nextpeer.IsCurrentlyInTournament()) {
			Nextpeer.ReportScoreForCurrentTournament (score);
		}
	}

	/// <summary>
	/// Loops until stopped, waiting 3 s and then sending the HUD score as a uint; a 10 s run sends
	/// three reports, at 3, 6 and 9 s.
	/// </summary>
	IEnumerator ReportScoreCoroutine ()
	{
		while (true) {
			yield return new WaitForSeconds (3f);
			BroadcastScore ((uint)NGuiHud.Score);
            if (debug)
            {
                Debug.Log("BroadCast Score");
            }
		}
	}
	
	void StopReportingScore ()
	{
		StopCoroutine ("ReportScoreCoroutine");
	}
}
