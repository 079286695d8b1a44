// Stand-in for Unity, written for this project: the host's frame loop and coroutines. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>Yields null (next frame), WaitForSeconds (game time), an IEnumerator (run inside to its end) or a Coroutine (wait for it).</summary>
	public class Coroutine
	{
		private readonly MonoBehaviour owner;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private float waitUntil;
		private Coroutine waitFor;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal void Step()
		{
			done |= !owner;
			if (done || Time.time < waitUntil || waitFor != null && !waitFor.done)
			{
				return;
			}
			while (stack.Count > 0)
			{
				if (!stack.Peek().MoveNext())
				{
					stack.Pop();
					continue;
				}
				object current = stack.Peek().Current;
				if (current is IEnumerator inner)
				{
					stack.Push(inner);
					continue;
				}
				waitFor = current as Coroutine;
				waitUntil = current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
				return;
			}
			done = true;
		}
	}

	/// <summary>
	/// The host's part, stand-in only: each frame calls Start once on each new MonoBehaviour, then
	/// Update on each live one, then moves every coroutine on; a non-kinematic body with no parent
	/// lies on the floor.
	/// </summary>
	public static class EngineLoop
	{
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static int frame;

		public static void Step()
		{
			Time.time = ++frame * Time.deltaTime;
			MonoBehaviour[] live = Object.FindObjectsOfType<MonoBehaviour>();
			foreach (MonoBehaviour b in live.Where(b => b && !b.started))
			{
				b.started = true;
				Call(b, "Start");
			}
			foreach (MonoBehaviour b in live.Where(b => b && b.enabled))
			{
				Call(b, "Update");
			}
			coroutines.ToList().ForEach(c => c.Step());
			coroutines.RemoveAll(c => c.done);
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>().Where(r => !r.isKinematic && !r.transform.parent))
			{
				body.transform.position = new Vector3(body.transform.position.x, 0, body.transform.position.z);
			}
		}

		/// <summary>Runs the given game seconds, calling eachFrame after each frame.</summary>
		public static void Run(float seconds, Action eachFrame = null)
		{
			for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--)
			{
				Step();
				eachFrame?.Invoke();
			}
		}

		/// <summary>Empties the scene and sets the clock back, between tests.</summary>
		public static void Clear()
		{
			GameObject.scene.ToList().ForEach(Object.Destroy);
			coroutines.Clear();
			frame = 0;
			Time.time = 0;
		}

		private static void Call(MonoBehaviour b, string method) =>
			b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(b, null);
	}
}
