/*
 * Builds the player in code: one root object carrying the movement, combat and character
 * components, a model hierarchy under ModelBox, and the part colliders. It adds the camera targets
 * handed to the main camera's SmoothFollow, then the attack, magnet, weapon and effect objects
 * wired into CharacterManager. The main camera has to exist before Player runs.
 */
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Each name becomes a child of the player with its own BoxCollider and PartCollision.
	/// </summary>
	static readonly string[] PartColliders = { "LeftCollider", "RightCollider", "FrontLeftCollider", "FrontRightCollider", "FrontCollider", "BufforCollider", "SurfaceCollider" };
	/// <summary>
	/// Index-aligned with CameraPlaces: nine names for nine positions.
	/// </summary>
	static readonly string[] CameraTargets = { "Standard", "Lower", "HeightStandard", "MenuMale", "MenuFemale", "MenuHero", "Ufo", "Side", "Shoulder" };
	// Where each camera target sits by the player (behind, lower, higher, the menu's as the run's, above, beside,
	// over the shoulder); each looks at the player.
	static readonly Vector3[] CameraPlaces =
	{
		new Vector3(0, 3, -6), new Vector3(0, 1.5f, -5), new Vector3(0, 5, -7), new Vector3(0, 3, -6), new Vector3(0, 3, -6),
		new Vector3(0, 3, -6), new Vector3(0, 6, -8), new Vector3(8, 2, 0), new Vector3(0.8f, 2, -2.5f),
	};

	static void Player()
	{
		var player = Build.Make("Player", null, typeof(Rigidbody), typeof(BoxCollider), typeof(MecanimController), typeof(CharacterSkills),
			typeof(CharacterCollision), typeof(SplineMove), typeof(PlayerMove), typeof(CharacterManager), typeof(CharacterController));
		var manager = player.GetComponent<CharacterManager>();
		var modelBox = Build.Make("ModelBox", player);
		player.GetComponent<PlayerMove>().CharacterModelBox = modelBox.transform;
		manager.Model = Build.Make("Model", modelBox, typeof(Animator));
		manager.Ufo = Build.Make("Ufo", modelBox);
		manager.chosenCharacter = Build.Make("Male", manager.Model);
		Build.Make("Body", manager.chosenCharacter, typeof(SkinnedMeshRenderer));
		Build.Make("Spine2", manager.chosenCharacter);
		foreach (var part in PartColliders)
			Build.Make(part, player, typeof(BoxCollider), typeof(PartCollision));

		var targets = new Transform[CameraTargets.Length];
		for (int i = 0; i < targets.Length; i++)
		{
			// The player is a root at the origin, so each target's world position equals its
			// place. Standard at (0, 3, -6) turns to look at (0, 1, 0), one unit above the player.
			targets[i] = Build.Make(CameraTargets[i], player, CameraPlaces[i]).transform;
			targets[i].LookAt(player.transform.position + Vector3.up);
		}
		// This needs an active object tagged MainCamera that carries SmoothFollow, so the camera
		// must be built before this line runs.
		GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().Targets = targets;

		var attack = Build.Make("AttackSystem", player, typeof(PlayerAttack), typeof(TargetDetector));
		manager.AttackSystem = attack.GetComponent<PlayerAttack>();
		manager.AttackSystem.Explosion = Build.Make("Explosion", attack, typeof(MeshRenderer), typeof(ExplosionController)).GetComponent<ExplosionController>();
		manager.Magnet = Build.Make("Magnet", player, typeof(SphereCollider), typeof(Magnet));
		// The magnet starts inactive; CharacterSkills gets the same object.
		manager.Magnet.SetActive(false);
		player.GetComponent<CharacterSkills>().PlayerMagnet = manager.Magnet;
		manager.MaleVikingWeaponsLeft = Weapons("MaleWeaponsLeft", manager.chosenCharacter);
		manager.MaleVikingWeaponsRight = Weapons("MaleWeaponsRight", manager.chosenCharacter);
		// ShootParticlesParent takes the holder's GameObject, not its Transform.
		manager.ShootParticlesParent = Weapons("ShootParticles", player).gameObject;
		manager.CollectEffectPrefab = Build.Make("CollectEffect", player, typeof(ParticleSystem));
		manager.UfoEvent = Build.Make("UfoController", null, typeof(UfoController)).GetComponent<UfoController>();
	}

	// One child a weapon, the chosen one shown.
	static Transform Weapons(string name, GameObject parent)
	{
		var holder = Build.Make(name, parent);
		// Makes twelve children named name0 to name11, with only name0 active.
		for (int i = 0; i < 12; i++)
			Build.Make(name + i, holder).SetActive(i == 0);
		return holder.transform;
	}
}
