/*
 * Drives the main menu. It loads saved player data and, on scene start, chooses among a greeting,
 * a post-run summary and an ad. Panel buttons are routed through ChangePanel, which tweens one
 * panel in and one out and keeps a single previous panel for back navigation. Static fields carry
 * flags across scene reloads: whether audio was created, whether the boot-up interstitial already
 * ran, whether a summary is pending, and the four button-enabled states. StartRun applies upgrade
 * levels to the character before handing control to GameManager. Most other methods are thin
 * button handlers that log an event, toggle the banner and switch panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Menu/Manager & m m")]
public class MenuManager : SingletonBehaviour<MenuManager>
{
	/// <summary>
	/// Previous and Close name no panel; ChangePanel treats them as navigation commands. The
	/// trailing comments record each member's integer value, which shifts if members are reordered.
	/// </summary>
	public enum EPanelType
	{
		More,//0
		ShopCoins,//1
		ShopDiamonds,//2
		ShopItems,//3
		ShopUpgrades,//4
		Hero,//5
		Missions,//6
		DailyChallange,//7
		Summary,//8
		Settings,//9
		MysteryBox,//10
		LeaderBoards,//11
		Map,//12
		Previous,//13
		FreeCoins,//14
		Close,//15
		HowToPlay,//16
		Friends,//17
		HelloPanel//18
	}

	public GameObject DynamiTexts;
	public bool Debug_ResetPlayerData = false;
	
	//Panels
	public GameObject ShopCoinsPanel;
	public GameObject ShopDiamondsPanel;
	public GameObject ShopItemsPanel;
	public GameObject ShopUpgradesPanel;
	public GameObject StaticMenuPanel;
	public GameObject DailyPanel;
	public GameObject HeroPanel;
	public GameObject HowToPlayPanel;
	public GameObject MissionsPanel;
	public GameObject SettingsPanel;
	public GameObject SummaryPanel;
	public GameObject MysteryBoxPanel;
	public GameObject BackgroundPanel;
	public GameObject LeaderBoardsPanel;
	public GameObject MorePanel;
	public GameObject MapPanel;
	public GameObject FreeCoinsPanel;
	public GameObject FBDebugPanel;
	public GameObject FriendsPanel;
	public GameObject HelloPanel;

	//Buttons
	public GameObject ShopButton;
	public GameObject DailyButton;
	public GameObject HeroButton;
	public GameObject MissionsButton;
	public GameObject SettingsButton;
	public GameObject MysteryBoxButton;
	public GameObject LeaderBoardsButton;
	public GameObject FBDebugButton;
	public GameObject SummaryScrMoreGamesButton;
	public GameObject SummaryScrFreeCoinsButton;

	public GameObject TextObject;
	public UILabel InfoLabel;


	private List<GameObject> Medals = new List<GameObject>();
	public Transform MedalRoot;
	
	private List<GameObject> SummaryMedals = new List<GameObject>();
	public Transform SummaryMedalRoot;



	//Private fields
	private GameObject _previousPanel;
	private GameObject _activePanel;
	private GameObject _activeButton;

	static private int _gameOverCounter = 0;
	/// <summary>
	/// Static so it survives the scene reload between a run and the menu; Start reads it and
	/// OnSummaryPanel clears it.
	/// </summary>
	public static bool ShowSummary = false;
	public GameObject AudioPrefab;
	/// <summary>
	/// Static so the audio prefab is instantiated once per app session, although Awake runs on
	/// every menu scene load.
	/// </summary>
	public static bool IsAudioInit = false;

	
	
	public UILabel ChargeAmount;


	public GameObject[] IOSDisableObjects;
	public GameObject[] WP8DisableObjects;
	/// <summary>
	/// The four enabled flags are static so their state outlives a scene reload; each setter also
	/// sets the matching sprite's alpha to 0.4 when disabled, so the sprite field must be assigned
	/// before the setter runs.
	/// </summary>
	private static bool _dailyVideoButtonEnabled = true;
	public bool DailyVideoButtonEnabled
	{
		get { return _dailyVideoButtonEnabled; }
		set
		{
			_dailyVideoButtonEnabled = value;
			DailyVideoButton.alpha = value ? 1 : 0.4f;
		}
	}
	private static bool _sponsoredVideoButtonEnabled = true;
	public bool SponsoredVideoButtonEnabled
	{
		get { return _sponsoredVideoButtonEnabled; }
		set
		{
			_sponsoredVideoButtonEnabled = value;
			SponsoredVideoButton.alpha = value ? 1 : 0.4f;
		}
	}
	private static bool _moreGamesVideoButtonEnabled = true;
	public bool MoreGamesVideoButtonEnabled
	{
		get { return _moreGamesVideoButtonEnabled; }
		set
		{
			_moreGamesVideoButtonEnabled = value;
			MoreGamesVideoButton.alpha = value ? 1 : 0.4f;
		}
	}

	private static bool _facebookShareButtonEnabled = true;
	public bool FacebookShareButtonEnabled
	{
		get { return _facebookShareButtonEnabled; }
		set
		{
			_facebookShareButtonEnabled = value;
			FacebookShareButton.alpha = value ? 1 : 0.4f;
		}
	}	
	public UISprite DailyVideoButton;
	public UISprite SponsoredVideoButton;
	public UISprite MoreGamesVideoButton;
	public UISprite FacebookShareButton;
	/// <summary>
	/// Keeps InterstitialAtStart to a single run per session, even across menu reloads.
	/// </summary>
	public static bool	started = false;
	public static LightmapData[] _lightmapsData;
	private static GameObject points;

	private void Awake()
	{
		// Renaming the clone to the prefab's name drops Unity's "(Clone)" suffix.
		if (!IsAudioInit)
		{
			var instance = Instantiate(AudioPrefab) as GameObject;
			instance.name = AudioPrefab.name;
			IsAudioInit = true;
		}
		// Loading in Awake ensures that Start, which reads firstTime and removeAds, sees saved
		// values, because Unity runs Awake before Start.
		UserData.Load();
	}

	private void Start()
	{
		Util.CheckIfUniqueObject(typeof(MenuManager));

		// On first launch only the greeting panel is shown; clearing firstTime here takes effect
		// through the UserData.Save call at the end of Start.
		if(UserData.firstTime)
		{
			ChangePanel(EPanelType.HelloPanel);
			UserData.firstTime = false;
		}else if(!NextPeerController.isInNPGame)
		{
			// After a run, the onPause flag selects the main-menu set or the death set of
			// promotion calls.
			if (ShowSummary)
			{
				if (GameManager.onPause)
				{
					// With ads removed, the pause flag is cleared here, because the ad branch
					// below, which otherwise clears it, is skipped.
					if (UserData.removeAds)
					{
						GameManager.onPause = false;
					}
					SingletonBehaviour<UpsightController>.Instance.RewardMainMenu();
					SingletonBehaviour<UpsightController>.Instance.AnnouncementMainMenu();
					SingletonBehaviour<UpsightController>.Instance.VirtualGoodsPromotionMainMenu();
					SingletonBehaviour<UpsightController>.Instance.InternalCrossPromotionMainMenu();
				}
				else
				{
					SingletonBehaviour<UpsightController>.Instance.AnnouncementDeath();
					SingletonBehaviour<UpsightController>.Instance.RewardDeath();
					SingletonBehaviour<UpsightController>.Instance.VirtualGoodsPromotionDeath();
					SingletonBehaviour<UpsightController>.Instance.InternalCrossPromotionDeath();
				}
				if (!UserData.removeAds)
				{
					// Counts deaths toward a rewarded video. With DieXTimesToRewardedVideo at 3,
					// deaths 1 and 2 show an interstitial, death 3 shows the video and the counter
					// returns to 0.
					GameManager.timesDied++;
					if (GameManager.timesDied == SingletonBehaviour<ChartboostController>.Instance.DieXTimesToRewardedVideo)
					{
						GameManager.timesDied = 0;
						if (GameManager.onPause)
						{
							GameManager.onPause = false;
							SingletonBehaviour<ChartboostController>.Instance.showRewardedVideo(ChartboostController.GameOver4);
						}
						else
						{
							SingletonBehaviour<ChartboostController>.Instance.showRewardedVideo(ChartboostController.GameOver4);
						}
					}
					else
					{
						// Paused runs use the MainMenu interstitial placement and other runs use
						// GameOver; either way onPause ends up false.
						if (GameManager.onPause)
						{
							GameManager.onPause = false;
							SingletonBehaviour<ChartboostController>.Instance.showInterstitial(ChartboostController.MainMenu);
						}
						else
						{
							SingletonBehaviour<ChartboostController>.Instance.showInterstitial(ChartboostController.GameOver);
						}
					}
				}
				else
				{
					// The summary panel is opened from Start only when ads are removed.
					OnSummaryPanel();
				}
			}
		}
		UserData.Save();
		
		if(!started)
		{
			StartCoroutine("InterstitialAtStart");
			started = true;
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Unity reports the Android back key as Escape. It is handled only in the MainMenu
			// game state and only on Android or WP8.
			if (SingletonBehaviour<GameManager>.Instance.State == GameManager.EGameState.MainMenu)
			{
				if( Application.platform == RuntimePlatform.Android ||
					Application.platform == RuntimePlatform.WP8Player) 
				{
					SingletonBehaviour<MenuManager>.Instance.OnBackButton();
				}
			}
		}
	}

	#region Info text functions

	/// <summary>
	/// Sets the label, starts the text tween forward and schedules HideInfoText one second later.
	/// Each call schedules its own hide, so a second message set 0.5 s after the first begins
	/// hiding 0.5 s later. SendMessage with DontRequireReceiver raises no error if nothing handles
	/// PlayForward.
	/// </summary>
	public static void SetText( string text )
	{
		SingletonBehaviour<MenuManager>.Instance.InfoLabel.text = text;
		SingletonBehaviour<MenuManager>.Instance.TextObject.SendMessage("PlayForward", SendMessageOptions.DontRequireReceiver);
		SingletonBehaviour<MenuManager>.Instance.Invoke("HideInfoText", 1f);
		
	}

	public void HideInfoText()
	{
		TextObject.SendMessage("PlayReverse", SendMessageOptions.DontRequireReceiver);
	}

	#endregion

	#region Prefab functions

	/// <summary>
	/// Clones the DynamiTexts template at a world position and parents it beside the template. Only
	/// local z is then reset to the template's, so x and y follow the requested position while
	/// depth matches the template's layer.
	/// </summary>
	public static GameObject GetPointsObject( Vector3 position )
	{
		var instance = Instantiate(SingletonBehaviour<MenuManager>.Instance.DynamiTexts, position, SingletonBehaviour<MenuManager>.Instance.DynamiTexts.transform.rotation) as GameObject;
		instance.transform.parent = SingletonBehaviour<MenuManager>.Instance.DynamiTexts.transform.parent;

		Vector3 temp = instance.transform.localPosition;
		temp.z = SingletonBehaviour<MenuManager>.Instance.DynamiTexts.transform.localPosition.z;
		
		instance.transform.localPosition = temp;
		
		return instance;
	}


	#endregion

	#region Play start run
	/// <summary>
	/// A locked weapon or skin blocks the run with an info message. Every path hides the banner,
	/// and EmergencyDestroy hides it again two seconds later.
	/// </summary>
	public void StartRun()
	{
		SingletonBehaviour<AdMobController>.Instance.HideAdMobBanner();
		if( !SingletonBehaviour<MenuCharacters>.Instance.IsWeaponUnlocked)
		{
			FlurryController.FlurryLogEvent("Menu Play Bad Weapon Tap", false);
			
			SetText("You don't own this weapon");
		}
		else if( !SingletonBehaviour<MenuCharacters>.Instance.IsSkinUnlocked)
		{
			FlurryController.FlurryLogEvent("Menu Play Bad Skin Tap", false);

			SetText("You don't own this skin");
		}
		else
		{
			FlurryController.FlurryLogEvent("Menu Play Tap", false);

			// Example: with BaseMaxLife 3 and energy level 2, MaxLife is 5 and Life starts full.
			// MultiplierTime grows linearly, e.g. base 5 plus 1.5 per level at level 2 gives 8.
			SingletonBehaviour<CharacterManager>.Instance.MaxLife = SingletonBehaviour<CharacterManager>.Instance.BaseMaxLife + UserData.upgradeLevel_energy;
			SingletonBehaviour<CharacterManager>.Instance.Life = SingletonBehaviour<CharacterManager>.Instance.MaxLife;
			SingletonBehaviour<CharacterManager>.Instance.MultiplierTime = SingletonBehaviour<CharacterManager>.Instance.BaseMultiplierTime + SingletonBehaviour<CharacterManager>.Instance.BaseMultiplierPerLevel * UserData.upgradeLevel_multiplier;
			SingletonBehaviour<CharacterManager>.Instance.ImmortalityNumber = UserData.upgradeLevel_immortal;
			// Stats are set before the menu world is exited and GameManager.StartRun runs.
			// SetHearts must follow the Life assignment, since it displays that value.
			SingletonBehaviour<WorldManager>.Instance.ExitMenuWorld();
			SingletonBehaviour<NGuiHud>.Instance.SetHearts(SingletonBehaviour<CharacterManager>.Instance.Life);
			SingletonBehaviour<NGuiHud>.Instance.OnShowHud();
			SingletonBehaviour<GameManager>.Instance.StartRun();
			// Disabling these menu behaviours stops their Update calls during the run.
			SingletonBehaviour<MenuDailyChallange>.Instance.enabled = false;
			SingletonBehaviour<WeeklyHunt>.Instance.enabled = false;

			Dictionary<string, string> flurryParams = new Dictionary<string, string>();
			
			flurryParams.Add("Weapon", UserData.ChosenWeapon.ToString());
			flurryParams.Add("Skin", UserData.MaleChosenSkin.ToString());
			flurryParams.Add("Rockets", UserData.RocketsCount.ToString());
			flurryParams.Add("Grenade", UserData.GrenadesCount.ToString());
			flurryParams.Add("ShieldUpgrade", UserData.upgradeLevel_multiplier.ToString());
			flurryParams.Add("LifeUpgrade", UserData.upgradeLevel_energy.ToString());
			FlurryController.FlurryLogEvent("Menu Play Time",flurryParams,true);
		}
		
		SingletonBehaviour<AdMobController>.Instance.HideAdMobBanner();
		this.Invoke("EmergencyDestroy", 2);
	}
	#endregion

	#region Button delegates

	public void OnShopCoinsPanel()
	{
		FlurryController.FlurryLogEvent("Shop CoinsPanel Tap", false);
		
		ChangePanel(EPanelType.ShopCoins);
	}

	public void OnShopDiamondsPanel()
	{
		FlurryController.FlurryLogEvent("Shop DiamondsPanel Tap", false);

		ChangePanel(EPanelType.ShopDiamonds);
	}
	
	public void OnShopItemsPanel()
	{
		if (!UserData.removeAds)
		{
			SingletonBehaviour<AdMobController>.Instance.ShowAdMobBanner();
		}

		SingletonBehaviour<UpsightController>.Instance.AnnouncementShop();
		SingletonBehaviour<UpsightController>.Instance.RewardShop();
		SingletonBehaviour<UpsightController>.Instance.VirtualGoodsPromotionShop();
		SingletonBehaviour<UpsightController>.Instance.InternalCrossPromotionShop();

		FlurryController.FlurryLogEvent("Shop ItemsPanel Tap", false);

		ChangePanel(EPanelType.ShopItems);
	}

	public void OnShopUpgradesPanel()
	{
		FlurryController.FlurryLogEvent("Shop UpgradesPanel Tap", false);


		ChangePanel(EPanelType.ShopUpgrades);
	}

	public void OnDailyPanel()
	{
		if (!UserData.removeAds)
		{
			SingletonBehaviour<AdMobController>.Instance.ShowAdMobBanner();
		}

		ChangePanel(EPanelType.DailyChallange);
	}

	public void OnMissionsPanel()
	{
		if (!UserData.removeAds)
		{
			SingletonBehaviour<AdMobController>.Instance.ShowAdMobBanner();
		}
		
		ChangePanel(EPanelType.Missions);
		FlurryController.FlurryLogEvent("LeaderBoards Menu Tap", false);

	}

	public void OnHowToPlayPanel()
	{
		ChangePanel(EPanelType.HowToPlay);
	}
	
	public void OnSettingsPanel()
	{
		ChangePanel(EPanelType.Settings);
	}

	public void OnSummaryPanel()
	{
		// Cleared so a later menu Start does not repeat the after-run ad and summary logic.
		ShowSummary = false;

		if (!UserData.removeAds)
		{
			SingletonBehaviour<AdMobController>.Instance.ShowAdMobBanner();
		}
		ChangePanel(EPanelType.Summary);
	}

	public void OnHeroPanel()
	{
		FlurryController.FlurryLogEvent("Hero Menu Tap", false);
		ChangePanel(EPanelType.Hero);
	}
	
	public void OnMapPanel()
	{
		if (!UserData.removeAds)
		{
			SingletonBehaviour<AdMobController>.Instance.ShowAdMobBanner();
		}
		ChangePanel(EPanelType.Map);

	}

	public void OnMysteryBoxPanel()
	{
		ChangePanel(EPanelType.MysteryBox);
	}

	public void OnLeaderBoardsPanel()
	{
		ChangePanel(EPanelType.LeaderBoards);
		FacebookController.RepositionPanel();
	}

	public void OnHelloPanel()
	{
		ChangePanel(EPanelType.HelloPanel);
	}



	public void OnFBDebugPanel()
	{
	}


	public void OnFreeCoinsPanel()
	{
		FlurryController.FlurryLogEvent("Shop FreeCoins Tap", false);
		ChangePanel(EPanelType.FreeCoins);
	}

	public void OnMorePanel()
	{
		ChangePanel(EPanelType.More);
	}

	public void OnFriendsPanel()
	{
		if (!UserData.removeAds)
		{
			SingletonBehaviour<AdMobController>.Instance.ShowAdMobBanner();
		}
		ChangePanel(EPanelType.Friends);
	}

	/// <summary>
	/// The outgoing panel drops to depth 2 and reverses its tweens; the incoming one rises to depth
	/// 3 and plays forward, so it draws over the panel fading out. Every panel passed here needs a
	/// UIPanel component.
	/// </summary>
	private void ChangePanel(EPanelType panelType)
	{
		if (_activePanel != null)
		{
			_activePanel.GetComponent<UIPanel>().depth = 2;
			foreach (var component in _activePanel.GetComponents<UITweener>())
			{
				component.PlayReverse();
			}
			// A back move does not overwrite history, so Previous returns to the stored panel and
			// not to the one being left.
			if (panelType != EPanelType.Previous)
			{
				_previousPanel = _activePanel;
			}
			// Leaving Hero points the camera back at the male menu character; the Hero case below
			// may retarget it right away.
			if (_activePanel == HeroPanel)
			{
				SingletonBehaviour<SmoothFollow>.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.MenuMale);
			}
		}

		switch(panelType)
		{
			case EPanelType.More:
			// More acts as a toggle: pressing it while open closes it and hides the background.
			// Opening it clears history, so back from More closes the menu.
			if (MorePanel == _activePanel)
			{
				BackgroundPanel.SetActive(false);
				_activePanel = null;
			}
			else
			{
				BackgroundPanel.SetActive(true);
				_activePanel = MorePanel;
				_previousPanel = null;
			}
			break;
			case EPanelType.Hero:
			BackgroundPanel.SetActive(false);
			// Hero also toggles, and it hides the static menu while open.
			if (HeroPanel == _activePanel)
			{
				_activePanel = null;
			}
			else
			{
				SingletonBehaviour<SmoothFollow>.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.MenuHero);
				StaticMenuPanel.SetActive(false);
				_activePanel = HeroPanel;
			}
			break;

		// The shop cases force history to MorePanel, so back from any shop returns to More
		// whatever was open before. Coins, diamonds and upgrades hide the static menu; items does
		// not.
		case EPanelType.ShopCoins:
			StaticMenuPanel.SetActive(false);
			_activePanel = ShopCoinsPanel;
			_previousPanel = MorePanel;
			break;

		case EPanelType.ShopDiamonds:
			StaticMenuPanel.SetActive(false);
			_activePanel = ShopDiamondsPanel;
			_previousPanel = MorePanel;
			break;

		case EPanelType.ShopItems:
			_activePanel = ShopItemsPanel;
			_previousPanel = MorePanel;
			break;

		case EPanelType.ShopUpgrades:
			StaticMenuPanel.SetActive(false);
			_activePanel = ShopUpgradesPanel;
			_previousPanel = MorePanel;
			break;

		case EPanelType.FreeCoins:
			_activePanel = FreeCoinsPanel;
			break;

		case EPanelType.Missions:
			_activePanel = MissionsPanel;
			break;

		case EPanelType.HelloPanel:
			_activePanel = HelloPanel;
			break;

		case EPanelType.DailyChallange:
			_activePanel = DailyPanel;
			break;

		case EPanelType.MysteryBox:
			_activePanel = MysteryBoxPanel;
			break;
	
		case EPanelType.LeaderBoards:
			_activePanel = LeaderBoardsPanel;
			break;

		case EPanelType.Friends:
			_activePanel = FriendsPanel;
			break;

		case EPanelType.Map:
			_activePanel = MapPanel;
			break;

		case EPanelType.Settings:
			_activePanel = SettingsPanel;
			break;

		case EPanelType.Summary:
			_activePanel = SummaryPanel;
			// Within this class, only the Close case turns StaticMenuPanel back on.
			StaticMenuPanel.SetActive(false);
			break;

		case EPanelType.HowToPlay:
			_activePanel = HowToPlayPanel;
			break;

		// Example: Missions open, then Settings, stores Missions. Previous reopens Missions and
		// clears history. Previous again finds nothing stored and closes everything, with the
		// background hidden.
		case EPanelType.Previous:
			if(_previousPanel == null)
			{
				BackgroundPanel.SetActive(false);
				_activePanel = null;
			}
			else
			{
				
				Debug.Log("Back: "+_previousPanel.name);
				// The background is hidden on the way back to Hero, matching what the Hero case
				// does.
				if (_previousPanel == HeroPanel)
				{
					BackgroundPanel.SetActive(false);
				}
				_activePanel = _previousPanel;
				_previousPanel = null;
			}
			break;

		case EPanelType.Close:
			// Closing from Hero resets the menu character's weapon and skin.
			if (_activePanel == HeroPanel)
			{
				SingletonBehaviour<MenuCharacters>.Instance.ResetWeapon();
				SingletonBehaviour<MenuCharacters>.Instance.ResetSkin();
			}
			_activePanel = null;
			_previousPanel = null;
			if (!StaticMenuPanel.activeSelf)
			{
				StaticMenuPanel.SetActive(true);
			}
			break;
		}

		if(_activePanel != null)
		{
			_activePanel.GetComponent<UIPanel>().depth = 3;
			foreach (var component in _activePanel.GetComponents<UITweener>())
			{
				component.PlayForward();
			}
		}
	}

	public void OnPreviousPanel()
	{
		ChangePanel(EPanelType.Previous);
	}


	public void OnClosePanel()
	{
		// The banner is hidden only when ads are enabled.
		if (!UserData.removeAds)
		{
			SingletonBehaviour<AdMobController>.Instance.HideAdMobBanner();
		}
		ChangePanel(EPanelType.Close);
	}

	/// <summary>
	/// Deactivates the listed panel objects directly, without tweens, and clears only the active
	/// panel. The More, Daily, MysteryBox, Map, Friends and Hello panels, StaticMenuPanel and the
	/// stored previous panel are left unchanged.
	/// </summary>
	public void OnNoPanel()
	{
		ShopCoinsPanel.SetActive(false);
		ShopDiamondsPanel.SetActive(false);
		ShopItemsPanel.SetActive(false);
		ShopUpgradesPanel.SetActive(false);
		MissionsPanel.SetActive(false);
		SettingsPanel.SetActive(false);
		HowToPlayPanel.SetActive(false);
		HeroPanel.SetActive(false);
		SummaryPanel.SetActive(false);
		BackgroundPanel.SetActive(false);
		LeaderBoardsPanel.SetActive(false);
		FreeCoinsPanel.SetActive(false);
		_activePanel = null;
	}

	public void OnMoreGames()
	{
		FlurryController.FlurryLogEvent("MoreGames Menu Tap", false);

		SingletonBehaviour<ChartboostController>.Instance.showMoreApps();
	}

	public void OnAdCoinsVungle()
	{
		AdsController.VungleShowVideo();
		FlurryController.FlurryLogEvent("Vungle FreeCoins Tap", false);
	}

	public void OnAdCoinsADColony()
	{
		AdsController.PlayButtonVideo();
		FlurryController.FlurryLogEvent("ADColony FreeCoins Tap", false);
	}

	public void OnAdCoinsChartBoost()
	{
		AdsController.ShowMoreAppsForCoins();	
		FlurryController.FlurryLogEvent("MoreGames FreeCoins Tap", false);
	}

	public void OnTwitterShare()
	{
		RoboSocial.TwitterShare(string.Empty);

		FlurryController.FlurryLogEvent("Twitter Menu Tap", false);
	}

	public void OnFacebookShare()
	{
		RoboSocial.FacebookShare(string.Empty,string.Empty);

		FlurryController.FlurryLogEvent("Facebook Menu Tap", false);
	}

	public void OnCoinsFacebookShare()
	{
		// A one-time reward: the fbShared flag blocks repeats. The 500 coins are added and saved
		// in the same call as the share request, and the button is then dimmed.
		if (!UserData.fbShared)
		{
			RoboSocial.FacebookShare(string.Empty,string.Empty);
			UserData.fbShared = true;
			UserData.coins += 500;
			UserData.Save();
			FacebookShareButtonEnabled = false;
			FlurryController.FlurryLogEvent("Facebook FreeCoins Tap", false);
		}
	}
	
	public void OnBackButton()
	{
		// An open panel is closed first; with none open, the app quits.
		if(SingletonBehaviour<MenuManager>.Instance._activePanel != null)
			OnClosePanel();
		else
			Application.Quit();
	}

	public void OnMultiStart()
	{
		SingletonBehaviour<NextPeerController>.Instance.LaunchNextpeerGame();
	}

	public void OnPrivacyPage()
	{
		Application.OpenURL("http://www.gamestudio.example/");
		
	}
	
	public void OnRestorePurchases()
	{
		SingletonBehaviour<ShopManager>.Instance.RestorePurchases();
	}

	#endregion

	#region Editor functions
	#endregion
	
	#region Functions	

	/// <summary>
	/// Waits two seconds after the first menu start, then shows the boot-up interstitial unless ads
	/// are removed.
	/// </summary>
	private IEnumerator InterstitialAtStart()
	{
		yield return new WaitForSeconds(2);
		if (!UserData.removeAds)
		{
			SingletonBehaviour<ChartboostController>.Instance.showInterstitial(ChartboostController.BootUp);
		}
	}

	private void EmergencyDestroy()
	{	
		// Runs two seconds after StartRun to hide the banner a second time.
		SingletonBehaviour<AdMobController>.Instance.HideAdMobBanner();
	}
	#endregion
}
