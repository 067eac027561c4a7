using UnityEngine;

// A coin or power-up on the track: hidden when the player touches it, shown again by Reset.
public class Collectable : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.name != "Player")
			return;
		gameObject.SetActive(false);
		CharacterManager.Instance.OnCollect();
	}

	public void Reset()
	{
		gameObject.SetActive(true);
	}
}
