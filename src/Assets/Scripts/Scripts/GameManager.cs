/*
 * Drives a run: it starts the race from the menu, ramps the player's speed and the spread of
 * monster levels over time, and sequences the fade-out, level swap and fade-in for bonus-level
 * entry, bonus-level exit and respawn. Each transition fades the screen, waits in WaitForPrepare,
 * rebuilds the level in PrepareLevel, fades back in, and re-enables collision only in RunLevel
 * after the fade completes. Per-frame work in Update runs only in the Run state while the player
 * is alive, except the bonus-level countdown. When the object is destroyed it copies the race
 * results into UserData and the summary screen and saves them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain serializable data: a current speed and three boost factors, edited in the inspector
/// through GameManager.PlayerSpeedUp.
/// </summary>
[Serializable]
public class SpeedUp
{
	public float CurrentSpeed;

	public float[] BoostFactor = new float[]
	{
		0.1f,
		0.2f,
		0.5f
	};
}

public class GameManager : SingletonBehaviour<GameManager>
{
	public enum EGameState
	{
		MainMenu,
		Run
	}

	public GameObject BossCharacter;

	public static bool IsBonusLevel = false;

	private PlayerMove _playerMovment;

	private CharacterManager _playerManager;

	private WorldManager _world;

	public GameObject ShineParticlePrefab;

	public GameManager.EGameState State;

	public SpeedUp PlayerSpeedUp;

	public int PointMultiplier = 1;

	public int PointsForCoin = 100;

	public bool IsMaxSpeed;

	public int MaxSpeed = 17;

	public float AccelerateTime = 20f;

	public float BonusLevelTimePerLevel = 1.5f;

	public float BonusLevelBaseTime = 6f;

	public float BonusLevelTime = 10f;

	/// <summary>
	/// Counts down in Update while positive; PrepareLevel sets it to BonusLevelTime when a bonus
	/// level begins.
	/// </summary>
	private float _bonusLevelTimer;

	public float TotalRaceTime;

	private float NormalFarClipPlane;

	/// <summary>
	/// Per-level monster weights; index 0 is set to 1 in Awake and never changed here, while
	/// UpdateDifficulty rewrites indices 1 to 4 each frame from the race time.
	/// </summary>
	public float[] MonsterLevelProbability = new float[]
	{
		1f,
		0f,
		0f,
		0f,
		0f
	};

	/// <summary>
	/// Cumulative distribution built from MonsterLevelProbability; its entries rise to 1.
	/// </summary>
	public float[] MonsterNormalizedProbability = new float[]
	{
		1f,
		0f,
		0f,
		0f,
		0f
	};

	private float prevNormalSpeed;

	private Camera MenuCamera;

	private Camera HudCamera;

	public bool Tutorial;

	public bool DebugSpawn;

	private int _totalEnemies;

	private int _totalKills;

	/// <summary>
	/// Fixed per-second speed gain computed in Start, so the ramp from the last initial speed to
	/// MaxSpeed takes AccelerateTime seconds.
	/// </summary>
	private float _accelerationPerSecond;

	public static int timesDied;

	public static bool onPause;

	public int mod;

	public float totalProb;

	public bool IsBossBattle;

	private bool _damageZone;

	private void Awake()
	{
		TutorialController.IsDone = !this.Tutorial;
		GameManager.IsBonusLevel = false;
		// Example: base 6 and 1.5 per upgrade level give 6 + 1.5 * 2 = 9 seconds at upgrade level
		// 2.
		this.BonusLevelTime = this.BonusLevelBaseTime + this.BonusLevelTimePerLevel * UserData.upgradeLevel_bonusLevel;
		this.MenuCamera = GameObject.FindGameObjectWithTag("MenuCamera").GetComponent<Camera>();
		this.HudCamera = GameObject.FindGameObjectWithTag("HudCamera").GetComponent<Camera>();
		this.EnableMenu(true);
		// The inspector values are replaced so every run starts with only level-0 monsters.
		this.MonsterLevelProbability = new float[]
		{
			1f,
			0f,
			0f,
			0f,
			0f
		};
		this.MonsterNormalizedProbability = new float[]
		{
			1f,
			0f,
			0f,
			0f,
			0f
		};
	}

	private void Start()
	{
		UserData.firstTime = false;
		this._playerMovment = PlayerMove.Instance;
		this._playerManager = CharacterManager.Instance;
		this._world = WorldManager.Instance;
		// Saved so PrepareLevel can restore it after a bonus level widens the clip plane to 140.
		this.NormalFarClipPlane = Camera.main.farClipPlane;
		this.prevNormalSpeed = PlayerMove.Instance.speed;
		// Example: if the last initSpeed were 12, (17 - 12) / 20 = 0.25 units per second, reaching
		// 17 after 20 seconds of running.
		this._accelerationPerSecond = (this.MaxSpeed - this._playerMovment.initSpeed[this._playerMovment.initSpeed.Length - 1]) / this.AccelerateTime;
	}

	private void Update()
	{
		if (this.State == GameManager.EGameState.Run && !this._playerManager.IsDead)
		{
			this.UpdateDifficulty();
			this.UpdateSpeed();
		}
		// The countdown runs in any state and fires CloseBonusLevel once, on the frame it crosses
		// zero, because it only ticks while positive.
		if (this._bonusLevelTimer > 0f)
		{
			this._bonusLevelTimer -= Time.deltaTime;
			if (this._bonusLevelTimer <= 0f)
			{
				this._world.CloseBonusLevel();
			}
		}
		if (Input.GetKeyDown(KeyCode.P))
		{
			this.StartRun();
		}
	}

	private void OnDestroy()
	{
		// HUD counters are copied before being zeroed below; they are static, so without the reset
		// they would carry into the next run.
		UserData.Coins += NGuiHud.Coins;
		UserData.raceCoins = NGuiHud.Coins;
		UserData.racePoints = NGuiHud.Score;
		UserData.coinLevel = Mathf.Max(UserData.coinLevel, NGuiHud.CoinLevel);
		// Example: 1234.7 units and 3 kills give 1234 + 30 = 1264 experience.
		UserData.raceExperience = (int)this._playerMovment.TotalDistance + this._totalKills * 10;
		SummaryScreenMgr.RaceCoinLevel = NGuiHud.CoinLevel;
		NGuiHud.Score = 0;
		NGuiHud.Coins = 0;
		NGuiHud.CoinLevel = 0;
		UserData.Save();
		SummaryScreenMgr.Distance = (int)this._playerMovment.TotalDistance;
		SummaryScreenMgr.RaceTime = this.TotalRaceTime;
		SummaryScreenMgr.dataToSave = true;
		SummaryScreenMgr.Kills = this._totalKills;
		// Enemies counted by AddPoint but not killed are reported as passed.
		SummaryScreenMgr.Passed = this._totalEnemies - this._totalKills;
		Dictionary<string, string> flurryParams = new Dictionary<string, string>();
		flurryParams.Add("Coins", UserData.raceCoins.ToString());
		flurryParams.Add("Score", UserData.racePoints.ToString());
		flurryParams.Add("Time", this.TotalRaceTime.ToString());
		flurryParams.Add("Kills", this._totalKills.ToString());
		FlurryController.FlurryEndTimedEvent("Menu Play Time", flurryParams);
	}

	private void UpdateSpeed()
	{
		if (!this.IsMaxSpeed)
		{
			// Speed climbs linearly until it exceeds MaxSpeed, then is clamped, and IsMaxSpeed
			// latches, stopping further updates.
			this._playerMovment.speed += this._accelerationPerSecond * Time.deltaTime;
			if (this._playerMovment.speed > this.MaxSpeed)
			{
				this._playerMovment.speed = this.MaxSpeed;
				this.IsMaxSpeed = true;
			}
			// The animator receives speed as a fraction of MaxSpeed, e.g. 8.5 / 17 = 0.5.
			this._playerMovment._animation.SpeedUp(this._playerMovment.speed / this.MaxSpeed);
		}
	}

	private void UpdateDifficulty()
	{
		this.TotalRaceTime += Time.deltaTime;
		// mod counts whole 30-second intervals; each higher monster level starts gaining weight
		// one interval later than the one before it, capped at 1.
		this.mod = (int)(this.TotalRaceTime / 30f);
		this.MonsterLevelProbability[1] = Mathf.Min(this.mod * 0.1f, 1f);
		this.MonsterLevelProbability[2] = Mathf.Min(((this.mod <= 1) ? 0 : (this.mod - 1)) * 0.2f, 1f);
		this.MonsterLevelProbability[3] = Mathf.Min(((this.mod <= 2) ? 0 : (this.mod - 2)) * 0.1f, 1f);
		this.MonsterLevelProbability[4] = Mathf.Min(((this.mod <= 3) ? 0 : (this.mod - 3)) * 0.1f, 1f);
		this.totalProb = 0f;
		foreach (float probability in this.MonsterLevelProbability)
		{
			this.totalProb += probability;
		}
		// The running sum turns weights into a cumulative distribution. Example at 95 seconds: mod
		// 3 gives weights 1, 0.3, 0.4, 0.1, 0, totalling 1.8, and cumulative values 0.556, 0.722,
		// 0.944, 1, 1. totalProb cannot be zero while index 0 stays 1.
		float cumulative = 0f;
		for (int j = 0; j < this.MonsterNormalizedProbability.Length; j++)
		{
			this.MonsterNormalizedProbability[j] = cumulative + this.MonsterLevelProbability[j] / this.totalProb;
			cumulative = this.MonsterNormalizedProbability[j];
		}
	}

	public void OnBonusLevelEnter()
	{
		// Entering is ignored once the player is dead.
		if (this._playerManager.IsDead)
		{
			return;
		}
		this._playerMovment.ControllEnabled = false;
		SingletonBehaviour<PlayerMove>.Instance.enabled = false;
		SingletonBehaviour<PlayerMove>.Instance.SetColliders(false);
		CharacterManager.Instance.MovePlayerUp();
		CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0.1f);
		// The screen fades to black over 0.5 seconds; after 0.6 seconds PrepareLevel builds the
		// bonus level and fades back in over 1 second.
		base.StartCoroutine(this.WaitForPrepare(0.6f, true, 1f, Color.black));
	}

	public void EnableMenu(bool enable)
	{
		this.MenuCamera.gameObject.SetActive(enable);
		this.HudCamera.gameObject.SetActive(!enable);
	}

	public void OnBonusLevelExit()
	{
		this._playerMovment.ControllEnabled = false;
		Camera.main.GetComponent<SmoothFollow>().enabled = false;
		CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0.1f);
		base.StartCoroutine(this.WaitForPrepare(0.6f, false, 1f, Color.black));
	}

	public void Respawn()
	{
		SingletonBehaviour<PlayerMove>.Instance.enabled = false;
		CameraFade.StartAlphaFade(Color.white, false, 0.25f, 0.1f);
		// White flash variant: a 0.25-second fade out, the level rebuilt after 0.35 seconds, and a
		// 0.25-second fade in.
		base.StartCoroutine(this.WaitForPrepare(0.35f, false, 0.25f, Color.white));
	}

	private void PrepareLevel(bool bonusLevel, float fadeTime, Color color)
	{
		CharacterManager.Instance.StopPlayerUp();
		// The previous flag is kept so OnNormalLevel knows whether it is returning from a bonus
		// level.
		bool wasBonusLevel = GameManager.IsBonusLevel;
		GameManager.IsBonusLevel = bonusLevel;
		Camera.main.GetComponent<SmoothFollow>().enabled = true;
		if (GameManager.IsBonusLevel)
		{
			this._bonusLevelTimer = this.BonusLevelTime;
			Camera.main.farClipPlane = 140f;
			WorldManager.Instance.OnBonusLevel();
			CharacterManager.Instance.AddPowerUp(CollectableManager.PowerUpType.BonusLevel);
			CharacterManager.Instance.HideTool();
		}
		else
		{
			Camera.main.farClipPlane = this.NormalFarClipPlane;
			WorldManager.Instance.OnNormalLevel(wasBonusLevel);
			this._playerMovment.Stop();
			CharacterManager.Instance.ShowTool();
		}
		// True only when PrepareLevel runs after a death; the dead flag is cleared and the model
		// reset before control returns.
		if (this._playerManager.IsDead)
		{
			this._playerManager.IsDead = false;
			CharacterManager.Instance.ResetModel();
			NGuiHud.Score = -10;
			NGuiHud.AddPoints();
			NGuiHud.Coins = -1;
			NGuiHud.AddCoin(1);
		}
		// Collision stays off through the fade-in; WaitForRun turns it back on 0.1 seconds after
		// the fade ends.
		CharacterCollision.Instance.IsCollisionEnabled = false;
		PlayerMove.Instance.collisions.CleanCollisions();
		PlayerMove.Instance.enabled = true;
		this._playerMovment.ControllEnabled = true;
		CameraFade.StartAlphaFade(color, true, fadeTime, 0.1f);
		base.StartCoroutine(this.WaitForRun(fadeTime + 0.1f));
	}

	private void RunLevel()
	{
		CharacterCollision.Instance.IsCollisionEnabled = true;
		if (!GameManager.IsBonusLevel)
		{
			// Player colliders, switched off on bonus-level entry, are restored only for normal
			// levels.
			this._playerMovment.SetColliders(true);
		}
		CameraFade.Die();
	}

	private IEnumerator WaitForPrepare(float seconds, bool bonusLevel, float fadeTime, Color color)
	{
		yield return new WaitForSeconds(seconds);
		this.PrepareLevel(bonusLevel, fadeTime, color);
	}

	private IEnumerator WaitForRun(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		this.RunLevel();
	}

	/// <summary>
	/// Static, so it can be called without an instance; it reports the score, flags the menu to
	/// show the summary and loads scene 0.
	/// </summary>
	public static void LoadMenu()
	{
		NextPeerController.Instance.PlayerExitsTournament((uint)NGuiHud.Score);
		MenuManager.ShowSummary = true;
		Application.LoadLevel(0);
	}

	public void StartRun()
	{
		SingletonBehaviour<AdMobController>.instance.HideAdMobBanner();
		MoreGamesOnClick.active = false;
		// Entering Run enables the speed and difficulty updates in Update.
		this.State = GameManager.EGameState.Run;
		Camera.main.GetComponent<SmoothFollow>().SetStartCamera();
		this.EnableMenu(false);
		PlayerMove.Instance.PlayRunAnimation();
		CurvatureManager.Instance.SetGameCurve();
		this._playerManager.OnRunStart();
		AdMobController.Instance.HideAdMobBanner();
	}

	public void StartBossBattle()
	{
		// The boss is placed 50 units ahead along the related node's forward axis and turned 180
		// degrees about its own up axis, so it faces back against that axis.
		this.BossCharacter.transform.position = WorldManager.Instance.currentNode.RelatedNode.transform.position + WorldManager.Instance.currentNode.RelatedNode.transform.forward * 50f;
		this.BossCharacter.transform.rotation = WorldManager.Instance.currentNode.RelatedNode.transform.rotation;
		this.BossCharacter.transform.Rotate(Vector3.up, 180f, Space.Self);
		this.BossCharacter.SetActive(true);
		this.IsBossBattle = true;
	}

	public void EndBossBattle()
	{
		this.BossCharacter.SetActive(false);
		WorldManager.Instance.EndlessWorld = false;
		this.IsBossBattle = false;
	}

	/// <summary>
	/// Every call counts an enemy; only killed ones also count toward kills, which feed experience
	/// and the summary.
	/// </summary>
	public void AddPoint(bool killed)
	{
		if (killed)
		{
			this._totalKills++;
		}
		this._totalEnemies++;
	}

	private void UnlockDamageZone()
	{
		this._damageZone = false;
	}
}
