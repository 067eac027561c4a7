/*
 * Shows a bottom-centre AdMob banner at most once until it is hidden, and hides the bottom buttons
 * while the banner is up, showing them again on hide.
 */
using UnityEngine;

public class AdMobController : SingletonBehaviour<AdMobController>
{
	public bool showDebug;
	private bool displayed = false;

	public bool debug=true;

	void Awake ()
	{
		HideBotButtons.Init ();
	}
	
	public void ShowAdMobBanner ()
	{
		if (!displayed) {

			AdMob.createBanner (PluginsConfiguration.adMobIOSUnitId, PluginsConfiguration.adMobAndroidUnitId, AdMobBanner.Banner, AdMobLocation.BOTTOM_CENTER);

			displayed = true;
			HideBotButtons.Hide ();

		}
	}
	
	public void HideAdMobBanner ()
	{
		
		AdMob.destroyBanner ();
		displayed = false;
		HideBotButtons.Show ();
	}
}
