// Plugin settings: placeholders only, no real keys.
public static class PluginsConfiguration
{
	/// <summary>
	/// static readonly: each value is set once, when the class is first used, and cannot be
	/// reassigned at runtime, so changing a key means editing this source.
	/// </summary>
	public static readonly string adMobIOSUnitId = "YOUR_ADMOB_IOS_UNIT_ID";
	public static readonly string adMobAndroidUnitId = "YOUR_ADMOB_ANDROID_UNIT_ID";
	/// <summary>
	/// Chartboost needs an app id and a signature for each platform, and each pair must belong to
	/// the same app.
	/// </summary>
	public static readonly string chartboostAndroidId = "YOUR_ANDROID_APP_ID";
	public static readonly string chartboostAndroidSignature = "YOUR_ANDROID_APP_SIGNATURE";
	public static readonly string chartboostIOSId = "YOUR_IOS_APP_ID";
	public static readonly string chartboostIOSSiganture = "YOUR_IOS_APP_SIGNATURE";
	public static readonly string flurryAndroidKey = "YOUR_FLURRY_ANDROID_KEY";
	public static readonly string googleIAPKey = "YOUR_GOOGLE_IAP_PUBLIC_KEY";
	public static readonly string nextpeerAndroidKey = "YOUR_NEXTPEER_ANDROID_KEY";
	public static readonly string PlayGamesAndroidTableIdNormal = "YOUR_LEADERBOARD_ID_NORMAL";
	public static readonly string PlayGamesAndroidTableIdExpert = "YOUR_LEADERBOARD_ID_EXPERT";
}
