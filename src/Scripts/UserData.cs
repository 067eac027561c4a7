/*
 * Holds the player's profile in static fields (currency, experience and level, settings, upgrades,
 * unlocks, tutorial and purchase flags) and persists it to PlayerPrefs. Save writes the persisted
 * fields under fixed keys and then raises OnDataChange; Load reads them back with per-key defaults
 * and raises LoadEvent. Reset restores defaults and then runs Save, Load and an achievement reset,
 * in that order. Item levels go through UseItem and GetItemLevel, and weapon and skin ownership
 * are bit masks handled by the helper methods.
 */
using UnityEngine;


public class UserData : MonoBehaviour{

	public delegate void DataChangeHandler();
	private static event DataChangeHandler onDataChange;
	/// <summary>
	/// The add accessor removes before adding, so subscribing the same handler twice still leaves
	/// one copy, called once per Save. Removing an absent handler does nothing.
	/// </summary>
	public static event DataChangeHandler OnDataChange
	{
		add{
			onDataChange -= value;
			onDataChange += value;
		}
		remove{
			onDataChange -= value;
		}
	}

	private static event DataChangeHandler loadEvent;
	/// <summary>
	/// Same de-duplication as OnDataChange; raised at the end of Load.
	/// </summary>
	public static event DataChangeHandler LoadEvent
	{
		add{
			loadEvent -= value;
			loadEvent += value;
		}
		remove{
			loadEvent -= value;
		}
	}


	//player money
	public static int coins = 0;

	
	public static int coinLevel = 0;

	/// <summary>
	/// The cap of 9,999,999 applies only through this setter; Load, Reset and direct writes to
	/// coins bypass it.
	/// </summary>
	public static int Coins {
		get { return coins; }
		set { coins = Mathf.Min(value, 9999999);}
	}

	//player experience and level
	private static int _experience;

	/// <summary>
	/// _updateLevel starts at 0 and Level at 1, so the first read always computes the threshold.
	/// </summary>
	private static int _nextLevelExperience = 0;
	private static int _updateLevel = 0;

	/// <summary>
	/// The threshold to leave the current level is (int)(Level^1.3 * 1000), recomputed only when
	/// Level differs from the cached one. Level 1 needs 1000, Level 2 needs 2462 and Level 3 needs
	/// 4171.
	/// </summary>
	public static int NextLevelExperience{
		get{
				//optimized for non-onstant access
				if(_updateLevel != Level){
					_nextLevelExperience = (int)(Mathf.Pow(Level,1.3f)*1000);
					_updateLevel = Level;
				}
			return _nextLevelExperience;
		}
	}
	public static int Level = 1;
	public static int Experience{
		get{
			return _experience;
		}
		// Assigning replaces the stored amount and turns any surplus into levels, keeping the
		// remainder. Example at Level 1 with 3500: 3500-1000=2500 gives Level 2, 2500-2462=38
		// gives Level 3, and 38 < 4171 stops the loop.
		set{
			_experience = value;
			while(_experience >= NextLevelExperience){
				_experience -= NextLevelExperience;
				Level++;
			}
		}
	}

	public static int raceCoins = 0;


	//player name
	public static string playerName;
	//total earned points
	public static int globalPoints = 0;
	//chosen character model index
	public static int chosenCharacterIndex = 0;

	public static float SFXVolume = 1.0f;
	public static float BGSVolume = 1.0f;

	public static bool IsBlood = true;

	//currently active upgrades level
	public static int upgradeLevel_energy = 0;
	public static int upgradeLevel_bonusLevel = 0;
	public static int upgradeLevel_multiplier = 0;
	public static int upgradeLevel_immortal = 0;
	public static int upgradeLevel_diamonds = 0;

	public static int GrenadesCount = 0;
	public static int RocketsCount = 0;	
	public static int MysteryBoxes = 0;
	public static int HunTreasure = 0;
	public static int upgradeLevel_rockets = 0;
	public static int upgradeLevel_grenades = 0;
	public static int ChosenWeapon = 0;
	public static int MaleChosenSkin = 0;
	public static int FemaleChosenSkin = 0;
	public static int difficultyLevel = 1;

