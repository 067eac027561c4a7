/*
 * End-of-race summary screen. Race results arrive through static fields and UserData. When
 * dataToSave is set, Start launches ScoreUpdate, which counts the race coins up on screen. It then
 * converts them to points at PointsforCoin each and records and posts a new global best.
 * ExperienceUpdate and CoinsUpdate animate experience and kill rewards the same way, and
 * ExperienceUpdate ends by starting ScoreUpdate. OnCancel and OnEnd set the shared _canceled flag,
 * which makes whichever counting loop reads it first jump to its final value.
 */
using System.Collections;
using UnityEngine;
using Prime31;

public class SummaryScreenMgr : MonoBehaviour
{
	public static int Distance;
	public static float RaceTime;
	public static int RaceCoinLevel;

	public static int Kills;
	public static int Passed;
	
	public UILabel PointsLabel;
	public UILabel CoinsLabel;
	public UILabel DistanceLabel;
	public UILabel TimeLabel;
	public UILabel KillsLabel;
	public UILabel PassedLabel;
	public UILabel ExpLabel;
	public UILabel LevelLabel;
	
	public UISprite ExpProgressForeground;
	public UISprite ExpProgressBackgorund;
	
	public GameObject FbShareButton;
	public GameObject NewWeaponButton;
	public UILabel RecordLabel;
	
	private TweenAlpha _recordTween;
	private bool _canceled = false;
	private bool _end;
	
	/// <summary>
	/// Set before the screen opens so that ScoreUpdate adds points only once; ScoreUpdate clears it
	/// when it finishes.
	/// </summary>
	public static bool dataToSave = false;
	public float changingSpeed = 5.0f;
	public static bool CanShowWeapon = true;
	
	private void Awake()
	{
	}
	
	private float coinsShown;
	
	private int PointsforCoin = 1000;
	
	private void Start()
	{
		UserData.Load();
		// -1 keeps the device screen from dimming or sleeping while the summary is shown.
		Screen.sleepTimeout = -1;
		
		PointsforCoin = GameManager.Instance.PointsForCoin;
		
		PointsLabel.text = UserData.racePoints.ToString();
		coinsShown = 0;
		CoinsLabel.text = "0";
		
		if (dataToSave && !UserData.removeAds){
		}
		
		if (dataToSave){
			StartCoroutine("ScoreUpdate");
		}

	}
	
	public void OnCancel()
	{
		_canceled = true;
	}
	
	public void OnEnd()
	{
		_canceled = true;
		_end = true;
	}
	
	
	private IEnumerator ExperienceUpdate()
	{
		ExpProgressBackgorund.fillAmount = Mathf.Clamp01((UserData.Experience + UserData.raceExperience) / (float)UserData.NextLevelExperience);
		ExpProgressForeground.fillAmount = UserData.Experience / (float)UserData.NextLevelExperience;
		
		ExpLabel.text = "+" + UserData.raceExperience + " xp";
		LevelLabel.text = "Level " + UserData.Level;
		
		yield return new WaitForSeconds(0.2f);
		
		int experienceToAdd = UserData.raceExperience;
		
		// The per-frame step is based on 10% of the total, with a minimum of 1. For example, 250
		// xp gives expDt 25. At 60 fps with changingSpeed 5, 25 × 0.0167 × 5 ≈ 2.08, so 2 xp are
		// added per frame.
		int expDt = Mathf.Max(1, (int)(0.1f * experienceToAdd));
		
		int dt = 0;
		while (experienceToAdd > 0)
		{	
			// A cancel adds all remaining experience in one step and uses up the flag.
			if (_canceled)
			{
				dt = experienceToAdd;
				_canceled = false;
			}
			else
			{
				dt = Mathf.Max(1, (int)(expDt * Time.deltaTime * changingSpeed));
			}
			
			if (dt > experienceToAdd)
			{
				dt = experienceToAdd;
			}
			
			experienceToAdd -= dt;
			UserData.Experience += dt;
			
			// The background bar shows where the bar will end, and the foreground shows the
			// experience added so far.
			ExpProgressBackgorund.fillAmount = Mathf.Clamp01((UserData.Experience + experienceToAdd) / (float)UserData.NextLevelExperience);
			ExpProgressForeground.fillAmount = UserData.Experience / (float)UserData.NextLevelExperience;
			LevelLabel.text = "Level " + UserData.Level;
			
			yield return 0;
		}
		
		UserData.Save();
		
		// When OnEnd was used, the flag is raised again so that the following ScoreUpdate also
		// completes instantly.
		if (_end)
		{
			_end = false;
			_canceled = true;
		}
		
		StartCoroutine("ScoreUpdate");
	}
	
