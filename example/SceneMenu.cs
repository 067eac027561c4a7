/*
 * Builds the main menu scene in code: the MenuManager with its panels, buttons and sounds, then
 * the info board, settings, shop items, mystery box, chest inventory, missions, daily and weekly
 * events, summary screen, HUD and daily challenge. Each manager's public fields are wired to
 * objects made for it. Panels are made first because later steps parent their objects under the
 * panels that the MenuManager fields hold, so the order of steps inside Menu matters. Hidden,
 * Item, Animated, AudioPrefab and Sound give repeated objects the same setup.
 */
using System;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The chest kinds in order. Index i is the offset from EIT_CHEST_DAILY for the shop item,
	/// names the child a slot shows for that kind, and places the opening chest in
	/// ChestManager.Chests.
	/// </summary>
	static readonly string[] ChestTypes = { "Daily", "Standard", "Rare", "Epic", "Legendary" };
	/// <summary>
	/// Names of the eight prize objects under the chest opening's Prize animation, kept in this
	/// order in ChestManager.Prizes.
	/// </summary>
	static readonly string[] ChestPrizes = { "Coin1", "Coin2", "Coin3", "Coin4", "Diamond1", "Diamond2", "Diamond3", "Diamond4" };

	static void Menu()
	{
		var menu = Build.Make("MenuManager", null, typeof(MenuManager)).GetComponent<MenuManager>();
		// The audio object is built as a prefab under the inactive holder, so MenuManager holds an
		// inactive template rather than a running object.
		menu.AudioPrefab = AudioPrefab();
		menu.DynamiTexts = Build.Prefab("DynamiTexts", typeof(UILabel));
		// Each public GameObject field of MenuManager whose name ends in Panel gets an object of
		// that name. Only StaticMenuPanel and BackgroundPanel are plain panels; every other one is
		// made by Hidden. This must run before the button loop below, which parents buttons under
		// SummaryPanel and the static panel.
		foreach (var field in typeof(MenuManager).GetFields())
			if (field.FieldType == typeof(GameObject) && field.Name.EndsWith("Panel"))
				field.SetValue(menu, field.Name == "StaticMenuPanel" || field.Name == "BackgroundPanel" ? Build.Panel(field.Name, menu.gameObject) : Hidden(field.Name, menu.gameObject));
		// The background panel starts inactive, not just transparent.
		menu.BackgroundPanel.SetActive(false);
		// The bottom bar is a child of StaticMenuPanel, so it is shown whenever that panel is.
		var bottom = Build.Make("BotButtons", menu.StaticMenuPanel);
		// A GameObject field ending in Button goes under SummaryPanel when its name starts with
		// SummaryScr, and under the bottom bar otherwise. Each UISprite field gets a sprite under
		// FreeCoinsPanel; the else branch sees only fields that are not Button GameObjects.
		foreach (var field in typeof(MenuManager).GetFields())
			if (field.FieldType == typeof(GameObject) && field.Name.EndsWith("Button"))
				field.SetValue(menu, Build.Make(field.Name, field.Name.StartsWith("SummaryScr") ? menu.SummaryPanel : bottom));
			else if (field.FieldType == typeof(UISprite))
				field.SetValue(menu, Build.Make(field.Name, menu.FreeCoinsPanel, typeof(UISprite)).GetComponent<UISprite>());
		Build.Make("MoreGames", bottom, typeof(MoreGamesOnClick));
		// The info text is a hidden panel of its own, and InfoLabel is the label inside it.
		menu.TextObject = Hidden("InfoText", menu.gameObject);
		menu.InfoLabel = Build.Label("Message", menu.TextObject);

		var board = Build.Make("InfoBoard", null, typeof(InfoBoard)).GetComponent<InfoBoard>();
		board.CoinsText = Build.Label("Coins", board.gameObject);
		board.DiamondsText = Build.Label("Diamonds", board.gameObject);
		board.RocketsText = Build.Label("RocketsOwned", board.gameObject);
		board.GrenadesText = Build.Label("GrenadesOwned", board.gameObject);
		board.PoinstText = Build.Label("Points", board.gameObject);
		board.LevelLabel = Build.Label("Level", board.gameObject);
		// This label belongs to the info board but sits under HeroPanel, so it shows and hides
		// with that panel.
		board.CharPanelCoinsText = Build.Label("HeroCoins", menu.HeroPanel);
		board.LevelProgress = Build.Make("LevelProgress", board.gameObject, typeof(UISprite)).GetComponent<UISprite>();
		// The store's buttons in one column: a bought one goes and the table closes the gap.
		board.ShopTable = Build.Make("ShopTable", menu.ShopCoinsPanel, typeof(UITable)).GetComponent<UITable>();
		board.ShopTable.columns = 1;
		board.ShopAdsButton = Build.Make("RemoveAdsButton", board.ShopTable.gameObject, typeof(UISprite));
		board.DoubleCoinsShopButtons = Build.Make("DoubleCoinsButton", board.ShopTable.gameObject, new Vector3(0, -100, 0), typeof(UISprite));

		var settings = menu.SettingsPanel;
		// One MuteSound switch per EMuteType value. A value X gets children XInfo, XOn and XOff,
		// and the last two are stored as GameObjects to be toggled.
		foreach (MuteSound.EMuteType type in Enum.GetValues(typeof(MuteSound.EMuteType)))
		{
			var mute = Build.Make(type.ToString(), settings, typeof(MuteSound)).GetComponent<MuteSound>();
			mute.MuteType = type;
			mute.InfoLabel = Build.Label(type + "Info", mute.gameObject, type.ToString());
			mute.SoundOnInfo = Build.Label(type + "On", mute.gameObject, type + " ON").gameObject;
			mute.SoundOffInfo = Build.Label(type + "Off", mute.gameObject, type + " OFF").gameObject;
		}
		var difficulty = Build.Make("DifficultySwitch", settings, typeof(DifficultySwitch)).GetComponent<DifficultySwitch>();
		difficulty.infoText = Build.Label("Difficulty", difficulty.gameObject);
		Build.Make("Language", settings, typeof(LanguageSelection));

		Build.Make("ShopManager", null, typeof(ShopManager));
		var upgrades = menu.ShopUpgradesPanel;
		// Upgrades have six level markers and cost 0 here. They get a Level label because Item
		// names its counter Level whenever maxLevel is above 0.
		Item("BuyEnergy", upgrades, EItemType.EIT_ENERGY, 6, 0, true);
		Item("BuyMultiplier", upgrades, EItemType.EIT_MULTIPLIER, 6, 0, true);
		Item("BuyGrenadesUpgrade", upgrades, EItemType.EIT_GRENADES_UPGRADE, 6, 0, true);
		Item("BuyRocketsUpgrade", upgrades, EItemType.EIT_ROCKETS_UPGRADE, 6, 0, true);
		var items = menu.ShopItemsPanel;
		// Items have a price and no levels, and only those passed true get a count label. The
		// immortal, revive and mystery box controllers are kept for MysteryBoxManager below.
		var immortal = Item("BuyImmortal", items, EItemType.EIT_IMMORTAL, 0, 1000, true);
		var revive = Item("BuyRevive", items, EItemType.EIT_DIAMONDS, 0, 2500, true);
		Item("BuyGrenades", items, EItemType.EIT_GRENADES, 0, 500, false);
		Item("BuyRockets", items, EItemType.EIT_ROCKETS, 0, 500, false);
		var boxes = Item("BuyMysteryBox", items, EItemType.EIT_MYSTERYBOX, 0, 1500, true);
		int[] chestCosts = { 250, 500, 1000, 2500, 5000 };
		// EIT_CHEST_DAILY + i steps through the enum, so Daily gets EIT_CHEST_DAILY at 250 and
		// Legendary gets EIT_CHEST_DAILY + 4 at 5000. chestCosts must stay index-aligned with
		// ChestTypes.
		for (int i = 0; i < ChestTypes.Length; i++)
			Item("Buy" + ChestTypes[i] + "Chest", items, EItemType.EIT_CHEST_DAILY + i, 0, chestCosts[i], false);
		// SkipMission1 to SkipMission3 are typed EIT_SKIPMISSION_1 plus 0, 1 and 2, and each costs
		// 2000.
		for (int i = 0; i < 3; i++)
			Item("SkipMission" + (i + 1), menu.MissionsPanel, EItemType.EIT_SKIPMISSION_1 + i, 0, 2000, false);

		var mystery = Build.Make("MysteryBoxManager", menu.MysteryBoxPanel, typeof(MysteryBoxManager)).GetComponent<MysteryBoxManager>();
		mystery.ImmortalController = immortal;
		mystery.ReviveController = revive;
		mystery.MysteryBoxController = boxes;
		mystery.BoxAnimation = Build.Make("Box", mystery.gameObject, typeof(Animation)).GetComponent<Animation>();
		mystery.WindowCountingText = Build.Label("MysteryBoxesLeft", mystery.gameObject);
		// The menu's box counter sits on a badge under MysteryBoxButton, which exists only because
		// the button loop has already run.
		mystery.MenuCountingText = Build.Label("MysteryBoxes", Build.Make("MysteryBoxBadge", menu.MysteryBoxButton));

		// The chest inventory: 6 rows of 4 slots, each showing one of the 5 chest kinds (or a lock).
		var chests = Build.Make("ChestManager", items, typeof(ChestManager)).GetComponent<ChestManager>();
		// One entry per slot, matching the 24 slots made below.
		chests.Inventory = new int[24];
		chests.ChestsRoot = Build.Make("ChestSlots", chests.gameObject).transform;
		for (int i = 0; i < 24; i++)
		{
			// Slot names use one-based row and column: i / 4 + 1 is the row and i % 4 + 1 the
			// column. So i = 5 gives Slot_2_2 and i = 23 gives Slot_6_4.
			var slot = Build.Make("Slot_" + (i / 4 + 1) + "_" + (i % 4 + 1), chests.ChestsRoot.gameObject, typeof(ChestSlot));
			// Each slot gets one child per chest kind, in ChestTypes order, plus a Lock child.
			foreach (var type in ChestTypes)
				Build.Make(type, slot);
			Build.Make("Lock", slot);
		}
		chests.ChestOpenPanel = Build.Make("ChestOpenPanel", chests.gameObject);
		chests.Chests = new GameObject[ChestTypes.Length];
		for (int i = 0; i < ChestTypes.Length; i++)
			chests.Chests[i] = Animated(ChestTypes[i] + "Chest", chests.ChestOpenPanel, "Open").gameObject;
		chests.PrizeAnimation = Animated("Prize", chests.ChestOpenPanel, "Show");
		// Prizes are children of the Prize animation's object, in ChestPrizes order.
		chests.Prizes = Array.ConvertAll(ChestPrizes, name => Build.Make(name, chests.PrizeAnimation.gameObject));

		// The missions panel: the active set's three missions (not the list of all 30 achievements).
		var missions = Build.Make("MenuAchivments", menu.MissionsPanel, typeof(MenuAchivments)).GetComponent<MenuAchivments>();
		missions.MissionsEnabled = true;
		// Each mission array has three entries; one index means the same mission across Titles,
		// Decription, ProgressInfo, ProgressBar and CompleteMark.
		missions.Titles = Build.Many<UILabel>("MissionTitle", missions.gameObject, 3);
		missions.Decription = Build.Many<UILabel>("MissionDescription", missions.gameObject, 3);
		missions.ProgressInfo = Build.Many<UILabel>("MissionProgress", missions.gameObject, 3);
		missions.ProgressBar = Build.Many<UISprite>("MissionBar", missions.gameObject, 3);
		missions.CompleteMark = Array.ConvertAll(Build.Many<UISprite>("MissionDone", missions.gameObject, 3), mark => mark.gameObject);
		missions.CountInfo = Build.Label("MissionCount", missions.gameObject);
		missions.MultiplierInfo = Build.Label("MissionMultiplier", missions.gameObject);
		missions.MissionSetInfo = Build.Label("MissionSet", missions.gameObject);

		// Before DailyChallenge: its Awake reads the atlas rect that MenuDailyChallange's Awake takes from Day0.
		var calendar = Build.Make("MenuDailyChallange", menu.DailyPanel, typeof(MenuDailyChallange)).GetComponent<MenuDailyChallange>();
		// 24 * 3600 = 86400, the number of seconds in a day.
		calendar.MaxTime = 24 * 3600f;
		calendar.TimerText = Build.Label("DailyTimer", calendar.gameObject);
		// One day texture for each id from 0 to MaxChallengeId, hence the + 1.
		calendar.DaysTextures = Build.Many<UITexture>("Day", calendar.gameObject, DailyChallenge.MaxChallengeId + 1);
		foreach (var day in calendar.DaysTextures)
			day.uvRect = new Rect(0, 0, 1, 0.125f);
		calendar.PreviewTexture = Build.Many<UITexture>("DailyPart", calendar.gameObject, DailyChallenge.TotalParts);
		calendar.DayMark = Build.Make("DayMark", calendar.gameObject).transform;
		calendar.Prizes = new[] { 100, 200, 300, 500, 750, 1000 };
		calendar.PrizeText = Build.Many<UILabel>("DayPrize", calendar.gameObject, 7);

		var hunt = Build.Make("WeeklyHunt", menu.MapPanel, typeof(WeeklyHunt)).GetComponent<WeeklyHunt>();
		// 7 * 24 * 3600 = 604800, the number of seconds in a week.
		hunt.MaxTime = 7 * 24 * 3600f;
		hunt.TimerText = Build.Label("HuntTimer", hunt.gameObject);
		hunt.TimerDescription = Build.Label("HuntTimerInfo", hunt.gameObject, "Hunt ends in");
		// CountText, HuntBackground, DoneMark and Value each have four entries, one index per
		// hunt.
		hunt.CountText = Build.Many<UILabel>("HuntCount", hunt.gameObject, 4);
		hunt.HuntBackground = Build.Many<UISprite>("HuntBackground", hunt.gameObject, 4);
		hunt.DoneMark = Build.Many<UISprite>("HuntDone", hunt.gameObject, 4);
		// One target a hunt.
		hunt.Value = new[] { 10, 25, 50, 100 };
		hunt.NormalColor = Color.white;
		hunt.DoneColor = Color.yellow;

		// Only the active missions count, and a set done brings the next one at once.
		Build.Make("ScoreScript", null, typeof(ScoreScript)).GetComponent<ScoreScript>().OnlyMissions = true;
		var summary = Build.Make("SummaryScreen", menu.SummaryPanel, typeof(SummaryScreenMgr)).GetComponent<SummaryScreenMgr>();
		// Each public UILabel field of SummaryScreenMgr gets a label named Summary plus the field
		// name with Label removed; a field ScoreLabel would give SummaryScore.
		foreach (var field in typeof(SummaryScreenMgr).GetFields())
			if (field.FieldType == typeof(UILabel))
				field.SetValue(summary, Build.Label("Summary" + field.Name.Replace("Label", ""), summary.gameObject));
		summary.NewWeaponButton = Build.Make("NewWeaponButton", summary.gameObject);
		// The new weapon button starts inactive.
		summary.NewWeaponButton.SetActive(false);
		Build.Make("MenuCharacters", null, typeof(MenuCharacters));
		Build.Make("TutorialController", null, typeof(TutorialController));

		var hud = Build.Make("Hud", null, typeof(NGuiHud)).GetComponent<NGuiHud>();
		hud.ScoreLabel = Build.Label("Score", hud.gameObject);
		hud.CoinsLabel = Build.Label("Coins", hud.gameObject);
		hud.InfoLabel = Build.Label("Info", hud.gameObject);
		hud.BonusLabel = Build.Label("Bonus", hud.gameObject);
		hud.HintLabel = Build.Label("Hint", hud.gameObject);
		hud.PowerUpLabel = Build.Label("PowerUps", hud.gameObject);
		hud.GrenadesLabel = Build.Label("Grenades", hud.gameObject);
		hud.RocketsLabel = Build.Label("Rockets", hud.gameObject);
		// Eight heart sprites, stored as their GameObjects.
		hud.Hearts = Array.ConvertAll(Build.Many<UISprite>("Heart", hud.gameObject, 8), heart => heart.gameObject);
		hud.SkillGlow = Build.Make("SkillGlow", hud.gameObject, typeof(UISprite), typeof(SkillGlow)).GetComponent<SkillGlow>();
		// Sprite is the UISprite that the same Make call added to SkillGlow's own object.
		hud.SkillGlow.Sprite = hud.SkillGlow.GetComponent<UISprite>();
		// Shown after the last heart: its buttons send OnRevive and OnMenu to the Hud.
		hud.RevivePanel = Build.Make("RevivePanel", hud.gameObject);
		hud.ReviveLabel = Build.Label("Revive", hud.RevivePanel);

		var daily = Build.Make("DailyChallenge", null, typeof(DailyChallenge)).GetComponent<DailyChallenge>();
		// The daily info panel is hidden under the HUD. Its preview parts use the same TotalParts
		// count as the calendar's.
		daily.DailyInfo = Hidden("DailyInfo", hud.gameObject);
		daily.PreviewTexture = Build.Many<UITexture>("DailyInfoPart", daily.DailyInfo, DailyChallenge.TotalParts);
		daily.CollectableMaterial = new Material(Shader.Find("Diffuse")) { name = "ChallengeParts" };
	}

	// A panel shown by its tween: transparent, the tween waiting for PlayForward.
	static GameObject Hidden(string name, GameObject parent)
	{
		var panel = Build.Panel(name, parent);
		// The panel stays active; only its alpha is 0.
		panel.GetComponent<UIPanel>().alpha = 0;
		var tween = panel.GetComponent<TweenAlpha>();
		tween.from = 0;
		tween.to = 1;
		// The tween is set to go from 0 to 1 but is left disabled, so nothing fades in until
		// something enables it.
		tween.enabled = false;
		return panel;
	}

	// A shop button: level markers for upgrades, a counter of what is owned, the price.
	static ItemController Item(string name, GameObject parent, EItemType type, int maxLevel, int cost, bool counter)
	{
		var item = Build.Make(name, parent, typeof(ItemController)).GetComponent<ItemController>();
		// Replace drops the Buy prefix for child names, so BuyRockets gets RocketsPrice.
		string label = name.Replace("Buy", "");
		item.itemType = type;
		item.ItemMaxLevel = maxLevel;
		item.Cost = cost;
		// Markers has exactly maxLevel entries, so an item with no levels gets an empty array.
		item.Markers = new GameObject[maxLevel];
		for (int i = 0; i < maxLevel; i++)
			item.Markers[i] = Build.Make(label + "Marker" + i, item.gameObject);
		// With counter set, the item gets one label, named Level when maxLevel is above 0 and
		// Count otherwise; BuyEnergy gives EnergyLevel and BuyImmortal gives ImmortalCount.
		// Without it, CounterText is an empty array, not null.
		item.CounterText = counter ? new[] { Build.Label(label + (maxLevel > 0 ? "Level" : "Count"), item.gameObject) } : new UILabel[0];
		item.PriceText = Build.Label(label + "Price", item.gameObject);
		return item;
	}

	static Animation Animated(string name, GameObject parent, string clip)
	{
		var animation = Build.Make(name, parent, typeof(Animation)).GetComponent<Animation>();
		// The clip is blank, named by the caller, with length 1.
		animation.clip = new AnimationClip { name = clip, length = 1f };
		return animation;
	}

	// The sounds the game plays: a source with a blank clip for each of Audio's fields, 12 weapon sounds.
	static GameObject AudioPrefab()
	{
		var prefab = Build.Prefab("Audio", typeof(Audio));
		var audio = prefab.GetComponent<Audio>();
		// Every public AudioSource field of Audio gets a child source named after the field.
		// WeaponsSfx is an array and is filled separately below.
		foreach (var field in typeof(Audio).GetFields())
			if (field.FieldType == typeof(AudioSource))
				field.SetValue(audio, Sound(field.Name, prefab));
		// Twelve weapon sounds, WeaponSfx0 to WeaponSfx11, the same count as the weapon children
		// made by Weapons in the player scene.
		audio.WeaponsSfx = new AudioSource[12];
		for (int i = 0; i < audio.WeaponsSfx.Length; i++)
			audio.WeaponsSfx[i] = Sound("WeaponSfx" + i, prefab);
		return prefab;
	}

	static AudioSource Sound(string name, GameObject parent)
	{
		var source = Build.Make(name, parent, typeof(AudioSource)).GetComponent<AudioSource>();
		// Each source gets its own blank clip named like the source, so no source has a null clip.
		source.clip = new AudioClip { name = name, length = 1f };
		return source;
	}
}