    public static bool raceVictory;
    public static int racePoints;
    public static float raceTime;
    public static int raceExperience;

	//is Facebook circles shared
	public static bool fbShared = false;
	//is player checked our blog page
	public static bool blogOpened = false;
	//is player purchased "remove ads" item
	public static bool removeAds = false;
	public static int doubleCoins = 0;
	//chosen character skill
	public static int chosenSkill = 1;
	//bool value is player already please bought models
	public static bool 	girlRobo = false,
						fattyRobo = false,
						militaryRobo = false,
						ninjaRobo = false,
						nflRobo = false;
		
	//first start bool variable
	public static bool firstTime = true;

	////are gameobjects shown
	public static int showHTP = 0;
	/// <summary>
	/// These are int flags, 1 meaning unlocked; UseItem sets levels 2 and 3 from EIT_AQUAGEAR and
	/// EIT_JETPACK.
	/// </summary>
	public static int Level1unLocked = 1;
	public static int Level2unLocked = 0;
	public static int Level3unLocked = 0;

	///tutorial bools
	public static int UfoTutorialDone = 0;
	public static int BalanceTutorialDone = 0;
	public static int ShootingTutorialDone = 0;

    public static int upgradeLevel_racePoints;
    public static int upgradeLevel_raceCoins;
    public static int upgradeLevel_raceDiamonds;


    public static EDeviceMode deviceMode = EDeviceMode.EDM_HUD;
    


  

    /// <summary>
    /// Three slots per category, saved under the array name plus the index, e.g. owned_hat0 to
    /// owned_hat2.
    /// </summary>
    public static bool[] owned_hat = new bool[3];
    public static bool[] owned_assCovers = new bool[3];
    public static bool[] owned_cover = new bool[3];
    public static bool[] owned_roller = new bool[3];




    /// <summary>
    /// Bit n set means item n is owned; the initial 1 makes item 0 owned from the start.
    /// </summary>
    private static int OwnedWeapons = 1;
    private static int OwnedSkins = 1;

