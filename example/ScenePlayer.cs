using UnityEngine;

public static partial class Scenes
{
	static readonly string[] PartColliders = { "LeftCollider", "RightCollider", "FrontLeftCollider", "FrontRightCollider", "FrontCollider", "BufforCollider", "SurfaceCollider" };
	static readonly string[] CameraTargets = { "Standard", "Lower", "HeightStandard", "MenuMale", "MenuFemale", "MenuHero", "Ufo", "Side", "Shoulder" };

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
			targets[i] = Build.Make(CameraTargets[i], player, new Vector3(0, 3, -6)).transform;
		GameObject.FindGameObjectWithTag("MainCamera").GetComponent<SmoothFollow>().Targets = targets;

		var attack = Build.Make("AttackSystem", player, typeof(PlayerAttack), typeof(TargetDetector));
		manager.AttackSystem = attack.GetComponent<PlayerAttack>();
		manager.AttackSystem.Explosion = Build.Make("Explosion", attack, typeof(MeshRenderer), typeof(ExplosionController)).GetComponent<ExplosionController>();
		manager.Magnet = Build.Make("Magnet", player, typeof(SphereCollider), typeof(Magnet));
		manager.Magnet.SetActive(false);
		player.GetComponent<CharacterSkills>().PlayerMagnet = manager.Magnet;
		manager.MaleVikingWeaponsLeft = Weapons("MaleWeaponsLeft", manager.chosenCharacter);
		manager.MaleVikingWeaponsRight = Weapons("MaleWeaponsRight", manager.chosenCharacter);
		manager.ShootParticlesParent = Weapons("ShootParticles", player).gameObject;
		manager.CollectEffectPrefab = Build.Make("CollectEffect", player, typeof(ParticleSystem));
		manager.UfoEvent = Build.Make("UfoController", null, typeof(UfoController)).GetComponent<UfoController>();
	}

	// One child a weapon, the chosen one shown.
	static Transform Weapons(string name, GameObject parent)
	{
		var holder = Build.Make(name, parent);
		for (int i = 0; i < 12; i++)
			Build.Make(name + i, holder).SetActive(i == 0);
		return holder.transform;
	}
}
