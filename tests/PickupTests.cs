/*
 * Plays game scenes through GameTest's command strings (frames, seconds, key, trigger, send) and
 * checks pickups, hits, immortality, revival, the bonus level, skills and the end-of-run summary.
 * Most tests begin with StartRun, which hooks ScoreScript's ScoreAdded event to the counted list
 * only after a second of play, so Count sees just the mission names reported from then on.
 * Assertions read singletons such as CharacterManager, Audio, GameManager and UserData plus the
 * HUD's labels, and several tests end by requiring Errors to be empty, printing its lines as the
 * failure message.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PickupTests : GameTest
{
	/// <summary>
	/// xUnit builds a new test class instance for each test, so this list starts empty every time
	/// and grows only through the handler added in StartRun.
	/// </summary>
	readonly List<string> counted = new List<string>();

	static CharacterManager Player { get { return CharacterManager.Instance; } }

	/// <summary>
	/// A property, so each use looks the Animator up again on whatever Player.Model is current.
	/// </summary>
	static Animator Model { get { return Player.Model.GetComponent<Animator>(); } }

	// A run from the menu, a second on; the missions' counts noted.
	void StartRun()
	{
		Play("seconds 1");
		ScoreScript.Instance.ScoreAdded += counted.Add;
	}

	int Count(string mission)
	{
		// Counts exact matches of the reported name; a name never reported gives 0.
		return counted.Count(name => name == mission);
	}

	[Fact]
	public void CoinsCountOnTheHudWithARisingPitchAndTheMagnetPullsThem()
	{
		StartRun();
		var coin = GameObject.Find("Item(Clone)");
		// The same name is triggered twice and the HUD must show 2, so each trigger has to collect
		// a different clone, and the one held here must end inactive.
		Run("trigger Player Item(Clone)", "trigger Player Item(Clone)");
		Assert.False(coin.activeSelf);
		Assert.Contains("Coins: 2", Labels());
		Assert.True(Audio.Instance.CoinSound.isPlaying);
		Assert.Equal(1f, Audio.Instance.CoinSound.pitch);
		Run("frames 4");
		Assert.Equal(0.9f, Audio.Instance.CoinSound.pitch, 3);

		Run("send Player SetSkill CoinBurst", "key Space", "frames 2");
		var magnet = Player.Magnet.transform;
		// Looked up again because the first coin is inactive now and GameObject.Find returns only
		// active objects.
		coin = GameObject.Find("Item(Clone)");
		float distance = Vector3.Distance(coin.transform.position, magnet.position);
		Run("trigger Magnet Item(Clone)", "frames 1");
		Assert.True(Vector3.Distance(coin.transform.position, magnet.position) < distance);
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void DoublePointsLastsItsTimeOnTheHud()
	{
		StartRun();
		Run("trigger Player DoublePointsPowerUp(Clone)");
		Assert.Equal(2, GameManager.Instance.PointMultiplier);
		Assert.Contains("PowerUps: DoublePoints 5", Labels());
		Assert.True(Audio.Instance.PowerUpSound.isPlaying);
		Assert.Equal(1, Count("Powerup"));
		// 4.9 s keeps the multiplier at 2, and 0.2 s more, 5.1 s in all, brings it back to 1,
		// bracketing the 5 shown on the HUD.
		Run("seconds 4.9");
		Assert.Equal(2, GameManager.Instance.PointMultiplier);
		Run("seconds 0.2");
		Assert.Equal(1, GameManager.Instance.PointMultiplier);
		Assert.DoesNotContain("PowerUps:", Labels());
	}

	[Fact]
	public void LivesGrenadesAndRocketsStopAtTheirMaxima()
	{
		StartRun();
		Run("trigger BufforCollider Box", "frames 1", "trigger Player Life(Clone)", "trigger Player Life(Clone)");
		Assert.Equal(2, Player.Life);
		// Set just below the counts asserted: one grenade brings 3 to 4, while two rockets bring 4
		// only to 5, so the second rocket adds nothing.
		UserData.GrenadesCount = 3;
		UserData.RocketsCount = 4;
		Run("trigger Player HandGranade", "trigger Player Rocket", "trigger Player Rocket");
		Assert.Equal(4, UserData.GrenadesCount);
		Assert.Equal(5, UserData.RocketsCount);
		Assert.Contains("Grenades: 4", Labels());
		Run("trigger Player Shield");
		// Six reports: two Life, one grenade, two rockets and the shield, so pickups held back by
		// a maximum are still reported.
		Assert.Equal(6, Count("Powerup"));
	}

	[Fact]
	public void HuntChallengeAndMysteryBoxPiecesAreKept()
	{
		StartRun();
		Run("trigger Player HuntPrefab(Clone)");
		Assert.Equal(1, UserData.HunTreasure);
		Run("trigger Player ChallengePart(Clone)");
		Assert.Equal(1, DailyChallenge.Instance.PartNumber);
		Run("trigger Player MysteryBox(Clone)");
		// Start runs the game afresh, so the box count is read after a new start rather than in
		// the run that collected it.
		Start();
		Assert.Equal(1, UserData.MysteryBoxes);
	}

	[Fact]
	public void ASideHitCostsOneHeartAFrontHitEndsTheRun()
	{
		StartRun();
		// Hit again in the next frame (the same obstacle), and in front while changing lanes.
		Run("key LeftArrow", "frames 2", "trigger LeftCollider Box", "frames 1", "trigger LeftCollider Box", "trigger FrontCollider Box", "frames 1");
		Assert.Equal(1, Player.Life);
		Assert.False(Player.IsDead);
		Assert.Null(GameObject.Find("Heart1"));
		// BHitSound marks the side hit; the killing front hit later plays AHitSound instead.
		Assert.True(Audio.Instance.BHitSound.isPlaying);
		Assert.True(Model.GetBool("Hit"));

		// Not changing lanes, a side hit costs nothing.
		Run("seconds 1", "trigger LeftCollider Box", "frames 1");
		Assert.Equal(1, Player.Life);
		// Outside a lane change, a front hit kills even with a heart left.
		Run("trigger FrontCollider Box", "frames 1");
		Assert.True(Player.IsDead);
		Assert.True(Audio.Instance.AHitSound.isPlaying);
		Assert.True(Model.GetBool("Death"));
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void TheLastHeartEndsTheRunUnlessImmortal()
	{
		// Two immortality upgrades owned; starting the skill spends one, leaving 1.
		UserData.upgradeLevel_immortal = 2;
		StartRun();
		Run("send Player SetSkill Immortal", "key Space", "frames 1");
		Assert.True(Player.IsImmortal);
		Assert.Contains("PowerUps: Immortality 10", Labels());
		Assert.Equal(1, UserData.upgradeLevel_immortal);
		// The front hit is absorbed and ends immortality at once, and the distance must keep
		// growing after it.
		Run("trigger FrontCollider Box", "frames 1");
		Assert.False(Player.IsDead);
		Assert.False(Player.IsImmortal);
		float distance = PlayerMove.Instance.TotalDistance;
		Run("seconds 1");
		Assert.True(PlayerMove.Instance.TotalDistance > distance);
		Run("seconds 4");	// the skill's end spends no more
		Assert.True(UserData.upgradeLevel_immortal == 1 && !Player.IsImmortal);

		// With immortality over, two BufforCollider hits spend the remaining hearts; only the
		// second kills.
		Run("trigger BufforCollider Box", "frames 2");
		Assert.False(Player.IsDead);
		Run("trigger BufforCollider Box", "frames 1");
		Assert.True(Player.IsDead);
		Assert.Equal(0, Player.Life);
	}

	[Fact]
	public void ARevivalBringsThePlayerBackAfterTheDeath()
	{
		StartRun();
		UserData.upgradeLevel_diamonds = 1;
		Run("send Hud OnRevive", "trigger FrontCollider Box", "frames 1");
		Assert.Contains("Revive: Revive (1)", Labels());
		// The second OnRevive, a second after the death, revives: three seconds on the player runs
		// with 2 lives, the purchase is reported once as CharacterBuy and the offer is gone.
		Run("seconds 1", "send Hud OnRevive", "seconds 3");
		Assert.False(Player.IsDead);
		Assert.Equal(2, Player.Life);
		Assert.Equal(1, Count("CharacterBuy"));
		Assert.DoesNotContain("Revive:", Labels());
		Start();
		Assert.Equal(0, UserData.upgradeLevel_diamonds);
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void WithoutARevivalTheRunEndsAndTheMenuButtonGoesAtOnce()
	{
		StartRun();
		var player = Player;
		// With no diamond set here, the OnRevive after the death brings nothing back and no
		// CharacterBuy is reported.
		Run("trigger FrontCollider Box", "frames 1", "send Hud OnRevive", "seconds 1");
		Assert.True(Player.IsDead);
		Assert.Equal(0, Count("CharacterBuy"));
		Run("send Hud OnMenu");
		// The reference taken before is compared with ==, which Unity overloads to report a
		// destroyed object as null, so the old player is gone right after OnMenu with no frames
		// run.
		Assert.True(player == null);
	}

	[Fact]
	public void TheBonusLevelFliesThroughItsSegmentsForItsTime()
	{
		StartRun();
		// Six frames in, the CameraFade must be partly opaque; two seconds in it is destroyed and
		// the player flies at height 6.
		Run("trigger Player BonusLevel(Clone)", "frames 6");
		Assert.True(GameObject.Find("CameraFade").GetComponent<CameraFade>().Alpha > 0);
		Run("seconds 1");
		Assert.True(GameManager.IsBonusLevel);
		Assert.StartsWith("BonusSegment", WorldManager.Instance.currentNode.RelatedNode.name);
		Assert.Contains("PowerUps: BonusLevel 6", Labels());
		Run("seconds 1");
		Assert.Equal(6f, Player.transform.position.y, 3);
		Assert.Null(GameObject.Find("CameraFade"));

		// Six more seconds, past the 6 on the HUD, end the level: ordinary segments again and the
		// player back at height 0.
		Run("seconds 6");
		Assert.False(GameManager.IsBonusLevel);
		Assert.False(WorldManager.Instance.currentNode.RelatedNode.name.StartsWith("BonusSegment"));
		Assert.Equal(0f, Player.transform.position.y, 3);
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void ADeadPlayerEntersNoBonusLevel()
	{
		StartRun();
		Run("trigger FrontCollider Box", "frames 1", "trigger Player BonusLevel(Clone)", "seconds 1");
		Assert.False(GameManager.IsBonusLevel);
	}

	// A fresh run with the skill chosen, used with the skill key.
	void UseSkill(string skill)
	{
		// Start before each use gives a fresh game, so one test can chain several skills without
		// the previous one's state.
		Start();
		StartRun();
		Run("send Player SetSkill " + skill, "key Space", "frames 1");
		Assert.Equal(skill, CharacterSkills.CharacterState.ToString());
	}

	[Fact]
	public void EachSkillStartsWithTheKeyAndEndsAfterItsTime()
	{
		UseSkill("BulletTime");
		Assert.Equal(0.1f, Model.speed, 3);
		Run("seconds 1");
		Assert.Equal(CharacterSkills.ECharacterSkills.None, CharacterSkills.CharacterState);
		Assert.Equal(1f, Model.speed);

		UseSkill("CoinBurst");
		Assert.True(Player.Magnet.activeSelf);
		// The front collider stays off for a second after CoinBurst's three seconds end and is
		// back on at four.
		Assert.False(Find<BoxCollider>("FrontCollider").enabled);
		Run("seconds 3");
		Assert.Equal(CharacterSkills.ECharacterSkills.None, CharacterSkills.CharacterState);
		Assert.False(Player.Magnet.activeSelf);
		Assert.False(Find<BoxCollider>("FrontCollider").enabled);
		Run("seconds 1");
		Assert.True(Find<BoxCollider>("FrontCollider").enabled);
		Run("trigger Player BonusLevel(Clone)", "seconds 10");	// its wings, hidden in the bonus level, come back as they were
		Assert.True(Player.JetWingsTool.localRotation == Quaternion.identity);

		UseSkill("DoubleJump");
		// Two UpArrow presses five frames apart give one DoubleJump report; Space later leaves the
		// skill on, and only the GameTrigger ends it.
		Run("key UpArrow", "frames 5", "key UpArrow", "frames 1");
		Assert.Equal(1, Count("DoubleJump"));
		Run("frames 5", "key Space", "frames 1");
		Assert.Equal(CharacterSkills.ECharacterSkills.DoubleJump, CharacterSkills.CharacterState);
		Run("trigger Player GameTrigger");
		Assert.Equal(CharacterSkills.ECharacterSkills.None, CharacterSkills.CharacterState);

		// None bought: the skill runs its time without immortality.
		UseSkill("Immortal");
		Assert.False(Player.IsImmortal);
		Run("seconds 5");
		Assert.Equal(CharacterSkills.ECharacterSkills.None, CharacterSkills.CharacterState);

		UseSkill("JetPack");
		Run("seconds 1");
		Assert.Equal(6f, Player.transform.position.y, 3);
		Run("seconds 4");
		Assert.Equal(CharacterSkills.ECharacterSkills.None, CharacterSkills.CharacterState);
		Run("seconds 1");
		Assert.Equal(0f, Player.transform.position.y, 3);
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));
	}

	// A run ended by a front hit; back in the menu.
	void Die(params string[] during)
	{
		// Play gives a new run each call; the given commands run before the killing front hit, and
		// 2.5 s are allowed for the summary.
		Play("frames 1");
		Run(during);
		Run("trigger FrontCollider Box", "seconds 2.5");
	}

	[Fact]
	public void TheSummaryCountsTheCoinsIntoANewRecord()
	{
		Run("frames 3", "send PlayGamesServicesController showLeaderboards");
		Die("seconds 3", "trigger Player Item(Clone)", "trigger Player Item(Clone)");
		// The summary shows the race points but not the coins, which appear only after OnCancel.
		Assert.Equal(3, Find<UIPanel>("SummaryPanel").depth);
		Assert.Equal(2, UserData.Coins);
		int points = UserData.racePoints;
		Assert.Contains("SummaryPoints: " + points, Labels());
		Assert.DoesNotContain("SummaryCoins: 2", Labels());
		Run("send SummaryScreen OnCancel", "frames 2");
		Assert.Contains("SummaryCoins: 2", Labels());
		// After OnCancel the shown points and globalPoints are 200 above the race points, with 2
		// coins collected, and that total is the leaderboard's only value.
		Assert.Contains("SummaryPoints: " + (points + 200), Labels());
		Assert.Equal(points + 200, UserData.globalPoints);
		Assert.Equal(points + 200, PlayGameServices.leaderboards.Values.Single());

		Die();
		// The second run ends with fewer race points, so globalPoints keeps the first record, and
		// no RewardedVideo appears in the log.
		Run("seconds 3");
		Assert.True(UserData.racePoints < points);
		Assert.Equal(points + 200, UserData.globalPoints);
		Assert.DoesNotContain("RewardedVideo", Log.ToString());
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));
	}
}