    public static void Save(){
		
		// showHTP is stored under the key htp, which Load must match.
		PlayerPrefs.SetInt("htp",showHTP);
		PlayerPrefs.SetInt("coins",coins);
		PlayerPrefs.SetInt("raceCoins",raceCoins);
		PlayerPrefs.SetInt("chosenCharacterIndex",chosenCharacterIndex);
		PlayerPrefs.SetInt("globalPoints",globalPoints);
		PlayerPrefs.SetFloat("SFXVolume",SFXVolume);
		PlayerPrefs.SetFloat("BGSVolume",BGSVolume);
		// Booleans are stored as 1 or 0.
		PlayerPrefs.SetInt("IsBlood",IsBlood ? 1 : 0);
		PlayerPrefs.SetString("playerName",playerName);


		PlayerPrefs.SetInt("upgradeLevel_energy",upgradeLevel_energy);		
		PlayerPrefs.SetInt("upgradeLevel_bonusLevel",upgradeLevel_bonusLevel);
		PlayerPrefs.SetInt("upgradeLevel_multiplier",upgradeLevel_multiplier);
		PlayerPrefs.SetInt("upgradeLevel_immortal",upgradeLevel_immortal);
		PlayerPrefs.SetInt("upgradeLevel_diamonds", upgradeLevel_diamonds);
		PlayerPrefs.SetInt("GrenadesCount",GrenadesCount);
		PlayerPrefs.SetInt("RocketsCount", RocketsCount);
		PlayerPrefs.SetInt("upgradeLevel_rockets", upgradeLevel_rockets);
		PlayerPrefs.SetInt("upgradeLevel_grenades", upgradeLevel_grenades);
		PlayerPrefs.SetInt("MysteryBoxes",MysteryBoxes);
		PlayerPrefs.SetInt("HunTreasure",HunTreasure);
        PlayerPrefs.SetInt("OwnedWeapons",OwnedWeapons);
        PlayerPrefs.SetInt("OwnedSkins", OwnedSkins);
        PlayerPrefs.SetInt("removeAds",removeAds ? 1 : 0);
		PlayerPrefs.SetInt("fbShared",fbShared ? 1 : 0);
		PlayerPrefs.SetInt("blogOpened",blogOpened ? 1 : 0);
		PlayerPrefs.SetInt("ChosenWeapon", ChosenWeapon);
		PlayerPrefs.SetInt("MaleChosenSkin", MaleChosenSkin);
		PlayerPrefs.SetInt("FemaleChosenSkin", FemaleChosenSkin);
		PlayerPrefs.SetInt("doubleCoins",doubleCoins);
		PlayerPrefs.SetInt("chosenSkill",chosenSkill);
		PlayerPrefs.SetInt("coinLevel",coinLevel);		
		// Only the remainder toward the next level is stored, alongside Level.
		PlayerPrefs.SetInt("_experience",_experience);
		PlayerPrefs.SetInt("Level",Level);
		PlayerPrefs.SetInt("girlRobo",girlRobo ? 1 : 0);
		PlayerPrefs.SetInt("fattyRobo",fattyRobo ? 1 : 0);
		PlayerPrefs.SetInt("militaryRobo",militaryRobo ? 1 : 0);
		PlayerPrefs.SetInt("ninjaRobo",ninjaRobo ? 1 : 0);
		PlayerPrefs.SetInt("nflRobo",nflRobo ? 1 : 0);
		PlayerPrefs.SetInt("firstTime",firstTime ? 1 : 0);
		PlayerPrefs.SetInt("difficultyLevel",difficultyLevel);
		PlayerPrefs.SetInt("Level1unLocked", Level1unLocked);
		PlayerPrefs.SetInt("Level2unLocked",Level2unLocked);
		PlayerPrefs.SetInt("Level3unLocked",Level3unLocked);
        PlayerPrefs.SetInt("UfoTutorialDone", UfoTutorialDone);
        PlayerPrefs.SetInt("BalanceTutorialDone", BalanceTutorialDone);
        PlayerPrefs.SetInt("ShootingTutorialDone", ShootingTutorialDone);

        PlayerPrefs.SetInt("deviceMode", (int)deviceMode);

        for (int i=0; i<3; i++ )
        {
            PlayerPrefs.SetInt("owned_hat" + i, owned_hat[i] ? 1 : 0);
            PlayerPrefs.SetInt("owned_assCovers" + i, owned_assCovers[i] ? 1 : 0);
            PlayerPrefs.SetInt("owned_cover" + i, owned_cover[i] ? 1 : 0);
            PlayerPrefs.SetInt("owned_roller" + i, owned_roller[i] ? 1 : 0); 
        }
        // Flushes before listeners run, so a handler that reads PlayerPrefs sees the new values.
        PlayerPrefs.Save();

		// Copying the delegate keeps the null check and the call on the same invocation list.
		DataChangeHandler handler = onDataChange;
		if(handler != null) handler();
	}

