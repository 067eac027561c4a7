using System.Collections.Generic;
using UnityEngine;

// Pool of instances of one prefab; handed-out instances are activated by the caller.
public class ObjectCache
{
	GameObject prefab;
	bool grow;
	List<GameObject> elements = new List<GameObject>();
	List<GameObject> free = new List<GameObject>();
	int next;

	public ObjectCache(GameObject prefab, int count, Transform parent = null, bool grow = true)
	{
		this.prefab = prefab;
		this.grow = grow;
		for (int i = 0; i < count; i++)
			free.Add(Create());
	}

	GameObject Create()
	{
		var obj = (GameObject)Object.Instantiate(prefab);
		obj.SetActive(false);
		elements.Add(obj);
		return obj;
	}

	public GameObject GetElement()
	{
		if (free.Count == 0)
			return grow ? Create() : null;
		var obj = free[0];
		free.RemoveAt(0);
		return obj;
	}

	// The next instance in turn, whether free or not (for short effects that are never released).
	public GameObject GetFirstElement()
	{
		if (elements.Count == 0)
			Create();
		var obj = elements[next++ % elements.Count];
		free.Remove(obj);
		return obj;
	}

	public void ReleaseElement(GameObject obj, bool toParent = true)
	{
		obj.SetActive(false);
		if (!free.Contains(obj))
			free.Add(obj);
	}

	public void ReleaseAll()
	{
		foreach (var obj in elements)
			ReleaseElement(obj);
	}
}
