// Stand-in for UnityEngine (Unity 4): Time, Input, Random, Debug, Application and Screen.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		internal static float fixedStep;

		public static float timeScale = 1f;
		public static float deltaTime { get { return Host.DeltaTime * timeScale; } }
		public static float unscaledDeltaTime { get { return Host.DeltaTime; } }
		// FixedUpdate runs once a frame, so its step is the frame's unless set.
		public static float fixedDeltaTime { get { return fixedStep > 0f ? fixedStep : deltaTime; } set { fixedStep = value; } }
		public static float time { get { return (float)Engine.time; } }
		public static float unscaledTime { get { return (float)Engine.unscaledTime; } }
		public static float timeSinceLevelLoad { get { return (float)(Engine.time - Engine.levelLoadTime); } }
		// The host's clock: frames at the fixed delta time.
		public static float realtimeSinceStartup { get { return (float)Engine.unscaledTime; } }
		public static int frameCount { get { return Engine.frameCount; } }
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Delete, Menu,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl,
		Mouse0, Mouse1, Mouse2
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
		public static bool GetKey(KeyCode key) { return Engine.keys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return Engine.prevKeys.Contains(key) && !Engine.keys.Contains(key); }
		public static bool anyKey { get { return Engine.keys.Count > 0; } }
		public static bool anyKeyDown { get { return Engine.keys.Count > 0; } }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static float GetAxis(string axisName) { return 0f; }
		public static Vector3 acceleration { get { return Host.Acceleration; } }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
	}

	public static class Random
	{
		static int mSeed;
		static System.Random rng = new System.Random(0);

		public static int seed { get { return mSeed; } set { mSeed = value; rng = new System.Random(value); } }
		public static float value { get { return (float)rng.NextDouble(); } }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }
		public static Vector3 onUnitSphere { get { return insideUnitSphere.normalized; } }
		public static Vector2 insideUnitCircle { get { Vector3 v = insideUnitSphere; return new Vector2(v.x, v.y); } }

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f && v.sqrMagnitude > 1e-12f) return v;
				}
			}
		}
	}

	public static class Debug
	{
		static void Write(string prefix, object message) { Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString())); }

		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }

		public static void LogException(Exception e)
		{
			MethodBase site = e.TargetSite;
			Write("Error: ", e.GetType().Name + ": " + e.Message + (site == null ? "" : " (at " + site.DeclaringType?.Name + "." + site.Name + ")"));
		}

		public static void LogException(Exception e, Object context) { LogException(e); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
		public static void Break() { }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, WP8Player, MetroPlayerARM }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static bool runInBackground;

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isLoadingLevel { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }
		public static string persistentDataPath { get { return Path.Combine(Path.GetTempPath(), "unity-persistent-data"); } }

		public static void LoadLevel(int index) { Engine.LoadLevel(index, false); }
		public static void LoadLevel(string name) { Engine.LoadLevel(name, false); }
		public static void LoadLevelAdditive(int index) { Engine.LoadLevel(index, true); }
		public static void LoadLevelAdditive(string name) { Engine.LoadLevel(name, true); }

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			Engine.LoadLevel(name, true);
			return new AsyncOperation();
		}

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit() { Host.QuitRequested = true; }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout = -2;
	}
}
