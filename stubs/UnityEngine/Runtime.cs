// Stand-in for UnityEngine (Unity 4): Time, Input, Random, Debug, Application and Screen.
using System;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return Host.DeltaTime; } }
		// FixedUpdate runs once a frame, so its step is the frame's.
		public static float fixedDeltaTime { get { return deltaTime; } }
		public static float time { get { return (float)Engine.time; } }
		public static float timeSinceLevelLoad { get { return (float)(Engine.time - Engine.levelLoadTime); } }
	}

	public enum KeyCode
	{
		Escape, Space,
		P,
		UpArrow, DownArrow, RightArrow, LeftArrow
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key) && !Engine.lastKeys.Contains(key); }
		public static bool GetKey(KeyCode key) { return Engine.keys.Contains(key); }
		public static Vector3 acceleration { get { return Host.Acceleration; } }
	}

	public static class Random
	{
		static int mSeed;
		static System.Random rng = new System.Random(0);

		public static int seed { get { return mSeed; } set { mSeed = value; rng = new System.Random(value); } }
		public static float value { get { return (float)rng.NextDouble(); } }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public static class Debug
	{
		static void Write(string prefix, object message) { Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString())); }

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }

		public static void LogException(Exception e)
		{
			MethodBase site = e.TargetSite;
			Write("Error: ", e.GetType().Name + ": " + e.Message + (site == null ? "" : " (at " + site.DeclaringType?.Name + "." + site.Name + ")"));
		}
	}

	public enum RuntimePlatform { Android, WP8Player }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>
		/// These values are fixed in this stub: isPlaying and isLoadingLevel never change, platform
		/// is always Android and reachability is always NotReachable. Unity reports the real state
		/// and device.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static bool isLoadingLevel { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
		public static int loadedLevel { get { return Engine.loadedLevel; } }

		public static void LoadLevel(int index) { Engine.LoadLevel(index, false); }
		public static void LoadLevelAdditive(string name) { Engine.LoadLevel(name, true); }

		/// <summary>
		/// Loads the scene at once and returns an empty operation, whereas Unity loads in the
		/// background.
		/// </summary>
		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			Engine.LoadLevel(name, true);
			return new AsyncOperation();
		}

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit() { Host.QuitRequested = true; }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout = -2;
	}
}
