/*
 * Wraps the character's child Animator, running menu idle logic until StopIdle and in-game logic
 * after it. Public Play and Set methods raise Animator bool parameters, and UpdateGameAnimator
 * clears each one once the animator reaches, or starts moving to, the matching state, so each
 * request fires a single transition. The menu path schedules a random idle variation a few seconds
 * after the character settles into a MainIdle state. OnRollEnd is raised from a transition out of
 * a Roll state, at most once between PlayRoll calls.
 */
using System;
using UnityEngine;

public class MecanimController : MonoBehaviour
{
	public delegate void AnimationEventDelegate();

	public RuntimeAnimatorController Controller;

	public float jumpType;

	public bool IsOnAlternateSurface;

	public bool IsAttackZone;

	public bool IsThrowing;

	private Animator _animator;

	private AnimatorStateInfo _state;

	private AnimatorStateInfo _nextState;

	private AnimatorStateInfo _prevState;

	private bool _isIdle;

	/// <summary>
	/// Set while a StartIdleAnimation call is pending, so UpdateMenuAnimator schedules only one.
	/// </summary>
	private bool _waitingForIdleAnimation;

	private int _hashTagStateJump = Animator.StringToHash("Jump");

	private int _hashTagStateHit = Animator.StringToHash("Hit");

	private int _hashTagStateRoll = Animator.StringToHash("Roll");

	private Vector3 _positionDampVelocity = Vector3.zero;

	private bool _isAnimatorRoll;

	private bool _isRollFinished;

	/// <summary>
	/// Set by SetJump when a jump is requested during a Jump state; the next transition raises Jump
	/// again.
	/// </summary>
	private bool _doDoubleJump;

	public float speedFactor = 0.05f;

	private float currentSpeed;

	public event MecanimController.AnimationEventDelegate OnRollEnd;

	private bool IsAnimatorRoll
	{
		get
		{
			return this._isAnimatorRoll;
		}
		set
		{
			// The setter keeps the field and the Roll parameter in step, since the roll-end check
			// reads the field.
			this._animator.SetBool("Roll", value);
			this._isAnimatorRoll = value;
		}
	}

	private void Start()
	{
		this._animator = base.GetComponentInChildren<Animator>();
		this._isIdle = true;
	}

	public void SetAnimationSpeed(float speed)
	{
		// CharacterSkills calls this for bullet time, passing 0.1 and later 1.
		this._animator.speed = speed;
	}

	private void Update()
	{
		// The reference is fetched again whenever it is null.
		if (this._animator == null)
		{
			this._animator = base.GetComponentInChildren<Animator>();
		}
		if (this._isIdle)
		{
			this.UpdateMenuAnimator();
		}
		else
		{
			this.UpdateGameAnimator();
		}
	}

	private void StartIdleAnimation()
	{
		int value = WorldManager.Random.Next() % 3;
		this._animator.SetInteger("IdleAnimation", value);
	}

	public void OnCharacterSwitch()
	{
		base.CancelInvoke("StartIdleAnimation");
		this._waitingForIdleAnimation = false;
	}

	private void ShakeCamera()
	{
		SmoothFollow follow = Camera.main.GetComponent<SmoothFollow>();
		if (follow != null)
		{
			follow.ShakeCamera(SmoothFollow.EShakeType.Deadth);
		}
	}

	private void UpdateMenuAnimator()
	{
		if (!this._animator.IsInTransition(0))
		{
			this._state = this._animator.GetCurrentAnimatorStateInfo(0);
			if (this._state.IsTag("MainIdle") && !this._waitingForIdleAnimation)
			{
				// The delay is 2 plus the random value modulo 6; a draw of 17 gives 17 % 6 = 5 and
				// a 7-second wait.
				int delay = 2 + WorldManager.Random.Next() % 6;
				base.Invoke("StartIdleAnimation", delay);
				this._waitingForIdleAnimation = true;
			}
		}
		else
		{
			this._nextState = this._animator.GetNextAnimatorStateInfo(0);
			if (this._nextState.IsTag("MainIdle"))
			{
				// -1 stops the variation from replaying when the animator returns to MainIdle.
				this._animator.SetInteger("IdleAnimation", -1);
			}
			this._waitingForIdleAnimation = false;
		}
	}

