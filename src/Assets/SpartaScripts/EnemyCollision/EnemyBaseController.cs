/*
 * Gives an enemy hit points shown as heart objects and applies damage from the player or from
 * other enemies colliding into it. Awake hooks OnRelease, OnSpawn and OnHit to the StairDismount
 * events so subclasses can override them. Once hit points reach zero, SetDamage hands the kill to
 * the dismount, drops coins for player kills and awards points.
 */
using UnityEngine;

[RequireComponent(typeof(StairDismount))]
public class EnemyBaseController : MonoBehaviour
{
	public GameObject[] HeratsObjects;

	private GameObject HeartsPanel;

	protected StairDismount dismount;

	public int MaxHP = 1;

	private int _hitPoints = 1;

	public int HitPoints
	{
		get
		{
			return this._hitPoints;
		}
	}

	protected virtual void Awake()
	{
		this.dismount = base.GetComponent<StairDismount>();
		this.dismount.OnReleaseEvent += this.OnRelease;
		this.dismount.OnSpawnEvent += this.OnSpawn;
		this.dismount.OnHitEvent += this.OnHit;
		// MaxHP follows the heart count, at least 1, overriding the inspector value; the hearts
		// panel is the first heart's grandparent and starts hidden.
		this.MaxHP = ((this.HeratsObjects.Length <= 0) ? 1 : this.HeratsObjects.Length);
		this._hitPoints = this.MaxHP;
		if (this.HeratsObjects.Length > 0)
		{
			this.HeartsPanel = this.HeratsObjects[0].transform.parent.parent.gameObject;
			this.HeartsPanel.SetActive(false);
		}
	}

	protected virtual void Update()
	{
	}

	public virtual void OnRelease()
	{
		this._hitPoints = this.MaxHP;
		if (this.HeratsObjects.Length > 0)
		{
			this.HeartsPanel.SetActive(false);
			for (int i = 0; i < this.MaxHP; i++)
			{
				this.HeratsObjects[i].SetActive(true);
			}
		}
	}

	public virtual void OnSpawn()
	{
	}

	public virtual void OnHit()
	{
	}

	private void OnCollisionEnter(Collision other)
	{
		if (this._hitPoints > 0 && other.transform.root.gameObject.tag == "Enemy")
		{
			// Only an impact faster than 2.5 times the player's speed does damage, e.g. above 25
			// at speed 10, and it deals the other enemy's MaxHP; slower bumps only play a hit.
			if (other.relativeVelocity.magnitude > PlayerMove.Instance.speed * 2.5f)
			{
				if (other.transform.root.gameObject.tag == "Enemy")
				{
					this.SetDamage(other.transform.root.gameObject.GetComponent<EnemyBaseController>().MaxHP, 4f, other.relativeVelocity, other.rigidbody.angularVelocity, false);
				}
			}
			else
			{
				Audio.Instance.SkeletonHit.Play();
				this.dismount.PlayHit();
			}
		}
	}

	public void SetDamage(int damage, float force, Vector3 velocity, Vector3 angularVelocity, bool player = true)
	{
		this._hitPoints = Mathf.Max(this._hitPoints - damage, 0);
		if (this._hitPoints == 0)
		{
			this.dismount.OnHit(force, velocity, angularVelocity, player);
			if (player)
			{
				// Example: MaxHP 4 gives 2 plus a value modulo 2, so 2 or 3 coins, and a coin flip
				// can add one; for MaxHP 1, MaxHP / 2 is 0, so the modulus is clamped to 1.
				int coins = 2 + WorldManager.Random.Next() % Mathf.Max(this.MaxHP / 2, 1);
				if (WorldManager.Random.NextDouble() < 0.5)
				{
					coins++;
				}
				this.dismount.DropCoins(base.transform.position, coins);
			}
			NGuiHud.Instance.AddBonusPoints(this.MaxHP * 5);
			ScoreScript.Instance.OnAchivment(GAchievement.EAchivmentType.BonusLevel, true, 1);
			if (this.MaxHP == 8)
			{
				ScoreScript.Instance.OnAchivment(GAchievement.EAchivmentType.FacebookPost, true, 1);
			}
			if (!player)
			{
				Audio.Instance.SkeletonPowerHit.Play();
			}
		}
		else
		{
			Audio.Instance.SkeletonDeathAudio.Play();
			this.dismount.PlayHit();
		}
		this.UpdateHearts();
	}

	private void UpdateHearts()
	{
		if (this.HeratsObjects.Length > 0)
		{
			if (this._hitPoints > 0)
			{
				this.HeartsPanel.SetActive(true);
				// Hearts are hidden from the front: MaxHP 3 with 1 hit point left hides hearts 0
				// and 1.
				for (int i = 0; i < this.MaxHP - this._hitPoints; i++)
				{
					this.HeratsObjects[i].SetActive(false);
				}
			}
			else
			{
				this.HeartsPanel.SetActive(false);
			}
		}
	}
}
