/*
 * Computes where each coin of a preset sits inside this box: the path runs along the child mesh's
 * z extent, scaled and rotated with the box, and PositionOf shapes it using the 0 to 1 progress
 * from GetProgress.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GeneratorBox : MonoBehaviour
{
	public ECoinPresetType type= ECoinPresetType.STRAIGHT;
	public CollectableGroup.GroupPosition	groupPosition = CollectableGroup.GroupPosition.Middle;
	public int LineID= 2;
	public int coinsNumber = 3;
	public bool rigid = false;
	public float distanceIfRigid = 1f;
	public int numberOfWaves = 2;
	public float phase = 0f;
	public bool allignToLine = true;
	
	public Vector3 PositionOf( int coinNumber )
	{
		Mesh sharedMesh = GetComponentInChildren<MeshFilter>().sharedMesh;
		Vector3 startPoint= transform.position - transform.rotation * new Vector3( 0, 0, transform.localScale.z * sharedMesh.bounds.size.z / 2);
		Vector3 stopPoint = transform.position + transform.rotation * new Vector3( 0, 0, transform.localScale.z * sharedMesh.bounds.size.z / 2);
		float progress = GetProgress( coinNumber );
		Vector3 rpos = Vector3.zero;
		switch( type )
		{
			case ECoinPresetType.STRAIGHT:
				rpos = Vector3.Lerp( startPoint, stopPoint, progress );
				break;
			case ECoinPresetType.JUMP:
			// The jump adds an upward arc peaking at half the scaled mesh height when progress is
			// 0.5.
			rpos = Vector3.Lerp( startPoint, stopPoint, progress  ) + transform.rotation * (Vector3.up * Mathf.Sin( progress  * Mathf.PI ) * transform.localScale.y * sharedMesh.bounds.size.y / 2);
				break;
			case ECoinPresetType.HORIZONTAL_WAVE:
			// The wave swings sideways by up to half the scaled width, with numberOfWaves
			// half-periods over the length, shifted by phase.
			rpos = Vector3.Lerp( startPoint, stopPoint, progress  ) + transform.rotation * (Vector3.right * Mathf.Sin( progress * Mathf.PI * numberOfWaves + phase ) * transform.localScale.x * sharedMesh.bounds.size.x / 2);
				break;
			default:
				rpos = Vector3.zero;
				break;
		}
		
		if( allignToLine )
			rpos = nearestLine( rpos );
		
		return rpos;
	}
	
	public float GetProgress( int coinNumber )
	{
		Mesh sharedMesh = GetComponentInChildren<MeshFilter>().sharedMesh;
		float progress = 0f;
		// Coins spread evenly from 0 to 1, so 3 coins get 0, 0.5 and 1; a single coin sits at the
		// middle.
		if( coinsNumber == 1 )
			progress = 0.5f;
		else
			progress = (float)coinNumber / ( coinsNumber - 1 );
		
		// Rigid spacing replaces that with a fixed distance: spacing 1 on a scaled length of 10
		// puts coin 3 at 0.3, and high coin numbers go past 1.
		if( rigid )
			progress = coinNumber * distanceIfRigid / ( sharedMesh.bounds.size.z * transform.localScale.z );
		
		return progress;
	}
	
	public Vector3 nearestLine( Vector3 pos )
	{
		return pos;
	}
}
