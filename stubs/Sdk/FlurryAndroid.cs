// Stand-in for the Prime31 Flurry plugin: a plain stand-in (no network; each call logs one line).
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid
{
	/// <summary>
	/// The key and both flags are ignored here; no Flurry session is opened.
	/// </summary>
	public static void onStartSession(string apiKey, bool initializeInAppPurchaseTracking, bool enableTestAds)
	{
		Debug.Log("Flurry: session started");
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		Debug.Log("Flurry: " + eventName + (isTimed ? " (timed)" : ""));
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		Debug.Log("Flurry: " + eventName + Format(parameters) + (isTimed ? " (timed)" : ""));
	}

	public static void endTimedEvent(string eventName, Dictionary<string, string> parameters)
	{
		Debug.Log("Flurry: end " + eventName + Format(parameters));
	}

	static string Format(Dictionary<string, string> parameters)
	{
		string s = "";
		if (parameters != null)
			foreach (KeyValuePair<string, string> p in parameters) s += " " + p.Key + "=" + p.Value;
		return s;
	}
}
