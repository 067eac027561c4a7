using System;
using UnityEngine;

// The start: does the Unity host's part. Builds the scenes in code, loads level 0,
// then runs frames and reads commands from standard input until its end or "quit".
public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		Host.LoadLevel(0);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
			Commands.Run(line, Console.Out);
		Host.Quit();
	}
}
