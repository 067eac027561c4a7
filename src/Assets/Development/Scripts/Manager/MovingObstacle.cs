using UnityEngine;

// An obstacle that moves along its forward while active; back at its start each time it is enabled.
public class MovingObstacle : MonoBehaviour
{
	public float Speed = 5f;
	Vector3 startPosition;

	void Awake()
	{
		startPosition = transform.localPosition;
	}

	void OnEnable()
	{
		transform.localPosition = startPosition;
	}

	void Update()
	{
		transform.position += transform.forward * Speed * Time.deltaTime;
	}
}
