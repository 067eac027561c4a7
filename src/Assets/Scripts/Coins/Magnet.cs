/*
 * Pulls collectables toward this object: Start sets the sphere trigger radius to maxRangeRadius,
 * each object named "Item(Clone)" that enters is remembered, and LateUpdate draws every
 * still-active one inward, optionally after moving the magnet on a looping local path.
 */
using UnityEngine;
using System.Collections.Generic;

public class Magnet : MonoBehaviour 
{
	public bool IsMovableMagnet = false;
	private float timer;
	public float maxRangeRadius = 5f;
	public float maxMagnetForce = 1f;
	private List< Collectable > coins;
	private List< Collectable > coinsToDelete;
	private int itemCount;
	
	void Start()
	{
		((SphereCollider)collider).radius = maxRangeRadius;
		
		coins = new List< Collectable >();
		coinsToDelete = new List< Collectable >();
		timer = 0;
	}
	
	void OnTriggerEnter ( Collider other )
	{
		if( other.name == "Item(Clone)" )
			coins.Add( other.GetComponent<Collectable>() );
	}
	
	void LateUpdate()
	{
		if( IsMovableMagnet )
		{
			timer += Time.deltaTime;
			transform.localPosition = new Vector3( 1.5f * Mathf.Cos( timer * 6 ) , 1, 5 + 1.5f * Mathf.Sin( timer * 3 ) );
		}
		
		foreach( Collectable item in coins )
		{
			float dist = 0f;
			if( item.gameObject.activeInHierarchy )
				dist = ( item.transform.position - transform.position ).magnitude;
			
			if( item.transform != null && item.gameObject.activeInHierarchy )
			{
				// The step fraction is maxMagnetForce times ((R - dist) / R) squared: with R 5,
				// force 1 and dist 2.5 it is 0.25, a quarter of the gap; a step reaching or
				// passing the center snaps the coin onto it.
				float a = maxMagnetForce / Mathf.Pow( maxRangeRadius / ( maxRangeRadius - dist ) , 2f) ;
				Vector3 delta = ( transform.position - item.transform.position ) * a;
				if( delta.magnitude < dist )
					item.transform.position += ( transform.position -  item.transform.position) * a;
				else
					item.transform.position = transform.position;
			}
			else
				coinsToDelete.Add(item);		
		}
		
		// Removal waits until after the loop because changing a List while foreach walks it
		// throws.
		foreach( Collectable item in coinsToDelete )
		{
			coins.Remove( item );
		}
		
		coinsToDelete.Clear();
		
		itemCount = coins.Count;
	}
}
