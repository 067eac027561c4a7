using System;
using System.Collections.Generic;
using UnityEngine;

// An enemy's life cycle: spawn (enabled), hit reactions, the knock-down flight and the coins it drops, release (disabled).
public class StairDismount : MonoBehaviour
{
	public event Action OnSpawnEvent;
	public event Action OnReleaseEvent;
	public event Action OnHitEvent;

	public GameObject CoinPrefab;
	public float CoinFlyTime = 0.5f;
	public float CoinDelay = 0.05f;
	public float MageThrowDelay = 1f;
	public bool IsKnocked;

	Vector3 _spawnPosition;
	Quaternion _spawnRotation;
	Vector3 _velocity;
	Vector3 _angularVelocity;
	float _groundY;
	List<GameObject> _coins = new List<GameObject>();
	Vector3 _coinStart;
	float _coinTimer;
	int _collected;

	void Awake()
	{
		_spawnPosition = transform.localPosition;
		_spawnRotation = transform.localRotation;
	}

	void OnEnable()
	{
		if (OnSpawnEvent != null)
			OnSpawnEvent();
		MageController mage = GetComponent<MageController>();
		if (mage != null)
			mage.Invoke("Throw", MageThrowDelay);
	}

	void OnDisable()
	{
		foreach (GameObject coin in _coins)
			Destroy(coin);
		_coins.Clear();
		if (IsKnocked)
		{
			IsKnocked = false;
			transform.localPosition = _spawnPosition;
			transform.localRotation = _spawnRotation;
		}
		if (OnReleaseEvent != null)
			OnReleaseEvent();
	}

	public void PlayHit()
	{
		Animation anim = GetComponentInChildren<Animation>();
		if (anim != null)
			anim.Play("Hit");
	}

	// The lethal hit: the enemy is thrown along velocity (plus force upwards) and lies where it lands.
	public void OnHit(float force, Vector3 velocity, Vector3 angularVelocity, bool player)
	{
		IsKnocked = true;
		_groundY = transform.position.y;
		_velocity = velocity + Vector3.up * force;
		_angularVelocity = angularVelocity;
		if (OnHitEvent != null)
			OnHitEvent();
	}

	// The coins fly one after another to the player and are collected on arrival.
	public void DropCoins(Vector3 position, int count)
	{
		if (_coins.Count == 0)
		{
			_coinStart = position;
			_coinTimer = 0;
			_collected = 0;
		}
		for (int i = 0; i < count; i++)
			_coins.Add(Instantiate(CoinPrefab, position, Quaternion.identity) as GameObject);
	}

	void Update()
	{
		if (IsKnocked && _velocity != Vector3.zero)
		{
			_velocity += Physics.gravity * Time.deltaTime;
			Vector3 position = transform.position + _velocity * Time.deltaTime;
			if (position.y <= _groundY && _velocity.y < 0)
			{
				position.y = _groundY;
				_velocity = Vector3.zero;
			}
			transform.position = position;
			if (_angularVelocity != Vector3.zero)
				transform.rotation = Quaternion.AngleAxis(_angularVelocity.magnitude * 57.3f * Time.deltaTime, _angularVelocity.normalized) * transform.rotation;
		}

		if (_coins.Count == 0)
			return;
		_coinTimer += Time.deltaTime;
		Vector3 target = PlayerMove.Instance.transform.position;
		for (int i = 0; i < _coins.Count; i++)
			_coins[i].transform.position = Vector3.Lerp(_coinStart, target, Mathf.Clamp01((_coinTimer - (_collected + i) * CoinDelay) / CoinFlyTime));
		while (_coins.Count > 0 && _coinTimer - _collected * CoinDelay >= CoinFlyTime)
		{
			Destroy(_coins[0]);
			_coins.RemoveAt(0);
			_collected++;
			NGuiHud.AddCoin();
			Audio.Instance.PlayCoin();
		}
	}
}