	public static void Load(){

		// Missing keys fall back to the given default or to 0. Non-zero defaults include 5
		// grenades and rockets, owned masks of 1, Level 1, full volumes, blood on, firstTime true
		// and level 1 unlocked.
		coins = PlayerPrefs.GetInt("coins");
		raceCoins = PlayerPrefs.GetInt("raceCoins");
		chosenCharacterIndex = PlayerPrefs.GetInt("chosenCharacterIndex");
		globalPoints = PlayerPrefs.GetInt("globalPoints");
		SFXVolume = PlayerPrefs.GetFloat("SFXVolume",1.0f);
		BGSVolume = PlayerPrefs.GetFloat("BGSVolume",1.0f);
		IsBlood = (PlayerPrefs.GetInt("IsBlood",1) == 1) ? true : false;
		playerName = PlayerPrefs.GetString("playerName");


		upgradeLevel_energy = PlayerPrefs.GetInt("upgradeLevel_energy");		
		upgradeLevel_bonusLevel = PlayerPrefs.GetInt("upgradeLevel_bonusLevel");
		upgradeLevel_multiplier = PlayerPrefs.GetInt("upgradeLevel_multiplier");
		upgradeLevel_immortal = PlayerPrefs.GetInt("upgradeLevel_immortal");
		upgradeLevel_diamonds = PlayerPrefs.GetInt("upgradeLevel_diamonds");
		GrenadesCount = PlayerPrefs.GetInt("GrenadesCount",5);
		RocketsCount = PlayerPrefs.GetInt("RocketsCount", 5);
		upgradeLevel_rockets = PlayerPrefs.GetInt("upgradeLevel_rockets");
		upgradeLevel_grenades = PlayerPrefs.GetInt("upgradeLevel_grenades");
		MysteryBoxes = PlayerPrefs.GetInt("MysteryBoxes");
		HunTreasure = PlayerPrefs.GetInt("HunTreasure");
        OwnedWeapons= PlayerPrefs.GetInt("OwnedWeapons", 1);
        OwnedSkins = PlayerPrefs.GetInt("OwnedSkins", 1);
        coinLevel= PlayerPrefs.GetInt("coinLevel");		
		// Assigning Level is enough to refresh NextLevelExperience, because its cache compares
		// against Level.
		Level = PlayerPrefs.GetInt("Level",1);
		// This is read straight into the field, so no level-up loop runs on load.
		_experience = PlayerPrefs.GetInt("_experience",0);
		removeAds = (PlayerPrefs.GetInt("removeAds",0) == 1) ? true : false;
		fbShared = (PlayerPrefs.GetInt("fbShared",0) == 1) ? true : false;
		blogOpened = (PlayerPrefs.GetInt("blogOpened",0) == 1) ? true : false;
		ChosenWeapon = (PlayerPrefs.GetInt("ChosenWeapon",0));
		MaleChosenSkin= PlayerPrefs.GetInt("MaleChosenSkin",0);
		FemaleChosenSkin = PlayerPrefs.GetInt("FemaleChosenSkin", 0);
		doubleCoins= PlayerPrefs.GetInt("doubleCoins");
		chosenSkill= PlayerPrefs.GetInt("chosenSkill");
		showHTP = PlayerPrefs.GetInt("htp");
		girlRobo = (PlayerPrefs.GetInt("girlRobo") == 1) ? true : false;
		fattyRobo = (PlayerPrefs.GetInt("fattyRobo") == 1) ? true : false;
		militaryRobo = (PlayerPrefs.GetInt("militaryRobo") == 1) ? true : false;
		ninjaRobo = PlayerPrefs.GetInt("ninjaRobo") == 1 ? true : false;
		nflRobo = PlayerPrefs.GetInt("nflRobo") == 1 ? true : false;
		firstTime = (PlayerPrefs.GetInt("firstTime",1) == 1) ? true : false;
		difficultyLevel = PlayerPrefs.GetInt("difficultyLevel",1);	
		Level1unLocked = PlayerPrefs.GetInt("Level1unLocked", 1);
		Level2unLocked = PlayerPrefs.GetInt("Level2unLocked");
		Level3unLocked = PlayerPrefs.GetInt("Level3unLocked");
        UfoTutorialDone = PlayerPrefs.GetInt("UfoTutorialDone");
        BalanceTutorialDone = PlayerPrefs.GetInt("BalanceTutorialDone");
        ShootingTutorialDone = PlayerPrefs.GetInt("ShootingTutorialDone");

        // A missing key gives the enum member whose value is 0.
        deviceMode = (EDeviceMode) PlayerPrefs.GetInt("deviceMode");

        for (int i = 0; i < 3; i++)
        {
            owned_hat[i] = PlayerPrefs.GetInt("owned_hat" + i) != 0;
            owned_assCovers[i] = PlayerPrefs.GetInt("owned_assCovers" + i) != 0;
            owned_cover[i] = PlayerPrefs.GetInt("owned_cover" + i) != 0;
            owned_roller[i] = PlayerPrefs.GetInt("owned_roller" + i) != 0;
        }

		// Load raises only LoadEvent; OnDataChange comes from Save.
		DataChangeHandler handler = loadEvent;
		if(handler != null) handler();
    }
	public static float getFloatByName(string paramName){
		return PlayerPrefs.GetFloat(paramName);
	}
	public static int getIntByName(string paramName){
		return PlayerPrefs.GetInt(paramName);
	}
	public static string getStrByName(string paramName){
		return PlayerPrefs.GetString(paramName);
	}
	
