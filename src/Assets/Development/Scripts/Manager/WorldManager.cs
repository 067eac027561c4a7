/*
 * Builds and maintains a branching track of pooled segment objects ahead of the player. Awake sets
 * up one ObjectCache per segment prefab, replaces excluded world segment lists with their
 * complements, normalizes world probabilities and spawns one hidden object per power-up, then lays
 * out a start node and generates layers. GenerateMap grows the frontier in EndSegments one layer
 * per pass until CreatedDepth reaches GenerationDepth, choosing each prefab through GetPrefab and
 * placing it with CreateNode. moveToNextNode advances currentNode, queues passed and abandoned
 * branches in ToDelete and fires world start and end callbacks. Update frees queued nodes once
 * their marker colliders leave the camera view, and then generation continues.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;


[ExecuteInEditMode]
public class WorldManager : SingletonBehaviour<WorldManager>
{

	public delegate void WorldEventHandler();
	/// <summary>
	/// Raised by moveToNextNode before the abandoned branches are queued; it is invoked directly,
	/// so a handler must be attached before the player moves on.
	/// </summary>
	public event WorldEventHandler OnNodeEnd;
	/// <summary>
	/// World tag stored on each node; moveToNextNode compares the tag of the node being entered
	/// with currentWorldType to decide which CharacterManager start and end callbacks to fire.
	/// </summary>
	public enum EWorldType
	{
		Default,
		Standard,
		ShootingField,
		UfoField,
		Platform,
		Balance,
		Menu,
		BossBattle,
	}
	/// <summary>
	/// Size in world units of one grid cell; ConnectionPosition multiplies it by a prefab's Width
	/// and by an exit's Field to place connection points.
	/// </summary>
	public float SegmentWidth = 5;
	/// <summary>
	/// Cell depth used by ConnectionPosition outside the bonus level, where BonusSegmentHeight
	/// takes its place.
	/// </summary>
	public float SegmentHeight = 5;
	public float BonusSegmentHeight = 9.8f;

	public bool BonusLevelEnabled = false;
	public bool SpawnActive = false;

	public PowerUps PowerUpManager;

	public GameObject CoinGlow;

	public bool forceTowerSpawn = false;
	public bool DisableAnimations = false;

	public int BonusGenerationDepth = 5;
	/// <summary>
	/// Target layer count: it grows by one for each node passed and by one either way on reverse
	/// toggles, and GenerateMap builds until CreatedDepth catches up. ResetMap sets it to 2, or to
	/// BonusGenerationDepth in the bonus level.
	/// </summary>
	public int GenerationDepth = 3;

	public int ReversGenerationDepth = 5;

	public bool IsJetpackEnabled = false;

	public bool EndlessWorld = false;
	public bool IsReverseWorld;
	/// <summary>
	/// Layers built since the last reset; only GenerateMap raises it and only ResetMap returns it
	/// to 0.
	/// </summary>
	private int CreatedDepth;

	public GameObject MenuSegment;
	public PrefabPrototype MenuNode;

	public MapNode currentNode { get; protected set; }

	/// <summary>
	/// Shared static generator used for segment, world, tower and power-up rolls.
	/// </summary>
	public static System.Random Random = new System.Random();

	public EWorldType currentWorldType { get; protected set; }

	/// <summary>
	/// Frontier holding the newest layer; GenerateMap extends every node here, then swaps in the
	/// new layer, and DestroyRecursivly removes abandoned nodes so they are not extended.
	/// </summary>
	private LinkedList<MapNode> EndSegments = new LinkedList<MapNode>();

	MapNode StartSegment;

	public int PoolSize = 2;

	public PrefabPrototype[] Segments;
	public PrefabPrototype BonusSegment;
	public SegmentWorld[] WorldsList;

	private float _bonusLevelAnimationTime;
	/// <summary>
	/// Indexed like Segments; Awake gives each prefab its own slot as Index, so nodes are released
	/// to the cache they came from.
	/// </summary>
	ObjectCache[] SegmentsPool;
	ObjectCache BonusLevelPool;

	public int StartSegmentIndex = 6;
	/// <summary>
	/// Segment index most recently chosen by GetPrefab; GenerateMap stores it as each new node's
	/// OrderNumber and the no-repeat check compares against it.
	/// </summary>
	int lastSegment = -1;

	public bool Debug_ResetMap = false;
	public bool Debug_IsDefaultPrefabEnabled = false;
	public int[] Debug_DefaultPrefabNum;

	public bool Debug_IsDefaultWorldEnabled;
	public int[] Debug_WorldNum;

	public bool IsInit;

	List<MapNode> _clearList = new List<MapNode>();
	/// <summary>
	/// Nodes already passed or abandoned, waiting to leave the camera view before their objects go
	/// back to the pools; _clearList is scratch space for removing them.
	/// </summary>
	List<MapNode> ToDelete = new List<MapNode>();
	int CurrentWorldMinimumSegments = 1;
	int _currentWorldIndex = -1;
	/// <summary>
	/// GetPrefab only draws a weighted world while _prevWorldIndex is 0.
	/// </summary>
	int _prevWorldIndex = -1;

	public bool Debug_ReversOn = false;
	public bool Debug_NormalOn = false;
	public Plane[] cameraPlanes;
	private bool isMenuSegment = false;
	private int nodeIndex = 0;

	void Awake()
	{

		// Under ExecuteInEditMode Awake also runs in the editor; this guard keeps pools and nodes
		// from being built outside play mode.
		if (Application.isPlaying)
		{
			SingletonBehaviour<PlayerMove>.Instance.isJetPack = IsJetpackEnabled;

			PowerUpManager.Normalize();
			SegmentsPool = new ObjectCache[Segments.Length];
			for (int i = 0; i < Segments.Length; i++)
			{
				// Every segment is marked no-repeat and takes its array slot as Index, which
				// CreateNode and DeleteOldNode use to pick its cache.
				Segments[i].Index = i;
				Segments[i].DontRepeat = true;
				SegmentsPool[i] = new ObjectCache(Segments[i].Prefab, PoolSize);
			}

			BonusLevelPool = new ObjectCache(BonusSegment.Prefab, 0);

			// Sum of all world weights, used below to scale them to fractions of 1.
			float count = 0;
			foreach (var item in WorldsList)
			{
				count += item.WorldProbability;

				// For an excluded world the listed indices are removed from the full segment
				// range: with 5 segments and a list of {1, 3} the list becomes {0, 2, 4}. The
				// array size expects the listed indices to be distinct and in range.
				if (item.Exclude)
				{
					bool reset = false;
					int[] newSegments = new int[Segments.Length - item.SegmentList.Length];
					int num = 0;
					for (int i = 0; i < Segments.Length; i++)
					{
						reset = false;
						foreach (var seg in item.SegmentList)
						{
							if (i == seg)
							{
								reset = true;
								break;
							}
						}

						if (reset)
							continue;

						newSegments[num] = i;
						num++;
					}
					item.SegmentList = newSegments;
				}
			}

			// Each WorldProbability becomes a share of 1 so the cumulative walk in GetPrefab ends
			// near 1; weights 2, 1, 1 become 0.5, 0.25, 0.25.
			foreach (var item in WorldsList)
			{
				item.WorldProbability /= count;

			}

			// One instance per power-up, parked far below the track and deactivated; GetPowerUp
			// hands out slots 0 to 6 in this same order.
			PowerUpManager.PowerupObjects[0] = Instantiate(PowerUpManager.PrefabPowerUpLife, new Vector3(0, -1000), Quaternion.identity) as GameObject;
			PowerUpManager.PowerupObjects[1] = Instantiate(PowerUpManager.PrefabPowerUpBonus, new Vector3(0, -1000), Quaternion.identity) as GameObject;
			PowerUpManager.PowerupObjects[2] = Instantiate(PowerUpManager.PrefabDoublePoints, new Vector3(0, -1000), Quaternion.identity) as GameObject;
			PowerUpManager.PowerupObjects[3] = Instantiate(PowerUpManager.PrefabCollectAll, new Vector3(0, -1000), Quaternion.identity) as GameObject;
			PowerUpManager.PowerupObjects[4] = Instantiate(PowerUpManager.PrefabChallange, new Vector3(0, -1000), Quaternion.identity) as GameObject;
			PowerUpManager.PowerupObjects[5] = Instantiate(PowerUpManager.PrefabHunt, new Vector3(0, -1000), Quaternion.identity) as GameObject;
			PowerUpManager.PowerupObjects[6] = Instantiate(PowerUpManager.PrefabMysteryBox, new Vector3(0, -1000), Quaternion.identity) as GameObject;
			foreach (var item in PowerUpManager.PowerupObjects)
			{
				 item.SetActive(false);
			}

			// The first call yields the menu segment because IsInit is still false. currentNode
			// must be set before SetWorldType, which writes its WorldType.
			StartSegment = GetStartNode();

			EndSegments.AddFirst(StartSegment);
			currentNode = StartSegment;

			SetWorldType(WorldsList[1]);

			// Seeds the no-repeat check with the start segment's index before the first layers are
			// generated.
			lastSegment = StartSegmentIndex;
			GenerateMap();

			SpawnActive = true;
			// If IsReverseWorld is not already set, switching to reverse lowers GenerationDepth by
			// one.
			currentWorldType = EWorldType.Menu;
			SetReverWorld(true);
		}
	}
	/// <summary>
	/// Caches the CharacterManager that receives the world start and end callbacks.
	/// </summary>
	void Start()
	{
		_character = SingletonBehaviour<CharacterManager>.Instance;
	}
	void Update()
	{
		// Inspector switches act once and then clear themselves; each shifts GenerationDepth by
		// one in the chosen direction.
		if (Debug_ReversOn)
		{
			IsReverseWorld = true;
			UpdateGenerationDepth();
			Debug_ReversOn = false;
		}

		if (Debug_NormalOn)
		{
			IsReverseWorld = false;
			UpdateGenerationDepth();
			Debug_NormalOn = false;
		}

		if (Debug_ResetMap)
		{
			ResetMap();
			Debug_ResetMap = false;
		}
		if (BonusLevelEnabled)
		{
			// Advances the shared bonus animation clock and subtracts one period whenever it
			// passes _bonusLevelAnimationTime.
			BonusLevelController.animationTime = Time.deltaTime + BonusLevelController.animationTime;
			if (BonusLevelController.animationTime > _bonusLevelAnimationTime)
			{
				float seg = BonusLevelController.animationTime - _bonusLevelAnimationTime;
				BonusLevelController.animationTime = seg;
			}
		}

		// While nodes are queued, each frame tests every queued node against the main camera
		// frustum using only its colliders whose object names start with MKOL; a node with none of
		// them inside the frustum is marked invisible.
		if (ToDelete.Count > 0)
		{
			bool canDelete = true;
			int checksCount = 0;
			cameraPlanes = GeometryUtility.CalculateFrustumPlanes(Camera.main);

			foreach (var item in ToDelete)
			{
				var closeObjectscollider = (from x in item.RelatedNode.GetComponentsInChildren<Collider>()
											where x.gameObject.name.StartsWith("MKOL")
											select x.collider).ToArray();

				if (closeObjectscollider.Length > 0)
				{
					item.isVisible = false;
					bool closeReset = false;
					foreach (var obj in closeObjectscollider)
					{
						if (GeometryUtility.TestPlanesAABB(cameraPlanes, obj.bounds))
						{
							closeReset = true;
							item.isVisible = true;
						}
					}
					if (!closeReset)
					{
						item.isVisible = false;
						canDelete = false;
						checksCount++;
					}
				}
				else
				{
					// A node without such colliders keeps its previous isVisible value.
					Debug.LogError("No MeshCollider in MapNode");
				}
			}
			// Runs when at least one queued node was found invisible; DeleteOldNode frees only
			// those nodes.
			if (!canDelete)
			{
				DeleteOldNode();
			}

		}
	}

	/// <summary>
	/// Acts only on a change, so repeated calls don't keep shifting GenerationDepth.
	/// </summary>
	public void SetReverWorld(bool enable)
	{
		if (IsReverseWorld != enable)
		{
			IsReverseWorld = enable;
			UpdateGenerationDepth();
		}
	}

	/// <summary>
	/// Maps a power-up type to its slot in PowerupObjects. Each slot holds one instance, so the
	/// result is null while that instance is active or when the type has no slot.
	/// </summary>
	public GameObject GetPowerUp(CollectableManager.PowerUpType pType)
	{
		GameObject obj = null;
		int num = -1;
		switch (pType)
		{
			case CollectableManager.PowerUpType.Life:
				num = 0;
				break;
			case CollectableManager.PowerUpType.BonusLevel:
				num = 1;
				break;
			case CollectableManager.PowerUpType.DoublePoints:
				num = 2;
				break;
			case CollectableManager.PowerUpType.CollectAll:
				num = 3;
				break;
			case CollectableManager.PowerUpType.DailyChallange:
				num = 4;
				break;
			case CollectableManager.PowerUpType.WeeklyHunt:
				num = 5;
				break;
			case CollectableManager.PowerUpType.MysteryBox:
				num = 6;
				break;
		}

		if (num != -1 && !PowerUpManager.PowerupObjects[num].activeInHierarchy)
		{
			obj = PowerUpManager.PowerupObjects[num];
		}

		// Reset runs only when an instance is handed out.
		if (obj != null)
			obj.GetComponent<Collectable>().Reset();

		return obj;
	}

	/// <summary>
	/// Returns invisible queued nodes to their source: the bonus cache in the bonus level, the
	/// cache at the prefab's Index otherwise, while the scene's menu segment is only deactivated.
	/// </summary>
	public void DeleteOldNode()
	{
		foreach (var item in ToDelete)
		{
			if (!item.isVisible)
			{
				if (BonusLevelEnabled)
					BonusLevelPool.ReleaseElement(item.RelatedNode);
				else if (item.RelatedNode != MenuSegment)
					SegmentsPool[item.NodePrefab.Index].ReleaseElement(item.RelatedNode);
				else
				{
					MenuSegment.SetActive(false);
					isMenuSegment = false;
				}
				_clearList.Add(item);
			}
		}
		// Removal happens after the loop because changing ToDelete while enumerating it would
		// throw.
		foreach (var item in _clearList)
		{
			ToDelete.Remove(item);
		}

		_clearList.Clear();
		// Refills the track up to the target depth raised by moveToNextNode.
		if (CreatedDepth < GenerationDepth)
			AddNextNode();

	}

	public void AddNextNode()
	{
		OnNodeChange(currentNode);
	}

	public void moveToNextNode(int navMeshNum = 0)
	{
		// Raising the target here lets one more layer be built once a freed node triggers
		// AddNextNode.
		GenerationDepth += 1;

		// With several exits, the index is the position in NodePrefab.Exits of the exit on the
		// player's current spline, and the last match wins. It matches NodeExits because
		// GenerateMap adds children in Exits order.
		if (currentNode.NodeExits.Count > 1)
		{
			int num = 0;
			foreach (var con in currentNode.NodePrefab.Exits)
			{
				if (con.splineConnection == SingletonBehaviour<SplineMove>.Instance.GetCurrentSpline())
				{
					navMeshNum = num;
				}
				num++;
			}
		}

		MapNode NewNode = currentNode.NodeExits[navMeshNum];

		OnNodeEnd();

		// Every other branch, with its whole subtree, is queued for removal along with the node
		// just left.
		foreach (var item in currentNode.NodeExits)
		{
			if (NewNode != item)
				DestroyRecursivly(item);
		}

		ToDelete.Add(currentNode);
		currentNode = NewNode;

		if (!Debug_IsDefaultPrefabEnabled)
		{
			_worldSegmentsPassed++;
			// Entering a node of another world ends the old world and starts the new one as a
			// first segment. If the following node belongs to another world, the current world is
			// ended early with lastSegment set. On the second node of a world, AwakeWorld runs
			// again with the flag false.
			if (currentWorldType != currentNode.WorldType)
			{
				_worldSegmentsPassed = 0;

				_lastWorldSegment = false;
				_firstWorldSegment = true;

				CleanWorld(currentWorldType);
				AwakeWorld(currentNode.WorldType);

				currentWorldType = currentNode.WorldType;

				CurrentWorldMinimumSegments = curentWorld.MinimumSegmentsInRow;

			}
			else if (currentNode.NodeExits[0].WorldType != currentWorldType)
			{
				_lastWorldSegment = true;

				CleanWorld(currentWorldType);
			}
			else if (_firstWorldSegment)
			{
				_firstWorldSegment = false;
				AwakeWorld(currentNode.WorldType);
			}
		}
		else
		{
			// In fixed-prefab debug mode world tracking is skipped; only the first move swaps Menu
			// for Standard.
			if (currentWorldType == EWorldType.Menu)
			{
				currentWorldType = EWorldType.Standard;
				_character.OnStandardWorld(true);
			}
		}
	}

	/// <summary>
	/// Dispatches on the field currentWorldType, so callers invoke it before assigning the new
	/// world type. Standard and Default have no end callback.
	/// </summary>
	void CleanWorld(EWorldType type)
	{
		switch (currentWorldType)
		{
			case EWorldType.UfoField:
				_character.OnUfoWorldEnd(_lastWorldSegment);
				break;
			case EWorldType.ShootingField:
				_character.OnShootingFieldEnd(_lastWorldSegment);
				break;
			case EWorldType.Balance:
				_character.OnBalanceWorldEnd(_lastWorldSegment);
				break;
			case EWorldType.Menu:
				_character.OnMenu(false);
				break;
			case EWorldType.Platform:
				_character.OnPlatformWorldEnd(_lastWorldSegment);
				break;
			case EWorldType.BossBattle:
				_character.OnBossBattleWorldEnd(_lastWorldSegment);
				break;
		}
	}
	/// <summary>
	/// Menu and Default have no start callback; the flag tells the character whether this is the
	/// world's first segment.
	/// </summary>
	void AwakeWorld(EWorldType type)
	{
		switch (type)
		{
			case EWorldType.Standard:
				_character.OnStandardWorld(_firstWorldSegment);
				break;
			case EWorldType.ShootingField:
				_character.OnShootingWorld(_firstWorldSegment);
				break;
			case EWorldType.UfoField:
				_character.OnUfoWorld(_firstWorldSegment);
				break;
			case EWorldType.Platform:
				_character.OnPlatformWorld(_firstWorldSegment);
				break;
			case EWorldType.Balance:
				_character.OnBalanceWorld(_firstWorldSegment);
				break;
			case EWorldType.BossBattle:
				_character.OnBossBattleWorld(_firstWorldSegment);
				break;
		}
	}

	/// <summary>
	/// Children are queued before their parent, and each node leaves the frontier so GenerateMap
	/// stops growing abandoned branches.
	/// </summary>
	void DestroyRecursivly(MapNode n)
	{
		foreach (var item in n.NodeExits)
		{
			DestroyRecursivly(item);
		}
		EndSegments.Remove(n);
		ToDelete.Add(n);
	}

	public void OnNodeChange(MapNode CurrentNode)
	{
		GenerateMap();
	}

	/// <summary>
	/// Adds 1 in normal mode and subtracts 1 in reverse; a drop only lowers the target, because
	/// GenerateMap never removes layers.
	/// </summary>
	public void UpdateGenerationDepth()
	{
		var num = 1;
		if (IsReverseWorld)
		{
			num = -1;
		}
		GenerationDepth += num;
		GenerateMap();
	}

	/// <summary>
	/// Each pass adds one layer, with one child per exit for every frontier node. A frontier of one
	/// node with two exits yields two children, and CreatedDepth rises by one per pass, not per
	/// node.
	/// </summary>
	private void GenerateMap()
	{
		while (CreatedDepth < GenerationDepth)
		{
			var NextSegments = new LinkedList<MapNode>();
			MapNode n = null;

			foreach (var item in EndSegments)
			{
				var lastPrefabInd = item.OrderNumber;
				foreach (var next in item.NodePrefab.Exits)
				{
					// GetPrefab gets the parent's OrderNumber and updates lastSegment, which then
					// becomes the child's OrderNumber.
					n = CreateNode(GetPrefab(lastPrefabInd), item, next);
					n.OrderNumber = lastSegment;

					// Taken after GetPrefab, so each node carries the world it was generated for.
					n.WorldType = curentWorld == null ? EWorldType.Standard : curentWorld.WorldType;

					if (BonusLevelEnabled)
					{
						n.RelatedNode.transform.FindChild("Collectable").GetComponent<CollectableManager>().SetCollectable(true, false, CollectableManager.PowerUpType.None);
					}
					else
					{
						var rand = Random.NextDouble();
						bool IsTower = false;

						// Tower roll: 50% when forced, otherwise the chance listed for the
						// player's difficulty level.
						if (PowerUpManager.IsTowerSpawn)
						{
							if (forceTowerSpawn)
							{
								if (Random.NextDouble() < 0.5)
									IsTower = true;
							}
							else
							{
								if (Random.NextDouble() < PowerUpManager.TowerSpawnProbability[UserData.difficultyLevel])
									IsTower = true;
							}

						}
						// Two rolls: one against the overall Probability, then a second that takes
						// the first type whose threshold exceeds it, so thresholds act as rising
						// bounds. With Life 0.2 and BonusLevel 0.4, a roll of 0.3 gives
						// BonusLevel. Daily challenge and weekly hunt fall through to later types
						// when unavailable, and a roll above every threshold leaves None.
						if (rand < PowerUpManager.Probability)
						{
							rand = Random.NextDouble();

							CollectableManager.PowerUpType type = CollectableManager.PowerUpType.None;
							if (rand < PowerUpManager.LifeSpawnProbability) type = CollectableManager.PowerUpType.Life;
							else if (rand < PowerUpManager.BonusLevelSpawnProbability) type = CollectableManager.PowerUpType.BonusLevel;
							else if (rand < PowerUpManager.DoublePointsSpawnProbability) type = CollectableManager.PowerUpType.DoublePoints;
							else if (rand < PowerUpManager.CollectAllSpawnProbability) type = CollectableManager.PowerUpType.CollectAll;
							else if (rand < PowerUpManager.DailyChallangeProbability && DailyChallenge.IsAvailable()) type = CollectableManager.PowerUpType.DailyChallange;
							else if (rand < PowerUpManager.WeeklyHuntProbability && WeeklyHunt.Left > 0) type = CollectableManager.PowerUpType.WeeklyHunt;
							else if (rand < PowerUpManager.MysteryBoxProbability) type = CollectableManager.PowerUpType.MysteryBox;

							n.RelatedNode.transform.FindChild("Collectable").GetComponent<CollectableManager>().SetCollectable(false, IsTower, type);
						}
						else
							n.RelatedNode.transform.FindChild("Collectable").GetComponent<CollectableManager>().SetCollectable(false, IsTower, CollectableManager.PowerUpType.None);
					}

					NextSegments.AddLast(n);
					item.NodeExits.Add(n);
				}

			}
			CreatedDepth++;

			// Moving obstacles are switched off in the last node built by this pass, except in the
			// final layer.
			if (CreatedDepth < GenerationDepth)
			{
				MovingObstacle[] obs1 = n.RelatedNode.GetComponentsInChildren<MovingObstacle>();
				foreach (MovingObstacle ob in obs1)
				{
					ob.gameObject.SetActive(false);
				}
			}

			EndSegments = NextSegments;
		}

	}

	/// <summary>
	/// Creates the node at the origin. The very first call uses the scene's menu segment with
	/// MenuNode as its prefab; later calls take the start segment from its cache, or the bonus
	/// segment in the bonus level. Obstacles and collectables on it are cleared.
	/// </summary>
	MapNode GetStartNode()
	{
		var New = new MapNode { Position = new Vector3(0, 0, 0), NodePrefab = BonusLevelEnabled ? BonusSegment : Segments[StartSegmentIndex] }; ;

		if (BonusLevelEnabled)
			New.RelatedNode = BonusLevelPool.GetElement();
		else if (!IsInit)
		{
			New.RelatedNode = MenuSegment;
			New.NodePrefab = MenuNode;
			IsInit = true;
			isMenuSegment = true;
		}
		else
		{
			New.RelatedNode = SegmentsPool[StartSegmentIndex].GetElement();
		}
		New.RelatedNode.transform.rotation = Quaternion.identity;
		New.TotalRotation = Quaternion.identity;
		New.RelatedNode.transform.position = new Vector3(0, 0, 0);

		New.RelatedNode.name += "_" + New.nodeIdentifier;

		New.RelatedNode.SetActive(true);

		var obstacles = New.RelatedNode.GetComponentsInChildren<MovingObstacle>();
		foreach (var obstacle in obstacles)
		{
			obstacle.gameObject.SetActive(false);
		}

		var colman = New.RelatedNode.GetComponentInChildren<CollectableManager>();
		colman.SetCollectable(false, false, CollectableManager.PowerUpType.None);

		return New;
	}

	MapNode CreateNode(PrefabPrototype Prototype, MapNode Previous, ConnectionPoint Exit)
	{

		var New = new MapNode { NodePrefab = Prototype };
		New.Rotation = Previous.Rotation;

		int toRotNum = 0;
		int num = 0;



		// Rotation counts quarter turns: East adds 1, South 2, West 3. Vertically, down adds 1 and
		// up adds 3, a quarter turn the other way.
		switch (Exit.Direction)
		{
			case WorldDirection.North:
				num = 0;
				break;
			case WorldDirection.East:
				New.Rotation += 1;
				num = 1;
				break;
			case WorldDirection.South:
				New.Rotation += 2;
				num = 2;
				break;
			case WorldDirection.West:
				New.Rotation += 3;
				num = 3;
				break;
		}

		New.VerticalRotation = Previous.VerticalRotation;
		switch (Exit.Vertical)
		{
			case VerticalDirection.forward:
				toRotNum = 0;
				break;
			case VerticalDirection.down:
				New.VerticalRotation += 1;
				toRotNum = 1;
				break;
			case VerticalDirection.up:
				New.VerticalRotation += 3;
				toRotNum = 3;
				break;

		}

		if (BonusLevelEnabled)
			New.RelatedNode = BonusLevelPool.GetElement();
		else
		{
			New.RelatedNode = SegmentsPool[New.NodePrefab.Index].GetElement();
		}

		New.RelatedNode.transform.position = Vector3.zero;
		New.RelatedNode.transform.rotation = Quaternion.identity;


		New.RelatedNode.transform.rotation = Quaternion.AngleAxis(90 * New.Rotation, Vector3.up);
		New.RelatedNode.transform.rotation *= Quaternion.AngleAxis(90 * New.VerticalRotation, New.RelatedNode.transform.right);


		// The manager's own transform is moved onto the new node as well, and its local rotation
		// accumulates with each turn.
		transform.position = Vector3.zero;

		transform.localRotation *= Quaternion.AngleAxis(90 * num, Vector3.up);
		transform.localRotation *= Quaternion.AngleAxis(90 * toRotNum, Vector3.right);


		// The parent's orientation is composed with this exit's yaw and pitch, so turns add up
		// along the path; after an identity parent, an East exit gives a yaw of 90 degrees and an
		// ID[1] of 1.
		New.TotalRotation = Previous.TotalRotation;
		New.TotalRotation *= Quaternion.AngleAxis(90 * num, Vector3.up);
		New.TotalRotation *= Quaternion.AngleAxis(90 * toRotNum, Vector3.right);

		// Each ID entry is the orientation angle on that axis in quarter turns.
		New.ID[0] = (int)New.TotalRotation.eulerAngles.x / 90;
		New.ID[1] = (int)New.TotalRotation.eulerAngles.y / 90;
		New.ID[2] = (int)New.TotalRotation.eulerAngles.z / 90;

		// This needs TotalRotation first, because ConnectionPosition rotates each connection point
		// by its node's TotalRotation.
		New.Position = RelativePosition(Previous, New, Exit) + Previous.Position;


		New.RelatedNode.transform.position = New.Position;
		transform.position = New.Position;

		New.RelatedNode.transform.localRotation = New.TotalRotation;

		New.RelatedNode.SetActive(true);

		return New;
	}


	/// <summary>
	/// Offset that puts the child's entrance point on the parent's exit point: the parent's exit
	/// offset minus the child's entrance offset, both in world orientation.
	/// </summary>
	Vector3 RelativePosition(MapNode First, MapNode Second, ConnectionPoint Exit)
	{
		Vector3 pos = ConnectionPosition(First, Exit) - ConnectionPosition(Second, Second.NodePrefab.Entrance);
		return pos;
	}


	/// <summary>
	/// Offset from a node's origin to one of its connection points, worked out on the node's own
	/// grid and then rotated into world orientation. Direction values 0 and 1 place the point
	/// across the width by Field, values 2 and 3 place it at the side and along the depth by Field,
	/// and each vertical step raises it 20 units.
	/// </summary>
	public Vector3 ConnectionPosition(MapNode Segment, ConnectionPoint ex)
	{
		float x, y, z;
		float width;
		float height = 0;
		if (BonusLevelEnabled)
		{
			height = BonusSegmentHeight;
		}
		else
		{
			height = SegmentHeight;
		}

		if ((int)ex.Direction / 2 == 0)
		{
			// Field counts cells from the middle: Field 0 on a prefab 3 cells wide with width 5
			// gives 2.5 - 7.5 = -5, the centre of the first cell.
			x = (ex.Field + 0.5f) * SegmentWidth - Segment.NodePrefab.Width * SegmentWidth * 0.5f;
			z = (int)ex.Direction * height / 2 * Segment.NodePrefab.Height;

		}

		else
		{
			x = ((int)ex.Direction / 2) * (SegmentWidth / 2) * Segment.NodePrefab.Width;
			z = (ex.Field + 0.5f) * height - Segment.NodePrefab.Height * height * 0.5f;
		}

		y = (int)ex.Vertical * 20;
		// x and z are negated before the rotation is applied.
		Vector3 dir = new Vector3(-x, y, -z);

		return Segment.TotalRotation * dir;
	}

	int chosenSegment;

	int restrictedPool;

	/// <summary>
	/// World that GetPrefab is filling; SegmentsInWorldLeft counts how many more segments it gets
	/// before another world is chosen.
	/// </summary>
	SegmentWorld curentWorld;

	public int SegmentsInWorldLeft = 0;

	bool _firstWorldSegment = false;
	bool _lastWorldSegment = false;
	int _worldSegmentsPassed = 0;
	CharacterManager _character;
	/// <summary>
	/// Priority order: bonus segment, the fixed debug list, the debug world list, the weighted
	/// worlds, and, only with an empty WorldsList, a plain random segment different from
	/// lastPrefab.
	/// </summary>
	PrefabPrototype GetPrefab(int lastPrefab = -1)
	{
		if (BonusLevelEnabled)
		{
			return BonusSegment;
		}

		if (Debug_IsDefaultPrefabEnabled)
		{

			// The debug entry is clamped into the Segments range.
			chosenSegment = Random.Next() % Debug_DefaultPrefabNum.Length;
			return Segments[Mathf.Clamp(Debug_DefaultPrefabNum[chosenSegment], 0, Segments.Length - 1)];
		}

		// default world
		if (Debug_IsDefaultWorldEnabled)
		{
			// Debug worlds are picked uniformly; each starts with its start segment, ends with its
			// end segment and is random in between.
			if (SegmentsInWorldLeft == 0)
			{
				var w = Random.Next() % Debug_WorldNum.Length;
				curentWorld = WorldsList[Debug_WorldNum[w]];
				SegmentsInWorldLeft = curentWorld.MinimumSegmentsInRow;
			}

			if (!curentWorld.WorldStart)
			{
				curentWorld.WorldStart = true;
				chosenSegment = curentWorld.StartSegment;
			}
			else if (SegmentsInWorldLeft == 1)
			{
				chosenSegment = curentWorld.EndSegment;
				curentWorld.WorldStart = false;
			}
			else
			{
				chosenSegment = curentWorld.SegmentList[Random.Next() % curentWorld.SegmentList.Length];
			}

			SegmentsInWorldLeft--;
		}
		else
		{


			if (WorldsList.Length > 0)
			{
				if (SegmentsInWorldLeft == 0)
				{
					// random world
					int worldNum = 0;
					float propability = 0;

					// After any other world worldNum stays 0, so other worlds are always separated
					// by world 0. Example: weights 0.5, 0.25, 0.25 and a roll of 0.6 pass 0.5,
					// stop at 0.75 and pick index 1.
					if (_prevWorldIndex == 0)
					{

						var rand2 = (float)Random.NextDouble();

						for (var i = 0; i < WorldsList.Length; i++)
						{
							propability += WorldsList[i].WorldProbability;
							if (rand2 < propability)
							{
								worldNum = i;
								break;
							}
						}

					}
					// Until the tutorial is done world 0 is used, though the rolled index is still
					// recorded.
					if (TutorialController.IsDone)
						curentWorld = WorldsList[worldNum];
					else
						curentWorld = WorldsList[0];

					EndlessWorld = curentWorld.Endless;

					SegmentsInWorldLeft = curentWorld.MinimumSegmentsInRow;

					_prevWorldIndex = worldNum;
				}


				// A world's start segment is placed once per visit and its end segment when one
				// segment remains; a value of -1 skips either one.
				if (!curentWorld.WorldStart && curentWorld.StartSegment > -1)
				{
					curentWorld.WorldStart = true;
					chosenSegment = curentWorld.StartSegment;
				}
				else if (SegmentsInWorldLeft == 1 && curentWorld.EndSegment > -1)
				{
					chosenSegment = curentWorld.EndSegment;
				}
				else
				{
					int pick = 0;
					var reset = false;

					if (curentWorld.SegmentList.Length > 1)
						pick = Random.Next() % curentWorld.SegmentList.Length;

					chosenSegment = curentWorld.SegmentList[pick];

					// The no-repeat rule is read from the player's current node's prefab; the
					// reroll loop logs an error and gives up once rep passes 10.
					if (currentNode.NodePrefab.DontRepeat && curentWorld.SegmentList.Length > 1)
					{
						int rep = 0;
						if (chosenSegment == lastSegment)
						{
							var toCount = reset ? curentWorld.SegmentList.Length - 3 : curentWorld.SegmentList.Length;
							pick = Random.Next() % toCount;
							chosenSegment = curentWorld.SegmentList[pick];

							while (lastSegment == chosenSegment)
							{
								pick = Random.Next() % toCount;
								chosenSegment = curentWorld.SegmentList[pick];

								rep++;

								if (rep > 10)
								{
									Debug.LogError("Infinity Loop");
									break;
								}
							}
						}
					}
				}

				// Endless worlds never count down, so they last until SetWorldType or a reset
				// replaces them.
				if (!EndlessWorld)
				{
					SegmentsInWorldLeft--;
				}

				// Clearing WorldStart lets the next visit to this world begin with its start
				// segment again.
				if (SegmentsInWorldLeft == 0)
				{
					curentWorld.WorldStart = false;
				}

			}
			else
			{
				chosenSegment = Random.Next() % Segments.Length;
				while (chosenSegment == lastPrefab)
				{
					chosenSegment = Random.Next() % Segments.Length;
				}
			}
		}

		// GenerateMap reads this back as the new node's OrderNumber.
		lastSegment = chosenSegment;
		return Segments[chosenSegment];
	}

	/// <summary>
	/// Rebuilds the track from scratch: every pooled object is released, the queue is emptied and
	/// the built depth goes back to 0, with a shallow target.
	/// </summary>
	void ResetMap()
	{

		BonusLevelPool.ReleaseAll();
		foreach (var item in SegmentsPool)
		{
			if (item != null)
				item.ReleaseAll();
		}

		ToDelete.Clear();

		CreatedDepth = 0;

		if (BonusLevelEnabled)
		{
			GenerationDepth = BonusGenerationDepth;
		}
		else
		{
			GenerationDepth = 2;
		}
		SpawnActive = false;



		StartSegment = GetStartNode();
		SpawnActive = true;

		EndSegments.Clear();
		EndSegments.AddFirst(StartSegment);

		// Ends the running world while currentWorldType still names it; currentNode is then set
		// before SetWorldType writes its WorldType.
		CleanWorld(currentWorldType);

		currentNode = StartSegment;

		curentWorld.WorldStart = false;
		SetWorldType(WorldsList[0]);
		// Setting 0 makes the next world choice a weighted draw.
		_prevWorldIndex = 0;

		GenerateMap();

		if (BonusLevelEnabled)
		{
			SingletonBehaviour<CurvatureManager>.Instance.Restart();

		}

		SingletonBehaviour<PlayerMove>.Instance.ResetPosition();
	}

	/// <summary>
	/// Marks WorldStart so GetPrefab won't place this world's start segment again, refills the
	/// segment count and fires the world's start callback as a first segment.
	/// </summary>
	void SetWorldType(SegmentWorld world)
	{
		curentWorld = world;
		curentWorld.WorldStart = true;

		currentWorldType = curentWorld.WorldType;
		currentNode.WorldType = curentWorld.WorldType;

		SegmentsInWorldLeft = curentWorld.MinimumSegmentsInRow;
		EndlessWorld = curentWorld.Endless;

		_firstWorldSegment = true;
		AwakeWorld(currentWorldType);
	}

	/// <summary>
	/// BonusLevelEnabled must change before ResetMap, which picks caches, segment height and depth
	/// by it.
	/// </summary>
	[ContextMenu("BonusLevel")]
	public void OnBonusLevel()
	{
		BonusLevelEnabled = true;
		SingletonBehaviour<PlayerMove>.Instance.StartFly();
		ResetMap();
	}

	[ContextMenu("ExitBonusLevel")]
	public void OnNormalLevel()
	{
		BonusLevelEnabled = false;
		SingletonBehaviour<PlayerMove>.Instance.StartRun(false);
		ResetMap();
	}

	public void OnNormalLevel(bool wasBonusLevel)
	{

		BonusLevelEnabled = false;
		SingletonBehaviour<PlayerMove>.Instance.StartRun(!wasBonusLevel);
		ResetMap();
	}

	public void CloseBonusLevel()
	{
		SingletonBehaviour<GameManager>.Instance.OnBonusLevelExit();
	}

	/// <summary>
	/// Leaves the menu for world 0 and turns reverse mode off, which raises GenerationDepth by one
	/// and generates the extra layer.
	/// </summary>
	public void ExitMenuWorld()
	{
		SingletonBehaviour<WorldManager>.Instance.EndlessWorld = false;

		SetWorldType(WorldsList[0]);
		SetReverWorld(false);
	}




}
