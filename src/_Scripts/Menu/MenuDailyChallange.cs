/*
 * Runs the daily challenge countdown and its day textures. Remaining seconds and the moment they
 * were measured live in PlayerPrefs, so time passed while closed is subtracted; when the countdown
 * ends, ResetChallanges restarts or advances DailyChallenge and Init redraws from a sprite sheet
 * with one row per challenge id plus an extra row after the last.
 */
using UnityEngine;
using System;
using System.Globalization;

public class MenuDailyChallange : SingletonBehaviour<MenuDailyChallange>
{
	public UILabel TimerText;
	
	public UITexture[] DaysTextures;
	public UITexture[] PreviewTexture;
	public Transform DayMark;
	
	public float MaxTime = 240f;
	public int[] Prizes;
	public UILabel[] PrizeText;
		
	private float _timeLeft;
	private int multiplier = 1;
	
	public static DateTime currentDateTime;
	private static string TimeTicks = string.Empty;
	public static bool AddChallangeCoins;
	
	
	public static Rect _uvStartRect;
	
	public bool UpdatePart;
	// Use this for initialization
	void Awake()
	{
		TimeTicks = PlayerPrefs.GetString("TimeTicks");
		if( TimeTicks != string.Empty )
			currentDateTime	= DateTime.ParseExact( TimeTicks, "O", CultureInfo.InvariantCulture );
		else
			currentDateTime = DateTime.Now;
		
		_uvStartRect = DaysTextures[0].uvRect;		
	}
	
	void Start()
	{
		for( int i = 0; i < DailyChallenge.MaxChallengeId; i++ )
			PrizeText[i].text = "($) " + Prizes[ i ].ToString();
			
		// PrizeText needs MaxChallengeId plus one labels; the last is the mystery box that
		// GivePrize grants for the final challenge.
		PrizeText[DailyChallenge.MaxChallengeId].text = "Mystery Box";
		Init();
	}

	public void GivePrize()
	{		
		if( DailyChallenge.Instance.ChallengeId < DailyChallenge.MaxChallengeId )
		{
			UserData.Coins += Prizes[ DailyChallenge.Instance.ChallengeId ];
		}
		else
		{
			MysteryBoxManager.Instance.AddMysteryBox();
		}
		
		UserData.Save();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( UpdatePart )
		{
			SetMaterials();
			ResetMaterial();
			UpdatePart = false;
		}		
			
		// Remaining time counts from currentDateTime, which Awake reads from TimeTicks and each
		// reset moves to now.
		float timeLeft = _timeLeft - (float)( DateTime.Now - currentDateTime ).TotalSeconds;
		if( timeLeft <= 0 )
			ResetChallanges( Mathf.Abs( timeLeft ));
		
		TimeSpan span = TimeSpan.FromSeconds(timeLeft);
		TimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);		
	}
	
	public void Init()
	{
		Load();
		SetMaterials();
		ResetMaterial();
		SetMark();
	}

	private void ResetChallanges( float secondsPassed )
	{
		currentDateTime = DateTime.Now;
		// Unfinished parts restart the challenge, as does missing a whole window; otherwise the
		// next challenge starts minus the overshoot: with MaxTime 240 and 40 seconds late it gets
		// 200.
		if( DailyChallenge.Instance.PartNumber < DailyChallenge.TotalParts)
		{
			DailyChallenge.Instance.Reset();
			_timeLeft = MaxTime;
		}
		else if( secondsPassed > MaxTime )
		{
			DailyChallenge.Instance.Reset();
			_timeLeft = MaxTime;
		}
		else
		{
			DailyChallenge.Instance.GoToNextChallange();
			_timeLeft = MaxTime - secondsPassed;
		}			

		PlayerPrefs.SetFloat( "ChallangeTime", _timeLeft );
		
		NextChallange();
		multiplier++;
	}

	private void Load()
	{
		// Returns 0 when the key is absent, so the first Update triggers a reset.
		_timeLeft = PlayerPrefs.GetFloat( "ChallangeTime" ); 
	}
	
	private void SetMaterials()
	{
		for( int i = 0; i < DailyChallenge.TotalParts; i++ )
		{
			if( i < DailyChallenge.Instance.PartNumber )
			{
				Rect rect = _uvStartRect;
				// Each part takes a quarter of its challenge's cell: i % 2 picks the half along x
				// and i / 2 the half along y, so part 3 starts half a width and half a height in.
				rect.x += i % 2 * rect.width * 0.5f;
				rect.width /= 2;
				rect.y = _uvStartRect.y + DailyChallenge.Instance.ChallengeId * rect.height + ( i / 2 ) * ( rect.height / 2 );
				rect.height /= 2;
				PreviewTexture[ i ].uvRect = rect;
			}
			else
			{
				Rect rect = _uvStartRect;
				rect.y = _uvStartRect.y + ( ( DailyChallenge.MaxChallengeId + 1 ) * rect.height );
				PreviewTexture[ i ].uvRect = rect;				
			}
		}
	}
	
	private void ResetMaterial()
	{
		// Past challenges, and the current one once all parts are done, show their own row; later
		// ones and an unfinished current one show the extra row.
		for( int i = 0; i <= DailyChallenge.Instance.ChallengeId; i++ )
		{
			if( i == DailyChallenge.Instance.ChallengeId && DailyChallenge.Instance.PartNumber < DailyChallenge.TotalParts )
				continue;
			
			Rect rect = _uvStartRect;
			rect.y = _uvStartRect.y + i * rect.height;
			DaysTextures[ i ].uvRect = rect;		
		}
		
		for( int i = DailyChallenge.Instance.ChallengeId; i <= DailyChallenge.MaxChallengeId; i++ )
		{
			if( i == DailyChallenge.Instance.ChallengeId && DailyChallenge.Instance.PartNumber >= DailyChallenge.TotalParts )
				continue;
			
			Rect rect = _uvStartRect;
			rect.y = _uvStartRect.y + ( ( DailyChallenge.MaxChallengeId + 1 ) * rect.height);
			DaysTextures[ i ].uvRect = rect;
		}
	}
	
	private void SetMark()
	{
		DayMark.transform.parent = DaysTextures[ DailyChallenge.Instance.ChallengeId ].transform;
		DayMark.transform.localPosition = Vector3.zero;
	}
	
	private void NextChallange()
	{
		Init();
	}
	
	private void OnDestroy()
	{
		// Stores the time left as of now together with now itself, so the next Awake and Load
		// resume the same countdown.
		PlayerPrefs.SetFloat( "ChallangeTime", _timeLeft - (float)( DateTime.Now - currentDateTime ).TotalSeconds );
		PlayerPrefs.SetString( "TimeTicks", DateTime.Now.ToString("O") );
	}
}
