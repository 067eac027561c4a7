using UnityEngine;

// Full-screen colour fade (after the well-known community CameraFade script). The static calls create a hidden
// object carrying this component, which runs the fade on game time.
public class CameraFade : MonoBehaviour
{
	public float Alpha;
	public Color ScreenOverlayColor;

	static CameraFade _instance;

	float _from;
	float _to;
	float _duration;
	float _delay;
	float _time;
	bool _fading;

	static CameraFade Fade
	{
		get
		{
			// Unity's == is also true once the object is destroyed, by Die or a scene load, so the
			// next call builds a fresh one.
			if (_instance == null)
				_instance = new GameObject("CameraFade").AddComponent<CameraFade>();
			return _instance;
		}
	}

	// isFadeIn: from the colour to a clear screen; otherwise from clear to the colour.
	public static void StartAlphaFade(Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay)
	{
		CameraFade fade = Fade;
		fade.ScreenOverlayColor = newScreenOverlayColor;
		fade._from = isFadeIn ? 1f : 0f;
		fade._to = isFadeIn ? 0f : 1f;
		// Alpha takes the start value at once, so the screen holds it through the delay.
		fade.Alpha = fade._from;
		fade._duration = fadeDuration;
		fade._delay = fadeDelay;
		fade._time = 0;
		fade._fading = true;
	}

	public static void Die()
	{
		if (_instance != null)
			Destroy(_instance.gameObject);
		_instance = null;
	}

	void Update()
	{
		if (!_fading)
			return;
		if (_delay > 0)
		{
			_delay -= Time.deltaTime;
			return;
		}
		_time += Time.deltaTime;
		// A duration of zero or less jumps straight to the end value instead of dividing by zero.
		Alpha = _duration > 0 ? Mathf.Lerp(_from, _to, Mathf.Clamp01(_time / _duration)) : _to;
		if (_time < _duration)
			return;
		_fading = false;
	}
}
