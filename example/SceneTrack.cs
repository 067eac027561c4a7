using System.Collections.Generic;
using UnityEngine;

// The track's pieces and effects: destructible objects, the skater, effects.
public static partial class Scenes
{
	static void TrackPieces()
	{
		// Mailboxes by the start of the track (the first always there), and a skater.
		for (int i = 0; i < 6; i++)
			Mailbox("Mailbox" + i, new Vector3(3, 0, 4 * i)).DontRandomize = i == 0;
		var skater = Build.Make("Skater", null, new Vector3(-3, 0, 12), typeof(BoxCollider), typeof(Animation), typeof(OtherSkateScript));
		var hips = Build.Make("Hips", skater, new Vector3(0, 1, 0), typeof(Rigidbody), typeof(BoxCollider));
		hips.layer = LayerMask.NameToLayer("Ragdoll");
		Build.Make("Board", skater, typeof(BoxCollider));
		skater.GetComponent<OtherSkateScript>().rootRigidbody = hips.rigidbody;

		// The segments: coins in a jump arc over the ramp and in a wave over the fork; each spline mesh
		// with its ImportSpline; the bonus segments' lights on the shared animation clock.
		var world = Object.FindObjectOfType<WorldManager>();
		CoinBox("JumpCoins", world.Segments[1].Prefab, ECoinPresetType.JUMP, new Vector3(1, 3, 12));
		CoinBox("WaveCoins", world.Segments[2].Prefab, ECoinPresetType.HORIZONTAL_WAVE, new Vector3(3, 1, 8));
		var segments = new List<GameObject> { world.MenuSegment, world.BonusSegment.Prefab };
		foreach (var segment in world.Segments)
			segments.Add(segment.Prefab);
		foreach (var segment in segments)
			Build.Add<ImportSpline>(segment.transform.FindChild("Spline").gameObject);
		var lights = Build.Make("Lights", world.BonusSegment.Prefab, typeof(Animation), typeof(BonusLevelController));
		lights.animation.clip = new AnimationClip { name = "Take 001", length = 4f };

		// Effects: a windmill turning now and then, the player's shadow, an energy beam and a lightning
		// between two points, snow kept in front of the camera.
		var windmill = Build.Make("Windmill", null, new Vector3(-8, 0, 30), typeof(Animation), typeof(AnimationStarter));
		windmill.animation.clip = new AnimationClip { name = "Turn", length = 2f };
		var player = Object.FindObjectOfType<CharacterManager>();
		Build.Make("PlayerShadow", player.gameObject, typeof(PlaneShadow)).GetComponent<PlaneShadow>().Shadow =
			Build.Make("ShadowPlane", player.gameObject, typeof(MeshRenderer)).renderer;
		var beam = Build.Make("Beam", null, typeof(ParticleConnectOffset)).GetComponent<ParticleConnectOffset>();
		Connect(beam.gameObject, out beam._start, out beam._end, out beam._billboard);
		var lightning = Build.Make("Lightning", null, typeof(ParticleConnectFrames)).GetComponent<ParticleConnectFrames>();
		Connect(lightning.gameObject, out lightning._start, out lightning._end, out lightning._billboard);
		Build.Make("Snow", null, typeof(CameraAligmentController)).GetComponent<CameraAligmentController>().Offset = new Vector3(0, 2, 10);

		// The player's animator controller: it starts in the menu idle, the state tagged MainIdle.
		player.Model.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
		{
			name = "Santa", defaultState = "MainIdle", tags = { { "MainIdle", "MainIdle" } },
		};
	}

	// A whole object and its pieces (each a rigidbody with a box collider), shown when it is broken.
	static DestructableObject Mailbox(string name, Vector3 position)
	{
		var mailbox = Build.Make(name, null, position, typeof(BoxCollider), typeof(DestructableObject)).GetComponent<DestructableObject>();
		mailbox.primaryObject = Build.Make("Whole", mailbox.gameObject);
		mailbox.destructiveObject = Build.Make("Pieces", mailbox.gameObject);
		for (int i = 0; i < 3; i++)
			Build.Make("Piece" + i, mailbox.destructiveObject, new Vector3(0, 0.5f * i, 0), typeof(Rigidbody), typeof(BoxCollider));
		mailbox.usedColliders = EColliders.BOX_C;
		return mailbox;
	}

	static void CoinBox(string name, GameObject segment, ECoinPresetType type, Vector3 size)
	{
		var box = Build.Make(name, segment.transform.FindChild("Collectable").gameObject, typeof(MeshFilter), typeof(GeneratorBox));
		box.GetComponent<MeshFilter>().sharedMesh = Cube();
		box.transform.localScale = size;
		box.GetComponent<GeneratorBox>().type = type;
		box.GetComponent<GeneratorBox>().coinsNumber = 5;
	}

	static void Connect(GameObject effect, out GameObject start, out GameObject end, out GameObject billboard)
	{
		start = Build.Make("Start", effect, new Vector3(0, 1, 0));
		end = Build.Make("End", effect, new Vector3(0, 1, 4));
		billboard = Build.Make("Billboard", effect, typeof(MeshRenderer));
	}
}
