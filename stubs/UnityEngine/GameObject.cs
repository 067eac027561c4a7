// Stand-in for UnityEngine (Unity 4): GameObject (components, activity, tags, messages, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool mActive = true;
		internal bool keep, dying;
		readonly Transform mTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			mTransform = (Transform)Engine.Create(this, typeof(Transform));
		}

		public Transform transform { get { return mTransform; } }
		public bool activeSelf { get { return mActive; } }
		public bool activeInHierarchy
		{
			get { return mActive && (mTransform.mParent == null || mTransform.mParent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (mActive == value) return;
			bool was = activeInHierarchy;
			mActive = value;
			Engine.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return mTransform;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && !r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = Engine.Create(this, type);
			if (c is MonoBehaviour mb) Engine.WakeAll(new List<MonoBehaviour> { mb });
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		// Depth first, this object first; inactive objects only when asked (as Unity does).
		internal void Collect<T>(List<T> list, bool includeInactive, bool first)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components)
				if (c is T t)
				{
					list.Add(t);
					if (first) return;
				}
			foreach (Transform child in mTransform.children)
			{
				if (first && list.Count > 0) return;
				child.gameObject.Collect(list, includeInactive, first);
			}
		}

		public T GetComponentInChildren<T>()
		{
			List<T> list = new List<T>();
			Collect(list, false, true);
			return list.Count > 0 ? list[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive, false);
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = mTransform; t != null; t = t.mParent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Message(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			// The name is compared whole in this stub, so a name with '/' never matches, unlike
			// Unity, which reads it as a path down the hierarchy.
			return Engine.objects.FirstOrDefault(o => !o.destroyed && o.name == name && o.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag nobody uses gives null in this stub, unlike Unity, which throws a
			// UnityException when the tag is not defined in the tag settings.
			return Engine.objects.FirstOrDefault(o => !o.destroyed && o.tag == tag && o.activeInHierarchy);
		}
	}
}
