/*
 * Start falls back to CharacterManager's WeaponStats unless SetMainWeaponStats already ran. Every
 * attack reads the enemy list that TargetDetector rebuilds each frame, nearest first. ThrowAxe
 * spends one round per throw, is throttled by a cooldown that Update counts down, and damages only
 * the nearest living target; an empty clip hands the reload to CharacterManager, and ReloadWeapon
 * refills it after a timed Invoke. Rockets and grenades draw on the UserData counts and mirror
 * them to the HUD, and a grenade is launched from LateUpdate when the animator's Throw flag is
 * seen. Update also compares the current targets with _seen to count enemies passed alive.
 */
using System.Collections.Generic;
using UnityEngine;

// The player's weapons: the main weapon (axe throws with ammo and reload), grenades and rockets.
// Hits go to the enemies found by TargetDetector; kills and passed enemies are counted with GameManager.AddPoint.
public class PlayerAttack : MonoBehaviour
{
	public int MaxGranadeCount = 5;
	public int MaxRocketsCount = 5;
	public float AttackTime = 1f;
	public float ReloadDuration = 2f;
	public float HitForce = 8f;
	// A knocked enemy is thrown ahead at this many times the player's speed: over 2.5, it knocks down the enemy it hits.
	public float ThrowFactor = 3f;
	public float ContactRange = 2f;
	public float GrenadeDistance = 12f;
	public float GrenadeRadius = 6f;
	public int GrenadeDamage = 8;
	public int RocketDamage = 8;
	public ExplosionController Explosion;
	public int Ammo;
	public bool IsReloading;

	/// <summary>
	/// Null until Start or SetMainWeaponStats runs, and ThrowAxe and ReloadWeapon read it, so one
	/// of those must come first.
	/// </summary>
	WeaponStats _stats;
	float _cooldown;
	bool _left;
	bool _doubleDamage;
	bool _immune;
	bool _energyField;
	/// <summary>
	/// Enemies that were in TargetDetector's list in earlier frames, kept so Update can notice when
	/// one leaves it.
	/// </summary>
	List<EnemyBaseController> _seen = new List<EnemyBaseController>();

	MecanimController Mecanim
	{
		get { return CharacterManager.Instance.GetComponent<MecanimController>(); }
	}

	void Start()
	{
		// A SetMainWeaponStats call made before Start wins over the character's default stats.
		if (_stats == null)
			SetMainWeaponStats(CharacterManager.Instance.WeaponStats);
	}

	public void SetMainWeaponStats(WeaponStats stats)
	{
		_stats = stats;
		Ammo = stats.MaxAmmo;
		IsReloading = false;
		// Ammo is already full, so a reload begun with the previous weapon is cancelled rather
		// than finishing after the switch.
		CancelInvoke("EndReload");
	}

	public void SetDoubleDamage(bool enable)
	{
		_doubleDamage = enable;
	}

	public void SetEnergyField(bool enable)
	{
		_energyField = enable;
	}

	public void SetImmune(bool enable)
	{
		_immune = enable;
	}

	public void ThrowAxe()
	{
		if (CharacterManager.Instance.IsDead || IsReloading || _cooldown > 0)
			return;
		// With an empty clip the press does not throw; it only asks the character to reload.
		if (Ammo <= 0)
		{
			CharacterManager.Instance.ReloadMainWeapon();
			return;
		}
		Ammo--;
		// The cooldown shrinks as weapon Speed grows: AttackTime 1 with Speed 2 gives 0.5 s
		// between throws.
		_cooldown = AttackTime / _stats.Speed;
		if (_left)
			Mecanim.PlayLeft();
		else
			Mecanim.PlayRight();
		// Throws alternate between the left and right animation.
		_left = !_left;
		Audio.Instance.PlayShoot(_cooldown);

		EnemyBaseController target = Nearest();
		if (target != null)
		{
			// Double damage and a critical each double the hit, so both together give four times:
			// Damage 3 becomes 12.
			int damage = _doubleDamage ? _stats.Damage * 2 : _stats.Damage;
			bool critical = Random.value < _stats.CritChance;
			if (critical)
				damage *= 2;
			(critical ? Audio.Instance.AxePowerHitAudio : Audio.Instance.AxeHitAudio).Play();
			Hit(target, damage);
		}
		// The reload starts right after the last round is thrown, not on the next press.
		if (Ammo == 0)
			CharacterManager.Instance.ReloadMainWeapon();
	}

	public void ReloadWeapon()
	{
		// Ignored while a reload is already running or when the clip is full.
		if (IsReloading || Ammo >= _stats.MaxAmmo)
			return;
		IsReloading = true;
		Audio.Instance.ReloadingAudio.Play();
		// A higher ReloadTime gives a faster reload: ReloadDuration 2 with ReloadTime 4 refills
		// after 0.5 s.
		Invoke("EndReload", ReloadDuration / _stats.ReloadTime);
	}

