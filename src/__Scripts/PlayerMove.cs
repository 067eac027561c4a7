/*
 * Each running frame advances a distance step, moves the height by jump physics or toward the
 * flying height, and runs down the roll timer. SplineMove then advances and gives the ground point
 * and rotation, and Place lifts the transform by the height along the spline's up. Vertical state
 * is only _height and _vSpeed: jumps and Down set _vSpeed, and landing at height 0 resets both and
 * re-arms the air jump. Flying comes from the bonus level, the jet pack or max boost; while any of
 * these is on, jumps and rolls are refused and gravity is off. Restart schedules the return to the
 * menu, which Revive can cancel.
 */
using UnityEngine;

// Runs the player forward along the lanes (placed by SplineMove), with lane changes, jumps, rolls and flying.
public class PlayerMove : SingletonBehaviour<PlayerMove>
{
	public enum splineChangeDirection
	{
		none,
		left,
		right
	}

	/// <summary>
	/// The sideways shift from a lane change this frame. SplineMove.Move writes it, and it is set
	/// to 0 whenever the player is not running.
	/// </summary>
	public static float PlayerDx;

	public float speed;
	/// <summary>
	/// Indexed by UserData.difficultyLevel in Awake, so that level must be 0 or 1.
	/// </summary>
	public float[] initSpeed = new float[] { 10f, 13f };
	public float TotalDistance;
	public bool ControllEnabled = true;
	public bool isJetPack;
	public splineChangeDirection changing;
	public Vector3 worldPositionOnSpline;
	public Transform CharacterModelBox;
	public CharacterCollision collisions { get; private set; }
	public MecanimController _animation { get; private set; }

	public float JumpHeight = 2.5f;
	public float Gravity = 40f;
	public float DropSpeed = 25f;
	public float RollTime = 0.7f;
	public float FlyHeight = 6f;
	public float FlySpeed = 8f;
	public float MaxBoostFactor = 1.5f;
	public float RestartDelay = 2f;

	SplineMove _spline;
	PartCollision[] _parts;
	float _height;
	float _vSpeed;
	float _rollTimer;
	bool _airJumped;
	bool _bonusFly;
	bool _jetPack;
	bool _maxBoost;

	void Awake()
	{
		_spline = GetComponent<SplineMove>();
		_animation = GetComponent<MecanimController>();
		collisions = GetComponent<CharacterCollision>();
		_parts = GetComponentsInChildren<PartCollision>();
		// The roll ends on this animation event or when the roll timer in Update runs out,
		// whichever comes first.
		_animation.OnRollEnd += EndRoll;
		speed = initSpeed[UserData.difficultyLevel];
	}

	void Start()
	{
		ResetPosition();
	}

	bool Flying
	{
		// Three separate sources, each switched off on its own, and the player flies while any one
		// of them is on.
		get { return _bonusFly || _jetPack || _maxBoost; }
	}

	bool InAir
	{
		// A positive _vSpeed counts as airborne, so a jump started at height 0 is in the air
		// before UpdateHeight runs.
		get { return _height > 0f || _vSpeed > 0f; }
	}

	void Update()
	{
		if (!ControllEnabled || GameManager.Instance.State != GameManager.EGameState.Run || CharacterManager.Instance.IsDead)
		{
			// Cleared so that no lane shift is reported while stopped, paused or dead.
			PlayerDx = 0f;
			return;
		}
		// With speed 10, max boost 1.5 and a 0.02 s frame, the step is 0.3 units.
		float step = (_maxBoost ? speed * MaxBoostFactor : speed) * Time.deltaTime;
		TotalDistance += step;
		UpdateHeight();
		if (_rollTimer > 0f)
		{
			_rollTimer -= Time.deltaTime;
			if (_rollTimer <= 0f)
				EndRoll();
		}
		Vector3 last = transform.position;
		_spline.Move(step);
		// The direction clears once SplineMove finishes the lane change, and side collisions stay
		// on only during a change.
		if (!_spline.IsChangingLane)
			changing = splineChangeDirection.none;
		collisions.SideCollisionEnabled = changing != splineChangeDirection.none;
		Place();
		// The position is set directly, so the velocity is worked out from the frame's
		// displacement, height included, for the physics to see.
		rigidbody.velocity = (transform.position - last) / Time.deltaTime;
	}

	void UpdateHeight()
	{
		if (Flying)
		{
			_vSpeed = 0f;
			// While flying, gravity is ignored and the height moves toward FlyHeight: from 0 to 6
			// at speed 8 takes 0.75 s.
			_height = Mathf.MoveTowards(_height, FlyHeight, FlySpeed * Time.deltaTime);
			return;
		}
		if (!InAir)
			return;
		_vSpeed -= Gravity * Time.deltaTime;
		_height += _vSpeed * Time.deltaTime;
		// Landing clamps the player to the ground and allows the air jump again.
		if (_height <= 0f)
		{
			_height = 0f;
			_vSpeed = 0f;
			_airJumped = false;
		}
	}

	void Place()
	{
		worldPositionOnSpline = _spline.Position;
		transform.rotation = _spline.Rotation;
		// The rotation is set first, so transform.up is the spline's up when the height is added.
		transform.position = worldPositionOnSpline + transform.up * _height;
	}

