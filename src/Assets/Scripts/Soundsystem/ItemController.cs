/*
 * Drives one shop entry. It shows the item's level through markers and counter labels, prices the
 * item and handles a purchase. A purchase checks coins, applies the item-specific effect, deducts
 * the price, records the item with UserData.UseItem, saves and reloads. Upgrade types are priced
 * from the shared PriceTable by current level; other types use the fixed Cost. Prepare reloads
 * UserData and reads the level back through InfoChanged, so the shown level follows the stored
 * data after each change. Diamond and immortal entries also refresh on UserData.OnDataChange.
 */
using UnityEngine;
using System.Collections;

public class ItemController : MonoBehaviour 
{
	/// <summary>
	/// Gives the price of the next upgrade, indexed by the current level: level 0 costs 1000 and
	/// level 2 costs 10000. Any level below ItemMaxLevel needs an entry, so upgrade items need
	/// ItemMaxLevel of at most 6.
	/// </summary>
	private static int[] PriceTable = {1000,5000,10000,25000,50000,100000};

	public int ItemMaxLevel;
	
	public int Count;
	public GameObject[] Markers;
	public UILabel[] CounterText;

	private int itemLevel = 1;
	public GameObject marker;
	
	public EItemType itemType;
	
	private EItemType eit;
	
	public bool IsLocked;	

	public int Cost;
	public UILabel PriceText;	
	
	/// <summary>
	/// A static flag shared by all instances. While it is set, every instance finds its InfoPrice
	/// label again and refreshes its level each frame in Update.
	/// </summary>
	public static bool diamondlvl=false;

	// Use this for initialization
	void Start () 
	{
		Prepare();
		SetItemlevel(itemLevel);
		if(itemType == EItemType.EIT_DIAMONDS ||
			itemType == EItemType.EIT_IMMORTAL)
		{
			UserData.OnDataChange += InfoChanged;
		}
	}
	
	public void InfoChanged()
	{
		// Mystery box entries keep their own level, because this branch does not read one from
		// UserData.
		if(itemType != EItemType.EIT_MYSTERYBOX)
		{
			itemLevel =  UserData.GetItemLevel(itemType);
			foreach(UILabel t in CounterText)
			{
				t.text = itemLevel.ToString();
			}
		}
	}
	
	void OnDestroy()
	{
		UserData.OnDataChange -= InfoChanged;
	}

	/// <summary>
	/// With ItemMaxLevel above 0, the level is clamped to 0..ItemMaxLevel. Reaching the max locks
	/// the item and shows MAX; otherwise the next upgrade price is shown. For example, level 2 of 5
	/// shows "10,000 ($)", and N0 uses the current culture's separators. With no max, the level is
	/// stored unclamped and Cost is shown.
	/// </summary>
	public void SetItemlevel(int level)
	{
		if(ItemMaxLevel>0)
		{
			itemLevel = Mathf.Clamp(level, 0, ItemMaxLevel);		
			if(itemLevel == ItemMaxLevel)
			{
				IsLocked = true;
				if(PriceText != null)
				{
					PriceText.text = "MAX";
				}
			}
			else if(PriceText != null) 
			{
				PriceText.text = PriceTable[itemLevel].ToString("N0")+" ($)";
			}
		}
		else
		{
			if(PriceText != null) 
			{
				PriceText.text = ""+Cost.ToString("N0")+" ($)";
			}
			itemLevel = level;
		}

		// The markers use the argument, not the clamped level. Level 3 turns on markers 0 to 2 and
		// turns off the rest.
		for(int i=0;i<Markers.Length;i++)
		{
			if(i<level)
			{
				Markers[i].SetActive(true);
			}
			else	Markers[i].SetActive(false);
		}
	}

	public void OnBuy()
	{
		Buy();
	}
	
	IEnumerator WaitToCancel()
	{
		yield return new WaitForSeconds(0.5f);
	}
	
