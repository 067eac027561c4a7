// Stand-in for NGUI 3: UITweener and TweenAlpha (direction and progress kept; the factor advances with game time).
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction { Reverse = -1, Forward = 1 }
}

public class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float tweenFactor;

	AnimationOrTween.Direction mDirection = AnimationOrTween.Direction.Forward;

	public AnimationOrTween.Direction direction
	{
		get { return mDirection; }
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	public void Play(bool forward)
	{
		mDirection = forward ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse;
		enabled = true;
		OnUpdate(tweenFactor);
	}

	void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		tweenFactor = Mathf.Clamp01(tweenFactor + (int)mDirection * step);
		OnUpdate(tweenFactor);
		// At the end it only disables itself; NGUI's UITweener also runs onFinished and can loop
		// or ping-pong by its style.
		if (tweenFactor == (mDirection == AnimationOrTween.Direction.Forward ? 1f : 0f)) enabled = false;
	}

	protected virtual void OnUpdate(float factor)
	{
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = Mathf.Lerp(from, to, factor);
	}
}
