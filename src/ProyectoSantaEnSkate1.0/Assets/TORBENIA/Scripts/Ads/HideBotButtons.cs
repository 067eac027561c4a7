using UnityEngine;

// Hides the menu's bottom row of buttons (the object named BotButtons) while the AdMob banner covers the bottom of the screen.
public static class HideBotButtons
{
	static GameObject buttons;

	public static void Init ()
	{
		buttons = GameObject.Find ("BotButtons");
	}

	public static void Hide ()
	{
		if (buttons != null)
			buttons.SetActive (false);
	}

	public static void Show ()
	{
		if (buttons != null)
			buttons.SetActive (true);
	}
}
