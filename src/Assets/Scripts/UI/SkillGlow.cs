using UnityEngine;

// The skill button's glow: Reset empties it when the skill is used; it fills up again over ChargeTime.
public class SkillGlow : MonoBehaviour
{
	public UISprite Sprite;
	public float ChargeTime = 10f;

	float _time;

	void Awake()
	{
		_time = ChargeTime;
	}

	public void Reset()
	{
		_time = 0;
	}

	void Update()
	{
		if (_time < ChargeTime)
			_time += Time.deltaTime;
		Sprite.fillAmount = Mathf.Clamp01(_time / ChargeTime);
	}
}
