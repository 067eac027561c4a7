using UnityEngine;

// The UFO ride: the UFO picks up the player's model and carries it until the UFO world ends.
public class UfoController : MonoBehaviour
{
	public float Height = 3f;
	public float RiseSpeed = 2f;

	public void StartUfo()
	{
		CharacterManager manager = CharacterManager.Instance;
		manager.Ufo.SetActive(true);
		manager.Ufo.transform.localPosition = Vector3.zero;
		manager.Model.transform.parent = manager.Ufo.transform;
		manager.Model.transform.localPosition = Vector3.zero;
		Audio.Instance.UfoLandingSound.Play();
	}

	public void OnUfoEnd()
	{
		CharacterManager.Instance.ResetModel();
	}

	void Update()
	{
		GameObject ufo = CharacterManager.Instance.Ufo;
		if (!ufo.activeSelf)
			return;
		Vector3 position = ufo.transform.localPosition;
		position.y = Mathf.Min(position.y + RiseSpeed * Time.deltaTime, Height);
		ufo.transform.localPosition = position;
	}
}
