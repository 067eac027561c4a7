/*
 * Keeps the local best score and the Play Games leaderboards in step. Start tries a silent
 * sign-in. When sign-in succeeds, and whenever leaderboards are opened, the stored globalPoints go
 * to the table chosen by difficulty. A score report that is not an all-time best copies the
 * server's best back into UserData and saves it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayGamesServicesController : SingletonBehaviour<PlayGamesServicesController>
{

    private static bool _initialized = false;

    void Awake()
    {
        DontDestroyOnLoad(this);

        // The static flag keeps only the first instance, which persists across scene loads.
        if (_initialized)
        {
            Destroy(gameObject);
        }
        else
        {
            _initialized = true;
        }
    }

    void OnEnable()
    {		
        GPGManager.authenticationSucceededEvent += AuthenticationSuccessEvent;
        GPGManager.authenticationFailedEvent += AuthenticationFailedEvent;
        GPGManager.submitScoreFailedEvent += submitScoreFailedEvent;
        GPGManager.submitScoreSucceededEvent += submitScoreSucceededEvent;
    }

    void OnDisable()
    {
        GPGManager.authenticationSucceededEvent -= AuthenticationSuccessEvent;
        GPGManager.authenticationFailedEvent -= AuthenticationFailedEvent;
        GPGManager.submitScoreFailedEvent -= submitScoreFailedEvent;
        GPGManager.submitScoreSucceededEvent -= submitScoreSucceededEvent;
    }

    void Start()
    {
        PlayGameServices.attemptSilentAuthentication();
    }

    public void showLeaderboards()
    {
        if (PlayGameServices.isSignedIn())
        {
            // Difficulty 0 picks the normal table; any other value picks the expert one.
            if (UserData.difficultyLevel == 0)
            {
                PlayGameServices.submitScore(PluginsConfiguration.PlayGamesAndroidTableIdNormal, UserData.globalPoints);
                PlayGameServices.showLeaderboard(PluginsConfiguration.PlayGamesAndroidTableIdNormal);
            }
            else
            {
                PlayGameServices.submitScore(PluginsConfiguration.PlayGamesAndroidTableIdExpert, UserData.globalPoints);
                PlayGameServices.showLeaderboard(PluginsConfiguration.PlayGamesAndroidTableIdExpert);
            }
        }
        else
        {
            // When not signed in, this only starts sign-in and does not show the leaderboard; a
            // later success still submits the stored points.
            PlayGameServices.authenticate();
        }
    }

    public void PostScore(int score)
    {        
        if (PlayGameServices.isSignedIn())
        {
            if (UserData.difficultyLevel == 0)
            {
                PlayGameServices.submitScore(PluginsConfiguration.PlayGamesAndroidTableIdNormal, score);
            }
            else
            {
                PlayGameServices.submitScore(PluginsConfiguration.PlayGamesAndroidTableIdExpert, score);
            }
        }
    }

    public void AuthenticationSuccessEvent(string param)
    {
        if (UserData.difficultyLevel == 0)
        {
            PlayGameServices.submitScore(PluginsConfiguration.PlayGamesAndroidTableIdNormal, UserData.globalPoints);
        }
        else
        {
            PlayGameServices.submitScore(PluginsConfiguration.PlayGamesAndroidTableIdExpert, UserData.globalPoints);
        }
    }

    public void GameCenterAuthenticationSuccessEvent()
    {
    }

    public void AuthenticationFailedEvent(string error)
    {
    }

    public void submitScoreSucceededEvent(string leaderboardId, Dictionary<string, object> scoreReport)
    {
        // If the submitted score is not the player's all-time best, the best is read from the
        // report; a missing key throws KeyNotFoundException.
        if (!((bool)scoreReport["isHighScoreForLocalPlayerAllTime"]))
        {
            Dictionary<string, object> bestScore = scoreReport["highScoreForLocalPlayerAllTime"] as Dictionary<string, object>;

            // The value arrives boxed as a long, so it is unboxed to long before narrowing;
            // casting the object straight to int would throw. For example, a submitted 1200
            // against a server best of 3000 stores 3000.
            UserData.globalPoints = (int)((long)bestScore["value"]);
            UserData.Save();
        }
    }

    public void submitScoreFailedEvent(string leaderboardId, string error)
    {
    }

}
