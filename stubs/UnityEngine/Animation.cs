// Stand-in for UnityEngine (Unity 4): legacy Animation and Mecanim Animator; state kept by name, nothing is animated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public float time;
		public bool enabled;
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		[NonSerialized] Dictionary<string, AnimationState> states;

		Dictionary<string, AnimationState> States { get { return states ?? (states = new Dictionary<string, AnimationState>()); } }

		// A state per clip name, made on first use.
		public AnimationState this[string name]
		{
			get
			{
				if (!States.TryGetValue(name, out AnimationState s))
					States[name] = s = new AnimationState();
				return s;
			}
		}

		public bool isPlaying { get { return States.Values.Any(s => s.enabled); } }

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string name)
		{
			foreach (AnimationState s in States.Values) s.enabled = false;
			AnimationState st = this[name];
			st.enabled = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in States.Values)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Rewind() { foreach (AnimationState s in States.Values) s.time = 0f; }
	}

	// What the game reads back from the controller asset: the state it starts in and the states' tags.
	public class RuntimeAnimatorController : Object
	{
		public string defaultState;
		public Dictionary<string, string> tags = new Dictionary<string, string>();
	}

	public struct AnimatorStateInfo
	{
		public int nameHash, tagHash;

		public bool IsName(string name) { return nameHash != 0 && Animator.StateHash(name) == nameHash; }
		public bool IsTag(string tag) { return tagHash != 0 && Animator.StringToHash(tag) == tagHash; }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		[NonSerialized] Dictionary<string, float> parameters;
		[NonSerialized] AnimatorStateInfo current;

		Dictionary<string, float> Params { get { return parameters ?? (parameters = new Dictionary<string, float>()); } }

		public void SetBool(string name, bool value) { Params[name] = value ? 1f : 0f; }
		public bool GetBool(string name) { return GetFloat(name) != 0f; }
		public void SetFloat(string name, float value) { Params[name] = value; }
		public float GetFloat(string name) { return Params.TryGetValue(name, out float v) ? v : 0f; }
		public void SetInteger(string name, int value) { Params[name] = value; }
		public int GetInteger(string name) { return (int)GetFloat(name); }

		// No state machine runs: the current state is the one last played (at first the controller's default one).
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			string tag = null;
			if (runtimeAnimatorController != null) runtimeAnimatorController.tags.TryGetValue(stateName, out tag);
			current = new AnimatorStateInfo { nameHash = StateHash(stateName), tagHash = tag != null ? StringToHash(tag) : 0 };
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (current.nameHash == 0 && runtimeAnimatorController != null && runtimeAnimatorController.defaultState != null) Play(runtimeAnimatorController.defaultState);
			return current;
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public bool IsInTransition(int layerIndex) { return false; }

		// Unity 4 state names are "Layer.State"; a bare name is in the base layer.
		internal static int StateHash(string name) { return StringToHash(name.Contains('.') ? name : "Base Layer." + name); }

		// CRC-32 of the name, as Unity hashes names.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (char ch in name)
			{
				crc ^= (byte)ch;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}
	}
}
