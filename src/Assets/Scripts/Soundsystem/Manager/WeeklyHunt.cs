/*
 * Runs a timed chain of hunt challenges, where UserData.HunTreasure is measured against the
 * targets in Value. State is kept in PlayerPrefs: HuntId holds the current challenge, HuntTime the
 * seconds left and HuntTimeTicks when that remainder was saved. Update subtracts elapsed real time
 * from the saved remainder. When time runs out, ResetChallanges moves to the next challenge if the
 * target was met, or restarts at the first if not. Init then recomputes Left and IsDone and
 * redraws the rows. Start pays a prize by challenge index when AddWeeklyPrize is set.
 */
using UnityEngine;
using System;
using System.Globalization;

public class WeeklyHunt : SingletonBehaviour<WeeklyHunt>
{
	public float MaxTime = 240f;

	public UILabel TimerText;
	public UILabel TimerDescription;
	
	private int ChallengeId;

	public Color NormalColor;

	public Color DoneColor;
	
	public UILabel[] CountText;
	public UISprite[] HuntBackground;
	public UISprite[] DoneMark;
	public int[] Value;

	private float _timeLeft;

	public static DateTime currentDateTime;

	public static bool IsDone = false;

	public static int Left;

	public static bool AddWeeklyPrize = false;

	private bool HuntComplete = false;

	public bool Debug_Reset = false;

	private static string TimeTicks = string.Empty;

	void Awake()
	{
		TimeTicks = PlayerPrefs.GetString("HuntTimeTicks");
		if(TimeTicks != string.Empty)
		{
			// Parsed with the round-trip "O" format, which is what Reset and OnDestroy write. With
			// nothing saved, the current time is used, so elapsed time starts at zero.
			currentDateTime = DateTime.ParseExact(TimeTicks ,"O",CultureInfo.InvariantCulture);
		}
		else	currentDateTime = System.DateTime.Now;
	}

	// Use this for initialization
	void Start () 
	{
		Init();
		if(AddWeeklyPrize)
		{
			Debug.Log("Add Weekly Hunt Prize: "+ChallengeId);
			// Only indices 0 to 3 pay a prize; any other index pays nothing. The flag is cleared
			// afterwards so the prize is paid once.
			switch(ChallengeId)
			{
				case 0:
					UserData.Coins += 500;
					break;
				case 1:
					UserData.Coins += 2000;
					break;
				case 2:
					MysteryBoxManager.Instance.AddMysteryBox();
					break;
				case 3:
					UserData.upgradeLevel_diamonds += 10;
					break;
			}

			UserData.Save();
			AddWeeklyPrize = false;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!HuntComplete)
		{
	        // The remainder is what was saved minus the real time since it was saved. For example,
	        // 240 seconds saved 100 seconds ago leaves 140.
	        float timeLeft = _timeLeft - (float)(System.DateTime.Now - currentDateTime).TotalSeconds;
	       
			if(timeLeft<=0)
			{
				ResetChallanges();
			}
			
			TimeSpan ts = TimeSpan.FromSeconds(timeLeft);
			
			int days = ts.Days;
			// Under one day the timer shows hh:mm:ss; otherwise it shows whole days.
			if(days==0)
			{
				TimerText.text = string .Format("{0:D2}:{1:D2}:{2:D2}",ts.Hours, ts.Minutes, ts.Seconds);
			}	
			else	TimerText.text = days.ToString() + " Days left";
		}
		else
		{
			// Once the last challenge is complete, Reset restarts the chain from challenge 0.
			Reset();
		}
		
		if(Debug_Reset)
		{
			Reset();
			Debug_Reset = false;
		}
	}
	
	public void Init()
	{
		Load();
		
		// Progress is capped at the target. Otherwise Left is the remainder: a target of 50 with
		// 30 collected gives 20.
		if(UserData.HunTreasure >= Value[ChallengeId])
		{
			IsDone = true;
			UserData.HunTreasure = Value[ChallengeId];
			Left = 0;
		}
		else	Left = Value[ChallengeId] - UserData.HunTreasure;
		SetMaterials();
		ResetMaterial();
		
		SetMark();
	}

