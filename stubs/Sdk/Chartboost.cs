// Stand-in for the Chartboost plugin: a plain stand-in (no network, nothing cached; every load fails and raises its failure event).
using System;
using UnityEngine;

public static class Chartboost
{
	const string NoInternet = "INTERNET_UNAVAILABLE";

	public static event Action<string> didCacheInterstitialEvent;
	public static event Action<string, string> didFailToCacheInterstitialEvent;
	public static event Action<string, string> didFinishInterstitialEvent;
	public static event Action<string> didCacheMoreAppsEvent;
	public static event Action<string, string> didFailToCacheMoreAppsEvent;
	public static event Action<string, string> didFinishMoreAppsEvent;
	public static event Action<string> didCacheRewardedVideoEvent;
	public static event Action<string, string> didFailToLoadRewardedVideoEvent;
	public static event Action<string, string> didFinishRewardedVideoEvent;
	public static event Action<int> didCompleteRewardedVideoEvent;

	public static void init(string androidAppId, string androidAppSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInFirstSession)
	{
		Debug.Log("Chartboost: init");
	}

	public static bool hasCachedInterstitial(string location)
	{
		// Always false here, whereas the real plugin returns true once an ad for the location is
		// cached.
		return false;
	}

	public static bool hasCachedMoreApps(string location)
	{
		return false;
	}

	public static bool hasCachedRewardedVideo(string location)
	{
		return false;
	}

	public static void cacheInterstitial(string location)
	{
		// Fails at once, within the call, with an internet-unavailable error; the real plugin
		// loads over the network and raises its event later.
		if (didFailToCacheInterstitialEvent != null) didFailToCacheInterstitialEvent(location, NoInternet);
	}

	public static void showInterstitial(string location)
	{
		Debug.Log("Chartboost: no Interstitial cached for " + location);
		cacheInterstitial(location);
	}

	public static void cacheMoreApps(string location)
	{
		if (didFailToCacheMoreAppsEvent != null) didFailToCacheMoreAppsEvent(location, NoInternet);
	}

	public static void showMoreApps(string location)
	{
		Debug.Log("Chartboost: no MoreApps cached for " + location);
		cacheMoreApps(location);
	}

	public static void cacheRewardedVideo(string location)
	{
		if (didFailToLoadRewardedVideoEvent != null) didFailToLoadRewardedVideoEvent(location, NoInternet);
	}

	public static void showRewardedVideo(string location)
	{
		Debug.Log("Chartboost: no RewardedVideo cached for " + location);
		cacheRewardedVideo(location);
	}

	// Test only: the rewarded video was watched to the end and pays its reward.
	public static void TestCompleteRewardedVideo(int reward)
	{
		if (didCompleteRewardedVideoEvent != null) didCompleteRewardedVideoEvent(reward);
	}
}
