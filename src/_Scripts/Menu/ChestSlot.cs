/*
 * Maps the object name's second and third underscore parts, 1-based row and column, to a slot
 * index, so "x_2_3" gives 6, and a click removes that slot's chest.
 */
using UnityEngine;

public class ChestSlot : MonoBehaviour
{
	private ChestManager _manager;
	private int _index;
	
	void Awake()
	{
		_manager = ChestManager.Instance;
		string[] nameParts = gameObject.name.Split( '_' );
		_index = ( int.Parse( nameParts[ 1 ] ) - 1 ) * 4 + int.Parse( nameParts[ 2 ] ) - 1;
	}
	
	void Update()
	{
	}
	
	public void OnClick()
	{
		_manager.RemoveChest( _index );
	}
}