	public void GoLeft()
	{
		ChangeLane(-1, splineChangeDirection.left);
	}

	public void GoRight()
	{
		ChangeLane(1, splineChangeDirection.right);
	}

	void ChangeLane(int dir, splineChangeDirection direction)
	{
		// SplineMove refuses a change at the edge lanes and while it is locked, and then nothing
		// changes here.
		if (!ControllEnabled || !_spline.ChangeLane(dir))
			return;
		changing = direction;
		if (InAir)
			ScoreScript.Instance.OnAchivment(GAchievement.EAchivmentType.AirChangeLine);
	}

	public void Jump(int level)
	{
		if (!ControllEnabled || Flying)
			return;
		if (InAir)
		{
			// The second jump works only once per airtime, and only with the DoubleJump skill.
			if (_airJumped || CharacterSkills.CharacterState != CharacterSkills.ECharacterSkills.DoubleJump)
				return;
			_airJumped = true;
			_animation.PlaySalto();
			ScoreScript.Instance.OnAchivment(GAchievement.EAchivmentType.DoubleJump);
		}
		else
		{
			if (level > 1)
				_animation.PlaySalto();
			else
				_animation.PlayJump();
			ScoreScript.Instance.OnAchivment(GAchievement.EAchivmentType.Jump);
		}
		EndRoll();
		// v = sqrt(2·g·h·level), so the peak is JumpHeight times level: with g 40 and h 2.5, level
		// 1 gives about 14.1 and peaks at 2.5, and level 2 peaks at 5. A level below 1 counts as
		// 1.
		_vSpeed = Mathf.Sqrt(2f * Gravity * JumpHeight * Mathf.Max(level, 1));
		// The pitch rises by 0.1 for each level above 1, so level 3 plays at 1.2.
		Audio.Instance.PlayJump(1f + 0.1f * (level - 1));
	}

	// Roll on the ground, or drop fast and roll when in the air.
	public void Down()
	{
		if (!ControllEnabled || Flying)
			return;
		if (InAir)
		{
			// The downward speed replaces any upward motion, so the player drops at once.
			_vSpeed = -DropSpeed;
			ScoreScript.Instance.OnAchivment(GAchievement.EAchivmentType.RollFromAir);
		}
		else
			ScoreScript.Instance.OnAchivment(GAchievement.EAchivmentType.Roll);
		_rollTimer = RollTime;
		SetRollBox(true);
		Audio.Instance.SpinAudio.Play();
	}

	void EndRoll()
	{
		_rollTimer = 0f;
		SetRollBox(false);
	}

	// The character box is half as high while rolling.
	void SetRollBox(bool rolling)
	{
		Vector3 scale = CharacterModelBox.localScale;
		scale.y = rolling ? 0.5f : 1f;
		CharacterModelBox.localScale = scale;
	}

	public void SetColliders(bool enable)
	{
		foreach (PartCollision part in _parts)
			part.collider.enabled = enable;
	}

	public void Stop()
	{
		_vSpeed = 0f;
		// A stop while flying keeps the flying height instead of dropping to the ground.
		_height = Flying ? FlyHeight : 0f;
		_airJumped = false;
		EndRoll();
		_spline.StopLaneChange();
		changing = splineChangeDirection.none;
		PlayerDx = 0f;
		Place();
	}

	public void ResetPosition()
	{
		_spline.ResetPosition();
		// The spline is reset before Stop, so Stop's Place uses the new start point.
		Stop();
	}

	public void PlayRunAnimation()
	{
		_animation.StopIdle();
		_animation.PlayRun();
	}

	public void StartFly()
	{
		_bonusFly = true;
		EndRoll();
		_animation.PlayFly(true);
	}

	// revive: back from a death, not from the bonus level.
	public void StartRun(bool revive)
	{
		_bonusFly = false;
		_animation.PlayFly(false);
		if (revive)
			_animation.Revive();
		else
			_animation.PlayRun();
	}

	public void SetMaxBoost(bool enable)
	{
		_maxBoost = enable;
	}

	public void UseJetPack(bool enable)
	{
		_jetPack = enable;
		CharacterManager.Instance.SetJetPack(enable);
		_animation.SetJetpack(enable);
	}

	public void Respawn()
	{
		GameManager.Instance.Respawn();
	}

	public void Revive()
	{
		// Cancelling the pending LoadMenu from Restart lets a revive within RestartDelay keep the
		// run. Respawn does not cancel it.
		CancelInvoke("LoadMenu");
		GameManager.Instance.Respawn();
	}

	// The final death: the death animation, then back to the menu with the summary.
	public void Restart()
	{
		ControllEnabled = false;
		PlayerDx = 0f;
		_animation.PlayDeath();
		CharacterManager.Instance.PlayOnDie();
		NGuiHud.Instance.ShowRevive();
		Invoke("LoadMenu", RestartDelay);
	}

	void LoadMenu()
	{
		GameManager.LoadMenu();
	}

	public static Vector3 ProjectOntoPlane(Vector3 vector, Vector3 planeNormal)
	{
		Vector3 n = planeNormal.normalized;
		// Removes the component along the normal: (3,4,0) with normal (0,1,0) gives (3,0,0). A
		// zero normal normalizes to zero and returns the vector unchanged.
		return vector - n * Vector3.Dot(vector, n);
	}
}
