/*
 * Runs the one Chartboost session for the app: the first instance survives scene loads and
 * initializes the SDK, and later ones destroy themselves. Start pre-caches every named location,
 * and the show methods cache on demand before showing. The SDK callbacks restore muted audio,
 * credit rewards and resume the game-over summary. The clicked and muteSound flags, set by callers
 * and by showRewardedVideo, decide what the callbacks do.
 */
using UnityEngine;

public class ChartboostController : SingletonBehaviour<ChartboostController>
{
	public bool chartboost;
	private static bool _initialized = false;
	public bool debug=false;
	private bool muteSound=false;
	public bool clicked=false;
	public int DieXTimesToRewardedVideo = 4;
	/// <summary>
	/// Location names passed to the SDK; the show methods test, cache and show by these same
	/// strings.
	/// </summary>
	public static readonly string BootUp = "BootUp GD";
	public static readonly string GameOver = "Game Over GD";
	public static readonly string MainMenu = "Main Menu GD";
	public static readonly string GameOver4 = "4th Game Over GD";
	public static readonly string Shop = "Shop Button GD";
	public static readonly string Friends = "Friends Button GD";
	public static readonly string EarnCoins = "Earn Coins Button GD";
	public static readonly string MoreApps = "More Apps GD";
    static bool firstTime = true;

	void Awake ()
	{
		DontDestroyOnLoad (this);
		
		// _initialized is static, so it outlives the first instance; a second copy from a reloaded
		// scene is destroyed before it can initialize the SDK again.
		if (_initialized) {            
			Destroy (gameObject);
			return;
		} else {
			_initialized = true;
		}

		// debug selects the literal credential strings instead of those from PluginsConfiguration.
		if (debug) {
			Chartboost.init ("YOUR_ANDROID_APP_ID", "YOUR_ANDROID_APP_SIGNATURE", "YOUR_IOS_APP_ID", "YOUR_IOS_APP_SIGNATURE", true);
		} else {
			Chartboost.init (PluginsConfiguration.chartboostAndroidId, PluginsConfiguration.chartboostAndroidSignature, PluginsConfiguration.chartboostIOSId, PluginsConfiguration.chartboostIOSSiganture, true);
		}
	}
	
	void Start ()
	{
		Chartboost.cacheMoreApps (MoreApps);		
		Chartboost.cacheRewardedVideo (EarnCoins);
		Chartboost.cacheRewardedVideo (GameOver4);
		Chartboost.cacheRewardedVideo (Shop);
		Chartboost.cacheRewardedVideo (Friends);
		Chartboost.cacheInterstitial (BootUp);
		Chartboost.cacheInterstitial (GameOver);
		Chartboost.cacheInterstitial (MainMenu);
	}

	public void showMoreApps ()
	{
		if (!Chartboost.hasCachedMoreApps (MoreApps)) {
			Chartboost.cacheMoreApps (MoreApps);
		}		
		Chartboost.showMoreApps (MoreApps);
	}

	public void showRewardedVideo (string location)
	{
		if (!Chartboost.hasCachedRewardedVideo (location)) {
			Chartboost.cacheRewardedVideo (location);
		}
		Chartboost.showRewardedVideo (location);
		// Audio is muted only when the SFX volume is above zero, and muteSound records this so the
		// callbacks unmute only what this call muted; the BGS mute also follows the SFX volume.
		if (UserData.SFXVolume > 0) {
			muteSound = true;
			Audio.Instance.MuteSFX (true);
			Audio.Instance.MuteBGS (true);
		} else {
			muteSound = false;
		}
	}

	public void showInterstitial (string location)
	{

		if (!Chartboost.hasCachedInterstitial (location)) {
			Chartboost.cacheInterstitial (location);

		}

		Chartboost.showInterstitial (location);
	}	

	/// <summary>
	/// Handlers go on static SDK events, so each += here needs the matching -= in OnDisable, or a
	/// disabled or destroyed instance would still be called.
	/// </summary>
	void OnEnable ()
	{
		// Listen to all impression-related events
		Chartboost.didCacheInterstitialEvent += didCacheInterstitialEvent;
		Chartboost.didFailToCacheInterstitialEvent += didFailToCacheInterstitialEvent;
		Chartboost.didFinishInterstitialEvent += didFinishInterstitialEvent;
		
		// Listen to Apps Page-related events
		Chartboost.didCacheMoreAppsEvent += didCacheMoreAppsEvent;
		Chartboost.didFailToCacheMoreAppsEvent += didFailToCacheMoreAppsEvent;
		Chartboost.didFinishMoreAppsEvent += didFinishMoreAppsEvent;
		
		// Listen to Videos-related events
		Chartboost.didCacheRewardedVideoEvent += didCacheRewardedVideoEvent;
		Chartboost.didFailToLoadRewardedVideoEvent += didFailToLoadRewardedVideoEvent;
		Chartboost.didFinishRewardedVideoEvent += didFinishRewardedVideoEvent;
		Chartboost.didCompleteRewardedVideoEvent += didCompleteRewardedVideoEvent;
	}
	
