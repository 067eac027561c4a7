using UnityEngine;

// The "More games" button: opens the more-apps page only once an interstitial has been shown in this menu.
public class MoreGamesOnClick : MonoBehaviour
{
	public static bool active;

	void OnClick ()
	{
		if (active)
			SingletonBehaviour<ChartboostController>.Instance.showMoreApps ();
	}
}
