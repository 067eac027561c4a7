/*
 * Drives the game through scripted commands and checks how it uses its purchase, ad, analytics,
 * tournament, leaderboard, sharing and scene-loading services. Most checks count lines in the
 * shared Log or read static game state such as UserData, GameManager and AdMob.bannerShown. Every
 * test's first Run begins with three frames so the first scene can set itself up before commands
 * are sent. GameOver is the common path from the menu through a death and back. Tests that call
 * Start() again then check that a value such as coins or points outlasts the restart.
 */
using System.Text.RegularExpressions;
using Prime31;
using UnityEngine;
using Xunit;

// Purchases, ads, analytics, tournaments, leaderboards, sharing and level loading, through the stand-ins
// of a device with no network and nothing bought.
public class ServiceTests : GameTest
{
	/// <summary>
	/// Prefix that, joined with a product name such as coin_pack_1 or remove_ads, forms the full
	/// product id passed to the shop and purchase calls.
	/// </summary>
	const string Shop = "com.pridadex.noah.";

	/// <summary>
	/// The text is escaped so dots and other regex characters match literally; counts cover the
	/// whole log, so a later assert in a test also sees lines from earlier steps.
	/// </summary>
	int Count(string text)
	{
		return Regex.Matches(Log.ToString(), Regex.Escape(text)).Count;
	}

	// A run from the menu to its end: the player dies and the game goes back to the menu.
	void GameOver()
	{
		// Two seconds let the run get going before the death, and the three seconds after cover
		// the way back to the menu, where callers check the summary panel and ad state.
		Run("send MenuManager StartRun", "seconds 2", "send Player OnDeath", "seconds 3");
	}

	[Fact]
	public void ProductsAreAskedForTenTimesAndOnlyAReportedPurchasePaysOnce()
	{
		// The count of ten covers the requests from startup and from the restore; no product data
		// comes back, so the price keeps its placeholder and the downloaded flag stays false.
		Run("frames 3", "send MenuManager OnRestorePurchases", "frames 1");
		Assert.Equal(10, Count("IAP: requestProductData"));
		Assert.Equal("pending...", ShopManager.Instance.GetPrice(ShopManager.ShopProductsEnum.coin_pack_1));
		Assert.False(ShopManager.productsDataDonwloaded);
		Assert.Equal(0, UserData.coins);
		// Consuming a product or finishing a restore with no reported purchase adds no coins, and
		// after these two calls the error count is two.
		Run("send ShopManager ConsumeProduct " + Shop + "coin_pack_1", "send ShopManager RestorePurchasesCompleted " + Shop + "coin_pack_1");
		Assert.Equal(0, UserData.coins);
		Assert.Equal(2, Errors.Length);

		// Only a purchase reported through the purchase callback pays: coin_pack_1 is worth 7000
		// coins.
		IAP.TestCompletePurchase(Shop + "coin_pack_1");
		Assert.Equal(7000, UserData.coins);
		// After a restart the 7000 coins are read back and shown on the coin label, without a
		// second payment or any new error.
		Start();
		Run("frames 3");
		Assert.Equal(7000, UserData.coins);
		Assert.Contains("Coins: ($) 7000", Labels());
		Assert.Equal(2, Errors.Length);
	}

	[Fact]
	public void BannerShowsOnItsPanelsAndHidesOnCloseAndAtTheRun()
	{
		// Found now, while it is active: GameObject.Find does not return inactive objects, and the
		// panels below hide it.
		var bottom = GameObject.Find("BotButtons");
		Run("frames 3", "send MenuManager OnDailyPanel");
		Assert.True(AdMob.bannerShown);
		Assert.False(bottom.activeSelf);
		// Closing the panel hides the banner and brings the bottom buttons back, and the settings
		// panel does not show the banner again, while the shop items panel does.
		Run("send MenuManager OnClosePanel", "send MenuManager OnSettingsPanel");
		Assert.False(AdMob.bannerShown);
		Assert.True(bottom.activeSelf);
		Run("send MenuManager OnShopItemsPanel");
		Assert.True(AdMob.bannerShown);
		Assert.Contains("Upsight: no content for placement shop_virtual_goods", Log.ToString());
		// Starting a run hides the banner and restores the bottom buttons even though the shop
		// panel was never closed.
		Run("send MenuManager StartRun", "frames 1");
		Assert.False(AdMob.bannerShown);
		Assert.True(bottom.activeSelf);
		Assert.Empty(Errors);
	}