	private void ResetChallanges()
	{
		currentDateTime = System.DateTime.Now;
		_timeLeft = MaxTime;
		PlayerPrefs.SetFloat("HuntTime", _timeLeft);

		if(UserData.HunTreasure < Value[ChallengeId]) 
		{
			// Setting -1 makes NextChallange write HuntId 0, restarting the chain after a missed
			// target.
			ChallengeId = -1;
		}
		NextChallange();

		if(!IsDone) 
		{
			Left = Value[ChallengeId];
		}
	}
	
	private void Load()
	{
		_timeLeft = PlayerPrefs.GetFloat("HuntTime");
		
		ChallengeId = PlayerPrefs.GetInt("HuntId");
		
		HuntComplete = false;
		
		// A HuntId equal to the row count means the last challenge has passed. The id steps back
		// to that row and the hunt is marked complete.
		if(ChallengeId== HuntBackground.Length)
		{
			HuntComplete = true;
			ChallengeId--;
		}
		// Meeting the target of the last row also marks the hunt complete.
		if(ChallengeId+1 == HuntBackground.Length && UserData.HunTreasure >= Value[ChallengeId])
		{
			HuntComplete = true;
		}
	}
	
	private void SetMaterials()
	{
	}
	
	private void ResetMaterial()
	{
	}
	
	private void SetMark()
	{
		// The current row shows live progress in DoneColor, earlier rows show full, and later rows
		// show zero. HuntBackground, DoneMark and Value must be at least as long as CountText.
		for(int i=0;i<CountText.Length;i++)
		{
			if(ChallengeId==i)
			{
				CountText[i].text = UserData.HunTreasure.ToString()+"/"+Value[i];
				HuntBackground[i].color = DoneColor;
				if(UserData.HunTreasure >= Value[i])
				{
					DoneMark[i].enabled = true;
				}
				else	DoneMark[i].enabled = false;
			}
			else if(i<ChallengeId)
			{
				CountText[i].text = Value[i]+"/"+Value[i];
				HuntBackground[i].color = NormalColor;
				DoneMark[i].enabled = true;
			}
			else
			{
				CountText[i].text = "0/"+Value[i];
				HuntBackground[i].color = NormalColor;
				DoneMark[i].enabled = false;
			}
		}
	}
	
	private void NextChallange()
	{
		UserData.HunTreasure = 0;
		// HuntId is saved before Init so that Load reads the new id.
		PlayerPrefs.SetInt("HuntId", ChallengeId+1);
		PlayerPrefs.Save();
		
		Init();
	}
	
	public void Reset()
	{
		ChallengeId = 0;
		_timeLeft = 0;
		UserData.HunTreasure = 0;
		PlayerPrefs.SetInt("HuntId", ChallengeId);
		
		// With _timeLeft at zero, the next Update finds the time expired while the hunt is
		// incomplete. ResetChallanges then starts a fresh MaxTime period.
		PlayerPrefs.SetFloat("HuntTime",_timeLeft - (float)(System.DateTime.Now - currentDateTime).TotalSeconds);
		PlayerPrefs.SetString("HuntTimeTicks",System.DateTime.Now.ToString("O"));
		
		PlayerPrefs.Save();
		
		Init();
	}
	
	void OnDestroy()
	{
		// The remainder is saved with the current time, so the next Awake and Update also subtract
		// the time the game was closed.
		PlayerPrefs.SetFloat("HuntTime",_timeLeft - (float)(System.DateTime.Now - currentDateTime).TotalSeconds);
		PlayerPrefs.SetString("HuntTimeTicks",System.DateTime.Now.ToString("O"));
		
		PlayerPrefs.Save();
	}
}
