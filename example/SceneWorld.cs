using UnityEngine;

public static partial class Scenes
{
	const float LaneStep = 1.5f;

	static GameObject coinPrefab;

	static void World()
	{
		coinPrefab = Build.Prefab("Item", typeof(BoxCollider), typeof(Collectable));
		var world = Build.Make("WorldManager", null, typeof(WorldManager)).GetComponent<WorldManager>();
		var fork = new PrefabPrototype { Prefab = Segment(Build.Prefab("Fork"), 2, 10f), Width = 2, Height = 2 };
		fork.Exits = new[]
		{
			new ConnectionPoint { Direction = WorldDirection.North, Field = 1, splineConnection = 0 },
			new ConnectionPoint { Direction = WorldDirection.East, Field = 0, splineConnection = 2 },
		};
		world.Segments = new[]
		{
			new PrefabPrototype { Prefab = Segment(Build.Prefab("Road"), 1, 20f), Height = 4 },
			new PrefabPrototype { Prefab = Segment(Build.Prefab("Ramp"), 1, 20f), Height = 4 },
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
			new SegmentWorld { WorldType = WorldManager.EWorldType.Platform, SegmentList = new[] { 1 }, MinimumSegmentsInRow = 2 },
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

	// A track segment: its coins' Collectable child, the MKOL collider that tells when it is out of
	// view, and the spline mesh holding its 3 lanes of waypoints from the entrance (-z) to the exit (+z).
	static GameObject Segment(GameObject segment, int width, float length)
	{
		var collectable = Build.Make("Collectable", segment, typeof(CollectableManager));
		collectable.GetComponent<CollectableManager>().Coin = coinPrefab;
		var box = Build.Make("Coins", collectable, typeof(MeshFilter), typeof(GeneratorBox));
		box.GetComponent<MeshFilter>().sharedMesh = Cube();
		box.transform.localScale = new Vector3(1, 2, length / 2);
		var bounds = Build.Make("MKOL", segment, typeof(BoxCollider));
		bounds.transform.localScale = new Vector3(5 * width, 1, length);
		var spline = Build.Make("Spline", segment, typeof(MeshFilter));
		spline.tag = "SplineMesh";
		var points = new Vector3[15];
		for (int i = 0; i < points.Length; i++)
			points[i] = new Vector3((i / 5 - 1) * LaneStep, 0, length * ((i % 5) / 4f - 0.5f));
		spline.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = segment.name + "Spline", vertices = points };
		return segment;
	}

	static Mesh Cube()
	{
		var corners = new Vector3[8];
		for (int i = 0; i < 8; i++)
			corners[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
		return new Mesh { name = "Cube", vertices = corners };
	}
}
