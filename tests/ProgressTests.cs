/*
 * Sets saved state, drives the menu and runs through command strings, then checks missions, shop
 * prices, mystery boxes, chests, the daily challenge, the weekly hunt and what survives a restart.
 * StartWith quits, writes name/value pairs to PlayerPrefs, saves and starts again, so it both
 * seeds progress before a test and, called empty, reloads what the game itself saved. Results are
 * read from UserData's statics, the singletons and label text.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Missions, shop, mystery box, chests, daily challenge, weekly hunt and saved progress.
public class ProgressTests : GameTest
{
	// A new start with these prefs (name, value, ...) saved over the ones before.
	void StartWith(params object[] prefs)
	{
		Quit();
		// Names and values alternate, so the loop steps by two; each value's runtime type picks
		// the setter, and anything neither int nor float is cast to string.
		for (int i = 0; i < prefs.Length; i += 2)
		{
			var key = (string)prefs[i];
			var value = prefs[i + 1];
			if (value is int) PlayerPrefs.SetInt(key, (int)value);
			else if (value is float) PlayerPrefs.SetFloat(key, (float)value);
			else PlayerPrefs.SetString(key, (string)value);
		}
		// Saved before Start so the new start reads these values.
		PlayerPrefs.Save();
		Start();
		Run("frames 3");
	}

	static string Text(string label) { return Find<UILabel>(label).text; }

	void Repeat(int times, params string[] commands)
	{
		// Post-decrement runs the commands exactly times times; zero or less runs them never.
		while (times-- > 0)
			Run(commands);
	}

	// A run, then the final death's way back to a new menu scene.
	void BackToMenu() { Run("send Player Restart", "seconds 4"); }

	[Fact]
	public void MissionsCountPerRunOrInAllShowOnTheHudAndBringTheNextSetAtTheNextStart()
	{
		// At the very first start the library has no saved values to read: nothing counts until the next load.
		StartWith();
		Run("send MenuManager StartRun", "seconds 1");
		// Nineteen rolls and 499 coins leave the first mission short, shown as 99% back in the
		// menu.
		Repeat(19, "send Player Down", "frames 1");
		NGuiHud.AddCoin(499);
		BackToMenu();
		Assert.Equal("99%", Text("MissionProgress0"));
		Run("send MenuManager StartRun", "seconds 1");
		// Those 19 rolls do not carry into the new run: one more roll does not complete mission 1,
		// while 20 in this run do.
		Run("send Player Down", "frames 1");
		Assert.False(GAchievementLibrary.GetMissionStatus(1));
		Repeat(19, "send Player Down", "frames 1");
		Assert.Contains("Info: Achievement Complete!!!\nRoll 20 times in one round.", Labels());
		// One more coin and twenty Jump reports finish the set, after which the active mission
		// index is 1.
		NGuiHud.AddCoin(1);
		for (int i = 0; i < 20; i++)
			ScoreScript.Instance.OnAchivment(GAchievement.EAchivmentType.Jump);
		Assert.Equal(1, GAchievementLibrary.ActiveMission);

		StartWith();
		Assert.Equal(new[] { "2/10", "+2", "Coins Amateur", "10%" }, new[] { Text("MissionSet"), Text("MissionMultiplier"), Text("MissionTitle0"), Text("MissionProgress0") });

		// Here a tick is 30 points: 1980 -> 2010 still completes "Collect 2000 Points".
		Run("send MenuManager StartRun");
		// Until stops as soon as the score passes 2000; the completion message must already be up.
		Until(() => NGuiHud.Score > 2000);
		Assert.Contains("Info: Achievement Complete!!!\nCollect 2000 Points", Labels());
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void AnUpgradeCostsItsLevelsPriceUpToItsMaxLevelAndIsSaved()
	{
		StartWith("coins", 200000);
		// Six buys take the level to 6 and 200000 coins to 9000, so the six prices sum to 191000;
		// the seventh is refused with coins unchanged.
		Repeat(6, "send BuyEnergy OnBuy");
		Assert.Equal("6", Text("EnergyLevel"));
		Assert.Equal("MAX", Text("EnergyPrice"));
		Assert.Contains("Coins: ($) 9000", Labels());
		Assert.All(Find<ItemController>("BuyEnergy").Markers, marker => Assert.True(marker.activeSelf));
		Run("send BuyEnergy OnBuy");
		Assert.Equal("You reach max level", Text("Message"));
		Assert.Equal(9000, UserData.coins);

		StartWith();
		Assert.Equal("6", Text("EnergyLevel"));
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void NotEnoughCoinsGoesByTheUpgradesLevelPriceOrTheItemsCostAndARefillIsChargedOnlyWhenSomethingIsMissing()
	{
		StartWith("coins", 3500, "GrenadesCount", 2);
		// Only the first energy buy and the immortality go through, together costing 2000 of the
		// 3500 coins; revive and chest are refused.
		Repeat(2, "send BuyEnergy OnBuy");
		Assert.Equal("Not Enough Coins", Text("Message"));
		Assert.Equal("1", Text("EnergyLevel"));
		Run("send BuyImmortal OnBuy");
		Assert.Equal("1", Text("ImmortalCount"));
		Run("send BuyRevive OnBuy");
		Run("send BuyLegendaryChest OnBuy");
		Assert.Equal("Not Enough Coins", Text("Message"));
		Assert.Equal(new[] { 1500, 0, 0 }, new[] { UserData.coins, UserData.upgradeLevel_diamonds, ChestManager.Instance.Inventory[0] });
		// Two grenade refills cost 500 in all and fill 2 up to 5; with nothing missing the second
		// charges nothing.
		Repeat(2, "send BuyGrenades OnBuy");
		Assert.Equal("5", Text("GrenadesOwned"));
		Assert.Equal(1000, UserData.coins);
	}

	[Fact]
	public void SkippingMissionsChargesOnlyForUndoneOnesAndTheThirdBringsTheNextSet()
	{
		StartWith("coins", 7000);
		// Skipping mission 1 twice costs 2000 only once, then missions 2 and 3 cost 4000 more, and
		// the third skip brings set 2.
		Repeat(2, "send SkipMission1 OnBuy");
		Assert.Equal("Mission 1 Is Done", Text("Message"));
		Assert.Equal(5000, UserData.coins);
		Assert.True(GameObject.Find("MissionDone0").activeSelf);
		Run("send SkipMission2 OnBuy");
		Run("send SkipMission3 OnBuy");
		Assert.Equal("2/10", Text("MissionSet"));
		Assert.Equal(1000, UserData.coins);
	}

	[Fact]
	public void AMysteryBoxOpensForOnePrize()
	{
		StartWith("coins", 1500);
		Run("send MysteryBoxManager StartLottery");
		Assert.Equal("0 Mystery Boxes", Text("Message"));
		Run("send BuyMysteryBox OnBuy");
		Assert.Equal(new[] { "1", "Left: 1" }, new[] { Text("MysteryBoxes"), Text("MysteryBoxesLeft") });
		Assert.Equal(0, UserData.coins);

		Run("send MysteryBoxManager StartLottery", "seconds 0.5");
		var box = MysteryBoxManager.Instance;
		Assert.Equal(0, UserData.MysteryBoxes);
		// Exactly one prize: 500 coins count as one, as does one immortality or one diamond level,
		// the 1500 coins having gone on the box.
		Assert.Equal(1, UserData.coins / 500 + UserData.upgradeLevel_immortal + UserData.upgradeLevel_diamonds);
		Assert.Single(new[] { box.CoinPrize, box.ImmortalPrize, box.RevivePrize }, prize => prize.activeSelf);
		Assert.Null(GameObject.Find("MysteryBoxBadge"));
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));
	}

	/// <summary>
	/// The slot is found by name among active objects; its child named after the chest type shows,
	/// by being active, which chest it holds.
	/// </summary>
	static bool Shows(string slot, string chest) { return GameObject.Find(slot).transform.Find(chest).gameObject.activeSelf; }

	[Fact]
	public void ChestsFillTheFirstEmptySlotOpenForAPrizeAndAreSaved()
	{
		StartWith("coins", 10000);
		Run("send BuyRareChest OnBuy");
		Run("send BuyDailyChest OnBuy");
		Assert.True(Shows("Slot_1_1", "Rare") && Shows("Slot_1_2", "Daily"));
		// A rare and a daily chest together cost 1250, filling slots 1_1 and 1_2 in order.
		Assert.Equal(8750, UserData.coins);
		int coins = UserData.Coins, diamonds = UserData.upgradeLevel_diamonds;
		Run("send Slot_1_1 OnClick", "send ChestManager OnStartChestLottery");
		Assert.False(Shows("Slot_1_1", "Rare"));
		Assert.True(GameObject.Find("RareChest").activeSelf);
		var prize = Assert.Single(ChestManager.Instance.Prizes, shown => shown.activeSelf);
		Assert.Equal(prize.name.StartsWith("Coin"), UserData.Coins > coins);
		Assert.Equal(prize.name.StartsWith("Diamond"), UserData.upgradeLevel_diamonds > diamonds);
		Run("seconds 2");
		Assert.Null(GameObject.Find("ChestOpenPanel"));
		// With 1_1 emptied, the epic chest takes it ahead of later slots, and a reload keeps that
		// order.
		Run("send BuyEpicChest OnBuy");

		GameManager.LoadMenu();
		Run("seconds 1");
		StartWith();
		Assert.True(Shows("Slot_1_1", "Epic") && Shows("Slot_1_2", "Daily"));
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));
	}

	[Fact]
	public void AFullInventoryTakesNoChestUntilOneIsOpened()
	{
		StartWith("coins", 5000);
		var chests = ChestManager.Instance;
		// 25 standard chests more than fill the inventory; every entry then holds 2, and the
		// legendary buy is refused without charging.
		for (int i = 0; i < 25; i++)
			chests.AddChest(ChestManager.EChestType.Standard);
		Assert.True(chests.IsFull);
		Assert.All(chests.Inventory, chest => Assert.Equal(2, chest));
		Run("send BuyLegendaryChest OnBuy");
		Assert.Equal(5000, UserData.coins);
		// Opening Slot_3_2 frees entry 9, which the next chest takes; after OnReset the first
		// entry takes it.
		Run("send Slot_3_2 OnClick");
		chests.AddChest(ChestManager.EChestType.Legendary);
		Assert.Equal(5, chests.Inventory[9]);
		ChestManager.OnReset();
		chests.AddChest(ChestManager.EChestType.Rare);
		Assert.Equal(3, chests.Inventory[0]);
	}

	[Fact]
	public void TheLastPartOfTheDayCompletesItAndGivesItsPrize()
	{
		Run("frames 3", "send MenuManager StartRun", "seconds 2");
		// Four parts in one run complete the day and pay 100 coins before the menu.
		Repeat(4, "trigger Player ChallengePart(Clone)", "frames 1");
		Assert.Contains("Info: Challenge Complete", Labels());
		Assert.Equal(100, UserData.coins);
		Assert.DoesNotContain(DailyChallenge.Instance.PreviewTexture, part => part.uvRect.y >= 0.875f);
		BackToMenu();
		Assert.True(DailyChallenge.Instance.ChallangeDone);
		Assert.DoesNotContain(Find<MenuDailyChallange>("MenuDailyChallange").PreviewTexture, part => part.uvRect.y >= 0.875f);
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));

		// Id 6 with 3 parts saved: one more part completes it, and that day's prize is a mystery
		// box.
		StartWith("ChallangeId", 6, "ChallangePartNumber", 3);
		Assert.True(DailyChallenge.IsAvailable());	// the seventh day is played too
		Run("send MenuManager StartRun", "seconds 2", "trigger Player ChallengePart(Clone)");
		Assert.Equal(1, UserData.MysteryBoxes);
	}

	[Theory]
	[InlineData(4, 20f, 3, 86390f)]		// done, the time out 10 s ago: the next day, 10 s shorter
	[InlineData(3, 20f, 0, 86400f)]		// not done: over from the first day
	[InlineData(4, 90000f, 0, 86400f)]	// a whole day missed: over from the first day
	public void WhenTheDaysTimeRunsOutTheNextDayComesOrItStartsOver(int parts, float secondsAgo, int day, float timeLeft)
	{
		// The challenge had 10 s left when saved secondsAgo back, so with 20 s it ran out 10 s
		// ago: 86400 − 10 = 86390 left of the next day.
		StartWith("ChallangeId", 2, "ChallangePartNumber", parts, "ChallangeTime", 10f, "TimeTicks", DateTime.Now.AddSeconds(-secondsAgo).ToString("O"));
		Assert.Equal(new[] { day, 0 }, new[] { DailyChallenge.Instance.ChallengeId, DailyChallenge.Instance.PartNumber });
		// The range allows up to 2 s spent starting.
		Assert.InRange(PlayerPrefs.GetFloat("ChallangeTime"), timeLeft - 2, timeLeft);
	}

	[Fact]
	public void TheHuntsTargetReachedInARunGivesItsPrizeAtTheNextMenu()
	{
		Run("frames 3", "send MenuManager StartRun", "seconds 2");
		Repeat(10, "trigger Player HuntPrefab(Clone)", "frames 1");
		Assert.Equal(0, WeeklyHunt.Left);
		BackToMenu();
		Assert.Equal(500, UserData.coins);
		Assert.Equal("10/10", Text("HuntCount0"));
		Assert.True(Find<UISprite>("HuntDone0").enabled);

		// With 99 saved, one more piece completes hunt 3, whose prize is 10 diamonds, and the
		// count starts again at 0/10.
		StartWith("HuntId", 3, "HunTreasure", 99);
		Run("send MenuManager StartRun", "seconds 2", "trigger Player HuntPrefab(Clone)");
		BackToMenu();
		Assert.Equal(10, UserData.upgradeLevel_diamonds);
		Assert.Equal("0/10", Text("HuntCount0"));
		StartWith("HuntId", 4);	// all hunts passed: over from the first
		Assert.Equal("0/10", Text("HuntCount0"));
		Assert.True(Errors.Length == 0, string.Join("\n", Errors));
	}

	[Theory]
	[InlineData(25, 2, "HuntCount2", "0/50")]	// target reached: the next hunt
	[InlineData(24, 0, "HuntCount0", "0/10")]	// missed: over from the first
	public void WhenTheHuntsTimeRunsOutTheNextHuntComesOrItStartsOver(int treasure, int hunt, string label, string count)
	{
		// Hunt 1 saved with 10 s left 20 s ago, so its time ran out 10 s before this start.
		StartWith("HuntId", 1, "HunTreasure", treasure, "HuntTime", 10f, "HuntTimeTicks", DateTime.Now.AddSeconds(-20).ToString("O"));
		Assert.Equal(hunt, PlayerPrefs.GetInt("HuntId"));
		Assert.Equal(count, Text(label));
		// Left must equal the target after "0/": "0/50".Substring(2) is "50".
		Assert.Equal(int.Parse(count.Substring(2)), WeeklyHunt.Left);
	}

	[Fact]
	public void EverySavedFieldComesBackAtTheNextStart()
	{
		// All but the race results, which are not kept.
		Quit();
		// Static primitive and string fields, dropping those whose name contains "race" except
		// raceCoins.
		var fields = typeof(UserData).GetFields().Where(f => f.IsStatic && (f.FieldType.IsPrimitive || f.FieldType == typeof(string))
			&& (!f.Name.Contains("race") || f.Name == "raceCoins")).ToArray();
		// Bools are flipped, floats get (i + 2) / 4, for index 2 that is 1, strings "Name", and
		// other primitives i + 2 boxed as int.
		var values = fields.Select((f, i) => f.FieldType == typeof(bool) ? !(bool)f.GetValue(null)
			: f.FieldType == typeof(float) ? (i + 2) / 4f : f.FieldType == typeof(string) ? "Name" : (object)(i + 2)).ToArray();
		for (int i = 0; i < fields.Length; i++)
			fields[i].SetValue(null, values[i]);
		UserData.deviceMode = (EDeviceMode)1;
		UserData.owned_cover[2] = true;
		UserData.UnlockWeapon(3);
		UserData.UnlockSkin(2);
		UserData.Save();
		Start();
		// Compares the boxed values element by element, so each field must come back with the same
		// type and value.
		Assert.Equal(values, fields.Select(f => f.GetValue(null)).ToArray());
		Assert.Equal(new object[] { (EDeviceMode)1, true, true, false, 3, true }, new object[] { UserData.deviceMode, UserData.owned_cover[2],
			UserData.IsWeaponUnlocked(3), UserData.IsWeaponUnlocked(2), UserData.GetBestWeaponIndex(), UserData.IsSkinUnlocked(2) });
	}

	[Fact]
	public void ExperienceLevelsUpAtEachLevelsNeedAndResetStartsAnew()
	{
		Run("frames 3");
		// 1000 + 2462 exactly uses up two levels' needs: level 3, 0 left, 4171 needed next.
		UserData.Experience = 1000 + 2462;
		Assert.Equal(new[] { 3, 0, 4171 }, new[] { UserData.Level, UserData.Experience, UserData.NextLevelExperience });
		UserData.coins = 900;
		UserData.UnlockWeapon(4);
		// Coins, an unlocked weapon and a skipped mission give Reset something to undo; all must
		// clear, with firstTime set and saved as 1.
		ScoreScript.Instance.SkipMission(0);
		UserData.Reset();
		Assert.Equal(new[] { 1, 0, 0 }, new[] { UserData.Level, UserData.Experience, UserData.coins });
		Assert.True(UserData.firstTime);
		Assert.Equal(1, PlayerPrefs.GetInt("firstTime"));
		Assert.False(UserData.IsWeaponUnlocked(4));
		Assert.False(GAchievementLibrary.GetMissionStatus(0));
	}
}
