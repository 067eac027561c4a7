// Stand-in for UnityEngine (Unity 4): the host API that drives the engine, and the engine's scene, frame and message loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Host itself is not a Unity class; Engine.Frame runs FixedUpdate exactly once per frame,
	/// before Update, and Time.fixedDeltaTime equals the frame's step. Unity runs FixedUpdate on
	/// its own fixed timestep, zero or several times in one frame. Game time advances by
	/// Host.DeltaTime, a set value, not by real elapsed time.
	/// </summary>
	public static class Host
	{
		public static Vector3 Acceleration;
		public static float DeltaTime = 1f / 30f;
		public static bool QuitRequested;

		public static void RegisterScene(int level, string name, Action build) { Engine.scenes[level] = new KeyValuePair<string, Action>(name, build); }

		public static void LoadLevel(int level) { Engine.LoadLevel(level, false); }

		public static void Frame() { Engine.Frame(); }

		public static void RunSeconds(float seconds)
		{
			for (double end = Engine.time + seconds - 1e-6; Engine.time < end;) Engine.Frame();
		}

		public static void PressKey(KeyCode key) { Engine.nextKeys.Add(key); }

		public static void Reset() { Engine.Reset(); }

		// What Unity does when the application ends: OnApplicationQuit to every script, every object destroyed, the prefs saved.
		public static void Quit()
		{
			foreach (MonoBehaviour mb in Engine.behaviours.ToArray()) if (!mb.destroyed) Engine.Send(mb, "OnApplicationQuit");
			foreach (GameObject go in Engine.objects.ToArray()) if (!go.destroyed && go.transform.mParent == null) Engine.DestroyGameObject(go);
			PlayerPrefs.Save();
		}
	}

	static class Engine
	{
		internal sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal bool cancelled;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		// Non-null while a scene is being built: the behaviours whose Awake/OnEnable wait for the build's end.
		internal static List<MonoBehaviour> pending;
		internal static GameObject creating;
		internal static int loadedLevel, frameCount;
		internal static double time, levelLoadTime;

		internal static Component Create(GameObject go, Type type)
		{
			creating = go;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			finally { creating = null; }
			go.components.Add(c);
			components.Add(c);
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			return c;
		}

		// Awake then OnEnable for each, or queue them while a scene is being built.
		internal static void WakeAll(List<MonoBehaviour> list)
		{
			foreach (MonoBehaviour mb in list)
			{
				mb.queued = false;
				Wake(mb);
			}
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (pending != null)
			{
				if (!mb.queued)
				{
					mb.queued = true;
					pending.Add(mb);
				}
				return;
			}
			if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
				if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			}
			if (mb.mEnabled && !mb.isOn)
			{
				mb.isOn = true;
				Send(mb, "OnEnable");
			}
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb.isOn) return;
			mb.isOn = false;
			Send(mb, "OnDisable");
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			if (go.destroyed || was == go.activeInHierarchy) return;
			if (was) Deactivate(go);
			else Activate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour mb) Wake(mb);
			foreach (Transform t in go.transform.children.ToArray()) if (t.gameObject.mActive) Activate(t.gameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb, co => true);
					Disable(mb);
				}
			foreach (Transform t in go.transform.children.ToArray()) if (t.gameObject.mActive) Deactivate(t.gameObject);
		}

		/// <summary>
		/// Destruction happens at once in this stub. OnDisable and OnDestroy run, and the object is
		/// marked destroyed, inside this call. Unity delays the actual destruction until after the
		/// current Update loop.
		/// </summary>
		internal static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed || go.dying) return;
			go.dying = true;
			if (go.activeInHierarchy) Deactivate(go);
			DestroyTree(go);
			Transform p = go.transform.mParent;
			if (p != null) p.children.Remove(go.transform);
		}

		static void DestroyTree(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb, co => true);
					if (mb.awoken) Send(mb, "OnDestroy");
				}
				c.destroyed = true;
			}
			go.destroyed = true;
			foreach (Transform t in go.transform.children.ToArray()) DestroyTree(t.gameObject);
		}

		internal static void DestroyComponent(Component c)
		{
			// A Transform is passed over silently in this stub. Unity refuses to destroy a
			// Transform and logs an error.
			if (c is Transform || c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, co => true);
				Disable(mb);
				if (mb.awoken) Send(mb, "OnDestroy");
			}
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		// The method a message or Invoke reaches: any access, declared on the behaviour's own classes.
		internal static MethodInfo FindMethod(Type type, string name, bool hasArg)
		{
			if (methods.TryGetValue((type, name, hasArg), out MethodInfo found)) return found;
			MethodInfo fallback = null;
			for (Type k = type; k != null && k != typeof(MonoBehaviour) && found == null; k = k.BaseType)
				foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == (hasArg ? 1 : 0))
					{
						found = m;
						break;
					}
					if (n <= 1 && fallback == null) fallback = m;
				}
			return methods[(type, name, hasArg)] = found ?? fallback;
		}

		// Calls a script method as Unity does: an exception is logged and the caller goes on.
		internal static object Call(MonoBehaviour target, MethodInfo m, object arg, bool hasArg, bool runCoroutine)
		{
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object[] args = null;
				if (ps.Length == 1)
				{
					Type t = ps[0].ParameterType;
					if (hasArg && !t.IsInstanceOfType(arg)) arg = t.IsEnum ? Enum.Parse(t, arg.ToString()) : Convert.ChangeType(arg, t, CultureInfo.InvariantCulture);
					else if (!hasArg) arg = ps[0].HasDefaultValue ? ps[0].DefaultValue : t.IsValueType ? Activator.CreateInstance(t) : null;
					args = new[] { arg };
				}
				object r = m.Invoke(target, args);
				if (runCoroutine && r is IEnumerator e) StartCoroutine(target, e, null);
				return r;
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		// A Unity message without argument (Awake, Start, Update...).
		internal static void Send(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, false);
			if (m != null && m.GetParameters().Length == 0) Call(mb, m, null, false, true);
		}

		internal static bool Message(GameObject go, string name, object value)
		{
			if (go.destroyed || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), name, value != null);
				if (m == null) continue;
				any = true;
				Call(mb, m, value, value != null, true);
			}
			return any;
		}

		internal static void AddInvoke(MonoBehaviour mb, string name, float delay)
		{
			if (FindMethod(mb.GetType(), name, false) == null)
				Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
			else invokes.Add(new Invocation { owner = mb, method = name, due = time + delay });
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
		{
			if (mb.destroyed || !mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = mb, method = method };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines) if (ReferenceEquals(co.owner, mb) && which(co)) co.done = true;
		}

		// Runs the coroutine to its next yield; a nested IEnumerator runs inside it.
		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				if (co.stack.Count == 0)
				{
					co.done = true;
					return;
				}
				IEnumerator e = co.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex)
				{
					Debug.LogException(ex);
					co.done = true;
					return;
				}
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				co.waitFrame = frameCount + 1;
				co.waitUntil = y is WaitForSeconds w ? time + w.seconds : 0;
				co.waitFor = y as Coroutine;
				return;
			}
		}

		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.mEnabled && mb.gameObject.activeInHierarchy; }

		internal static void Frame()
		{
			float dt = Host.DeltaTime;
			time += dt;
			frameCount++;
			keys = nextKeys;
			nextKeys = new HashSet<KeyCode>();
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			MonoBehaviour[] all = behaviours.ToArray();
			foreach (MonoBehaviour mb in all)
				if (Runs(mb) && !mb.started)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			foreach (MonoBehaviour mb in all) if (Runs(mb) && mb.started) Send(mb, "FixedUpdate");
			foreach (MonoBehaviour mb in all) if (Runs(mb) && mb.started) Send(mb, "Update");
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.cancelled) continue;
				if (i.owner.destroyed) i.cancelled = true;
				else if (i.owner.gameObject.activeInHierarchy && i.due <= time + 1e-6)
				{
					i.cancelled = true;
					Call(i.owner, FindMethod(i.owner.GetType(), i.method, false), null, false, false);
				}
			}
			invokes.RemoveAll(i => i.cancelled);
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
				else if (frameCount >= co.waitFrame && time + 1e-6 >= co.waitUntil && (co.waitFor == null || co.waitFor.done)) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (MonoBehaviour mb in all) if (Runs(mb) && mb.started) Send(mb, "LateUpdate");
			lastKeys = keys;
			keys = new HashSet<KeyCode>();
		}

		/// <summary>
		/// Application.LoadLevel reaches this directly, and the new scene is built and awoken
		/// inside the call. Unity's LoadLevel only takes effect before the next frame. Here, code
		/// after the call already sees the old objects destroyed and the new scene in place.
		/// </summary>
		internal static void LoadLevel(int level, bool additive)
		{
			if (!scenes.TryGetValue(level, out KeyValuePair<string, Action> scene))
			{
				Debug.LogError("Level '" + level + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && go.transform.mParent == null && !go.keep) DestroyGameObject(go);
				loadedLevel = level;
				levelLoadTime = time;
			}
			List<MonoBehaviour> outer = pending;
			pending = new List<MonoBehaviour>();
			try { scene.Value(); }
			finally
			{
				List<MonoBehaviour> built = pending;
				pending = outer;
				WakeAll(built);
			}
		}

		internal static void LoadLevel(string name, bool additive)
		{
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> s in scenes)
				if (s.Value.Key == name)
				{
					LoadLevel(s.Key, additive);
					return;
				}
			Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects) go.destroyed = true;
			foreach (Component c in components) c.destroyed = true;
			foreach (Material m in Material.all) m.destroyed = true;
			objects.Clear();
			components.Clear();
			behaviours.Clear();
			Material.all.Clear();
			Camera.all.Clear();
			scenes.Clear();
			invokes.Clear();
			coroutines.Clear();
			keys.Clear();
			nextKeys.Clear();
			lastKeys.Clear();
			pending = null;
			creating = null;
			time = levelLoadTime = 0;
			frameCount = loadedLevel = 0;
			Physics.gravity = new Vector3(0, -9.81f, 0);
			Screen.sleepTimeout = -2;
			Random.seed = 0;
			PlayerPrefs.Forget();
			Host.Acceleration = Vector3.zero;
			Host.DeltaTime = 1f / 30f;
			Host.QuitRequested = false;
		}
	}
}
