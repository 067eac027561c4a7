/*
 * Each frame the list is rebuilt from every EnemyBaseController object. An enemy is kept if it is
 * alive, active, ahead within Range and within Width of the player's forward line, and the list is
 * sorted by distance along forward. Outside Run, or when the player is dead, the list stays empty.
 */
using System.Collections.Generic;
using UnityEngine;

// Keeps the living enemies in front of the player (nearest first) and drives the attack-zone animation.
public class TargetDetector : SingletonBehaviour<TargetDetector>
{
	public float Range = 30f;
	public float Width = 5f;
	public List<EnemyBaseController> Targets = new List<EnemyBaseController>();

	bool _attackZone;

	void Update()
	{
		Targets.Clear();
		if (GameManager.Instance.State == GameManager.EGameState.Run && !CharacterManager.Instance.IsDead)
		{
			Transform player = PlayerMove.Instance.transform;
			foreach (EnemyBaseController enemy in FindObjectsOfType(typeof(EnemyBaseController)))
			{
				Vector3 delta = enemy.transform.position - player.position;
				float ahead = Vector3.Dot(delta, player.forward);
				// Width is the sideways distance from the forward line: an enemy 10 ahead and 3 to
				// the side is kept with Width 5.
				if (enemy.HitPoints > 0 && enemy.gameObject.activeInHierarchy && ahead >= 0 && ahead <= Range
					&& (delta - player.forward * ahead).magnitude <= Width)
					Targets.Add(enemy);
			}
			Targets.Sort((a, b) => Vector3.Dot(a.transform.position - player.position, player.forward)
				.CompareTo(Vector3.Dot(b.transform.position - player.position, player.forward)));
		}
		SetAttackZone(Targets.Count > 0);
	}

	public void OnDetecorEnd()
	{
		Targets.Clear();
		SetAttackZone(false);
	}

	void SetAttackZone(bool enable)
	{
		// Only changes are passed on to the animator.
		if (enable == _attackZone)
			return;
		_attackZone = enable;
		CharacterManager.Instance.GetComponent<MecanimController>().SetAttackZone(enable);
	}
}
