/*
 * A segment placed on the map, with its prototype, instance, position, rotations and following
 * nodes; each node gets a new Guid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapNode
{
	public PrefabPrototype NodePrefab;
	public GameObject RelatedNode;
	public Vector3 Position;
	public int Rotation;
	public int VerticalRotation;
	public Quaternion TotalRotation = Quaternion.identity;
	public int[] ID = new int[3];
	public List<MapNode> NodeExits = new List<MapNode>();
	public Guid nodeIdentifier = Guid.NewGuid();
	public int OrderNumber;
	public bool isVisible;
	public WorldManager.EWorldType WorldType;
}
