/*
 * Starts a Flurry Android session once per app run and keeps only the first instance across scene
 * loads. Static wrappers forward event logging to FlurryAndroid.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryController : SingletonBehaviour<FlurryController>
{

	private static bool _initialized = false;

	void Awake ()
	{
		DontDestroyOnLoad (this);
		
		if (_initialized) {            
			Destroy (gameObject);
			return;
		} else {
			_initialized = true;
		}
		
		FlurryInit ();	
	}

	void FlurryInit ()
	{
		FlurryAndroid.onStartSession (PluginsConfiguration.flurryAndroidKey, true, true);
	}
	
	//Without custom params
	//No timed events
	public static void FlurryLogEvent (string eventName, bool isTimed = false)
	{    
		FlurryAndroid.logEvent (eventName, isTimed);
	}

	/// <summary>
	/// Static, so these wrappers run whether or not Awake has started the session; isTimed marks an
	/// event for closing with FlurryEndTimedEvent.
	/// </summary>
	public static void FlurryLogEvent (string eventName, Dictionary<string, string> dict, bool isTimed = false)
	{    
		FlurryAndroid.logEvent (eventName, dict, isTimed);
	}
	
	public static void FlurryEndTimedEvent (string eventName, Dictionary<string, string> parameters)
	{    
		FlurryAndroid.endTimedEvent (eventName, parameters);
	}
}
