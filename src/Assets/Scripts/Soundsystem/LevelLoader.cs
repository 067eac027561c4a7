/*
 * Keeps a single loader alive across scene loads and loads the scene named in _levelToLoad
 * additively. LoadAdditive starts the load and a coroutine that waits until Unity reports loading
 * done. The coroutine then parents SceneRoot under this loader, sets IsLevelLoaded and raises
 * SceneLoadedEvent. LoadLevel is an asynchronous variant that swaps out the ContentRoot object.
 */
using UnityEngine;
using System.Collections;

public class LevelLoader : MonoBehaviour 
{
	public static bool IsActive = false;

	public bool Debug_LoadAdditive = false;

	public bool Debug_OpenTavern = false;
	public bool Debug_HideTavern = false;	
	
	public string _levelToLoad = string.Empty;
	
	public GameObject LoadedLevelRoot;	

	public bool IsLevelLoaded = false;
	
	public System.Action SceneLoadedEvent;

	void Awake()
	{
		// A static flag makes any later copy destroy itself, so only the first loader survives.
		if(IsActive)
		{
			Object.DestroyImmediate(this.gameObject);
		}
		else
		{
			Object.DontDestroyOnLoad(this.gameObject);
			IsActive = true;
		}
	}
	
	void Update()
	{
		if(Debug_LoadAdditive)
		{
			LoadAdditive();
			Debug_LoadAdditive = false;
		}
	}
	
	public void LoadAdditive()
	{
		Application.LoadLevelAdditive(_levelToLoad);
		StartCoroutine("LevelLoaded");
	}
	
	private IEnumerator LevelLoaded () 
	{
	    // Polls once per frame until the additive load has finished.
	    while (Application.isLoadingLevel)
	        yield return 0;
		
		// The loaded scene must contain an object named SceneRoot, or the next line fails.
		LoadedLevelRoot = GameObject.Find("SceneRoot");
			LoadedLevelRoot.transform.parent = transform;
		
		IsLevelLoaded = true;
		if(SceneLoadedEvent!=null)
		{
			SceneLoadedEvent();
		}
	}

	IEnumerator LoadLevel () 
	{
		if(string.IsNullOrEmpty(_levelToLoad))
		{
			yield break;
		}

		Debug.Log("ManagerGame: Level["+ _levelToLoad +"] loading level");
		GameObject go = GameObject.Find("ContentRoot");
		if(go!=null)
		{
			// The previous content is destroyed and unused assets are released before the new
			// scene loads.
			Object.DestroyImmediate(go);
			Resources.UnloadUnusedAssets();
		}

		AsyncOperation async = Application.LoadLevelAdditiveAsync(_levelToLoad);
		yield return async;

			go = new GameObject("ContentRoot");
			// This expects the loaded scene to have a root object named exactly like _levelToLoad.
			GameObject.Find(_levelToLoad).transform.parent = go.transform;

		Debug.Log("ManagerGame: Level["+_levelToLoad+"] loading complete");
	}
}
