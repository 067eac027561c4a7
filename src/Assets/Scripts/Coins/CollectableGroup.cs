/*
 * A component that holds only a Left/Middle/Right position enum.
 */
using UnityEngine;

public class CollectableGroup : MonoBehaviour
{
	public enum GroupPosition
	{
		Left,
		Middle,
		Right,
	}
}
