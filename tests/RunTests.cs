/*
 * Checks starting a run, the endless track built from pooled segments, forks, power-up placement,
 * the tutorial and world switches, speed and score growth, the arrow keys, the camera and the
 * track-bending shader. StartRun fixes WorldManager.Random first, with a seed of 3 or with Loaded,
 * so the world's choices repeat between runs. RunUntil follows Until with an assertion, so a wait
 * that ends without its condition fails the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Kind = SmoothFollow.ECameraType;
using Target = SmoothFollow.ECameraTarget;
using WorldType = WorldManager.EWorldType;

// Starting a run, the endless track, running and its controls, the camera and the world bending.
public class RunTests : GameTest
{
	// WorldManager's dice loaded: NextDouble always gives the value (Next stays random).
	class Loaded : System.Random
	{
		readonly double value;
		/// <summary>
		/// Seed 7 makes Next's values repeat from run to run while NextDouble is pinned.
		/// </summary>
		public Loaded(double value) : base(7) { this.value = value; }
		public override double NextDouble() { return value; }
	}

	static WorldManager World { get { return WorldManager.Instance; } }
	static PlayerMove Player { get { return PlayerMove.Instance; } }
	static int Lane { get { return SplineMove.Instance.Lane; } }
	static float Height { get { return Player.transform.position.y; } }

	void StartRun(double dice = -1)
	{
		// A negative dice, the default −1, picks the seeded Random; any other value loads the
		// dice. Set before Play so the run's first choices use it.
		WorldManager.Random = dice < 0 ? new System.Random(3) : new Loaded(dice);
		Play("frames 1");
	}

	void RunUntil(Func<bool> condition)
	{
		Until(condition);
		// If Until stops with the condition still false, this assertion fails the test.
		Assert.True(condition());
	}

	[Fact]
	public void PlayStartsARunWithTheOwnedWeapon()
	{
		Run("frames 10", "send AdMobController ShowAdMobBanner");
		// Energy level 2 gives the run 4 hearts, all shown on the HUD.
		UserData.upgradeLevel_energy = 2;
		var model = Find<Animator>("Model");
		model.SetBool("Idle", true);
		Run("send MenuManager StartRun");
		Assert.Equal(GameManager.EGameState.Run, GameManager.Instance.State);
		Assert.Equal(4, CharacterManager.Instance.Life);
		Assert.Equal(4, Find<NGuiHud>("Hud").Hearts.Count(heart => heart.activeSelf));
		Assert.Equal(WorldType.Standard, World.currentWorldType);
		Assert.NotNull(GameObject.FindGameObjectWithTag("HudCamera"));
		Assert.Null(GameObject.FindGameObjectWithTag("MenuCamera"));
		Assert.False(model.GetBool("Idle"));
		Assert.Equal(30f, Find<MeshRenderer>("Ground").sharedMaterial.GetFloat("_Dist"));
		Assert.False(AdMob.bannerShown);
		Assert.False(Find<MenuDailyChallange>("MenuDailyChallange").enabled);
		Assert.False(Find<WeeklyHunt>("WeeklyHunt").enabled);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheTrackRunsOnWithoutGapsFromThePools()
	{
		StartRun();
		var menu = World.currentNode.RelatedNode;
		var last = Player.transform.position;
		var seen = new HashSet<MapNode>();
		// Each of 900 frames must move the player 0.3 to 0.8 units, so no step skips or stalls at
		// segment joins.
		for (int i = 0; i < 900; i++)
		{
			Run("frames 1");
			Assert.InRange((Player.transform.position - last).magnitude, 0.3f, 0.8f);
			last = Player.transform.position;
			seen.Add(World.currentNode);
		}
		Assert.InRange(seen.Count, 20, 35);
		Assert.False(menu.activeSelf);
		// FindObjectsOfTypeAll includes inactive objects, so this counts every clone with an MKOL
		// child, pooled or in use; the total must stay between 6 and 15.
		Assert.InRange(Resources.FindObjectsOfTypeAll(typeof(GameObject)).Cast<GameObject>().Count(go => go.name.EndsWith("(Clone)") && go.transform.FindChild("MKOL") != null), 6, 15);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AForkTakesTheLanesExit()
	{
		StartRun();
		RunUntil(() => World.currentNode.NodeExits.Count == 2);
		var fork = World.currentNode;
		var north = fork.NodeExits[0];
		// Right takes the second exit; a dot product above 0.99 keeps the heading within about 8
		// degrees of the fork's right.
		Run("key RightArrow");
		RunUntil(() => World.currentNode != fork);
		Assert.Same(fork.NodeExits[1], World.currentNode);
		Assert.True(Vector3.Dot(Player.transform.forward, fork.RelatedNode.transform.right) > 0.99f);
		RunUntil(() => !north.RelatedNode.activeSelf);

		RunUntil(() => World.currentNode.NodeExits.Count == 2);
		fork = World.currentNode;
		// Two Left presses ten frames apart take the first exit.
		Run("key LeftArrow", "frames 10", "key LeftArrow");
		RunUntil(() => World.currentNode != fork);
		Assert.Same(fork.NodeExits[0], World.currentNode);
		Assert.Empty(Errors);
	}

	[Fact]
	public void PowerUpsComeByTheThresholds()
	{
		Assert.Empty(PowerUpsAhead(0.5));
		Start();
		// Start gives a fresh game between the two dice: 0.5 places no power-up ahead, 0.2 places
		// only the bonus level.
		Assert.Equal(new[] { "BonusLevel(Clone)" }, PowerUpsAhead(0.2));
	}

	// The power-ups on the segments built after the menu's.
	string[] PowerUpsAhead(double dice)
	{
		StartRun(dice);
		// Five seconds move past the menu's segment; the next 90 frames collect active power-ups
		// whose parent's parent is an exit's segment.
		Run("seconds 5");
		var found = new HashSet<string>();
		for (int i = 0; i < 90; i++)
		{
			Run("frames 1");
			var ahead = World.currentNode.NodeExits.Select(node => node.RelatedNode.transform).ToList();
			foreach (var powerUp in World.PowerUpManager.PowerupObjects)
				if (powerUp.activeSelf && ahead.Contains(powerUp.transform.parent.parent))
					found.Add(powerUp.name);
		}
		return found.ToArray();
	}

	[Fact]
	public void TutorialFirstThenWorldsSwitchControlsAndCamera()
	{
		Run("frames 10");
		TutorialController.IsDone = false;
		StartRun(0.5);
		Assert.Contains("Info: Move left or right to change lane", Labels());
		RunUntil(() => TutorialController.IsDone || World.currentWorldType == WorldType.Platform);
		Assert.Equal(WorldType.Standard, World.currentWorldType);

		RunUntil(() => SmoothFollow.Instance.CameraTarget == Target.Side);
		Assert.Equal(WorldType.Platform, World.currentWorldType);
		Assert.False(CharacterController.Instance.SkillEnabled);
		Run("key LeftArrow", "key UpArrow", "frames 3");
		Assert.Equal(1, Lane);
		Assert.True(Height > 0);

		RunUntil(() => World.currentWorldType == WorldType.Standard);
		Assert.True(CharacterController.Instance.HMoveEnabled);
		Assert.Equal(Target.Standard, SmoothFollow.Instance.CameraTarget);
		Assert.Empty(Errors);
	}

	[Fact]
	public void RunningSpeedsUpScoresAndGetsHarder()
	{
		StartRun();
		var game = GameManager.Instance;
		float speed = Player.speed, distance = Player.TotalDistance;
		int score = NGuiHud.Score;
		Run("frames 60");
		// 60 frames are two seconds here: speed rises by 0.4, so it averages speed + 0.2 and the
		// distance grows by 2 × (speed + 0.2).
		Assert.Equal(speed + 0.4f, Player.speed, 3);
		Assert.Equal(distance + 2 * (speed + 0.2f), Player.TotalDistance, 0);
		Assert.Equal(150, NGuiHud.Score - score);

		CharacterManager.Instance.AddPointTime = 0.5f;
		game.PointMultiplier = 2;
		score = NGuiHud.Score;
		Run("frames 60");
		Assert.InRange(NGuiHud.Score - score, 60, 100);

		Assert.Equal(new[] { 1f, 0, 0, 0, 0 }, game.MonsterLevelProbability);
		// Race time 150 lifts the monster probabilities off 1, 0, 0, 0, 0, and 30 frames take 16.9
		// to the 17 cap.
		game.TotalRaceTime = 150;
		Player.speed = 16.9f;
		Run("frames 30");
		Assert.Equal("1 0.5 0.8 0.3 0.2", string.Join(" ", game.MonsterLevelProbability.Select(p => p.ToString("0.##"))));
		Assert.Equal(1f, game.MonsterNormalizedProbability[4], 4);
		Assert.Equal(17f, Player.speed);
		Assert.True(game.IsMaxSpeed);
		Assert.Equal(1f, Find<Animator>("Model").GetFloat("Speed"));
	}

	[Fact]
	public void ArrowKeysWorkOnlyWhileRunning()
	{
		var counted = new List<string>();
		// Before the run the keys do nothing: lane 1, height 0.
		Run("frames 10", "key LeftArrow", "key UpArrow", "frames 5");
		Assert.Equal(1, Lane);
		Assert.Equal(0f, Height);

		StartRun();
		ScoreScript.Instance.ScoreAdded += counted.Add;
		// From lane 1 two Left presses end at 0 and three Right presses at 2, so extra presses
		// stop at the edge lanes.
		Run("frames 15", "key LeftArrow", "frames 10", "key LeftArrow", "frames 10");
		Assert.Equal(0, Lane);
		Assert.True(Find<Audio>("Audio").SideSpinAudio.isPlaying);
		Run("key RightArrow", "frames 10", "key RightArrow", "frames 10", "key RightArrow", "frames 10");
		Assert.Equal(2, Lane);

		var model = Find<Animator>("Model");
		Run("key UpArrow", "frames 3");
		Assert.True(Height > 0.5f);
		Assert.True(model.GetBool("Jump"));
		Assert.True(Find<Audio>("Audio").JumpSound.isPlaying);
		Run("key LeftArrow", "frames 30");
		Assert.Equal(0f, Height);

		Run("key DownArrow", "frames 2");
		Assert.True(model.GetBool("Roll"));
		// A roll halves the model box to 0.5; 30 frames restore 1.
		Assert.Equal(0.5f, Player.CharacterModelBox.localScale.y);
		Assert.True(Find<Audio>("Audio").SpinAudio.isPlaying);
		Run("frames 30");
		Assert.Equal(1f, Player.CharacterModelBox.localScale.y);
		// With Points dropped, the reports must be exactly Jump, AirChangeLine and Roll in order,
		// none for the ground lane changes.
		Assert.Equal(new[] { "Jump", "AirChangeLine", "Roll" }, counted.Where(name => name != "Points").ToArray());
	}

	[Fact]
	public void CameraFollowsAndTrackBendsOnLaneChange()
	{
		StartRun();
		var track = Find<MeshRenderer>("Ground").sharedMaterial;
		var camera = Camera.main.transform;
		var target = SmoothFollow.Instance.Targets[(int)Target.Standard];
		Run("seconds 2");
		Assert.InRange((camera.position - target.position).magnitude, 0.5f, 3);
		Assert.True(Vector3.Dot(camera.forward, target.forward) > 0.99f);

		// _QOffset stays zero on a straight run and gets an x part five frames after a lane
		// change.
		Assert.Equal(Vector4.zero, track.GetVector("_QOffset"));
		Run("key LeftArrow", "frames 5");
		Assert.NotEqual(0f, track.GetVector("_QOffset").x);
	}

	[Fact]
	public void CameraTriggersSwitchCameraAndThrowByBoost()
	{
		StartRun();
		RunUntil(() => GameObject.Find("CameraTrigger") != null);
		var trigger = GameObject.Find("CameraTrigger").GetComponent<CameraTrigger>();
		var follow = SmoothFollow.Instance;
		Run("trigger Player CameraTrigger", "frames 3");
		Assert.Equal(Kind.SonicEnd, follow.CameraType);
		Assert.Equal(0f, Height);

		Run("trigger Player BoostTrigger", "trigger Player BoostTrigger");
		trigger.EnterTrigger = true;
		trigger.playerJumper = false;
		Run("trigger Player CameraTrigger");
		Assert.Equal(Kind.SonicFollow, follow.CameraType);
		Assert.Equal(3, follow.SpeedLevel);

		trigger.EnterTrigger = false;
		trigger.playerJumper = true;
		// With playerJumper set, the trigger throws the player past 1.5 jump heights and drops
		// SpeedLevel to 1.
		Run("trigger Player CameraTrigger", "frames 15");
		Assert.True(Height > Player.JumpHeight * 1.5f);
		Assert.Equal(1f, Find<Animator>("Model").GetFloat("JumpType"));
		Assert.Equal(1, follow.SpeedLevel);

		trigger.ChangeCamera = Kind.HeightStandard;
		// A Rock entering changes nothing; the Player sets HeightStandard while inside, and
		// leaving returns to Standard.
		Run("trigger CameraTrigger Rock");
		Assert.Equal(Target.Standard, follow.CameraTarget);
		Run("trigger Player CameraTrigger");
		Assert.Equal(Target.HeightStandard, follow.CameraTarget);
		Run("untrigger Player CameraTrigger");
		Assert.Equal(Target.Standard, follow.CameraTarget);
		trigger.ChangeCamera = Kind.LowerCamera;
		trigger.EnterTrigger = true;
		Run("trigger Player CameraTrigger");
		Assert.Equal(Target.Lower, follow.CameraTarget);
		trigger.ChangeCamera = Kind.Standard;
		Run("trigger Player CameraTrigger");
		Assert.Equal(Target.Standard, follow.CameraTarget);
		Assert.Equal(Kind.Standard, follow.CameraType);
		Assert.Empty(Errors);
	}
}
