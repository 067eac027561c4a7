using UnityEngine;

// Levels loaded by name (additively) and what loads them.
public static partial class Scenes
{
	static void RegisterLevels()
	{
	}

	static void Levels()
	{
	}
}
