/*
 * Plays the track and menu scenes and checks object behaviour in world terms: breakable mailboxes
 * and the skater, the coin layout of generator boxes, spline lanes and distances, menu effects,
 * and bonus segment animation. Near accepts positions within 0.001 of each other, and Coin gives a
 * coin's position in its box's own axes, so expected layouts can be written without the box's
 * placement.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TrackTests : GameTest
{
	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);
	}

	[Fact]
	public void ABrokenMailboxGivesCoinsAndIsBackAfterItsAwakeTime()
	{
		// A hit by the skater breaks nothing and pays nothing: the box stays whole and coins stay
		// at 0.
		Play("seconds 1", "trigger Mailbox0 Skater");
		var box = Find<DestructableObject>("Mailbox0");
		var pieces = box.destructiveObject.GetComponentsInChildren<Rigidbody>(true);
		int coins = NGuiHud.Coins;
		Assert.True(box.primaryObject.activeSelf && box.collider.enabled && coins == 0);
		// Two player hits in a row pay 10 only once, since the first breaks the box and turns off
		// its collider, sending every piece off faster than 1.
		Run("trigger Player Mailbox0", "trigger Player Mailbox0");
		Assert.True(NGuiHud.Coins == 10 && !box.primaryObject.activeSelf && !box.collider.enabled && box.destructiveObject.activeSelf);
		Assert.All(pieces, piece => Assert.True(piece.velocity.magnitude > 1 && piece.collider.enabled));
		// One piece is moved away so the reset can be seen: after the awake time it is back half a
		// unit up at rest.
		pieces[1].transform.localPosition = Vector3.one;
		Run("seconds 2", "frames 1");
		Assert.True(box.primaryObject.activeSelf && box.collider.enabled && !box.destructiveObject.activeSelf);
		Assert.True(pieces[1].velocity == Vector3.zero && pieces[1].transform.localPosition == Vector3.up * 0.5f);
		Run("trigger Player Mailbox0");
		Assert.Equal(20, NGuiHud.Coins);
		// Of mailboxes 1 to 5, at least one and at most four start hidden, and hitting a hidden
		// one pays nothing.
		var hidden = Enumerable.Range(1, 5).Select(i => Find<DestructableObject>("Mailbox" + i)).Where(mailbox => !mailbox.primaryObject.activeSelf).ToArray();
		Assert.InRange(hidden.Length, 1, 4);
		Run("trigger Player " + hidden[0].name);
		Assert.Equal(20, NGuiHud.Coins);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheSkaterHitIsThrownWithThePlayersVelocityAndComesBack()
	{
		// Hitting the skater pays 25 once; the hips get the player's velocity plus an upward part
		// of 1.5 times its speed, times 1000: a velocity of (0, 0, 10) gives (0, 15, 10) times
		// 1000.
		Play("seconds 1", "trigger Player Skater");
		var skater = Find<OtherSkateScript>("Skater");
		var hips = skater.rootRigidbody;
		var velocity = PlayerMove.Instance.rigidbody.velocity;
		Assert.Equal(25, NGuiHud.Coins);
		Near(velocity + Vector3.up * 1.5f * velocity.magnitude, hips.velocity / 1000);
		// While thrown, the animation, body collider and board collider are off, and only the hips
		// collider is on.
		Assert.False(skater.animation.enabled || skater.collider.enabled || skater.transform.FindChild("Board").collider.enabled || !hips.collider.enabled);
		Run("trigger Player Skater");
		Assert.Equal(25, NGuiHud.Coins);
		// The hips are moved so the reset after about three seconds can be seen putting them back
		// one unit up, at rest.
		hips.transform.localPosition = Vector3.up * 9;
		Run("seconds 3.1");
		Assert.True(skater.animation.enabled && skater.collider.enabled && hips.velocity == Vector3.zero && hips.transform.localPosition == Vector3.up);
	}

	static Vector3 Coin(GeneratorBox box, int i)
	{
		// Subtracting the box position and undoing its rotation gives the offset in box axes; for
		// a box turned 90 degrees about up, a world offset along x maps back to z.
		return Quaternion.Inverse(box.transform.rotation) * (box.PositionOf(i) - box.transform.position);
	}

	[Fact]
	public void CoinsLieAlongTheirBoxStraightInAnArcOrInAWave()
	{
		Play();
		Func<string, GeneratorBox> box = name => UnityEngine.Object.FindObjectsOfType<GeneratorBox>().FirstOrDefault(b => b.name == name);
		Until(() => box("JumpCoins") != null && box("WaveCoins") != null);
		GeneratorBox straight = box("Coins"), arc = box("JumpCoins"), wave = box("WaveCoins");
		// Five coins span z from -6 to 6 on the arc and -4 to 4 on the wave; the arc rises as half
		// a sine to 1.5 at i = 2, and the wave swings a full sine to 1.5 at i = 1 and -1.5 at i =
		// 3.
		for (int i = 0; i < 5; i++)
		{
			Near(new Vector3(0, 1.5f * Mathf.Sin(i / 4f * Mathf.PI), 3 * i - 6), Coin(arc, i));
			Near(new Vector3(1.5f * Mathf.Sin(i / 2f * Mathf.PI), 0, 2 * i - 4), Coin(wave, i));
		}
		var ramp = arc.transform.parent.parent;
		// The highest coin on the ramp sits 1.5 above it along its up axis, the arc's peak.
		Assert.Equal(1.5f, ramp.GetComponentsInChildren<Collectable>().Max(coin => Vector3.Dot(coin.transform.position - ramp.position, ramp.up)), 3);
		Assert.Equal(5, Coin(straight, 2).z - Coin(straight, 1).z, 3);
		// Straight coins are 5 apart; with rigid set, coin 2 lies at z = -3, and a one-coin arc
		// puts that coin at the peak.
		straight.rigid = true;
		Assert.Equal(-3, Coin(straight, 2).z, 3);
		arc.coinsNumber = 1;
		Near(Vector3.up * 1.5f, Coin(arc, 0));
	}

	[Fact]
	public void SplinesAreCutIntoLanesAndFollowedByDistance()
	{
		var spline = WorldManager.Instance.Segments[0].Prefab.transform.Find("Spline").GetComponent<ImportSpline>();
		// Entry [2, 3] of GetWaypoints(3) is (1.5, 0, 5), and a count of 4 throws.
		Near(new Vector3(1.5f, 0, 5), spline.GetWaypoints(3)[2, 3]);
		Assert.Throws<Exception>(() => spline.GetWaypoints(4));

		Play("seconds 1");
		var node = WorldManager.Instance.currentNode;
		var info = SplineManager.I[node];
		bool on;
		// Distance 5 along lane 2 of the current node gives (1.5, 0, -5) on the spline, and a
		// quarter ratio on lane 1 gives distance 5.
		Near(new Vector3(1.5f, 0, -5), info.getPos(0, 2, 5, out on));
		Near(Vector3.zero, info.GetNormalizedPosition(0, 1, 0.5f));
		Assert.True(on && info.lengths[0][2] == 20 && info.GetDistance(0, 1, 0.25f) == 5 && info.GetRelativeDistance(0, 0, 7, 2) == 7);
		Assert.True(info.getRotation(0, 1, 7, node.RelatedNode.transform) == Quaternion.identity);
		// Lane 2 is 20 long, so distance 21 is past its end: off the spline, ratio 1, and the zero
		// vector.
		Near(Vector3.zero, info.getPos(0, 2, 21, out on));
		Assert.True(!on && info.GetRatio(0, 2, 21) == 1);

		// Near the end of a fork's lane 2 the rotation turns forward into the fork's right, a 90
		// degree bend.
		Until(() => WorldManager.Instance.currentNode.RelatedNode.name.StartsWith("Fork"));
		var fork = WorldManager.Instance.currentNode.RelatedNode.transform;
		info = SplineManager.I[WorldManager.Instance.currentNode];
		Near(fork.right, info.getRotation(0, 2, info.lengths[0][2] - 0.1f, fork) * Vector3.forward);

		// The road's lane 2 is 20 long; a spline starts at its start point, is raised by its offset, scaled, then turned.
		Assert.Equal(20, spline.getDistance(2, 3), 3);
		spline.StartPoint = 1;
		spline.YAxisOffset = 1;
		spline.transform.localScale = new Vector3(2, 1, 1);
		spline.transform.localRotation = Quaternion.AngleAxis(90, Vector3.up);
		Near(new Vector3(5, 1, -3), spline.GetWaypoints(3)[2, 2]);
	}

	[Fact]
	public void TheMenuScenesEffectsRunOnTheirObjects()
	{
		// Set to -1 so the test can see a new idle animation picked within the wait.
		var animator = CharacterManager.Instance.Model.GetComponent<Animator>();
		var windmill = GameObject.Find("Windmill").animation;
		animator.SetInteger("IdleAnimation", -1);
		// The windmill is still after the first wait, plays after the second, and restarts on its
		// own within 16 seconds of being stopped.
		Run("seconds 7.9");
		Assert.True(animator.GetInteger("IdleAnimation") >= 0 && !windmill.isPlaying);
		Run("seconds 8.2");
		Assert.True(windmill.isPlaying);
		windmill.Stop();
		Run("seconds 16");
		Assert.True(windmill.isPlaying);

		// The snow keeps 2 up and 10 ahead in the camera's frame and faces where the camera looks.
		var camera = Camera.main.transform;
		var snow = GameObject.Find("Snow").transform;
		Near(camera.position + camera.rotation * new Vector3(0, 2, 10), snow.position);
		Near(camera.forward, snow.forward);
		// The beam sits one unit above its parent, faces forward, is 4 long, and its texture
		// scrolls 0.2 over three frames, wrapping at 1: from 0.9 it goes to 0.1.
		var beam = Find<ParticleConnectOffset>("Beam")._billboard.transform;
		Near(beam.parent.position + Vector3.up, beam.position);
		Near(Vector3.forward, beam.forward);
		Assert.Equal(4, beam.localScale.z, 3);
		float offset = beam.renderer.material.GetTextureOffset("_MainTex").x;
		Run("frames 3");
		Assert.Equal((offset + 0.2f) % 1, beam.renderer.material.GetTextureOffset("_MainTex").x, 3);
		// The lightning's texture scale stays between 0.2 - 4/30 and 1, and its vertical offset is
		// a multiple of 1/8: 0.375 times 8 is 3.
		var lightning = Find<ParticleConnectFrames>("Lightning")._billboard.renderer.material;
		Assert.InRange(lightning.GetTextureScale("_MainTex").x, 0.2f - 4 / 30f, 1);
		Assert.Equal(0, lightning.GetTextureOffset("_MainTex").y * 8 % 1, 3);
		Run("send PlayerShadow Display false");
		Assert.False(Find<PlaneShadow>("PlayerShadow").Shadow.enabled);

		// The up key in a run sets Jump and one of the jump types 0, 0.5 or 1.
		Run("send MenuManager StartRun", "key UpArrow", "frames 1");
		Assert.True(animator.GetBool("Jump") && new[] { 0, 0.5f, 1 }.Contains(animator.GetFloat("JumpType")));
		Assert.Empty(Errors);
	}

	[Fact]
	public void BonusSegmentsStartTheirAnimationAtTheSharedTime()
	{
		Play("seconds 1", "send GameManager OnBonusLevelEnter");
		var placed = new (BonusLevelController, Vector3)[0];
		int fresh = 0;
		for (int i = 0; i < 150; i++)
		{
			Run("frames 1");
			var before = placed;
			// Pairs of segment and position: Except compares both, so a segment that moves counts
			// as new again.
			placed = UnityEngine.Object.FindObjectsOfType<BonusLevelController>().Select(lights => (lights, lights.transform.position)).ToArray();
			// New segments are checked only once the shared animation time is above zero, and
			// their Take 001 clip must stand at exactly that time.
			foreach (var (lights, _) in placed.Except(before).Where(_ => BonusLevelController.animationTime > 0))
			{
				Assert.Equal(BonusLevelController.animationTime, lights.animation["Take 001"].time);
				fresh++;
			}
		}
		Assert.True(fresh > 0 && GameManager.IsBonusLevel);
	}
}
