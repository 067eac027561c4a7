/*
 * Forwards OnSceneExit to SceneExitEvent subscribers, if any exist.
 */
using UnityEngine;

public class DynamicSceneController : MonoBehaviour {
	
	public System.Action SceneExitEvent;
	
	public void OnSceneExit(){
		if (SceneExitEvent != null){
			SceneExitEvent();
		}
	}
}
