using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests : GameTest
{
	static CharacterManager Hero { get { return CharacterManager.Instance; } }
	static PlayerAttack Attack { get { return Hero.AttackSystem; } }
	static int Balls { get { return UnityEngine.Object.FindObjectsOfType<MageBallController>().Length; } }

	/// <summary>
	/// find is a lambda so that Until re-evaluates it after every frame. If no match appears within
	/// Until's 3000 frames, the final find() returns null and the test fails at its first use of
	/// the result.
	/// </summary>
	EnemyBaseController Ahead(string name, float distance = 30)
	{
		Func<EnemyBaseController> find = () => TargetDetector.Instance.Targets.FirstOrDefault(e => e.name == name && e.HitPoints > 0
			&& (e.transform.position - PlayerMove.Instance.transform.position).magnitude < distance);
		Until(() => find() != null);
		return find();
	}

	[Fact]
	public void WeaponsAreChosenAndUsedThroughTheAttackSystem()
	{
		Run("frames 10", "send Player OnNextWeapon");
		// After OnNextWeapon, weapon 1 must be the only one shown in the right hand, and its shoot
		// effect must be the current one.
		Assert.True(Hero.MaleVikingWeaponsRight.GetChild(1).gameObject.activeSelf && !Hero.MaleVikingWeaponsRight.GetChild(0).gameObject.activeSelf);
		Assert.Same(Hero.ShootParticlesParent.transform.GetChild(1).gameObject, Hero.WeaponShootEffect);
		Assert.Equal(2, Attack.Ammo);
		// Two steps back from weapon 1 must leave weapon 0 chosen, with one round of ammo once the
		// run has started.
		Run("send Player OnPrevWeapon", "send Player OnPrevWeapon", "send MenuManager StartRun", "frames 5");
		Assert.True(Hero.ChosenWeapon == 0 && Attack.Ammo == 1);

		Run("send Player ThrowAxe", "send Player ThrowAxe");
		Assert.True(Attack.IsReloading && Attack.Ammo == 0);
		// The reload must be over after 2.1 seconds, so that ReloadMainWeapon finds the weapon
		// ready with one round again.
		Run("seconds 2.1", "send Player ReloadMainWeapon");
		Assert.True(!Attack.IsReloading && Attack.Ammo == 1);

		var explosion = Attack.Explosion.transform;
		Run("send Player UseSpecialWeapon", "frames 1", "send Player UseRockets", "seconds 1");
		// The menu board starts at 5 grenades and 5 rockets, so using one of each must leave the
		// labels at 4.
		Assert.Contains("Grenades: 4", Labels());
		Assert.Contains("Rockets: 4", Labels());
		Assert.InRange(explosion.localScale.x, 1, 1.5f);
		Run("seconds 1");
		Assert.True(explosion.localScale == Vector3.one * 2 && explosion.renderer.material.GetVector("_ChannelFactor") == new Vector4(3, 3, 0, 0));
		Run("send Explosion Stop");
		Assert.True(explosion.localScale == Vector3.zero);
		// Stopping two frames into a replay must still reset the explosion's scale to zero.
		Run("send Explosion Play", "frames 2", "send Explosion Stop", "frames 2");
		Assert.True(explosion.localScale == Vector3.zero);
		// With no grenades left, the special weapon must neither start the Throw animation nor
		// push the count below zero.
		UserData.GrenadesCount = 0;
		Run("send Player UseSpecialWeapon");
		Assert.False(Hero.Model.GetComponent<Animator>().GetBool("Throw"));
		Run("frames 1");
		Assert.Equal(0, UserData.GrenadesCount);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AnEnemyLosesHeartsAndIsKnockedDownWithCoinsAndBonus()
	{
		Play("frames 1");
		string counted = "";
		ScoreScript.Instance.ScoreAdded += name => counted += name;
		var skeleton = Ahead("Skeleton", 20);
		var panel = skeleton.HeratsObjects[0].transform.parent.parent.gameObject;
		Run("send Player ThrowAxe");
		Assert.InRange(skeleton.HitPoints, 1, 2);
		// The hearts panel is shown, and the number of hidden hearts equals 3 minus the hit points
		// left. For example, 2 hit points means 1 hidden heart.
		Assert.True(panel.activeSelf && skeleton.HeratsObjects.Count(h => !h.activeSelf) == 3 - skeleton.HitPoints);

		int coins = NGuiHud.Coins, score = NGuiHud.Score;
		Run("send Player UseRockets");
		Assert.Equal(3 * 5 + 2 * 5, NGuiHud.Score - score);
		Assert.True(skeleton.HitPoints == 0 && skeleton.GetComponent<StairDismount>().IsKnocked && skeleton.transform.parent == null && !panel.activeSelf);
		// The rocket must throw the knocked skeleton off faster than 2.5 times the player's
		// running speed.
		Assert.True(skeleton.rigidbody.velocity.magnitude > PlayerMove.Instance.speed * 2.5f);
		Assert.Contains("BonusLevel", counted);
		Run("seconds 1");
		// The coins arrive during the following second, not at the moment of the kill.
		Assert.InRange(NGuiHud.Coins - coins, 4, 6);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheMageThrowsABallEverySecondUntilItIsHit()
	{
		Play();
		var mage = Ahead("Mage", 34);
		mage.SendMessage("Throw");
		var ball = UnityEngine.Object.FindObjectOfType<MageBallController>();
		// The new ball starts at the mage's throw point and moves toward negative z.
		Assert.True(ball.transform.position == ((MageController)mage).BallThrowPoint.position && ball.rigidbody.velocity.z < 0);
		Run("collide MageBall(Clone) Ground");
		Assert.True(ball.groundparticle.isPlaying && ball.groundparticle.transform.parent == null && ball.rigidbody.isKinematic);
		Run("seconds 1");
		// One second later a second ball must exist beside the first, which has landed.
		Assert.Equal(2, Balls);
		Run("frames 5");
		// Within five frames the landed ball is gone from the count and inactive, and its ground
		// particle is back under it.
		Assert.True(Balls == 1 && !ball.gameObject.activeSelf && ball.groundparticle.transform.parent == ball.transform);
		Run("send Player UseRockets");
		Assert.False(mage.IsInvoking("Throw"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void AMageBackInItsPoolThrowsNoMore()
	{
		Play();
		var mage = Ahead("Mage");
		mage.SendMessage("Throw");
		// Until waits at most 3000 frames for the mage to go inactive, so a mage that never leaves
		// lets the assert run anyway.
		Until(() => !mage.gameObject.activeInHierarchy);
		Assert.False(mage.IsInvoking("Throw"));
	}

	[Fact]
	public void EnteringTheBossWorldBringsTheBossAndLeavingItHidesHim()
	{
		// A fixed seed makes the sequence of world choices the same on every run of this test.
		WorldManager.Random = new System.Random(1);
		Play();
		Until(() => WorldManager.Instance.currentWorldType == WorldManager.EWorldType.BossBattle);
		var segment = WorldManager.Instance.currentNode.RelatedNode.transform;
		var boss = GameManager.Instance.BossCharacter.transform;
		// The boss must stand 50 units ahead of the boss segment along its forward, facing back
		// toward the player.
		Assert.True(boss.gameObject.activeSelf && boss.position == segment.position + segment.forward * 50 && boss.forward == -segment.forward);
		Assert.True(Audio.Instance.BosEnterAudio.isPlaying && !Audio.Instance.GameMusic.isPlaying);
		// After 1.1 seconds the entrance sound must have given way to the boss-battle music.
		Run("seconds 1.1");
		Assert.True(Audio.Instance.BossBattleMusic.isPlaying);
		Until(() => WorldManager.Instance.currentWorldType != WorldManager.EWorldType.BossBattle);
		Assert.False(boss.gameObject.activeSelf || GameManager.Instance.IsBossBattle || WorldManager.Instance.EndlessWorld);
		Assert.Empty(Errors);
	}

	/// <summary>
	/// The relative velocity is the other object's rigidbody velocity, or zero when it has no
	/// rigidbody.
	/// </summary>
	static Collision From(Component other)
	{
		return new Collision { collider = other.collider, relativeVelocity = other.rigidbody != null ? other.rigidbody.velocity : Vector3.zero };
	}

	[Fact]
	public void OnlyAnEnemyThrownFastCostsTheOneItHitsItsHearts()
	{
		Play();
		var skeleton = Ahead("Skeleton");
		var mage = Ahead("Mage");
		// A hit from the MKOL object and one from a skeleton that was merely damaged must play no
		// hit sound.
		mage.SendMessage("OnCollisionEnter", From(skeleton.transform.parent.FindChild("MKOL")));
		skeleton.SetDamage(3, 4, Vector3.forward * 5, Vector3.zero, false);
		Assert.False(Audio.Instance.SkeletonHit.isPlaying);
		mage.SendMessage("OnCollisionEnter", From(skeleton));
		Assert.True(mage.HitPoints == 2 && Audio.Instance.SkeletonHit.isPlaying);

		int coins = NGuiHud.Coins;
		// At 40 units per second the thrown skeleton takes the mage's last two hit points and
		// plays the power hit.
		skeleton.rigidbody.velocity = Vector3.forward * 40;
		mage.SendMessage("OnCollisionEnter", From(skeleton));
		Assert.True(mage.HitPoints == 0 && mage.GetComponent<StairDismount>().IsKnocked && Audio.Instance.SkeletonPowerHit.isPlaying);
		Run("seconds 1");
		// A mage downed by a thrown skeleton must give no coins.
		Assert.Equal(coins, NGuiHud.Coins);
	}

	[Fact]
	public void KillsAndPassedEnemiesReachTheSummary()
	{
		Play();
		Ahead("Mage", 26);
		Run("send Player UseRockets");
		var mage = Ahead("Mage");
		Until(() => mage.transform.position.z < PlayerMove.Instance.transform.position.z);
		// Two frames let the passed mage be counted before LoadMenu ends the run; the summary is
		// read two frames after that.
		Run("frames 2");
		GameManager.LoadMenu();
		Run("frames 2");
		Assert.True(SummaryScreenMgr.Kills == 2 && SummaryScreenMgr.Passed == 2);
	}
}
