// Stand-in for UnityEngine: coroutines and yield instructions, run by the engine's frame loop.
using System.Collections;
using System.Collections.Generic;
using UnityStub;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		internal object wait;
		internal int waitFrame;
		internal double resumeAt;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Starts out done, so an operation finishes at once and reports progress 1, while Unity's
		/// completes over later frames.
		/// </summary>
		internal bool done = true;
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
	}
}

namespace UnityStub
{
	using UnityEngine;

	internal static class Scheduler
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		internal const int Update = 0, Fixed = 1, EndOfFrame = 2;

		internal static Coroutine Finished() { return new Coroutine { done = true }; }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, name = name };
			running.Add(co);
			Advance(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in running.ToArray())
				if (ReferenceEquals(co.owner, owner) && (name == null || co.name == name)) Finish(co);
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			running.Remove(co);
		}

		static bool Ready(Coroutine co, int phase)
		{
			object w = co.wait;
			if (w is WaitForFixedUpdate) return phase == Fixed;
			if (w is WaitForEndOfFrame) return phase == EndOfFrame;
			if (phase != Update) return false;
			if (w is Coroutine c) return c.done;
			if (w is WWW www) return www.isDone;
			if (w is AsyncOperation op) return op.isDone;
			if (Time.frameCount <= co.waitFrame) return false;
			return !(w is WaitForSeconds) || Engine.time >= co.resumeAt - 1e-6;
		}

		internal static void Run(int phase)
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (co.done) continue;
				if (!Object.Alive(co.owner) || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
				if (Ready(co, phase)) Advance(co);
			}
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (System.Exception e) { Engine.LogException(e); more = false; }
			if (!more || co.done)
			{
				Finish(co);
				foreach (Coroutine waiter in running.ToArray())
					if (ReferenceEquals(waiter.wait, co) && !waiter.done && Object.Alive(waiter.owner) && waiter.owner.gameObject.activeInHierarchy) Advance(waiter);
				return;
			}
			object w = co.routine.Current;
			if (w is IEnumerator nested) w = Start(co.owner, nested, null) ?? Finished();
			co.wait = w;
			co.waitFrame = Time.frameCount;
			if (w is WaitForSeconds s) co.resumeAt = Engine.time + s.seconds;
		}
	}
}
