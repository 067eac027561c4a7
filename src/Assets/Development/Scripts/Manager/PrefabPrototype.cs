/*
 * A segment kind: prefab, footprint in fields, and connections (entrance South by default, one
 * North exit).
 */
using System;
using UnityEngine;

[Serializable]
public class PrefabPrototype
{
	public GameObject Prefab;
	public int Width = 1;
	public int Height = 1;
	public ConnectionPoint Entrance = new ConnectionPoint { Direction = WorldDirection.South };
	public ConnectionPoint[] Exits = { new ConnectionPoint() };
	public bool DontRepeat;
	public int Index;
}
