using UnityEngine;

// The enemies, the mage with its ball pool, and the boss.
public static partial class Scenes
{
	static void Combat()
	{
	}
}
