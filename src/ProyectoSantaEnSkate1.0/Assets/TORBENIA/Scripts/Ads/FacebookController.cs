using UnityEngine;

public static class FacebookController
{
	// Lays the leaderboards panel's lists out again once it is shown.
	public static void RepositionPanel ()
	{
		GameObject panel = SingletonBehaviour<MenuManager>.Instance.LeaderBoardsPanel;
		foreach (UIGrid grid in panel.GetComponentsInChildren<UIGrid> ())
			grid.Reposition ();
		foreach (UITable table in panel.GetComponentsInChildren<UITable> ())
			table.Reposition ();
	}
}