	private IEnumerator ScoreUpdate()
	{
		yield return new WaitForSeconds(0.2f);

		while (coinsShown < UserData.raceCoins)
		{
			if (_canceled)
			{
				coinsShown = UserData.raceCoins;
				_canceled = false;
			}
			else
			{
				// Moves toward a point 10% of the total above the current value. For example, with
				// 1000 coins and deltaTime × speed ≈ 0.083, about 8 coins are added per frame.
				coinsShown = Mathf.Lerp(coinsShown, coinsShown + 0.1f * UserData.raceCoins, Time.deltaTime * changingSpeed);
			}
			
			// Clamping makes the loop end exactly at raceCoins.
			coinsShown = Mathf.Min(coinsShown, UserData.raceCoins);
			
			CoinsLabel.text = ((int)coinsShown).ToString();
			// Previews the points total as if the coins shown so far were already converted.
			PointsLabel.text = (UserData.racePoints + ((int)coinsShown)*PointsforCoin).ToString();
			
			yield return 0;
		}
		
		dataToSave = false;
		// This is where the converted coins are actually added to racePoints.
		UserData.racePoints += ((int)coinsShown)*PointsforCoin;
		
		// Only a new best is stored, posted and saved.
		if (UserData.racePoints > UserData.globalPoints){
			UserData.globalPoints = UserData.racePoints;
			RoboSocial.Instance.PostScore(UserData.globalPoints);
			UserData.Save();
		}
	}
	
	private IEnumerator CoinsUpdate()
	{
		yield return new WaitForSeconds(0.2f);
		
		float killsShown = 0;
		while (killsShown < Kills)
		{	
			if (_canceled)
			{
				killsShown = Kills;
				_canceled = false;
			}
			else
			{
				// Aims at 110% of Kills so the count keeps moving; the clamp below stops it at
				// exactly Kills.
				killsShown = Mathf.Lerp(killsShown, Kills + 0.1f * Kills, Time.deltaTime * changingSpeed);
			}
			
			killsShown = Mathf.Min(killsShown, Kills);
			
			KillsLabel.text = ((int)killsShown).ToString();
			// The coin label shows race coins plus one coin per kill.
			CoinsLabel.text = ((int)coinsShown + (int)killsShown).ToString();
			
			yield return 0;
		}
		
		// Each kill is worth one coin.
		UserData.coins += (int)killsShown;
		
		UserData.Save();
		
		if (SingletonBehaviour<MenuCharacters>.Instance.IsNextWeaponAvailable())
		{
			ShowNewWeaponButton();
		}
	}
	
	public void OnFacebookRecordShare()
	{
		RoboSocial.FacebookShare("New Record! Try to beat me!", "Total Score: " + UserData.globalPoints + "  Zombie killed: "+Kills);
		AdsController.FlurryLogEvent("Facebook Summary Tap", false);
	}
	
	private void ShowNewWeaponButton()
	{
		// The static CanShowWeapon can suppress the button even when a new weapon is available.
		if (CanShowWeapon){
			NewWeaponButton.SetActive(true);
		}
	}
}
