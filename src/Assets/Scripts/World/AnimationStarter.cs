/*
 * Replays this object's Animation from the start at random intervals, rescheduling itself after
 * each play.
 */
using UnityEngine;

public class AnimationStarter : MonoBehaviour
{
	private Animation _animation;

	public float MinimumStartTime = 8;
	public float MaxStartTime = 16;

	private void Awake()
	{
		_animation = gameObject.GetComponent<Animation>();
	}

	private void Start()
	{
		// The delay is a random float in [MinimumStartTime, MaxStartTime], for example 8–16 s with
		// the defaults.
		Invoke("StartAnimation", MinimumStartTime + Random.Range(0, MaxStartTime - MinimumStartTime));
	}

	private void StartAnimation()
	{
		_animation.Stop();
		_animation.Rewind();
		_animation.Play();
		Invoke("StartAnimation", MinimumStartTime + Random.Range(0, MaxStartTime - MinimumStartTime));
	}
}
