// Stand-in for the Prime31 AdMob plugin: a plain stand-in (no network, no ads loaded; the banner state is kept).
using UnityEngine;

public enum AdMobBanner { Banner }

public enum AdMobLocation { BOTTOM_CENTER }

public static class AdMob
{
	public static bool bannerShown;

	public static void createBanner(string iosAdUnitId, string androidAdUnitId, AdMobBanner type, AdMobLocation placement)
	{
		bannerShown = true;
		Debug.Log("AdMob: banner " + type + " at " + placement);
	}

	public static void destroyBanner()
	{
		bannerShown = false;
	}
}