	[Fact]
	public void FailedInterstitialsAndTheRewardedVideoOfTheFourthDeathLeadToTheSummary()
	{
		// The boot-up interstitial is asked for only after about two seconds and finds nothing
		// cached.
		Run("frames 3", "seconds 2.1");
		Assert.Equal(1, Count("no Interstitial cached for BootUp GD"));
		// Depth 3 marks a shown panel here; before any run the summary is not shown.
		Assert.NotEqual(3, Find<UIPanel>("SummaryPanel").depth);
		GameManager.onPause = true; // left by a pause (no code of the game sets it): the first game over is the menu's
		// Each of the four game overs ends on the summary with the banner up and ShowSummary
		// cleared; the counts after the loop show how the ad requests split across them, with the
		// rewarded video asked for on the fourth.
		for (int death = 1; death <= 4; death++)
		{
			GameOver();
			Assert.Equal(3, Find<UIPanel>("SummaryPanel").depth);
			Assert.True(AdMob.bannerShown);
			Assert.False(MenuManager.ShowSummary);
		}
		Assert.Equal(1, Count("no Interstitial cached for Main Menu GD"));
		Assert.Equal(1, Count("placement main_menu_reward"));
		Assert.Equal(2, Count("no Interstitial cached for Game Over GD"));
		Assert.Equal(3, Count("placement death_reward"));
		Assert.Equal(1, Count("no RewardedVideo cached for 4th Game Over GD"));
		// The death counter is back at zero after the fourth death, the failed rewards gave no
		// coins, and no tournament was running, so none ends.
		Assert.Equal(0, GameManager.timesDied);
		Assert.Equal(0, UserData.Coins);
		Assert.DoesNotContain("Nextpeer: tournament over", Log.ToString());
		Assert.Empty(Errors);
	}

	[Fact]
	public void WithAdsRemovedTheMenuShowsNoBannerAndTheGameOverGoesStraightToTheSummary()
	{
		Run("frames 3");
		// Buying remove_ads through the purchase callback turns off the panel banner and the
		// game-over ads, so no interstitial request of any kind is logged.
		IAP.TestCompletePurchase(Shop + "remove_ads");
		Run("send MenuManager OnMissionsPanel");
		Assert.False(AdMob.bannerShown);
		GameOver();
		Assert.Equal(3, Find<UIPanel>("SummaryPanel").depth);
		Assert.Equal(0, Count("Interstitial cached"));
		Assert.Equal(0, GameManager.timesDied);
		Assert.False(AdMob.bannerShown);
	}

	[Fact]
	public void MoreAppsFailsACompletedRewardedVideoPaysAndNoConnectionIsReported()
	{
		// With no network, the more-games button finds nothing cached and the connection check
		// writes its message to a label.
		Run("frames 3", "send MenuManager OnMoreGames", "send MoreGames OnClick", "send ChartboostController CheckInternet");
		Assert.Equal(1, Count("no MoreApps cached for More Apps GD"));
		Assert.Contains("Message: Internet Connection is not reachable", Labels());
		// Sending the completion event directly pays nothing; only the rewarded-video callback
		// pays the 250 coins, and exactly one error is allowed along this path.
		Run("send ChartboostController didCompleteRewardedVideoEvent 250");
		Assert.Equal(0, UserData.Coins);
		Chartboost.TestCompleteRewardedVideo(250);
		Assert.Equal(250, UserData.Coins);
		Assert.Single(Errors);
	}

	[Fact]
	public void FlurryLogsTheTapsAndThePlayTimeOfARun()
	{
		// Each panel tap logs a named event, and the run is logged as a timed event opened with
		// the loadout and closed with coins, score, time and kills.
		Run("frames 3", "send MenuManager OnShopCoinsPanel", "send MenuManager OnHeroPanel");
		GameOver();
		Assert.Contains("Flurry: Shop CoinsPanel Tap\n", Log.ToString());
		Assert.Contains("Flurry: Hero Menu Tap\n", Log.ToString());
		Assert.Contains("Flurry: Menu Play Time Weapon=0 Skin=0 Rockets=5 Grenade=5 ShieldUpgrade=0 LifeUpgrade=0 (timed)", Log.ToString());
		// The score is read back from UserData.racePoints, and the time pattern accepts either
		// decimal separator.
		Assert.Matches("Flurry: end Menu Play Time Coins=0 Score=" + UserData.racePoints + " Time=[\\d.,]+ Kills=0\n", Log.ToString());
		Assert.Empty(Errors);
	}

