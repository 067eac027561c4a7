/*
 * Gathers static entry points for ad networks, analytics events and banner control behind one
 * MonoBehaviour, grouped by service. Every method body is empty, so each call returns at once with
 * no effect and keeps no state. This holds for the static calls and for the Unity messages such as
 * Awake, Update and OnApplicationPause alike.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdsController : MonoBehaviour
{


	void Awake ()
	{
	}
	
	void Update ()
	{
		
	}


	static bool _adChartboostCoins = false;

	/******************************* Chartboost functions *******************************/
	void ChartboostInit ()
	{		

	}
	

	public static void ShowMoreApps ()
	{

	}

	/// <summary>
	/// Static, so it can be called without an instance; with an empty body it grants nothing and
	/// shows nothing.
	/// </summary>
	public static void ShowMoreAppsForCoins ()
	{	

	}
	
	void OnMoreAppsClose (string reason)
	{

	}
	
	void OnMoreAppsFailedToLoad ()
	{

	}
	
	//Video functions
	public static void ShowGameOverAdvertisment ()
	{

	}
	
	void OnInterstitialCached (string LocationInfo)
	{

	}


    
	/******************************* Adcolony functions *******************************/
	
	void AdColonyInit ()
	{


	}
	
	static void PlayAVideo (string zoneID)
	{

	}
	
	public static void PlayGameOverVideo ()
	{
	}
	
	public static void PlayButtonVideo ()
	{
	}
	
	void OnVideoFinished (bool ad_was_shown)
	{

	}

	
	//////////// VUNGLE///////////
	
	void VungleInit ()
	{

    }
    
	void OnVungleAdEnd()
	{

	}
	
	public static void VungleShowVideo ()
	{

	}

	/******************************* Flurry functions *******************************/
	
	void FlurryInit ()
	{

	}
	
	//Without custom params
	//No timed events
	public static void FlurryLogEvent (string eventName, bool isTimed = false)
	{
	}

	/// <summary>
	/// Takes a string-to-string parameter map beside the event name; since the body is empty the
	/// map is never read, so null and an empty map behave alike.
	/// </summary>
	public static void FlurryLogEvent (string eventName, Dictionary<string, string> dict, bool isTimed = false)
	{

	}
	
	public static void FlurryEndTimedEvent (string eventName, Dictionary<string, string> parameters)
	{

	}
	/******************************* Upsight functions *******************************/

	void UpsightInit ()
	{
	}
	
	void OnApplicationPause (bool pauseStatus)
	{
	}



	/******************************* More Games *******************************/



	public static void ShowZenlebexMoreGames ()
	{

	}


	/******************************* AdMob functions *******************************/
	

	void AdMobInit ()
	{
	}
	

	public static void ShowAdMobAd ()
	{
		
	}
	
	
	public static void ShowAdMobBanner ()
	{

	}
	
	public static void HideAdMobBanner ()
	{

	}
	
	
	
	

}
