using System.Collections.Generic;
using UnityEngine;

// Named pools, one per prefab (named after the prefab), created on first use.
public class ObjectManager : SingletonBehaviour<ObjectManager>
{
	public GameObject[] Prefabs;
	Dictionary<string, ObjectCache> caches;

	public ObjectCache FindCashe(string name)
	{
		if (caches == null)
		{
			caches = new Dictionary<string, ObjectCache>();
			foreach (var prefab in Prefabs)
				caches[prefab.name] = new ObjectCache(prefab, 0);
		}
		ObjectCache cache;
		caches.TryGetValue(name, out cache);
		return cache;
	}
}