	/// <summary>
	/// Save writes the defaults, Load reads them back, and the achievement library is reset.
	/// showHTP, deviceMode and the owned_* arrays keep their current values. Grenade and rocket
	/// counts become 0 here, not the 5 that Load gives when the keys are missing.
	/// </summary>
	public static void Reset(){
		SFXVolume= 0.5f;
		BGSVolume= 0.5f;
		playerName = "";
		SFXVolume = 1.0f;
		BGSVolume = 1.0f;
		IsBlood=false;
		upgradeLevel_energy = 0;		
		upgradeLevel_bonusLevel = 0;
		upgradeLevel_multiplier = 0;
		upgradeLevel_immortal = 0;
		upgradeLevel_diamonds = 0;
		GrenadesCount = 0;
		RocketsCount=0;
		upgradeLevel_rockets = 0;
		upgradeLevel_grenades = 0;
		HunTreasure = 0;
        OwnedWeapons= 1;
        OwnedSkins= 1;
        MysteryBoxes = 0;
		removeAds = false;
		fbShared = false;
		blogOpened = false;
		doubleCoins = 0;
		chosenSkill = 0;
		coinLevel = 0;
		difficultyLevel = 1;		
		girlRobo = false;
		fattyRobo = false;
		militaryRobo = false;
		ninjaRobo = false;
		nflRobo = false;
		Level1unLocked = 1;
		Level2unLocked = 0;
		Level3unLocked = 0;		
		coins = 0;
		raceCoins = 0;
		_experience = 0;
		Level = 1;
		globalPoints = 0;

        UfoTutorialDone = 0;
        BalanceTutorialDone = 0;
        ShootingTutorialDone = 0;

		chosenCharacterIndex = 0;
		ChosenWeapon = 0;
		MaleChosenSkin = 0;
		FemaleChosenSkin = 0;
    
		firstTime = true;

        Save();
		Load();
		GAchievementLibrary.Reset();
	}
	
	/// <summary>
	/// Index 0 is always owned and 1 to 5 map to the purchase flags; any other index counts as not
	/// owned.
	/// </summary>
	public static bool IsCharacterOwned(){
		bool owned = false;
		switch(chosenCharacterIndex){
		case 0:
			owned = true;
			break;
		case 1:
			owned = girlRobo;
			break;
		case 2:
			owned = fattyRobo;
			break;
		case 3:
			owned = militaryRobo;
			break;
		case 4:
			owned = ninjaRobo;
			break;
		case 5:
			owned = nflRobo;
			break;
		}
		return owned;
	}

	/// <summary>
	/// Index 0 and out-of-range indexes change nothing, and the flag is not persisted until Save
	/// runs.
	/// </summary>
	public static void OwnCharacter(){
		switch(chosenCharacterIndex){
		case 1:
			girlRobo = true;
			break;
		case 2:
			fattyRobo = true;
			break;
		case 3:
			militaryRobo = true;
			break;
		case 4:
			ninjaRobo = true;
			break;
		case 5:
			nflRobo = true;
			break;
		}
	}

	public static bool IsItemUsed(EItemType itemType,int itemLevel){
		return false;
	}

	/// <summary>
	/// Drops every OnDataChange subscriber; LoadEvent subscribers remain.
	/// </summary>
	public static void ResetEvent(){
		onDataChange = null;
	}

