using System;
using System.Collections.Generic;
using UnityEngine;

// An enemy's life cycle: spawn (enabled), hit reactions, the knock-down flight and the coins it drops, release (disabled).
// The knocked enemy flies free of its segment (a root, so other enemies know it by its tag) on its rigidbody's velocity.
public class StairDismount : MonoBehaviour
{
	public event Action OnSpawnEvent;
	public event Action OnReleaseEvent;
	public event Action OnHitEvent;

	public GameObject CoinPrefab;
	public float CoinFlyTime = 0.5f;
	public float CoinDelay = 0.05f;
	public bool IsKnocked;

	Vector3 _spawnPosition;
	Quaternion _spawnRotation;
	Transform _parent;
	bool _flying;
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
	}

	void OnDisable()
	{
		foreach (GameObject coin in _coins)
			Destroy(coin);
		_coins.Clear();
		if (IsKnocked)
		{
			IsKnocked = false;
			Land();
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
		_flying = true;
		_groundY = transform.position.y;
		_parent = transform.parent;
		transform.parent = null;
		rigidbody.velocity = velocity + Vector3.up * force;
		rigidbody.angularVelocity = angularVelocity;
		if (OnHitEvent != null)
			OnHitEvent();
	}

	// Lies where it landed, back on its segment (released with it).
	void Land()
	{
		if (!_flying)
			return;
		_flying = false;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		transform.parent = _parent;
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
		if (_flying)
		{
			Rigidbody body = rigidbody;
			body.velocity += Physics.gravity * Time.deltaTime;
			Vector3 position = transform.position + body.velocity * Time.deltaTime;
			if (body.angularVelocity != Vector3.zero)
				transform.rotation = Quaternion.AngleAxis(body.angularVelocity.magnitude * 57.3f * Time.deltaTime, body.angularVelocity.normalized) * transform.rotation;
			bool landed = position.y <= _groundY && body.velocity.y < 0;
			if (landed)
				position.y = _groundY;
			transform.position = position;
			if (landed)
				Land();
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
