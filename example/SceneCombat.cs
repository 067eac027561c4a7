using UnityEngine;

// The enemies, the mage with its ball pool, and the boss.
public static partial class Scenes
{
	static void Combat()
	{
		// On the first segment prefab (its copies come from the world's pool): a skeleton, and a mage
		// further on facing the player, both in the middle lane.
		var road = Object.FindObjectOfType<WorldManager>().Segments[0].Prefab;
		var coin = Build.Prefab("EnemyCoin");
		Enemy("Skeleton", road, new Vector3(0, 0, 2), 3, coin, typeof(EnemyBaseController));
		var mage = Enemy("Mage", road, new Vector3(0, 0, 8), 2, coin, typeof(MageController));
		mage.transform.localRotation = Quaternion.AngleAxis(180, Vector3.up);
		mage.GetComponent<MageController>().BallThrowPoint = Build.Make("BallThrowPoint", mage, new Vector3(0, 2, 0.5f)).transform;

		var ball = Build.Prefab("MageBall", typeof(Rigidbody), typeof(SphereCollider), typeof(MageBallController));
		var balls = ball.GetComponent<MageBallController>();
		balls.groundparticle = Build.Make("GroundParticle", ball, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		balls.DisplayParticle = Build.Make("DisplayParticle", ball, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		Build.Make("ObjectManager", null, typeof(ObjectManager)).GetComponent<ObjectManager>().Prefabs = new[] { ball };
	}

	// An enemy with its hearts (Hearts/Row/HeartN: EnemyBaseController shows them by the row's parent).
	static GameObject Enemy(string name, GameObject segment, Vector3 position, int hearts, GameObject coin, System.Type controller)
	{
		var enemy = Build.Make(name, segment, position, typeof(Rigidbody), typeof(BoxCollider), typeof(Animation), typeof(StairDismount), controller);
		enemy.tag = "Enemy";
		var row = Build.Make("Row", Build.Make("Hearts", enemy));
		var control = enemy.GetComponent<EnemyBaseController>();
		control.HeratsObjects = new GameObject[hearts];
		for (int i = 0; i < hearts; i++)
			control.HeratsObjects[i] = Build.Make("Heart" + i, row);
		enemy.GetComponent<StairDismount>().CoinPrefab = coin;
		return enemy;
	}
}
