using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// The host's input: one command a line, as a player's keys, buttons and touches reach the game.
public static class Commands
{
	// The store's and the ad network's callbacks: only their SDKs report a purchase or a watched video, no button does.
	static readonly string[] Callbacks = { "ConsumeProduct", "RestorePurchasesCompleted", "didCompleteRewardedVideoEvent" };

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
					Find(words[1]).SendMessage(Button(words[2]));
					return;
				case "send/4":
					Find(words[1]).SendMessage(Button(words[2]), Argument(words[3]));
					return;
				case "trigger/3":
					Touch(Find(words[1]), words[2], "OnTriggerEnter");
					return;
				case "untrigger/3":
					Touch(Find(words[1]), words[2], "OnTriggerExit");
					return;
				case "collide/3":
					Collide(Find(words[1]), words[2]);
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

	static string Button(string method)
	{
		if (Array.IndexOf(Callbacks, method) >= 0)
			throw new ArgumentException(method + " is no button's message");
		return method;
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
		if (Off(target) || Off(other))
			return;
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

	// What physics does when two bodies hit: each gets OnCollisionEnter with the other's collider, the
	// difference of their rigidbodies' velocities and a contact at OBJECT's place (NAME may be any ground).
	static void Collide(GameObject target, string otherName)
	{
		var other = GameObject.Find(otherName);
		if (Off(target) || Off(other))
			return;
		GameObject temporary = null;
		if (other == null || other.GetComponent<Collider>() == null)
		{
			other = temporary = new GameObject(otherName);
			temporary.AddComponent<BoxCollider>();
			temporary.transform.position = target.transform.position;
		}
		var contact = new ContactPoint { point = target.transform.position };
		var velocity = Velocity(other) - Velocity(target);
		target.SendMessage("OnCollisionEnter", new Collision { collider = other.GetComponent<Collider>(), relativeVelocity = velocity, contacts = new[] { contact } }, SendMessageOptions.DontRequireReceiver);
		if (temporary == null && target.GetComponent<Collider>() != null)
			other.SendMessage("OnCollisionEnter", new Collision { collider = target.GetComponent<Collider>(), relativeVelocity = -velocity, contacts = new[] { contact } }, SendMessageOptions.DontRequireReceiver);
		if (temporary != null)
			UnityEngine.Object.Destroy(temporary);
	}

	// A disabled collider raises no trigger and no collision.
	static bool Off(GameObject body)
	{
		var collider = body != null ? body.GetComponent<Collider>() : null;
		return collider != null && !collider.enabled;
	}

	static Vector3 Velocity(GameObject body)
	{
		var rigidbody = body.GetComponent<Rigidbody>();
		return rigidbody != null ? rigidbody.velocity : Vector3.zero;
	}
}
