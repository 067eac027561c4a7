/*
 * Turns a spline mesh's vertices into world-space waypoint rows: GetPoints scales, rotates and
 * moves each vertex by the transform, adds posmod and a height offset, and rotates the list so
 * StartPoint comes first; GetWaypoints cuts it into num equal rows, and getDistance sums one row's
 * segment lengths.
 */
using UnityEngine;

[RequireComponent (typeof (MeshFilter))]

public class ImportSpline : MonoBehaviour {
	public int StartPoint = 0;
	public int NumberOfWaypoints=0;
	public float YAxisOffset = 0.0f;

	public bool DoubleSpline;

	bool bCalculatedW;
	
	// Use this for initialization
	void Start () {
		bCalculatedW = false;
	}
	
	
	public Vector3[,] GetWaypoints(int num)
	{			
		Mesh mMesh = GetComponent<MeshFilter>().sharedMesh;
		if( mMesh == null )
			throw new System.Exception( "Missing spline mesh" );

		return GetWaypoints(mMesh,num,transform,Vector3.zero);
	}

	public static Vector3[,] GetWaypoints(Mesh mMesh,int num,Transform transform, Vector3 posmod)
	{
		Vector3[,] tmpW;
		Vector3[] tmp = GetPoints(mMesh,transform,posmod);

		if( tmp.Length % num != 0 )
			throw new System.Exception( "Waypoints do not divide by num param" );

		int Resolution = tmp.Length / num;

		
		tmpW = new Vector3[num, Resolution];
		// Each row takes Resolution consecutive points: 12 points with num 2 give two rows of 6,
		// and point 7 lands in row 1, column 1.
		for( int i=0;i<tmp.Length;i++)
			tmpW[ i / Resolution, i % Resolution ] = tmp[i];
		
		return (Vector3[,])tmpW.Clone();
	}
	
	public float getDistance(int spnum, int num)
	{
		Vector3[,] w = GetWaypoints(num);
		float dist=0f;
		// Reloads and transforms the mesh on every call, then adds the distances between neighbors
		// in row spnum.
		for( int i=0;i<w.GetLength(1)-1;i++)
		{
			dist +=(w[spnum,i+1]-w[spnum,i]).magnitude;
		}
		return dist;
	}
	
	static Vector3[] GetPoints(Mesh mMesh,Transform transform, Vector3 posmod)
	{
		// Settings come from an ImportSpline on the given transform when there is one, otherwise
		// offset and start point are zero.
		ImportSpline spline = transform.GetComponent<ImportSpline>();
		float YAxisOffset = spline != null ? spline.YAxisOffset : 0f;
		int StartPoint = spline != null ? spline.StartPoint : 0;
		Vector3[] tmp = (Vector3[])mMesh.vertices.Clone();
		//move to world coordinates
		for (var i=0;i<tmp.Length;i++)
		{
			// scale with localScale
			tmp[i].x *= transform.localScale.x;			
			tmp[i].y *= transform.localScale.y;			
			tmp[i].z *= transform.localScale.z;
			tmp[i] = transform.rotation * tmp[i];
			// offset
			tmp[i] = tmp[i] + transform.position + posmod;
			
			//move with some axis
			tmp[i].y +=YAxisOffset;
		}
		//set StartPoint
		if( StartPoint < 0 || StartPoint >= tmp.Length ) {
			int tmp_sp = StartPoint;
			StartPoint = 0;
			Debug.Log (string.Empty + mMesh.name + " " + tmp.Length.ToString());
			throw new System.Exception( "There is no Waypoint number "+tmp_sp );
		}


		// Rotates the array left by StartPoint: with 5 points and StartPoint 2 the order becomes
		// 2, 3, 4, 0, 1.
		if( StartPoint != 0 ) {
			Vector3[] tmp2 = (Vector3[])tmp.Clone();
			int si=tmp.Length;
			for (int i=StartPoint;i<si;i++)
			{
				tmp[i-StartPoint] = tmp2[i];				
			}
			for (int i=0;i<StartPoint;i++)
			{
				tmp[ si - StartPoint + i ] = tmp2[i];				
			}
		}
		return tmp;
	}
}