	void OnDisable ()
	{
		// Remove event handlers
		Chartboost.didCacheInterstitialEvent -= didCacheInterstitialEvent;
		Chartboost.didFailToCacheInterstitialEvent -= didFailToCacheInterstitialEvent;
		Chartboost.didFinishInterstitialEvent -= didFinishInterstitialEvent;
		Chartboost.didCacheMoreAppsEvent -= didCacheMoreAppsEvent;
		Chartboost.didFailToCacheMoreAppsEvent -= didFailToCacheMoreAppsEvent;
		Chartboost.didFinishMoreAppsEvent -= didFinishMoreAppsEvent;
		Chartboost.didCacheRewardedVideoEvent -= didCacheRewardedVideoEvent;
		Chartboost.didFailToLoadRewardedVideoEvent -= didFailToLoadRewardedVideoEvent;
		Chartboost.didFinishRewardedVideoEvent -= didFinishRewardedVideoEvent;
		Chartboost.didCompleteRewardedVideoEvent -= didCompleteRewardedVideoEvent;
	}
	
	void didCacheInterstitialEvent (string location)
	{

		Chartboost.cacheInterstitial ("None");
		if (debug) {
			Debug.Log ("didCacheInterstitialEvent: " + location);
		}
	}
	
	void didFailToCacheInterstitialEvent (string location, string error)
	{

		// When a summary is waiting, a failed interstitial must not stall the flow, so the summary
		// panel opens now.
		if (MenuManager.ShowSummary) {
			MenuManager.Instance.OnSummaryPanel ();
		}
		if (debug) {
			Debug.Log ("didFailToCacheInterstitialEvent: " + location + ", error: " + error);
		}
	}
	
	void didFinishInterstitialEvent (string location, string reason)
	{
        MoreGamesOnClick.active = true;
		if (MenuManager.ShowSummary) {
			MenuManager.Instance.OnSummaryPanel ();
		}
		if (debug) {
			Debug.Log ("didFinishInterstitialEvent. Location: " + location + ", reason: " + reason);
		}
	}
	
	void didCacheMoreAppsEvent (string location)
	{
		if (debug) {
			Debug.Log ("didCacheMoreAppsEvent: " + location);			
		}
	}
	
	void didFailToCacheMoreAppsEvent (string location, string error)
	{
		if (debug) {
			Debug.Log ("didFailToCacheMoreAppsEvent: " + location + ", error: " + error);
		}
	}
	
	void didFinishMoreAppsEvent (string location, string reason)
	{
		if (debug) {
			Debug.Log ("didFinishMoreAppsEvent. Location: " + location + ", reason: " + reason);
		}
	}
	
	void didCacheRewardedVideoEvent (string location)
	{
		Chartboost.cacheRewardedVideo ("None");
		if (debug) {
			Debug.Log ("didCacheRewardedVideoEvent: " + location);
		}
	}
	
	void didFailToLoadRewardedVideoEvent (string location, string error)
	{
		if (muteSound) {
			Audio.Instance.MuteSFX (false);
			Audio.Instance.MuteBGS (false);
		}
        // Branch order matters: a pending summary falls back to an interstitial at the same
        // location. Otherwise the first failure of the app run is swallowed through the static
        // firstTime. Only after that does a user click get the apology text, and clicked is
        // cleared so the text shows once.
        if (MenuManager.ShowSummary) {
			showInterstitial (location);				
		} else if (firstTime) {
            firstTime = false;    
        } else if (clicked) {
            clicked = false;
			MenuManager.SetText ("We are sorry, but there is no Rewared Video available");
		}
		if (debug) {
			Debug.Log ("didFailToLoadRewardedVideoEvent: " + location + ", error: " + error);
		}
	}
	
	void didFinishRewardedVideoEvent (string location, string reason)
	{
		// clicked is cleared on every finish, so a later load failure shows no message unless the
		// user clicks again.
		clicked = false;
		if (muteSound) {
			Audio.Instance.MuteSFX (false);
			Audio.Instance.MuteBGS (false);
		}
		if (MenuManager.ShowSummary) {
			showInterstitial (location);				
		}
		if (debug) {
			Debug.Log ("didFinishRewardedVideoEvent. Location: " + location + ", reason: " + reason);
		}
	}
	
	void didCompleteRewardedVideoEvent (int reward)
	{
		if (muteSound) {
			Audio.Instance.MuteSFX (false);
			Audio.Instance.MuteBGS (false);
		}
		// Credits the reward straight to UserData.Coins; with 30 coins and a reward of 25, the
		// total becomes 55.
		UserData.Coins += reward;		
		if (debug) {
			Debug.Log ("didCompleteRewardedVideoEvent. Reward: " + reward);
		}
	}
	
	public void CheckInternet ()
	{
		// Only NotReachable acts: it clears clicked, so a rewarded-video failure that follows does
		// not show a second message over this one.
		NetworkReachability internetNetPossibilities = Application.internetReachability;
		switch (internetNetPossibilities) {
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			break;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			break;
		case NetworkReachability.NotReachable:
			clicked = false;
			MenuManager.SetText("Internet Connection is not reachable");
			break;
		}
	}	
}
