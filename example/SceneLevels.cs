using UnityEngine;

// Levels loaded by name (additively) and what loads them.
public static partial class Scenes
{
	static void RegisterLevels()
	{
		Host.RegisterScene(3, "Tavern", Tavern);
	}

	// The tavern (LevelLoader's Debug_OpenTavern, Audio's tavern music): all of it under its SceneRoot.
	static void Tavern()
	{
		Build.Begin();
		var root = Build.Make("SceneRoot");
		Build.Label("TavernSign", root, "Tavern");
	}

	static void Levels()
	{
		Build.Make("LevelLoader", null, typeof(LevelLoader)).GetComponent<LevelLoader>()._levelToLoad = "Tavern";
		Build.Make("DynamicSceneController", null, typeof(DynamicSceneController));
	}
}