	private void Buy()
	{
		if(itemType == EItemType.EIT_ENERGY || 
			itemType == EItemType.EIT_MULTIPLIER ||
			itemType == EItemType.EIT_ROCKETS_UPGRADE ||
			itemType == EItemType.EIT_GRENADES_UPGRADE)
		{
			// IsLocked is set only by SetItemlevel, once the level reaches ItemMaxLevel.
			if(IsLocked)
			{
				MenuManager.SetText("You reach max level");
				return;
			}
			if(PriceTable[itemLevel] > UserData.coins)
			{
				MenuManager.SetText("Not Enough Coins");
				return;
			}
		}
		else if(Cost>UserData.coins)
		{
			MenuManager.SetText("Not Enough Coins");
			return;
		}

		if(itemType == EItemType.EIT_ENERGY || 
			itemType == EItemType.EIT_MULTIPLIER ||
			itemType == EItemType.EIT_ROCKETS_UPGRADE ||
			itemType == EItemType.EIT_GRENADES_UPGRADE)
		{
			Debug.Log("Buying1: "+itemType.ToString());
			ScoreScript.Instance.OnAchivment(GAchievement.EAchivmentType.Upgrade);
			// This is checked before the level rises, so FullUpgrade fires on the purchase that
			// moves the level from ItemMaxLevel-1 to ItemMaxLevel.
			if(itemLevel + 1 == ItemMaxLevel)
			{
				ScoreScript.Instance.OnAchivment(GAchievement.EAchivmentType.FullUpgrade);
			}
			// The price is taken before the level goes up because it is indexed by the current
			// level. At level 1, 5000 is deducted and the level becomes 2.
			UserData.coins -= PriceTable[itemLevel];
			SetItemlevel(itemLevel+1);
		}
		else if(itemType == EItemType.EIT_SKIPMISSION_1 ||
			 	itemType == EItemType.EIT_SKIPMISSION_2 ||
			    itemType == EItemType.EIT_SKIPMISSION_3)
		{
			switch(itemType)
			{
			case EItemType.EIT_SKIPMISSION_1:
				// Coins are taken only while the mission is still open.
				if(!GAchievementLibrary.GetMissionStatus(0))
				{
					UserData.coins -= Cost;
					ScoreScript.Instance.SkipMission(0);
				}
				else	MenuManager.SetText("Mission 1 Is Done");
				break;
			case EItemType.EIT_SKIPMISSION_2:
				if(!GAchievementLibrary.GetMissionStatus(1))
				{
					UserData.coins -= Cost;
					ScoreScript.Instance.SkipMission(1);
				}
				else	MenuManager.SetText("Mission 2 Is Done");
				break;
			case EItemType.EIT_SKIPMISSION_3:
				if(!GAchievementLibrary.GetMissionStatus(2))
				{
					UserData.coins -= Cost;
					ScoreScript.Instance.SkipMission(2);
				}
				else	MenuManager.SetText("Mission 3 Is Done");
				break;
		}
		}
		else if(itemType == EItemType.EIT_MYSTERYBOX)
		{
			MysteryBoxManager.Instance.AddMysteryBox();
			SetItemlevel(itemLevel+1);
			UserData.coins -= Cost;
		}
		else if(itemType == EItemType.EIT_CHEST_DAILY ||
				itemType == EItemType.EIT_CHEST_STANDARD ||
				itemType == EItemType.EIT_CHEST_RARE ||
				itemType == EItemType.EIT_CHEST_EPIC ||
				itemType == EItemType.EIT_CHEST_LEGENDARY)
		{
			// Coins are deducted only when the chest store is not full. AddChest is still called
			// in either case.
			if(!ChestManager.Instance.IsFull)
				UserData.coins -= Cost;
			switch(itemType)
			{
			case EItemType.EIT_CHEST_DAILY:
				ChestManager.Instance.AddChest(ChestManager.EChestType.Daily);
				break;
			case EItemType.EIT_CHEST_STANDARD:
				ChestManager.Instance.AddChest(ChestManager.EChestType.Standard);
				break;
			case EItemType.EIT_CHEST_RARE:
				ChestManager.Instance.AddChest(ChestManager.EChestType.Rare);
				break;
			case EItemType.EIT_CHEST_EPIC:
				ChestManager.Instance.AddChest(ChestManager.EChestType.Epic);
				break;
			case EItemType.EIT_CHEST_LEGENDARY:
				ChestManager.Instance.AddChest(ChestManager.EChestType.Legendary);
				break;
			}
		}
		else if(itemType == EItemType.EIT_GRENADES || itemType == EItemType.EIT_ROCKETS)
		{
			if(itemType == EItemType.EIT_GRENADES)
			{
				// The refill's result decides whether the Cost is charged.
				if(CharacterManager.Instance.RefillGrenades())
				{
					UserData.coins -= Cost;
				}
			}
			else
			{
				if(CharacterManager.Instance.RefillRockets())
				{
					UserData.coins -= Cost;
				}
			}
		}
		else
		{
			SetItemlevel(itemLevel+1);
			UserData.coins -= Cost;
		}
		
		// This runs for every branch that passed the coin checks, including those that charged
		// nothing, such as a finished mission or a refused refill.
		UserData.UseItem(itemType,itemLevel);
		UserData.Save();
		Prepare();
	}
	
	public void Prepare()
	{
		// Stored data is reloaded first, so that InfoChanged reads the saved level.
		UserData.Load();
		
		InfoChanged();
	}
	
	void Update()
	{
		if(diamondlvl)
		{
			Transform infoPrice = transform.FindChild("InfoPrice");
			if(infoPrice!=null)
			{
				PriceText = infoPrice.GetComponent<UILabel>();
			}
			Prepare();
		SetItemlevel(itemLevel);
		}
	}
	
	/// <summary>
	/// Grants one level without charging any coins. MysteryBoxManager calls this for immortal and
	/// revive prizes.
	/// </summary>
	public void AddItem()
	{
		SetItemlevel(itemLevel+1);
		UserData.UseItem(itemType,itemLevel);
		UserData.Save();
		Prepare();
	}
}
