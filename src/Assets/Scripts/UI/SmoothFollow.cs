/*
 * LateUpdate eases a stored position, not the transform itself, toward the target and adds the
 * shake offset to it each frame, so the shake never builds up; rotation slerps with the same
 * factor. The first SetCameraTarget and every OnEnable snap the camera straight onto the target.
 */
using UnityEngine;

// The main camera: eases towards the camera target chosen with SetCameraTarget (one transform per ECameraTarget,
// carried by the player), pulls back with SpeedLevel in sonic sections and shakes on damage and death.
public class SmoothFollow : SingletonBehaviour<SmoothFollow>
{
	public enum ECameraType
	{
		Standard,
		LowerCamera,
		SonicFollow,
		SonicEnd,
		HeightStandard
	}

	public enum ECameraTarget
	{
		Standard,
		Lower,
		HeightStandard,
		MenuMale,
		MenuFemale,
		MenuHero,
		Ufo,
		Side,
		Shoulder
	}

	public enum EShakeType
	{
		Damage,
		Deadth
	}

	public Transform[] Targets;
	public float Damping = 5f;
	public float SonicDamping = 12f;
	public float SonicDistance = 1.5f;
	public float DamageShake = 0.3f;
	public float DeathShake = 0.8f;
	public int SpeedLevel = 1;
	public ECameraType CameraType;
	public ECameraTarget CameraTarget;

	Transform _target;
	Vector3 _position;
	float _shakeTime;
	float _shakeDuration;
	float _shakeAmount;

	public void SetCameraTarget(ECameraTarget target)
	{
		CameraTarget = target;
		bool first = _target == null;
		// Targets is indexed by the enum value, so its order must follow ECameraTarget, with an
		// entry for each value used.
		_target = Targets[(int)target];
		if (first)
			Snap();
	}

	public void SetCameraType(ECameraType type)
	{
		CameraType = type;
	}

	public void SetStartCamera()
	{
		SpeedLevel = 1;
		CameraType = ECameraType.Standard;
		SetCameraTarget(ECameraTarget.Standard);
	}

	public void ShakeCamera(EShakeType type)
	{
		// A damage shake lasts 0.3 s and a death shake 0.8 s; the strengths come from the
		// inspector fields.
		_shakeDuration = type == EShakeType.Damage ? 0.3f : 0.8f;
		_shakeTime = _shakeDuration;
		_shakeAmount = type == EShakeType.Damage ? DamageShake : DeathShake;
	}

	void OnEnable()
	{
		if (_target != null)
			Snap();
	}

	void Snap()
	{
		_position = _target.position;
		transform.position = _position;
		transform.rotation = _target.rotation;
	}

	void LateUpdate()
	{
		if (_target == null)
			return;
		bool sonic = CameraType == ECameraType.SonicFollow;
		Vector3 goal = _target.position;
		// Sonic follow moves the goal back along the target's forward by SonicDistance per speed
		// level: at level 2 with the default distance, 3 units back.
		if (sonic)
			goal -= _target.forward * (SonicDistance * SpeedLevel);
		// The factor is deltaTime times damping, clamped to 1 so a long frame lands on the goal;
		// at 60 fps with Damping 5, each frame covers about 8% of the gap.
		float t = Mathf.Clamp01(Time.deltaTime * (sonic ? SonicDamping : Damping));
		_position = Vector3.Lerp(_position, goal, t);
		transform.rotation = Quaternion.Slerp(transform.rotation, _target.rotation, t);

		Vector3 shake = Vector3.zero;
		if (_shakeTime > 0)
		{
			_shakeTime -= Time.deltaTime;
			// The shake fades linearly: halfway through a damage shake the offset is at most 0.15
			// on x and y.
			float amount = _shakeAmount * _shakeTime / _shakeDuration;
			shake = new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0);
		}
		transform.position = _position + shake;
	}
}
