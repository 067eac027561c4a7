/*
 * Keeps chest slots in Inventory, 0 for empty and 1 to 5 for a chest type, and mirrors each slot
 * on six children under ChestsRoot. Awake collects those children and loads the saved inventory,
 * AddChest fills the tracked empty slot, and RemoveChest clears a slot and opens the panel whose
 * lottery, started by OnStartChestLottery, grants a random prize through AddItem. The inventory is
 * stored as semicolon-separated numbers in PlayerPrefs and saved again on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChestManager : SingletonBehaviour< ChestManager > 
{		
	public GameObject ChestOpenPanel;
	public GameObject ChestLockPanel;
	public GameObject[] Chests;
	public Animation PrizeAnimation;
	public GameObject[] Prizes;
	

	public Transform ChestsRoot;
	private int _rows = 6;
	private int _columns = 4;
	public int[] Inventory;
	private int _emptySlot;
	private int _maxSlots;

	private GameObject _chosenChest;
	private GameObject _chosenPrize;
	public bool IsFull = false;
	public bool _debugAdd;
	public EChestType _debugChestToAdd = EChestType.Daily;
	
	/// <summary>
	/// Indexed by slot and child: children 0 to 4 show chest types 1 to 5, and UpdateSlots always
	/// hides child 5.
	/// </summary>
	public Transform[,] _chestsTransforms;
	private List<GameObject> _childs = new List<GameObject>();
	
	public enum EChestType
	{
		Daily = 1,
		Standard,
		Rare,
		Epic,
		Legendary
	};
	
	public enum ELockType
	{
		FacebookLock,
		DiamondPackLock,
		CoinPackLock,
		ChestBuyLock,
	};
	
	private class ChestLock
	{		
	}
	
	private string[] _locksDescription = new string[]
	{
		string.Empty
	};
	
	private void Awake()
	{	
		_chestsTransforms = new Transform[24,6];
		
		for( int i = 0; i < Inventory.Length; i++ )
		{
			Transform chestData = ChestsRoot.GetChild(i);
			for( int j = 0; j < 6; j++ )
			{
				_chestsTransforms[i,j] = chestData.GetChild( j );
			}
			_childs.Add( chestData.gameObject );
			}
		
		_maxSlots = Inventory.Length;	
		// The child table must be filled first, since Load ends in UpdateSlots, which switches
		// those children.
		OnLoad();
		
		ChestOpenPanel.SetActive( false );
		
		foreach( GameObject chest in Chests )
			chest.SetActive( false );
		foreach( GameObject prize in Prizes )
			prize.SetActive( false );		
	}
	
	private void Update()
	{
		if( _debugAdd )
		{
			AddChest( _debugChestToAdd );
			_debugAdd = false;
		}
	}
	
	private void UpdateSlots()
	{		
		// Shows the child for each slot's type and records the first slot without a type 1 to 5 as
		// the one AddChest fills; if none is found, IsFull becomes true.
		_emptySlot = -1;
		for( int i = 0; i < Inventory.Length; i++ )
		{
			bool emptySlotIsBlock = false;
			for( int j = 0; j < 5; j++ )
				if( Inventory[ i ] - 1 == j )
				{
					emptySlotIsBlock = true;
					_chestsTransforms[i ,j ].gameObject.SetActive( true );
				}
				else
				{
					_chestsTransforms[i ,j ].gameObject.SetActive( false );
				}			
			_chestsTransforms[i ,5 ].gameObject.SetActive( false );
			if( !emptySlotIsBlock && _emptySlot == -1 )
				_emptySlot = i;
		}
		IsFull = _emptySlot == -1;
	}
	
	private int FindNextEmptySlot()
	{
		int rv = - 1;
		for( int i = 0; i < Inventory.Length; i++ )
		{
			if( Inventory[i] == 0 )
			{
				rv = i;
				break;
			}
		}
		return rv;
	}
	
	private void ShowChestLotteryPanel( int chestValue )
	{
		_chosenChest = Chests[ chestValue ];
		_chosenChest.SetActive( true );
		_chosenChest.animation.Rewind();
		ChestOpenPanel.SetActive( true );
	}
	
	private void HideChestLotteryPanel()
	{
		ChestOpenPanel.SetActive( false );
		_chosenChest.SetActive( false );
		_chosenPrize.SetActive( false );		
	}
		
	private void Save()
	{
		string saveData = string.Empty;
		for ( int i = 0; i < _rows; i++ )
		{
			for( int j = 0; j < _columns; j++ )
			{
				// Writes _rows times _columns values, 24, in slot order, each followed by a
				// semicolon, so Inventory needs at least that many entries.
				saveData = saveData + Inventory[ i * _columns + j ] + ";";
			}
		}
		
		PlayerPrefs.SetString( "ChestInventory", saveData );
	}
	
	private void Load()
	{
		string saveData = PlayerPrefs.GetString( "ChestInventory" );		
		if( !string.IsNullOrEmpty ( saveData ) )
		{
			// The trailing semicolon leaves an empty last element after Split, which the loop
			// never reads since it stops at index 23.
			string[] values = saveData.Split( ';' );
			for ( int i = 0; i < _rows; i++ )
			{
				for( int j = 0; j < _columns; j++ )
				{
					int slotVal = i * _columns + j;
					Inventory[ slotVal ] = int.Parse( values[ slotVal ] );	
				}
			}
		}
		UpdateSlots();
	}
	
	public void AddChest( EChestType chestType )
	{
		if( !IsFull )
		{
			// The enum value is the stored number, and minus one the child index: Rare is 3 and
			// shows child 2.
			int chestIndex = (int)chestType;
			_chestsTransforms[ _emptySlot ,chestIndex - 1 ].gameObject.SetActive( true );
			Inventory[ _emptySlot ] = chestIndex;
			_emptySlot = FindNextEmptySlot();
			if( _emptySlot == -1 )
				IsFull = true;
		}
	}
	
	public void RemoveChest( int slot )
	{
		if( Inventory[ slot ] > 0 )
		{
			_chestsTransforms[ slot ,Inventory[ slot ] - 1 ].gameObject.SetActive( false );
			// Chests is indexed by type minus one, and this runs before the slot is cleared
			// because it reads the stored type.
			ShowChestLotteryPanel( Inventory [ slot ] - 1 );
			Inventory[ slot ] = 0;
			_emptySlot = FindNextEmptySlot();
			IsFull = false;
		}
	}
	
	public void UnlockChest( ELockType lockType )
	{	}
	
	public static void OnSave()
	{
		ChestManager.Instance.Save();
	}
	
	public static void OnLoad()
	{
		ChestManager.Instance.Load();
	}
		
	public static void OnReset()
	{
		for( int i = 0; i < ChestManager.Instance.Inventory.Length; i++ )
		{
			ChestManager.Instance.Inventory[ i ] = 0;
		}
		ChestManager.Instance.UpdateSlots();
		
		OnSave();
	}	
	
	public void OnStartChestLottery()
	{
		// Needs _chosenChest set by RemoveChest; the prize is granted at once and the panel hides
		// 1.5 seconds later through Invoke, which calls the private method by name.
		_chosenChest.animation.Play();
		int prizeNumber = ( WorldManager.Random.Next() % Prizes.Length );
		_chosenPrize = Prizes[ prizeNumber ];
		_chosenPrize.SetActive( true );
		AddItem( _chosenPrize.name );
		
		PrizeAnimation.Play();
		
		Invoke( "HideChestLotteryPanel", 1.5f );		
	}
	
	private void OnDestroy()
	{
		OnSave();
	}
	
	public static void AddItem( string name )
	{
		// Matches the prize object's name: Coin names add 25, 100, 500 or 1000 coins, Diamond
		// names raise upgradeLevel_diamonds by 1, 2, 3 or 5, Chest names add that chest type, and
		// other names change nothing before the save.
		switch( name )
		{
			case "Exp1":
			break;
			case "Exp2":
			break;
			case "Exp3":
			break;
			case "Exp4":
			break;
			case "Coin1":
			UserData.Coins += 25;
			break;
			case "Coin2":
			UserData.Coins += 100;
			break;
			case "Coin3":
			UserData.Coins += 500;
			break;
			case "Coin4":
			UserData.Coins += 1000;
			break;
			case "Diamond1":
			UserData.upgradeLevel_diamonds += 1;
			break;
			case "Diamond2":
			UserData.upgradeLevel_diamonds += 2;
			break;
			case "Diamond3":
			UserData.upgradeLevel_diamonds += 3;
			break;
			case "Diamond4":
			UserData.upgradeLevel_diamonds += 5;
			break;
			case "Chest1":
			ChestManager.Instance.AddChest( ChestManager.EChestType.Daily );
			break;
			case "Chest2":
			ChestManager.Instance.AddChest( ChestManager.EChestType.Standard );
			break;
			case "Chest3":
			ChestManager.Instance.AddChest( ChestManager.EChestType.Rare );
			break;
			case "Chest4":
			ChestManager.Instance.AddChest( ChestManager.EChestType.Epic );
			break;
			case "Chest5":
			ChestManager.Instance.AddChest( ChestManager.EChestType.Legendary );
			break;
			case "Card":
			break;
			case "Item":
			break;
		}
		UserData.Save();
	}
}
