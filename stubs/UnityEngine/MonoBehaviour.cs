// Stand-in for UnityEngine (Unity 4): MonoBehaviour (Invoke, coroutines) and the yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, isOn, started, queued;

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }

		public void CancelInvoke(string methodName)
		{
			foreach (Engine.Invocation i in Engine.invokes)
				if (ReferenceEquals(i.owner, this) && (methodName == null || i.method == methodName)) i.cancelled = true;
			Engine.invokes.RemoveAll(i => i.cancelled);
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.invokes.Exists(i => ReferenceEquals(i.owner, this) && !i.cancelled && (methodName == null || i.method == methodName));
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			System.Reflection.MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null);
			IEnumerator routine = m == null ? null : Engine.Call(this, m, value, value != null, false) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.method == methodName); }
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int waitFrame;
		internal double waitUntil;
		internal Coroutine waitFor;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// In this stub AsyncOperation has no isDone or progress, unlike Unity's. A coroutine that
	/// yields it simply resumes on the next frame, as after yield null.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
	}
}