	/// <summary>
	/// EIT_AQUAGEAR and EIT_JETPACK ignore itemLevel and set the level 2 and 3 unlocks to 1.
	/// Unlisted types change nothing, yet every call saves and so raises OnDataChange.
	/// </summary>
	public static void UseItem(EItemType itemType,int itemLevel){
		switch(itemType){
		case EItemType.EIT_ENERGY:
			upgradeLevel_energy = itemLevel;
			break;
		case EItemType.EIT_BONUSLEVEL:
			upgradeLevel_bonusLevel= itemLevel;
			break;
		case EItemType.EIT_MULTIPLIER:
			upgradeLevel_multiplier= itemLevel;
			break;
		case EItemType.EIT_GRENADES_UPGRADE:
			upgradeLevel_grenades = itemLevel;
			break;
		case EItemType.EIT_ROCKETS_UPGRADE:
			upgradeLevel_rockets = itemLevel;
			break;
		case EItemType.EIT_IMMORTAL:
			upgradeLevel_immortal= itemLevel;
			break;
		case EItemType.EIT_DIAMONDS:
			upgradeLevel_diamonds = itemLevel;
			break;
		case EItemType.EIT_AQUAGEAR:
			Level2unLocked= 1;
			break;
		case EItemType.EIT_JETPACK:
			Level3unLocked= 1;
			break;
		}
		Save();
	}

	/// <summary>
	/// Uses the same mapping as UseItem; unlisted types return 0.
	/// </summary>
	public static int GetItemLevel(EItemType itemType){
		int level = 0;
		switch(itemType){
		case EItemType.EIT_ENERGY:
			level = upgradeLevel_energy;
			break;
		case EItemType.EIT_BONUSLEVEL:
			level = upgradeLevel_bonusLevel;
			break;
		case EItemType.EIT_MULTIPLIER:
			level = upgradeLevel_multiplier;
			break;
		case EItemType.EIT_GRENADES_UPGRADE:
			level = upgradeLevel_grenades;
			break;
		case EItemType.EIT_ROCKETS_UPGRADE:
			level = upgradeLevel_rockets;
			break;
		case EItemType.EIT_IMMORTAL:
			level = upgradeLevel_immortal;
			break;
		case EItemType.EIT_DIAMONDS:
			level = upgradeLevel_diamonds;
			break;
		case EItemType.EIT_AQUAGEAR:
			level = Level2unLocked;
			break;
		case EItemType.EIT_JETPACK:
			level = Level3unLocked;
			break;
		}
		return level;
	}

    public static bool IsItemOwned(EItemType itemType,int itemLevel){
		return false;
	}
	public static void OwnItem(EItemType itemType,int itemLevel){
		
	}


    /// <summary>
    /// Masks out bit index and shifts it back down. Example with OwnedWeapons 5 (binary 101): index
    /// 2 gives 4 &amp; 5 = 4 and 4 &gt;&gt; 2 = 1, so true; index 1 gives 0, so false.
    /// </summary>
    public static bool IsWeaponUnlocked(int index)
    {
        int mask = 1 << index;
        int revM = mask & OwnedWeapons;
        return ((revM>>index) == 1);
    }
    /// <summary>
    /// Sets the bit in memory only; it is persisted on the next Save.
    /// </summary>
    public static void UnlockWeapon(int index)
    {
        int mask = 1 << index;
        OwnedWeapons = OwnedWeapons | mask;
    }
    /// <summary>
    /// Same bit test as IsWeaponUnlocked, applied to OwnedSkins.
    /// </summary>
    public static bool IsSkinUnlocked(int index)
    {
        int mask = 1 << index;
        int revM = mask & OwnedSkins;
        return ((revM >> index) == 1);
    }
    public static void UnlockSkin(int index)
    {
        int mask = 1 << index;
        OwnedSkins = OwnedSkins | mask;
    }
    /// <summary>
    /// Scans from bit 0 upward and keeps the last set bit, which is the highest one. Example: 11
    /// (binary 1011) gives 3; a mask of 0 or 1 gives 0.
    /// </summary>
    public static int GetBestWeaponIndex()
    {
        int r = OwnedWeapons;
        int index = 0;
        int result = 0;
        while (r > 0)
        {
            if ((r & 1) == 1)
            {
                result = index;
            }
            index++;
            r = r >> 1;
        }
        return result;
    }


}
