/*
 * Power-up spawn settings: an overall probability, seven spawn weights, the seven prefabs and a
 * slot array. Normalize rewrites the weights in place as running totals, so it is meant for raw
 * weights; a second call would rescale totals that are already cumulative.
 */
using System;
using UnityEngine;

[Serializable]
public class PowerUps
{
	public float Probability = 0.3f;
	public bool IsTowerSpawn;
	public float[] TowerSpawnProbability = new float[2];

	// Spawn weights; Normalize turns them into cumulative fractions in this order.
	public float LifeSpawnProbability = 1;
	public float BonusLevelSpawnProbability = 1;
	public float DoublePointsSpawnProbability = 1;
	public float CollectAllSpawnProbability = 1;
	public float DailyChallangeProbability = 1;
	public float WeeklyHuntProbability = 1;
	public float MysteryBoxProbability = 1;

	public GameObject PrefabPowerUpLife;
	public GameObject PrefabPowerUpBonus;
	public GameObject PrefabDoublePoints;
	public GameObject PrefabCollectAll;
	public GameObject PrefabChallange;
	public GameObject PrefabHunt;
	public GameObject PrefabMysteryBox;

	/// <summary>
	/// Not serialized, so it starts as seven empty slots each time the data is loaded.
	/// </summary>
	[NonSerialized]
	public GameObject[] PowerupObjects = new GameObject[7];

	public void Normalize()
	{
		// With all seven weights at 1, sum is 7 and the fields become 1/7, 2/7 … 7/7, so the last
		// ends at 1 up to rounding; if every weight is 0, sum is 0 and all results are NaN.
		float sum = LifeSpawnProbability + BonusLevelSpawnProbability + DoublePointsSpawnProbability + CollectAllSpawnProbability
			+ DailyChallangeProbability + WeeklyHuntProbability + MysteryBoxProbability;
		LifeSpawnProbability /= sum;
		// Each line adds to the field the previous line has just updated, so the statement order
		// must stay as it is.
		BonusLevelSpawnProbability = LifeSpawnProbability + BonusLevelSpawnProbability / sum;
		DoublePointsSpawnProbability = BonusLevelSpawnProbability + DoublePointsSpawnProbability / sum;
		CollectAllSpawnProbability = DoublePointsSpawnProbability + CollectAllSpawnProbability / sum;
		DailyChallangeProbability = CollectAllSpawnProbability + DailyChallangeProbability / sum;
		WeeklyHuntProbability = DailyChallangeProbability + WeeklyHuntProbability / sum;
		MysteryBoxProbability = WeeklyHuntProbability + MysteryBoxProbability / sum;
	}
}
