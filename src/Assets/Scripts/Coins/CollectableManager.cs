using System.Collections.Generic;
using UnityEngine;

// On the "Collectable" child of a segment: lays out its coins along the GeneratorBox children and places the segment's power-up.
public class CollectableManager : MonoBehaviour
{
	public enum PowerUpType
	{
		None,
		Life,
		BonusLevel,
		DoublePoints,
		CollectAll,
		DailyChallange,
		WeeklyHunt,
		MysteryBox,
		Magnet,
		Immortality,
	}

	// The coin prefab, named "Item" (its instances are "Item(Clone)").
	public GameObject Coin;
	List<GameObject> coins = new List<GameObject>();
	GameObject powerUp;

	public void SetCollectable(bool bonusLevel, bool isTower, PowerUpType type)
	{
		int used = 0;
		foreach (var box in GetComponentsInChildren<GeneratorBox>())
		{
			for (int i = 0; i < box.coinsNumber; i++, used++)
			{
				if (used == coins.Count)
				{
					var coin = (GameObject)Instantiate(Coin);
					coin.transform.parent = transform;
					coins.Add(coin);
				}
				coins[used].transform.position = box.PositionOf(i);
				coins[used].transform.rotation = box.transform.rotation;
				coins[used].GetComponent<Collectable>().Reset();
			}
		}

		if (powerUp != null && powerUp.transform.parent == transform)
			powerUp.SetActive(false);
		powerUp = null;
		if (bonusLevel || type == PowerUpType.None)
			return;
		if (type == PowerUpType.DailyChallange && DailyChallenge.Instance.GetCollectable() == null)
			return;
		powerUp = WorldManager.Instance.GetPowerUp(type);
		if (powerUp == null)
			return;

		// The power-up takes the place of one of the coins.
		Vector3 position = transform.position;
		if (used > 0)
		{
			var coin = coins[WorldManager.Random.Next(used)];
			position = coin.transform.position;
			coin.SetActive(false);
		}
		powerUp.transform.parent = transform;
		powerUp.transform.position = position;
		powerUp.transform.rotation = transform.rotation;
	}
}
