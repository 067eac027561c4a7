/*
 * Switches between basic and expert difficulty: it stores the choice in UserData, updates the
 * label and the player's speed, and saves.
 */
using UnityEngine;

public class DifficultySwitch : MonoBehaviour {
	
	private bool isHard;
	public UILabel infoText;
	
	public GameObject HardInfoObject;
	public GameObject EasyInfoObject;
	
	// Use this for initialization
	void Start () 
	{
		// This is set to the opposite of the saved level so that the Swap call below writes the
		// saved level back. A saved 1 gives false, and Swap then stores 1 again.
		isHard = UserData.difficultyLevel == 1 ? false : true;
		Swap();
	}

	public void Swap () 
	{
		if(isHard)
		{
			UserData.difficultyLevel = 0;
			infoText.text = "Basic Mode";
		}
		else
		{
			UserData.difficultyLevel = 1;
			infoText.text = "Expert Mode";
		}
		PlayerMove.Instance.speed = PlayerMove.Instance.initSpeed[UserData.difficultyLevel];
		isHard = !isHard;
		UserData.Save();
	}
}
