/*
 * One world kind: draw weight, segment indexes it uses, and the fewest segments in a row.
 */
using System;

[Serializable]
public class SegmentWorld
{
	public WorldManager.EWorldType WorldType = WorldManager.EWorldType.Standard;
	public float WorldProbability = 1;
	public int[] SegmentList = new int[0];
	public bool Exclude;
	public int StartSegment = -1;
	public int EndSegment = -1;
	public int MinimumSegmentsInRow = 1;
	public bool Endless;
	[NonSerialized]
	public bool WorldStart;
}
