using UnityEngine;

public static partial class Scenes
{
	const float LaneStep = 1.5f;

	static GameObject coinPrefab;
	static Material trackMaterial;

	static void World()
	{
		coinPrefab = Build.Prefab("Item", typeof(BoxCollider), typeof(Collectable));
		// The track's ground is drawn with a curved shader, which CurvatureManager bends.
		trackMaterial = new Material(Shader.Find("Custom/Curved lightmapped")) { name = "Track" };
		var world = Build.Make("WorldManager", null, typeof(WorldManager)).GetComponent<WorldManager>();
		// The fork, 2 fields wide, is entered on its left field: lanes 0 and 1 run straight on to the
		// North exit, lane 2 turns right to the East exit.
		var fork = new PrefabPrototype { Prefab = Segment(Build.Prefab("Fork"), 2, 10f, ForkLanes()), Width = 2, Height = 2 };
		fork.Entrance = new ConnectionPoint { Direction = WorldDirection.South, Field = 1 };
		fork.Exits = new[]
		{
			new ConnectionPoint { Direction = WorldDirection.North, Field = 1, splineConnection = 0 },
			new ConnectionPoint { Direction = WorldDirection.East, Field = 0, splineConnection = 2 },
		};
		// At the ramp's end the camera leaves its sonic follow and the player is thrown up by the boost gathered.
		var ramp = Segment(Build.Prefab("Ramp"), 1, 20f);
		var jumper = Build.Make("CameraTrigger", ramp, new Vector3(0, 0, 8), typeof(BoxCollider), typeof(CameraTrigger)).GetComponent<CameraTrigger>();
		jumper.playerJumper = true;
		jumper.ChangeCamera = SmoothFollow.ECameraType.SonicFollow;
		jumper.boostLevel = 1;
		world.Segments = new[]
		{
			new PrefabPrototype { Prefab = Segment(Build.Prefab("Road"), 1, 20f), Height = 4 },
			new PrefabPrototype { Prefab = ramp, Height = 4 },
			fork,
		};
		world.StartSegmentIndex = 0;
		world.BonusSegment = new PrefabPrototype { Prefab = Segment(Build.Prefab("BonusSegment"), 1, world.BonusSegmentHeight * 2), Height = 2 };
		world.MenuSegment = Segment(Build.Make("MenuSegment"), 1, 20f);
		world.MenuNode = new PrefabPrototype { Prefab = world.MenuSegment, Height = 4 };
		world.WorldsList = new[]
		{
			new SegmentWorld { WorldType = WorldManager.EWorldType.Standard, SegmentList = new[] { 0, 1, 2 }, MinimumSegmentsInRow = 4 },
			new SegmentWorld { WorldType = WorldManager.EWorldType.Menu, WorldProbability = 0, SegmentList = new[] { 0 }, Endless = true },
			new SegmentWorld { WorldType = WorldManager.EWorldType.Platform, SegmentList = new[] { 1 }, MinimumSegmentsInRow = 3 },
			new SegmentWorld { WorldType = WorldManager.EWorldType.BossBattle, SegmentList = new[] { 0 }, MinimumSegmentsInRow = 2 },
		};
		world.PowerUpManager = new PowerUps
		{
			PrefabPowerUpLife = PowerUp("Life"),
			PrefabPowerUpBonus = PowerUp("BonusLevel"),
			PrefabDoublePoints = PowerUp("DoublePointsPowerUp"),
			PrefabCollectAll = PowerUp("CollectAllPowerUp"),
			PrefabChallange = PowerUp("ChallengePart"),
			PrefabHunt = PowerUp("HuntPrefab"),
			PrefabMysteryBox = PowerUp("MysteryBox"),
		};
	}

	static GameObject PowerUp(string name)
	{
		return Build.Prefab(name, typeof(BoxCollider), typeof(Collectable));
	}

	// A track segment: its ground, its coins' Collectable child, the MKOL collider that tells when it is out of
	// view, and the spline mesh holding its 3 lanes of 5 waypoints, straight from the entrance (-z) to the exit (+z)
	// unless given.
	static GameObject Segment(GameObject segment, int width, float length, Vector3[] points = null)
	{
		Build.Make("Ground", segment, typeof(MeshFilter), typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = trackMaterial;
		var collectable = Build.Make("Collectable", segment, typeof(CollectableManager));
		collectable.GetComponent<CollectableManager>().Coin = coinPrefab;
		var box = Build.Make("Coins", collectable, typeof(MeshFilter), typeof(GeneratorBox));
		box.GetComponent<MeshFilter>().sharedMesh = Cube();
		box.transform.localScale = new Vector3(1, 2, length / 2);
		var bounds = Build.Make("MKOL", segment, typeof(BoxCollider));
		bounds.transform.localScale = new Vector3(5 * width, 1, length);
		var spline = Build.Make("Spline", segment, typeof(MeshFilter));
		spline.tag = "SplineMesh";
		if (points == null)
		{
			points = new Vector3[15];
			for (int i = 0; i < points.Length; i++)
				points[i] = new Vector3((i / 5 - 1) * LaneStep, 0, length * ((i % 5) / 4f - 0.5f));
		}
		spline.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = segment.name + "Spline", vertices = points };
		return segment;
	}

	// The fork's lanes (10 by 10, entered at x = -2.5): 0 and 1 straight on, 2 bending round to leave at
	// the right edge as the turned segment's lane 2.
	static Vector3[] ForkLanes()
	{
		var points = new Vector3[15];
		for (int i = 0; i < 10; i++)
			points[i] = new Vector3(-2.5f + (i / 5 - 1) * LaneStep, 0, 2.5f * (i % 5) - 5f);
		points[10] = new Vector3(-1f, 0, -5f);
		points[11] = new Vector3(-1f, 0, -2.5f);
		points[12] = new Vector3(0.5f, 0, 1f);
		points[13] = new Vector3(2.5f, 0, 1f);
		points[14] = new Vector3(5f, 0, 1f);
		return points;
	}

	static Mesh Cube()
	{
		var corners = new Vector3[8];
		for (int i = 0; i < 8; i++)
			corners[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
		return new Mesh { name = "Cube", vertices = corners };
	}
}
