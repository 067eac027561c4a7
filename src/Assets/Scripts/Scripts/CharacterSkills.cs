/*
 * Runs one selectable timed ability for the player character, switched on and off through Use. Use
 * calls the matching On* handler with the opposite of IsUsingSkill, then flips IsUsingSkill. For
 * every skill except DoubleJump, it also schedules a second Use after the skill's duration, so
 * that delayed call turns the skill back off. Each handler writes the static CharacterState and
 * drives the MecanimController or PlayerMove that Start fetches from the same GameObject.
 */
using UnityEngine;

public class CharacterSkills : MonoBehaviour
{
	public enum ECharacterSkills
	{
		None,
		Immortal,
		BulletTime,
		DoubleJump,
		JetPack,
		CoinBurst,
		berserk
	}

	/// <summary>
	/// Static, so one value is shared by every instance; each handler sets it on enable and puts it
	/// back to None on disable.
	/// </summary>
	public static CharacterSkills.ECharacterSkills CharacterState;

	public GameObject PlayerMagnet;

	public ParticleSystem JetWingsStartEffect;

	public bool IsUsingSkill;

	private MecanimController _animator;

	private PlayerMove _movement;

	/// <summary>
	/// Stays CoinBurst until SetSkill replaces it.
	/// </summary>
	private CharacterSkills.ECharacterSkills choosenSkill = CharacterSkills.ECharacterSkills.CoinBurst;

	public float TimeBulletTime = 1f;

	public float TimeCoinBurst = 3f;

	public float TimeImmortal = 5f;

	public float TimeJetPack = 5f;

	private void Start()
	{
		this._animator = base.GetComponent<MecanimController>();
		this._movement = base.GetComponent<PlayerMove>();
	}

	private void Update()
	{
	}

	/// <summary>
	/// Example: with Immortal chosen and TimeImmortal 5, a call while idle enables immortality and
	/// schedules Use in 5 seconds; that later call disables it, flips the flag back and cancels any
	/// other pending Use. For None or berserk no case matches, yet the flag still toggles.
	/// </summary>
	public void Use()
	{
		switch (this.choosenSkill)
		{
		case CharacterSkills.ECharacterSkills.BulletTime:
			this.OnBulletTime(!this.IsUsingSkill);
			if (!this.IsUsingSkill)
			{
				base.Invoke("Use", this.TimeBulletTime);
			}
			break;
		case CharacterSkills.ECharacterSkills.CoinBurst:
			this.OnCoinBurst(!this.IsUsingSkill);
			if (!this.IsUsingSkill)
			{
				base.Invoke("Use", this.TimeCoinBurst);
			}
			break;
		case CharacterSkills.ECharacterSkills.DoubleJump:
			this.OnDoubleJump(!this.IsUsingSkill);
			break;
		case CharacterSkills.ECharacterSkills.Immortal:
			this.OnImmortal(!this.IsUsingSkill);
			if (!this.IsUsingSkill)
			{
				base.Invoke("Use", this.TimeImmortal);
			}
			break;
		case CharacterSkills.ECharacterSkills.JetPack:
			this.OnJetPack(!this.IsUsingSkill);
			if (!this.IsUsingSkill)
			{
				base.Invoke("Use", this.TimeJetPack);
			}
			break;
		}
		this.IsUsingSkill = !this.IsUsingSkill;
		if (this.IsUsingSkill)
		{
			NGuiHud.Instance.SkillGlow.Reset();
		}
		else
		{
			base.CancelInvoke("Use");
		}
	}

	public void SetSkill(CharacterSkills.ECharacterSkills skill)
	{
		this.choosenSkill = skill;
	}

	private void OnBulletTime(bool enable)
	{
		if (enable)
		{
			CharacterSkills.CharacterState = CharacterSkills.ECharacterSkills.BulletTime;
			// Slows the character's animation to a tenth of normal speed; the disable branch
			// restores 1.
			this._animator.SetAnimationSpeed(0.1f);
		}
		else
		{
			CharacterSkills.CharacterState = CharacterSkills.ECharacterSkills.None;
			this._animator.SetAnimationSpeed(1f);
		}
	}

	private void OnCoinBurst(bool enable)
	{
		CharacterSkills.CharacterState = ((!enable) ? CharacterSkills.ECharacterSkills.None : CharacterSkills.ECharacterSkills.CoinBurst);
		this._movement.SetMaxBoost(enable);
		this.PlayerMagnet.SetActive(enable);
		CharacterManager.Instance.SetJetWings(enable);
		if (enable)
		{
			this.JetWingsStartEffect.Play();
			// Colliders go off for the burst; cancelling a pending SetCollidersOn keeps an earlier
			// burst's delayed re-enable from switching them on mid-burst.
			this._movement.SetColliders(!enable);
			base.CancelInvoke("SetCollidersOn");
		}
		else
		{
			// Colliders come back one second after the burst ends, not at once.
			base.Invoke("SetCollidersOn", 1f);
		}
	}

	private void SetCollidersOn()
	{
		this._movement.SetColliders(true);
	}

	private void OnDoubleJump(bool enable)
	{
		CharacterSkills.CharacterState = ((!enable) ? CharacterSkills.ECharacterSkills.None : CharacterSkills.ECharacterSkills.DoubleJump);
	}

	private void OnImmortal(bool enable)
	{
		CharacterSkills.CharacterState = ((!enable) ? CharacterSkills.ECharacterSkills.None : CharacterSkills.ECharacterSkills.Immortal);
		if (enable)
			CharacterManager.Instance.AddPowerUp(CollectableManager.PowerUpType.Immortality);
	}

	private void OnJetPack(bool enable)
	{
		CharacterSkills.CharacterState = ((!enable) ? CharacterSkills.ECharacterSkills.None : CharacterSkills.ECharacterSkills.JetPack);
		this._movement.UseJetPack(enable);
	}
}
