using UnityEngine;

// Turns (current node, lane, distance along the lane) into the player's place on the segment splines.
public class SplineMove : SingletonBehaviour<SplineMove>
{
	public int Lane = 1;
	public float Distance;
	public float LaneChangeTime = 0.2f;
	public Vector3 Position;
	public Quaternion Rotation = Quaternion.identity;

	int _fromLane = 1;
	float _blend = 1f;
	bool _crossLocked;
	bool _exitLocked;

	void Awake()
	{
		WorldManager.Instance.OnNodeEnd += OnNodeEnd;
		CharacterCollision.Instance.CrossEnterEvent += OnCrossEnter;
		CharacterCollision.Instance.ExitTrigerEnterEvent += OnExitEnter;
		CharacterCollision.Instance.ExitTrigerExitEvent += OnExitExit;
	}

	SplineInfo Info
	{
		get { return SplineManager.I[WorldManager.Instance.currentNode]; }
	}

	public int GetCurrentSpline()
	{
		return Lane;
	}

	public bool IsChangingLane
	{
		get { return _blend < 1f; }
	}

	public bool ChangeLane(int dir)
	{
		SplineInfo info = Info;
		int next = Lane + dir;
		if (_crossLocked || _exitLocked || CharacterCollision.Instance.IsSplineBlocked || next < 0 || next >= info.lengths[0].Count)
			return false;
		Distance = info.GetRelativeDistance(0, Lane, Distance, next);
		_fromLane = Lane;
		Lane = next;
		_blend = 0f;
		return true;
	}

	public void StopLaneChange()
	{
		_fromLane = Lane;
		_blend = 1f;
		UpdatePosition();
	}

	// Middle lane at the start of the current node.
	public void ResetPosition()
	{
		Lane = Info.lengths[0].Count / 2;
		Distance = 0f;
		_crossLocked = _exitLocked = false;
		StopLaneChange();
	}

	public void Move(float step)
	{
		Distance += step;
		while (Distance >= Info.lengths[0][Lane])
			WorldManager.Instance.moveToNextNode();
		float last = _blend;
		_blend = Mathf.MoveTowards(_blend, 1f, Time.deltaTime / LaneChangeTime);
		float gap = UpdatePosition();
		PlayerMove.PlayerDx = (_blend - last) * gap * (Lane - _fromLane);
	}

	// Returns the distance between the lane being left and the target lane.
	public float UpdatePosition()
	{
		MapNode node = WorldManager.Instance.currentNode;
		SplineInfo info = SplineManager.I[node];
		Transform world = node.RelatedNode.transform;
		float fromDistance = Mathf.Min(Distance / info.lengths[0][Lane] * info.lengths[0][_fromLane], info.lengths[0][_fromLane]);
		Vector3 to = PointOn(info, Lane, Distance, world);
		Vector3 from = PointOn(info, _fromLane, fromDistance, world);
		Position = Vector3.Lerp(from, to, _blend);
		Rotation = info.getRotation(0, Lane, Distance, world);
		return (to - from).magnitude;
	}

	static Vector3 PointOn(SplineInfo info, int lane, float distance, Transform world)
	{
		bool onSpline;
		return world.position + info.getPos(0, lane, distance, out onSpline);
	}

	// Raised by WorldManager.moveToNextNode before it leaves the current node.
	void OnNodeEnd()
	{
		Distance -= Info.lengths[0][Lane];
		_crossLocked = false;
	}

	// Past a crossing the lane picks the branch, so it is kept until the node ends.
	void OnCrossEnter()
	{
		_crossLocked = true;
	}

	void OnExitEnter()
	{
		_exitLocked = true;
	}

	void OnExitExit()
	{
		_exitLocked = false;
	}
}
