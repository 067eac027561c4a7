/*
 * Registers the loading scene and two play scenes with Host by index and name; Day and Night share
 * one builder. Game builds the play scene in a fixed order: it starts with Build.Begin, adds
 * cameras, menu, services, world, player, combat, track pieces and levels, and ends with
 * Build.FillAll.
 */
using UnityEngine;

// The scenes, built in code as the Unity scenes hold them: the game's real components on named
// objects, blank placeholders for the art.
public static partial class Scenes
{
	public static void Register()
	{
		Host.RegisterScene(0, "Loading", Loading);
		Host.RegisterScene(1, "Day", Game);
		Host.RegisterScene(2, "Night", Game);
		RegisterLevels();
	}

	static void Loading()
	{
		Build.Begin();
		Build.Make("LoadingGame", null, typeof(LoadingGame));
	}

	static void Game()
	{
		Build.Begin();
		Cameras();
		Menu();
		Services();
		World();
		Player();
		Combat();
		TrackPieces();
		Levels();
		Build.FillAll();
	}

	static void Cameras()
	{
		var main = Build.Make("Main Camera", null, typeof(Camera), typeof(SmoothFollow));
		// The "MainCamera" tag is what Unity's Camera.main looks up.
		main.tag = "MainCamera";
		Build.Make("MenuCamera", null, typeof(Camera)).tag = "MenuCamera";
		Build.Make("HudCamera", null, typeof(Camera)).tag = "HudCamera";
		Build.Make("CurvatureManager", null, typeof(CurvatureManager));
	}

	static void Services()
	{
		Build.Make("AdMobController", null, typeof(AdMobController));
		Build.Make("ChartboostController", null, typeof(ChartboostController));
		Build.Make("FlurryController", null, typeof(FlurryController));
		Build.Make("NextPeerController", null, typeof(NextPeerController));
		Build.Make("PlayGamesServicesController", null, typeof(PlayGamesServicesController));
		Build.Make("UpsightController", null, typeof(UpsightController));
		Build.Make("RoboSocial", null, typeof(RoboSocial));
		// The boss is made before GameManager so it can be handed over as BossCharacter, and it
		// starts inactive.
		var boss = Build.Make("Boss");
		boss.SetActive(false);
		Build.Make("GameManager", null, typeof(GameManager)).GetComponent<GameManager>().BossCharacter = boss;
	}
}
