/*
 * Menu tests drive the main menu through MenuManager messages, key presses, settings switches and
 * completed purchases. They read panel state through Shown, on-screen text through Labels, and
 * saved values through UserData. Each test starts from the fresh engine that GameTest builds.
 * Calling Start inside a test quits the running game, which saves its prefs, and then starts anew
 * with the game's statics reset. This lets a test check what survives a restart.
 */
using Prime31;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	// A panel's depth and where its tween goes: "3>" brought forward, "2<" sent back.
	static string Shown(string panel)
	{
		var go = GameObject.Find(panel);
		return go.GetComponent<UIPanel>().depth + (go.GetComponent<TweenAlpha>().direction == AnimationOrTween.Direction.Forward ? ">" : "<");
	}

	static void Buy(string product)
	{
		// The tests pass a short product name, which is appended to a fixed id prefix before the
		// purchase is completed.
		IAP.TestCompletePurchase("com.pridadex.noah." + product);
	}

	static MenuManager Menu { get { return MenuManager.Instance; } }

	[Fact]
	public void PanelButtonsOpenTheirPanelPreviousGoesBackAndCloseBringsBackTheMenu()
	{
		// Every test lets three frames pass after the scene's load before it sends its first
		// message.
		Run("frames 3", "send MenuManager OnSettingsPanel");
		Assert.Equal("3>", Shown("SettingsPanel"));
		Assert.Equal("2<", Shown("HelloPanel"));
		// Forty frames must be enough for the alpha tweens to end: the settings panel fully shown
		// and the hello panel fully faded.
		Run("frames 40");
		Assert.Equal(1f, Find<UIPanel>("SettingsPanel").alpha);
		Assert.Equal(0f, Find<UIPanel>("HelloPanel").alpha);

		Run("send MenuManager OnPreviousPanel");
		Assert.Equal("3>", Shown("HelloPanel"));
		Assert.Equal("2<", Shown("SettingsPanel"));

		Run("send MenuManager OnShopCoinsPanel");
		// Opening a shop panel must hide the static menu panel, and closing it must bring that
		// panel back.
		Assert.False(Menu.StaticMenuPanel.activeSelf);
		Run("send MenuManager OnClosePanel");
		Assert.Equal("2<", Shown("ShopCoinsPanel"));
		Assert.True(Menu.StaticMenuPanel.activeSelf);
		Assert.Empty(Errors);
	}

	[Fact]
	public void PreviousGoesBackOneStepOnlyAndFromAShopToMore()
	{
		Run("frames 3", "send MenuManager OnSettingsPanel", "send MenuManager OnMissionsPanel", "send MenuManager OnPreviousPanel");
		Assert.Equal("3>", Shown("SettingsPanel"));
		Assert.Equal("2<", Shown("MissionsPanel"));
		// A second Previous must not step further back to the hello panel; it leaves both panels
		// sent back.
		Run("send MenuManager OnPreviousPanel");
		Assert.Equal("2<", Shown("SettingsPanel"));
		Assert.Equal("2<", Shown("MissionsPanel"));

		Run("send MenuManager OnShopUpgradesPanel", "send MenuManager OnPreviousPanel");
		// Previous from the upgrades shop must lead to the More panel, not to the panel that was
		// open before.
		Assert.Equal("3>", Shown("MorePanel"));
		Assert.Equal("2<", Shown("ShopUpgradesPanel"));
	}

	[Fact]
	public void TheHeroPanelTurnsTheCameraAndClosingItGivesBackAnOwnedWeapon()
	{
		Run("frames 3", "send MenuManager OnHeroPanel", "send Player OnNextWeapon");
		Assert.Equal(SmoothFollow.ECameraTarget.MenuHero, SmoothFollow.Instance.CameraTarget);
		Assert.False(Menu.StaticMenuPanel.activeSelf);
		// Inside the hero panel, OnNextWeapon must pick weapon 1 even though it is not owned.
		Assert.Equal(1, CharacterManager.Instance.ChosenWeapon);

		Run("send MenuManager OnClosePanel");
		Assert.Equal(SmoothFollow.ECameraTarget.MenuMale, SmoothFollow.Instance.CameraTarget);
		Assert.True(Menu.StaticMenuPanel.activeSelf);
		Assert.Equal("2<", Shown("HeroPanel"));
		// Closing the hero panel must hand back weapon 0, the owned one, and turn the camera back
		// to the male hero.
		Assert.Equal(0, CharacterManager.Instance.ChosenWeapon);

		Run("send MenuManager OnHeroPanel");
		Assert.Equal(SmoothFollow.ECameraTarget.MenuHero, SmoothFollow.Instance.CameraTarget);
		Run("send MenuManager OnSettingsPanel");
		// Opening any other panel from the hero panel must also turn the camera back.
		Assert.Equal(SmoothFollow.ECameraTarget.MenuMale, SmoothFollow.Instance.CameraTarget);
		Assert.Empty(Errors);
	}

	[Fact]
	public void MoreTogglesTheBackgroundAndNoPanelHidesThemAll()
	{
		Run("frames 3", "send MenuManager OnMorePanel");
		Assert.True(Menu.BackgroundPanel.activeSelf);
		Assert.Equal("3>", Shown("MorePanel"));
		Run("send MenuManager OnMorePanel");
		// A second OnMorePanel must close the More panel and hide the background again.
		Assert.False(Menu.BackgroundPanel.activeSelf);
		Assert.Equal("2<", Shown("MorePanel"));

		Run("send MenuManager OnSettingsPanel", "send MenuManager OnNoPanel");
		Assert.False(Menu.SettingsPanel.activeSelf);
		Assert.False(Menu.HeroPanel.activeSelf);
		Assert.False(Menu.ShopItemsPanel.activeSelf);
	}

	[Fact]
	public void EscapeInTheMenuClosesTheOpenPanelThenQuits()
	{
		// Held for two frames, it closes the panel only.
		Run("frames 3", "key Escape", "frames 1", "key Escape", "frames 1");
		Assert.Equal("2<", Shown("HelloPanel"));
		Assert.False(Host.QuitRequested);
		Run("frames 1", "key Escape", "frames 1");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void EscapeInARunDoesNothing()
	{
		Run("frames 3", "send MenuManager StartRun", "frames 10", "key Escape", "frames 1");
		Assert.False(Host.QuitRequested);
		// During a run, Escape must leave the hello panel as it was and must keep the state at
		// Run.
		Assert.Equal("3>", Shown("HelloPanel"));
		Assert.Equal(GameManager.EGameState.Run, GameManager.Instance.State);
	}

	[Fact]
	public void PlayWithAWeaponNotOwnedShowsTheInfoTextForOneSecond()
	{
		Run("frames 3", "send Player OnNextWeapon", "send MenuManager StartRun");
		Assert.Contains("Message: You don't own this weapon", Labels());
		Assert.Equal("0>", Shown("InfoText"));
		Assert.Equal(GameManager.EGameState.MainMenu, GameManager.Instance.State);
		// The info text must still be forward at 0.9 seconds and reversed by 1.1 seconds, so it
		// lasts about one second.
		Run("seconds 0.9");
		Assert.Equal("0>", Shown("InfoText"));
		Run("seconds 0.2");
		Assert.Equal("0<", Shown("InfoText"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void SettingsToggleTheirSwitchesVolumesAndSpeed()
	{
		var audio = Find<Audio>("Audio");
		Run("frames 3", "send Music MuteMusic", "send Sfx MuteSfx", "send Blood MuteBlood", "send DifficultySwitch Swap");
		string screen = Labels();
		Assert.Contains("MusicOff: Music OFF", screen);
		Assert.DoesNotContain("MusicOn:", screen);
		Assert.Contains("SfxOff: Sfx OFF", screen);
		Assert.Contains("BloodOff: Blood OFF", screen);
		Assert.Contains("Difficulty: Basic Mode", screen);
		// Every muted volume must read zero, both in UserData and on the AudioSources.
		Assert.Equal(new[] { 0f, 0f, 0f, 0f, 0f }, new[] { UserData.BGSVolume, UserData.SFXVolume, audio.MenuMusic.volume, audio.CoinSound.volume, audio.WeaponsSfx[0].volume });
		Assert.False(UserData.IsBlood);
		Assert.Equal(0, UserData.difficultyLevel);
		// After one Swap the difficulty is 0, and the player's speed must be the first of its
		// initial speeds.
		Assert.Equal(PlayerMove.Instance.initSpeed[0], PlayerMove.Instance.speed);

		Run("send Sfx MuteSfx", "send DifficultySwitch Swap");
		// Unmuting brings the sound effects back at 1, but the weapon sounds at 0.4.
		Assert.Equal(new[] { 1f, 1f, 0.4f }, new[] { UserData.SFXVolume, audio.CoinSound.volume, audio.WeaponsSfx[0].volume });
		Assert.Contains("Difficulty: Expert Mode", Labels());
		Assert.Equal(PlayerMove.Instance.initSpeed[1], PlayerMove.Instance.speed);
		Assert.Empty(Errors);
	}

	[Fact]
	public void SoundSwitchesBothAndShowsOnOff()
	{
		var audio = Find<Audio>("Audio");
		Run("frames 3", "send Sound MuteBoth");
		Assert.Contains("SoundInfo: OFF", Labels());
		Assert.Equal(new[] { 0f, 0f, 0f, 0f }, new[] { UserData.BGSVolume, UserData.SFXVolume, audio.MenuMusic.volume, audio.JumpSound.volume });
		Run("send Sound MuteBoth");
		Assert.Contains("SoundInfo: ON", Labels());
		// Turning sound back on restores the menu music at 0.4 and the other volumes at 1.
		Assert.Equal(new[] { 1f, 1f, 0.4f, 1f }, new[] { UserData.BGSVolume, UserData.SFXVolume, audio.MenuMusic.volume, audio.JumpSound.volume });
	}

	[Fact]
	public void SavedSettingsComeBackAtTheNextStart()
	{
		Run("frames 3", "send Music MuteMusic", "send Blood MuteBlood", "send DifficultySwitch Swap");
		// Start runs a frame, quits (which saves the prefs), resets the engine and the statics,
		// and loads the menu again. After that, only saved values can bring these settings back.
		Start();
		Run("frames 3");
		string screen = Labels();
		Assert.Contains("MusicOff: Music OFF", screen);
		Assert.Contains("BloodOff: Blood OFF", screen);
		Assert.Contains("Difficulty: Basic Mode", screen);
		Assert.Equal(0f, Find<Audio>("Audio").MenuMusic.volume);
		Assert.Equal(PlayerMove.Instance.initSpeed[0], PlayerMove.Instance.speed);
	}

	[Fact]
	public void TheLanguageListOffersTheKnownLanguagesAndTheChoiceBecomesTheLanguage()
	{
		Run("frames 3");
		var list = Find<UIPopupList>("Language");
		Assert.Equal(Localization.knownLanguages, list.items);
		Assert.Equal("English", list.value);
		// The message name set_value calls the value property's setter, with German as its
		// argument.
		Run("send Language set_value German");
		Assert.Equal("German", Localization.language);

		PlayerPrefs.Save();
		Start();
		Run("frames 3");
		Assert.Equal("German", Find<UIPopupList>("Language").value);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheInfoBoardShowsTheSavedDataAndFollowsEachSave()
	{
		Run("frames 3");
		string screen = Labels();
		foreach (var shown in new[] { "Coins: ($) 0", "HeroCoins: ($) 0", "Diamonds: 0", "GrenadesOwned: 5", "RocketsOwned: 5", "Points: 0", "Level: Level 1" })
			Assert.Contains(shown, screen);

		Buy("coin_pack_1");
		Buy("revivals_3");
		// No frame runs between the purchases and Labels, so the board must follow each save at
		// once.
		Assert.Contains("Coins: ($) 7000", Labels());
		Assert.Contains("HeroCoins: ($) 7000", Labels());
		Assert.Contains("Diamonds: 3", Labels());

		UserData.globalPoints = 4321;
		UserData.GrenadesCount = 7;
		UserData.Experience = 1500;
		UserData.Save();
		screen = Labels();
		Assert.Contains("Points: 4321", screen);
		Assert.Contains("GrenadesOwned: 7", screen);
		Assert.Contains("Level: Level 2", screen);
		// 1500 experience must show Level 2, with the progress bar at 500 over
		// NextLevelExperience.
		Assert.Equal(500f / UserData.NextLevelExperience, Find<UISprite>("LevelProgress").fillAmount);
		Assert.Empty(Errors);
	}

	[Fact]
	public void BoughtRemoveAdsAndDoubleCoinsLeaveTheShopForGood()
	{
		Run("frames 3");
		Assert.NotNull(GameObject.Find("RemoveAdsButton"));
		Buy("remove_ads");
		Assert.Null(GameObject.Find("RemoveAdsButton"));
		// Once the ads button is removed, the double-coins button must sit at local position zero.
		Assert.Equal(Vector3.zero, GameObject.Find("DoubleCoinsButton").transform.localPosition);
		Buy("double_coins");
		Assert.Null(GameObject.Find("DoubleCoinsButton"));

		Start();
		Run("frames 3");
		// After a restart both buttons must stay gone while the shop table itself remains.
		Assert.Null(GameObject.Find("RemoveAdsButton"));
		Assert.Null(GameObject.Find("DoubleCoinsButton"));
		Assert.NotNull(GameObject.Find("ShopTable"));
	}
}