	[Fact]
	public void MultiplayerRunsATournamentReportingTheScoreEveryThreeSecondsUntilTheRunEnds()
	{
		// The multiplayer button starts a run inside a tournament within one frame.
		Run("frames 3", "send MenuManager OnMultiStart", "frames 1");
		Assert.Equal(GameManager.EGameState.Run, GameManager.Instance.State);
		Assert.True(Nextpeer.IsCurrentlyInTournament());
		// Seven seconds at a three-second interval give two score reports.
		Run("seconds 7");
		Assert.Equal(2, Count("Nextpeer: score "));
		Assert.True(Nextpeer.LastReportedScore > 0);
		uint last = Nextpeer.LastReportedScore;
		// Dying ends the tournament with a final score not below the last report; the summary
		// stays hidden, and four more seconds add no reports, so reporting has stopped.
		Run("send Player OnDeath", "seconds 3");
		int reports = Count("Nextpeer: score ");
		Assert.False(Nextpeer.IsCurrentlyInTournament());
		Assert.True(Nextpeer.LastReportedScore >= last);
		Assert.Contains("Nextpeer: tournament over, final score " + Nextpeer.LastReportedScore, Log.ToString());
		Assert.NotEqual(3, Find<UIPanel>("SummaryPanel").depth);
		Run("seconds 4");
		Assert.Equal(reports, Count("Nextpeer: score "));

		// The results dashboard is left: the next run's game over shows its summary.
		GameOver();
		Assert.Equal(3, Find<UIPanel>("SummaryPanel").depth);
		Assert.Empty(Errors);
	}

	[Fact]
	public void LeaderboardButtonSignsInAndScoresGoToTheTableOfTheDifficulty()
	{
		// The leaderboard button signs in but posts nothing; the first game over posts the global
		// points to the expert table.
		Run("frames 3", "send PlayGamesServicesController showLeaderboards");
		Assert.True(PlayGameServices.isSignedIn());
		Assert.Equal(0, Count("PlayGameServices: leaderboard"));
		GameOver();
		Assert.True(UserData.globalPoints > 0);
		Assert.Equal(UserData.globalPoints, PlayGameServices.leaderboards[PluginsConfiguration.PlayGamesAndroidTableIdExpert]);

		// A best score put on the normal table is read back after the difficulty is swapped and
		// the leaderboard opened, replaces the local global points, and survives a restart.
		PlayGameServices.leaderboards[PluginsConfiguration.PlayGamesAndroidTableIdNormal] = 99999;
		Run("send DifficultySwitch Swap", "send PlayGamesServicesController showLeaderboards");
		Assert.Equal(1, Count("leaderboard " + PluginsConfiguration.PlayGamesAndroidTableIdNormal + ": best 99999"));
		Assert.Equal(99999, UserData.globalPoints);
		Start();
		Assert.Equal(99999, UserData.globalPoints);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ShareButtonsShareAndTheCoinsShareGivesFiveHundredOnce()
	{
		// The coins share is sent twice but pays 500 once and dims its button to alpha 0.4; the
		// tweet share opens one URL and the two other shares open the sharer URL twice.
		Run("frames 3", "send MenuManager OnTwitterShare", "send MenuManager OnFacebookShare", "send MenuManager OnCoinsFacebookShare", "send MenuManager OnCoinsFacebookShare");
		Assert.Equal(1, Count("OpenURL: https://twitter.com/intent/tweet?text="));
		Assert.Equal(2, Count("OpenURL: https://www.facebook.com/sharer/"));
		Assert.Equal(500, UserData.coins);
		Assert.Equal(0.4f, Find<UISprite>("FacebookShareButton").alpha);
		// After a restart the coins share still pays nothing more.
		Start();
		Run("frames 3", "send MenuManager OnCoinsFacebookShare");
		Assert.Equal(500, UserData.coins);
		Assert.Empty(Errors);
	}

	[Fact]
	public void LevelLoaderLoadsTheTavernUnderItselfAndKeepsItAfterARun()
	{
		// The counters are hooked up before the commands run, so they count only the loads and
		// exits those commands cause.
		var loader = Find<LevelLoader>("LevelLoader");
		int loaded = 0, exits = 0;
		loader.SceneLoadedEvent += () => loaded++;
		Find<DynamicSceneController>("DynamicSceneController").SceneExitEvent += () => exits++;
		// The additive load puts the loaded scene's SceneRoot under the loader's transform, keeps
		// the menu objects and shows the tavern sign.
		Run("frames 3", "send LevelLoader LoadAdditive", "frames 1", "send DynamicSceneController OnSceneExit");
		Assert.Equal(1, loaded);
		Assert.True(loader.IsLevelLoaded);
		Assert.Equal("SceneRoot", loader.LoadedLevelRoot.name);
		Assert.Same(loader.transform, loader.LoadedLevelRoot.transform.parent);
		Assert.Contains("TavernSign: Tavern", Labels());
		Assert.NotNull(GameObject.Find("MenuManager"));
		Assert.Equal(1, exits);

		// After a full run there is still exactly one loader, and the tavern is still loaded.
		GameOver();
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(LevelLoader)));
		Assert.Contains("TavernSign: Tavern", Labels());
		Assert.Empty(Errors);
	}
}
