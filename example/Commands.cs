using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// The host's input: one command a line, as a player's keys, buttons and touches reach the game.
public static class Commands
{
	public static void Run(string line, TextWriter output)
	{
		var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		try
		{
			switch (words[0] + "/" + words.Length)
			{
				case "frames/2":
					for (int i = int.Parse(words[1]); i > 0 && !Host.QuitRequested; i--)
						Host.Frame();
					return;
				case "seconds/2":
					Host.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture));
					return;
				case "key/2":
					Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
					return;
				case "send/3":
					Find(words[1]).SendMessage(words[2]);
					return;
				case "send/4":
					Find(words[1]).SendMessage(words[2], Argument(words[3]));
					return;
				case "trigger/3":
					Touch(Find(words[1]), words[2], "OnTriggerEnter");
					return;
				case "untrigger/3":
					Touch(Find(words[1]), words[2], "OnTriggerExit");
					return;
				case "labels/1":
					foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
						output.WriteLine(label.name + ": " + label.text);
					return;
			}
			output.WriteLine("error: unknown command: " + line.Trim());
		}
		catch (Exception e)
		{
			output.WriteLine("error: " + line.Trim() + ": " + e.Message);
		}
	}

	static GameObject Find(string name)
	{
		var found = GameObject.Find(name);
		if (found == null)
			throw new ArgumentException("no active object named " + name);
		return found;
	}

	static object Argument(string word)
	{
		int i;
		float f;
		if (int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
			return i;
		if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			return f;
		return word;
	}

	// What physics does when two colliders meet: both objects get the message with the other's collider.
	static void Touch(GameObject target, string otherName, string message)
	{
		var other = GameObject.Find(otherName);
		Collider temporary = null;
		if (other == null || other.GetComponent<Collider>() == null)
		{
			temporary = new GameObject(otherName).AddComponent<BoxCollider>();
			temporary.transform.position = target.transform.position;
		}
		var otherCollider = temporary != null ? temporary : other.GetComponent<Collider>();
		var ownCollider = target.GetComponent<Collider>();
		target.SendMessage(message, otherCollider, SendMessageOptions.DontRequireReceiver);
		if (temporary == null && ownCollider != null)
			other.SendMessage(message, ownCollider, SendMessageOptions.DontRequireReceiver);
		if (temporary != null)
			UnityEngine.Object.Destroy(temporary.gameObject);
	}
}
