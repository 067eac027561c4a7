/*
 * Starts the "Take 001" clip at the shared static animationTime when it starts and each time it is
 * enabled.
 */
using UnityEngine;

public class BonusLevelController : MonoBehaviour {
	public static float animationTime = 0;
	// Use this for initialization
	
	void Start () {
		GetComponent<Animation>()["Take 001"].time = animationTime;
	}
	
	void OnEnable(){
		GetComponent<Animation>()["Take 001"].time = animationTime;
	}
}
