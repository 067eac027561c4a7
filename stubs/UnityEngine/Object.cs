// Stand-in for UnityEngine (Unity 4): Object (null-equality of destroyed objects, Instantiate, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string mName = "";

		public virtual string name { get { return mName; } set { mName = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null, bn = (object)b == null;
			if (an && bn) return true;
			if (bn) return a.destroyed;
			if (an) return b.destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		// Copy of a non-scene object (material, mesh...).
		internal virtual Object CloneAsset()
		{
			Object c = (Object)MemberwiseClone();
			c.destroyed = false;
			return c;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original, false, Vector3.zero, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, true, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			if (obj is GameObject go) Engine.DestroyGameObject(go);
			else if (obj is Component c) Engine.DestroyComponent(c);
			else obj.destroyed = true;
		}

		/// <summary>
		/// DestroyImmediate does exactly what Destroy does in this stub, unlike Unity, where
		/// Destroy waits until after the current Update loop and DestroyImmediate acts at once.
		/// </summary>
		public static void DestroyImmediate(Object obj) { Destroy(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.keep = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			IEnumerable<Object> found;
			if (type == typeof(GameObject)) found = Engine.objects.Where(o => !o.destroyed && o.activeInHierarchy);
			else found = Engine.components.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
			return TypedArray(type, found.ToList());
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

		// An array of the asked element type, so that callers may cast it (e.g. to Material[]).
		internal static Object[] TypedArray(Type type, List<Object> list)
		{
			Object[] arr = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, list.Count) : new Object[list.Count];
			list.CopyTo(arr);
			return arr;
		}
	}

	// Instantiate: copies a hierarchy and its components' fields, pointing references into the copy.
	static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> pairs = new List<Component>();
			GameObject root = CopyTree(src, null, map, pairs);
			foreach (Component c in pairs)
			{
				Component n = (Component)map[c];
				if (c is Behaviour b) ((Behaviour)n).mEnabled = b.mEnabled;
				CopyFields(c, n, map);
			}
			root.name = src.name + "(Clone)";
			if (place)
			{
				root.transform.localPosition = position;
				root.transform.localRotation = rotation;
			}
			Engine.WakeAll(pairs.Select(c => map[c]).OfType<MonoBehaviour>().ToList());
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> pairs)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.mActive = src.mActive;
			Transform st = src.transform, t = go.transform;
			map[src] = go;
			map[st] = t;
			t.mPos = st.mPos;
			t.mRot = st.mRot;
			t.mScale = st.mScale;
			if (parent != null)
			{
				t.mParent = parent;
				parent.children.Add(t);
			}
			foreach (Component c in src.components.ToArray())
			{
				if (c is Transform) continue;
				map[c] = Engine.Create(go, c.GetType());
				pairs.Add(c);
			}
			foreach (Transform child in st.children.ToArray()) CopyTree(child.gameObject, t, map, pairs);
			return go;
		}

		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			// Private fields are copied here as well unless they carry NonSerialized, unlike
			// Unity. Unity's Instantiate copies only what it serializes, which is public fields
			// and fields marked SerializeField, so other fields in a Unity clone keep their
			// initial values.
			for (Type k = type; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component) && k != typeof(Behaviour) && k != typeof(MonoBehaviour); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Remap(f.GetValue(src), map));
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string || v is Delegate) return v;
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Array a)
			{
				Type et = t.GetElementType();
				if (a.Rank > 1 || et.IsValueType || et == typeof(string)) return map[v] = a.Clone();
				Array n = Array.CreateInstance(et, a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (object e in (IList)v) n.Add(Remap(e, map));
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
			{
				object n = RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}
	}
}
