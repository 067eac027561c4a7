using System.Collections.Generic;
using UnityEngine;

// The in-run HUD. The run totals are static (GameManager reads and clears them when the scene ends).
public class NGuiHud : SingletonBehaviour<NGuiHud>
{
	public static int Score;
	public static int Coins;
	public static int CoinLevel;
	public static int GAchievementsMultiplier;

	const int PointsPerTick = 10;
	const int CoinsPerLevel = 100;

	public UILabel ScoreLabel;
	public UILabel CoinsLabel;
	public UILabel InfoLabel;
	public UILabel BonusLabel;
	public UILabel HintLabel;
	public UILabel PowerUpLabel;
	public UILabel GrenadesLabel;
	public UILabel RocketsLabel;
	public GameObject[] Hearts;
	public SkillGlow SkillGlow;
	public GameObject RevivePanel;
	public UILabel ReviveLabel;
	public float InfoTime = 2f;
	public float HintTime = 4f;

	int _grenades;
	int _rockets;
	Dictionary<CollectableManager.PowerUpType, float> _timers = new Dictionary<CollectableManager.PowerUpType, float>();

	public int GrenadesCount
	{
		get { return _grenades; }
		set { _grenades = value; GrenadesLabel.text = value.ToString(); }
	}

	public int RocketsCount
	{
		get { return _rockets; }
		set { _rockets = value; RocketsLabel.text = value.ToString(); }
	}

	// Distance points, called every AddPointTime while running: 10 times the power-up and mission multipliers.
	public static void AddPoints()
	{
		int points = PointsPerTick * (GameManager.Instance.PointMultiplier + GAchievementsMultiplier);
		Score += points;
		if (Score > 0)
			Report(GAchievement.EAchivmentType.Points, points);
		ShowTotals();
	}

	public static void AddCoin(int count = 1)
	{
		Coins += count;
		CoinLevel = Mathf.Max(CoinLevel, Coins / CoinsPerLevel);
		if (Coins > 0)
			Report(GAchievement.EAchivmentType.Coins, count);
		ShowTotals();
	}

	// A mission is done when its count equals its target exactly, so points and coins are reported one at a time.
	static void Report(GAchievement.EAchivmentType type, int count)
	{
		for (int i = 0; i < count; i++)
			ScoreScript.Instance.OnAchivment(type, true, 1);
	}

	static void ShowTotals()
	{
		NGuiHud hud = Instance;
		if (hud == null)
			return;
		hud.ScoreLabel.text = Score.ToString();
		hud.CoinsLabel.text = Coins.ToString();
	}

	void Start()
	{
		InfoLabel.gameObject.SetActive(false);
		BonusLabel.gameObject.SetActive(false);
		HintLabel.gameObject.SetActive(false);
		PowerUpLabel.gameObject.SetActive(false);
		RevivePanel.SetActive(false);
		OnShowHud();
	}

	public void OnShowHud()
	{
		ShowTotals();
		GrenadesCount = UserData.GrenadesCount;
		RocketsCount = UserData.RocketsCount;
	}

	public void SetHearts(int lives)
	{
		for (int i = 0; i < Hearts.Length; i++)
			Hearts[i].SetActive(i < lives);
	}

	// Enemy kill bonus, scaled by the weapon's score multiplier and the double-points power-up.
	public void AddBonusPoints(int points)
	{
		points *= CharacterManager.Instance.WeaponScoreMultiplier * GameManager.Instance.PointMultiplier;
		Score += points;
		Report(GAchievement.EAchivmentType.Points, points);
		ShowTotals();
		BonusLabel.text = "+" + points;
		BonusLabel.gameObject.SetActive(true);
		CancelInvoke("HideBonus");
		Invoke("HideBonus", InfoTime);
	}

	void HideBonus()
	{
		BonusLabel.gameObject.SetActive(false);
	}

	public void WriteInfo(string text)
	{
		InfoLabel.text = text;
		InfoLabel.gameObject.SetActive(true);
		CancelInvoke("HideInfo");
		Invoke("HideInfo", InfoTime);
	}

	void HideInfo()
	{
		InfoLabel.gameObject.SetActive(false);
	}

	public void OnUfoTutorial()
	{
		ShowHint("The UFO carries you: collect the coins on the way!");
	}

	public void OnBalanceTutorial()
	{
		ShowHint("Tilt your device to keep your balance!");
	}

	public void OnShootingTutorial()
	{
		ShowHint("Tap to throw your axe at the enemies!");
	}

	void ShowHint(string text)
	{
		HintLabel.text = text;
		HintLabel.gameObject.SetActive(true);
		CancelInvoke("HideHint");
		Invoke("HideHint", HintTime);
	}

	void HideHint()
	{
		HintLabel.gameObject.SetActive(false);
	}

	public void SetPowerUpTimer(CollectableManager.PowerUpType powerUp, float seconds)
	{
		_timers[powerUp] = seconds;
		ShowTimers();
	}

	public void RemovePowerUpTimer(CollectableManager.PowerUpType powerUp)
	{
		_timers.Remove(powerUp);
		ShowTimers();
	}

	// After the last heart, while the death plays out: revive with a revival or go on to the menu.
	public void ShowRevive()
	{
		ReviveLabel.text = "Revive (" + UserData.upgradeLevel_diamonds + ")";
		RevivePanel.SetActive(true);
	}

	// The revive panel's revive button: one revival spent (the CharacterBuy mission counts it).
	public void OnRevive()
	{
		if (!RevivePanel.activeSelf || UserData.upgradeLevel_diamonds <= 0)
			return;
		UserData.upgradeLevel_diamonds--;
		UserData.Save();
		ScoreScript.Instance.OnAchivment(GAchievement.EAchivmentType.CharacterBuy);
		RevivePanel.SetActive(false);
		CharacterManager.Instance.Revive();
	}

	// The revive panel's menu button: the run ends now.
	public void OnMenu()
	{
		GameManager.LoadMenu();
	}

	void Update()
	{
		if (_timers.Count == 0)
			return;
		foreach (CollectableManager.PowerUpType powerUp in new List<CollectableManager.PowerUpType>(_timers.Keys))
		{
			_timers[powerUp] -= Time.deltaTime;
			if (_timers[powerUp] <= 0)
				_timers.Remove(powerUp);
		}
		ShowTimers();
	}

	void ShowTimers()
	{
		string text = "";
		foreach (KeyValuePair<CollectableManager.PowerUpType, float> timer in _timers)
			text += (text.Length > 0 ? "\n" : "") + timer.Key + " " + (int)System.Math.Ceiling(timer.Value);
		PowerUpLabel.text = text;
		PowerUpLabel.gameObject.SetActive(_timers.Count > 0);
	}
}
