using UnityEngine;

// The track's pieces and effects: destructible objects, the skater, effects.
public static partial class Scenes
{
	static void TrackPieces()
	{
	}
}
