using System;
using System.Reflection;
using UnityEngine;

// What the Unity editor gives a scene: named objects with components, prefabs kept out of the
// scene, and blank placeholders for the art and sounds that are not here.
public static class Build
{
	static GameObject prefabs;
	static readonly System.Collections.Generic.List<GameObject> roots = new System.Collections.Generic.List<GameObject>();

	// Called by each scene builder before it makes anything.
	public static void Begin()
	{
		prefabs = null;
		roots.Clear();
	}

	public static GameObject Make(string name, GameObject parent = null, params Type[] components)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		else
			roots.Add(go);
		go.transform.localPosition = Vector3.zero;
		foreach (var type in components)
			if (go.GetComponent(type) == null)
				go.AddComponent(type);
		return go;
	}

	public static GameObject Make(string name, GameObject parent, Vector3 localPosition, params Type[] components)
	{
		var go = Make(name, parent, components);
		go.transform.localPosition = localPosition;
		return go;
	}

	// A prefab: kept under an inactive holder, so it never runs or is found; Instantiate gives live copies.
	public static GameObject Prefab(string name, params Type[] components)
	{
		if (prefabs == null)
		{
			prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
		}
		return Make(name, prefabs, components);
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	public static UILabel Label(string name, GameObject parent, string text = "")
	{
		var label = Make(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	// A menu panel as NGUI holds it: a UIPanel with the tween that shows it.
	public static GameObject Panel(string name, GameObject parent)
	{
		return Make(name, parent, typeof(UIPanel), typeof(TweenAlpha));
	}

	public static T[] Many<T>(string name, GameObject parent, int count) where T : Component
	{
		var all = new T[count];
		for (int i = 0; i < count; i++)
			all[i] = Make(name + i, parent, typeof(T)).GetComponent<T>();
		return all;
	}

	// A scene whose slots all hold something: every null public reference field of every component
	// under root gets a blank object (with the component its type names), null arrays get no elements.
	public static void FillAll()
	{
		foreach (var root in roots.ToArray())
			foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true))
				FillFields(component, component.gameObject);
	}

	static void FillFields(object target, GameObject owner)
	{
		foreach (var field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			var type = field.FieldType;
			var value = field.GetValue(target);
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				var array = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
				for (int i = 0; i < array.Length; i++)
					if (IsEmpty(array.GetValue(i)))
						array.SetValue(Blank(type.GetElementType(), field.Name + i, owner), i);
				field.SetValue(target, array);
			}
			else if (IsEmpty(value))
				field.SetValue(target, Blank(type, field.Name, owner));
		}
	}

	static bool IsEmpty(object value)
	{
		return value == null || (value is UnityEngine.Object && (UnityEngine.Object)value == null);
	}

	static object Blank(Type type, string name, GameObject owner)
	{
		if (type == typeof(GameObject))
			return Make(name, owner);
		if (type == typeof(Transform))
			return Make(name, owner).transform;
		if (type == typeof(Material))
			return new Material(Shader.Find("Diffuse"));
		if (type == typeof(AudioClip))
			return new AudioClip { name = name, length = 1f };
		if (typeof(Component).IsAssignableFrom(type))
		{
			var concrete = type == typeof(Collider) ? typeof(BoxCollider) : type == typeof(Renderer) ? typeof(MeshRenderer) : type;
			if (concrete.IsAbstract)
				return null;
			var component = Make(name, owner).AddComponent(concrete);
			if (component is AudioSource)
				((AudioSource)component).clip = new AudioClip { name = name, length = 1f };
			if (component is MonoBehaviour)
				FillFields(component, component.gameObject);
			return component;
		}
		if (!type.IsAbstract && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
		{
			var data = Activator.CreateInstance(type);
			FillFields(data, owner);
			return data;
		}
		return null;
	}
}