	private void UpdateGameAnimator()
	{
		if (!this._animator.IsInTransition(0))
		{
			this._state = this._animator.GetCurrentAnimatorStateInfo(0);
			// Once the animator has settled in a Jump, Hit or Roll state, its trigger bool is
			// cleared so the state does not restart.
			if (this._state.IsTag("Jump"))
			{
				this._animator.SetBool("Jump", false);
			}
			else if (this._state.IsTag("Hit"))
			{
				this._animator.SetBool("Hit", false);
			}
			else if (this._state.IsTag("Roll"))
			{
				this.IsAnimatorRoll = false;
			}
		}
		else
		{
			this._nextState = this._animator.GetNextAnimatorStateInfo(0);
			if (this._nextState.IsName("Base Layer.Death"))
			{
				this._animator.SetBool("Death", false);
			}
			else if (this._nextState.IsName("Base Layer.JetPack"))
			{
				// JetPack acts as a one-shot trigger, while JetPackState stays true until
				// SetJetpack(false).
				this._animator.SetBool("JetPack", false);
				this._animator.SetBool("JetPackState", true);
			}
			else if (this._nextState.IsName("Base Layer.AttackLeft"))
			{
				this._animator.SetBool("Left", false);
			}
			else if (this._nextState.IsName("Base Layer.AttackRight"))
			{
				this._animator.SetBool("Right", false);
			}
			else if (this._nextState.IsName("Base Layer.Run"))
			{
				this._animator.SetBool("Run", false);
			}
			if (this._nextState.IsName("Base Layer.Throw"))
			{
				this._animator.SetBool("Throw", false);
				// IsThrowing stops PlayThrow from queuing another throw while the transition into
				// Throw runs.
				this.IsThrowing = true;
			}
			else if (this.IsThrowing)
			{
				this.IsThrowing = false;
			}
			if (this._doDoubleJump)
			{
				this._doDoubleJump = false;
				this._animator.SetBool("Jump", true);
			}
			// Fires after the roll parameter clears and the animator moves toward a non-Roll
			// state; PlayRoll re-arms it by clearing _isRollFinished.
			if (!this._nextState.IsTag("Roll") && !this._isRollFinished && !this.IsAnimatorRoll)
			{
				this.OnRollEnd();
				this._isRollFinished = true;
			}
		}
	}

	private void ClearParams()
	{
		// Cleared before each new action so a stale Roll, Left, Right or Death request cannot
		// override it.
		this.IsAnimatorRoll = false;
		this._animator.SetBool("Left", false);
		this._animator.SetBool("Right", false);
		this._animator.SetBool("Death", false);
	}

	public void StopIdle()
	{
		this._animator = base.GetComponentInChildren<Animator>();
		this._animator.SetBool("Idle", false);
		this._isIdle = false;
		base.CancelInvoke("StartIdleAnimation");
	}

	public void SetAttackZone(bool enable)
	{
		this.IsAttackZone = enable;
		this._animator.SetBool("AttackZone", enable);
	}

	public void SpeedUp(float ratio)
	{
		this._animator.SetFloat("Speed", ratio);
	}

	private void SetJump()
	{
		this.ClearParams();
		this._animator.SetFloat("JumpType", this.jumpType);
		this._animator.SetBool("Jump", true);
		if (!this._animator.IsInTransition(0))
		{
			this._state = this._animator.GetCurrentAnimatorStateInfo(0);
			if (this._state.IsTag("Jump"))
			{
				this._doDoubleJump = true;
			}
		}
	}

	public void PlayJump()
	{
		// Draws below 0.333 pick blend 0, below 0.666 pick 0.5, and anything higher picks 1; a
		// draw of 0.5 gives 0.5.
		float roll = (float)WorldManager.Random.NextDouble();
		if (roll < 0.333f)
		{
			this.jumpType = 0f;
		}
		else if (roll < 0.666f)
		{
			this.jumpType = 0.5f;
		}
		else
		{
			this.jumpType = 1f;
		}
		this.SetJump();
	}

	public void PlaySalto()
	{
		this.jumpType = 1f;
		this.SetJump();
	}

	public void PlayRoll()
	{
		this.ClearParams();
		this._isRollFinished = false;
		this.IsAnimatorRoll = true;
	}

	public void StopRoll()
	{
	}

	public void PlayLeft()
	{
		this.ClearParams();
		this._animator.SetBool("Left", true);
	}

	public void PlayRight()
	{
		this.ClearParams();
		this._animator.SetBool("Right", true);
	}

	public void PlayRun()
	{
		this.ClearParams();
	}

	public void PlayThrow()
	{
		if (!this.IsThrowing)
		{
			this._animator.SetBool("Throw", true);
		}
	}

	public void Revive()
	{
		this.currentSpeed = 0f;
		this._animator.SetFloat("Speed", this.currentSpeed);
		// Run is cleared again when the transition into Run begins.
		this._animator.SetBool("Run", true);
	}

	public void PlayHit()
	{
		this._animator.SetBool("Hit", true);
	}

	public void PlayDeath()
	{
		this._animator.SetBool("Roll", false);
		this._animator.SetBool("Jump", false);
		this._animator.SetBool("Run", false);
		this._animator.SetBool("Death", true);
		this._animator.SetBool("Hit", false);
	}

	public void PlayFly(bool enable)
	{
		this._animator.SetBool("Fly", enable);
	}

	public void SetJetpack(bool enable)
	{
		this.ClearParams();
		if (enable)
		{
			this._animator.SetBool("JetPack", true);
		}
		else
		{
			this._animator.SetBool("JetPackState", false);
		}
	}

	public void PauseAnimator(bool paused)
	{
		// Pausing disables the Animator component itself.
		this._animator.enabled = !paused;
	}
}
