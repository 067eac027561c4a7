using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as the start does: the example's scenes and commands on the stand-in engine,
// each test in a fresh engine with the game's statics as a new process has them.
public abstract class GameTest : IDisposable
{
	protected readonly StringWriter Log = new StringWriter();
	readonly TextWriter console = Console.Out;
	/// <summary>
	/// Each test instance gets its own prefs file, and Dispose deletes it.
	/// </summary>
	readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		// Everything logged goes to Log, so Errors can scan it; Dispose puts the console back.
		Console.SetOut(Log);
		Start();
	}

	bool started;

	// A new start of the program, after the one before has quit and saved its prefs.
	protected void Start()
	{
		// A second Start quits the running game first, so its prefs are saved before statics are
		// reset.
		if (started)
			Quit();
		started = true;
		Host.Reset();
		FreshStatics();
		Scenes.Register();
		Host.LoadLevel(0);
		Host.Frame();
	}

	// The player quits (a frame at least has run since the scene's load): objects destroyed, prefs saved.
	protected static void Quit()
	{
		Host.Frame();
		Host.Quit();
	}

	protected void Run(params string[] commands)
	{
		foreach (var command in commands)
			Commands.Run(command, Log);
	}

	// Play from the menu, then the given commands.
	protected void Play(params string[] then)
	{
		Run("frames 10", "send MenuManager StartRun");
		Run(then);
	}

	protected void Until(Func<bool> done)
	{
		// The wait stops at 3000 frames even if the condition never holds. The caller's asserts
		// must catch that.
		for (int i = 0; i < 3000 && !done(); i++)
			Run("frames 1");
	}

	protected string Labels()
	{
		var screen = new StringWriter();
		Commands.Run("labels", screen);
		return screen.ToString();
	}

	protected static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	protected string[] Errors
	{
		// Debug.LogError and LogException write lines that begin with "Error: ".
		get { return Log.ToString().Split('\n').Where(line => line.StartsWith("Error") || line.StartsWith("error")).ToArray(); }
	}

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(prefs);
	}

	// The game's statics as the process had them before any scene ran, copied anew for each start.
	static readonly List<KeyValuePair<FieldInfo, object>> initial = Snapshot();

	static List<KeyValuePair<FieldInfo, object>> Snapshot()
	{
		var types = typeof(WorldManager).Assembly.GetTypes().Concat(typeof(Chartboost).Assembly.GetTypes().Where(t => t.Namespace != "UnityEngine"));
		return types.Where(t => !t.IsGenericTypeDefinition && !t.Name.StartsWith("<"))
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsLiteral)
			.Select(f => new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))))
			.ToList();
	}

	static void FreshStatics()
	{
		foreach (var pair in initial)
		{
			// Readonly statics are not reassigned. Dictionaries among them are refilled in place,
			// and other readonly values keep whatever earlier tests left.
			if (!pair.Key.IsInitOnly)
				pair.Key.SetValue(null, Copy(pair.Value));
			else if (pair.Value is IDictionary)
			{
				var now = (IDictionary)pair.Key.GetValue(null);
				now.Clear();
				foreach (DictionaryEntry entry in (IDictionary)Copy(pair.Value))
					now.Add(entry.Key, entry.Value);
			}
		}
	}

	static object Copy(object value)
	{
		// Strings, delegates, types, primitives, enums and Unity objects are shared rather than
		// copied.
		if (value == null || value is string || value is Delegate || value is Type || value.GetType().IsPrimitive || value.GetType().IsEnum || value is UnityEngine.Object)
			return value;
		var type = value.GetType();
		if (value is Array)
		{
			var array = (Array)((Array)value).Clone();
			// Value-type and multi-dimensional arrays get only the shallow clone.
			if (!type.GetElementType().IsValueType && array.Rank == 1)
				for (int i = 0; i < array.Length; i++)
					array.SetValue(Copy(array.GetValue(i)), i);
			return array;
		}
		if (value is IDictionary)
		{
			// The dictionary type needs a parameterless constructor; keys are shared, values
			// copied.
			var copy = (IDictionary)Activator.CreateInstance(type);
			foreach (DictionaryEntry entry in (IDictionary)value)
				copy.Add(entry.Key, Copy(entry.Value));
			return copy;
		}
		if (value is IList)
		{
			var copy = (IList)Activator.CreateInstance(type);
			foreach (var item in (IList)value)
				copy.Add(Copy(item));
			return copy;
		}
		// No constructor runs here; every field, base types included, is copied from the snapshot.
		var fresh = RuntimeHelpers.GetUninitializedObject(type);
		for (var t = type; t != null; t = t.BaseType)
			foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				field.SetValue(fresh, Copy(field.GetValue(value)));
		return fresh;
	}
}