	void EndReload()
	{
		IsReloading = false;
		Ammo = _stats.MaxAmmo;
		Audio.Instance.ReloadDoneAudio.Play();
	}

	public void ThrowRockets()
	{
		if (CharacterManager.Instance.IsDead || UserData.RocketsCount <= 0)
			return;
		// The rocket is spent and its launch sound plays even when no target is in range.
		UserData.RocketsCount--;
		NGuiHud.Instance.RocketsCount = UserData.RocketsCount;
		Audio.Instance.RocketStartAduio.Play();
		// Every current target is hit, not only those near the blast, and the effect is placed at
		// the first target, which is the nearest.
		List<EnemyBaseController> targets = new List<EnemyBaseController>(TargetDetector.Instance.Targets);
		if (targets.Count == 0)
			return;
		Explode(targets[0].transform.position);
		Audio.Instance.RocketExplosionAduio.Play();
		foreach (EnemyBaseController enemy in targets)
			Hit(enemy, RocketDamage);
	}

	// The grenade leaves the hand when the throw animation (started by CharacterManager.UseSpecialWeapon) begins.
	void ThrowGrenade()
	{
		UserData.GrenadesCount--;
		NGuiHud.Instance.GrenadesCount = UserData.GrenadesCount;
		EnemyBaseController target = Nearest();
		Transform player = PlayerMove.Instance.transform;
		// Without a target, the grenade lands GrenadeDistance ahead of the player.
		Vector3 point = target != null ? target.transform.position : player.position + player.forward * GrenadeDistance;
		Explode(point);
		Audio.Instance.GrenadeExplosionAudio.Play();
		foreach (EnemyBaseController enemy in new List<EnemyBaseController>(TargetDetector.Instance.Targets))
		{
			// Only enemies in TargetDetector's list and within GrenadeRadius of the point are hit.
			if ((enemy.transform.position - point).magnitude <= GrenadeRadius)
				Hit(enemy, GrenadeDamage);
		}
	}

	void Explode(Vector3 point)
	{
		Explosion.transform.position = point;
		Explosion.Play();
	}

	/// <summary>
	/// Targets are sorted nearest first, so the first living one is the nearest living one. Returns
	/// null when none is alive.
	/// </summary>
	EnemyBaseController Nearest()
	{
		foreach (EnemyBaseController enemy in TargetDetector.Instance.Targets)
		{
			if (enemy.HitPoints > 0)
				return enemy;
		}
		return null;
	}

	void Hit(EnemyBaseController enemy, int damage)
	{
		// Enemies that are already dead are skipped, so each kill is counted once.
		if (enemy.HitPoints <= 0)
			return;
		Vector3 direction = (enemy.transform.position - transform.position).normalized;
		// The knock velocity points away from the player at speed times ThrowFactor: speed 10 and
		// factor 3 give 30 units per second.
		enemy.SetDamage(damage, HitForce, direction * PlayerMove.Instance.speed * ThrowFactor, transform.right * HitForce, true);
		// A kill scores AddPoint(true) and drops the enemy from _seen, so Update cannot count it
		// again as passed.
		if (enemy.HitPoints == 0)
		{
			_seen.Remove(enemy);
			GameManager.Instance.AddPoint(true);
		}
	}

	void Update()
	{
		if (_cooldown > 0)
			_cooldown -= Time.deltaTime;

		List<EnemyBaseController> targets = TargetDetector.Instance.Targets;
		Transform player = PlayerMove.Instance.transform;
		// The loop runs backwards so that RemoveAt leaves the indices still to be visited
		// unchanged.
		for (int i = _seen.Count - 1; i >= 0; i--)
		{
			EnemyBaseController enemy = _seen[i];
			if (targets.Contains(enemy))
				continue;
			_seen.RemoveAt(i);
			// An enemy that left the list while alive and behind the player (negative dot with
			// forward) counts as passed. Destroyed enemies compare equal to null under Unity's
			// rules and score nothing.
			if (enemy != null && enemy.HitPoints > 0 && Vector3.Dot(enemy.transform.position - player.position, player.forward) < 0)
				GameManager.Instance.AddPoint(false);
		}
		foreach (EnemyBaseController enemy in targets.ToArray())
		{
			if (!_seen.Contains(enemy))
				_seen.Add(enemy);
			// With immunity or the energy field on, each target within ContactRange takes damage
			// equal to its HitPoints.
			if ((_immune || _energyField) && (enemy.transform.position - player.position).magnitude <= ContactRange)
				Hit(enemy, enemy.HitPoints);
		}
	}

	void LateUpdate()
	{
		// Clearing the flag makes each time it is set throw at most one grenade. With no grenades
		// left, the flag is still cleared.
		Animator animator = CharacterManager.Instance.GetComponentInChildren<Animator>();
		if (animator != null && animator.GetBool("Throw"))
		{
			animator.SetBool("Throw", false);
			if (UserData.GrenadesCount > 0)
				ThrowGrenade();
		}
	}
}
