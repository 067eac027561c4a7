/*
 * Shows each tip on the HUD for TipTime seconds, in order, then sets the static IsDone. _running
 * blocks a second start while tips are showing, but once they finish StartTutorial can run them
 * again.
 */
using UnityEngine;
using System.Collections;

// First-run hints; WorldManager keeps to the first world until IsDone.
public class TutorialController : SingletonBehaviour<TutorialController>
{
	public static bool IsDone;

	public float TipTime = 3f;
	public string[] Tips = new string[]
	{
		"Move left or right to change lane",
		"Move up to jump over obstacles",
		"Move down to roll under obstacles",
		"Use your skill when it is ready"
	};

	bool _running;

	public void StartTutorial()
	{
		if (_running)
			return;
		_running = true;
		StartCoroutine(ShowTips());
	}

	IEnumerator ShowTips()
	{
		foreach (string tip in Tips)
		{
			NGuiHud.Instance.WriteInfo(tip);
			yield return new WaitForSeconds(TipTime);
		}
		IsDone = true;
		_running = false;
		Debug.Log("Tutorial done");
	}
}
