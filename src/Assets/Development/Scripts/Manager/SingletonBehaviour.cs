/*
 * Finds a T in the scene on first Instance use, caches it, and searches again after it is
 * destroyed.
 */
using UnityEngine;

public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
				_instance = (T)FindObjectOfType(typeof(T));
			return _instance;
		}
	}

	public static T instance { get { return Instance; } }
}
