// Stand-in for Unity's coroutines and their yield instructions, and MonoBehaviour.Invoke: not the engine; only the
// members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, where Coroutine, WaitForSeconds and WaitForEndOfFrame derive from
	/// YieldInstruction, these types have no common base here.
	/// </summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object wait;          // what the coroutine waits on (null: the next frame)
		internal double waitUntil;     // WaitForSeconds: scaled time
		internal int notBeforeFrame;   // no resume before this frame
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }

	// A yield that waits while keepWaiting is true (checked once a frame).
	public abstract class CustomYieldInstruction
	{
		/// <summary>
		/// Unity's CustomYieldInstruction is also an IEnumerator whose MoveNext returns
		/// keepWaiting; this one is not, and the scheduler polls keepWaiting itself.
		/// </summary>
		public abstract bool keepWaiting { get; }
	}

	// A scene load in progress: progress rises to 0.9, then to 1 when the scene is built (isDone).
	public class AsyncOperation
	{
		Action<AsyncOperation> _completed;
		internal bool _isDone;
		internal float _progress;
		public bool isDone => _isDone;
		public float progress => _progress;
		public event Action<AsyncOperation> completed
		{
			add { if (_isDone) value?.Invoke(this); else _completed += value; }
			remove { _completed -= value; }
		}
		internal void Complete()
		{
			_progress = 1f;
			_isDone = true;
			var c = _completed;
			_completed = null;
			if (c == null) return;
			foreach (Action<AsyncOperation> a in c.GetInvocationList())
			{
				try { a(this); }
				catch (Exception e) { Host.ReportException(e); }
			}
		}
	}
}

namespace StandIn
{
	using UnityEngine;

	internal static class Scheduler
	{
		static readonly List<Coroutine> running = new List<Coroutine>();
		static bool inEndOfFrame;

		sealed class InvokeEntry { public MonoBehaviour owner; public string name; public double due; }
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

		internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine)
		{
			// A null routine gives null here, while Unity's StartCoroutine throws a
			// NullReferenceException.
			if (routine == null) return null;
			if (mb.destroyed || !mb._go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb };
			c.stack.Push(routine);
			running.Add(c);
			Advance(c);
			return c;
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			c.stack.Clear();
			running.Remove(c);
		}

		internal static void StopAll(MonoBehaviour mb)
		{
			foreach (var c in running.ToArray())
				if (ReferenceEquals(c.owner, mb)) Finish(c);
		}

		// Runs the coroutine until its next yield.
		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				if (c.stack.Count == 0) { Finish(c); ResumeWaiters(c); return; }
				var top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Host.ReportException(e); Finish(c); return; }
				if (c.done) return;
				if (!moved) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				c.wait = y;
				c.notBeforeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds w) c.waitUntil = Time.timeD + w.seconds;
				else if (y is WaitForEndOfFrame && !inEndOfFrame) c.notBeforeFrame = Time.frameCount;
				return;
			}
		}

		// Coroutines waiting on one that just ended go on in the same frame, as in Unity.
		static void ResumeWaiters(Coroutine ended)
		{
			foreach (var w in running.ToArray())
				if (!w.done && ReferenceEquals(w.wait, ended) && Time.frameCount >= w.notBeforeFrame && !w.owner.destroyed) Advance(w);
		}

		static bool Ready(Coroutine c)
		{
			switch (c.wait)
			{
				case null: return true;
				case WaitForSeconds _: return Time.Reached(c.waitUntil);
				case WaitForEndOfFrame _: return false;
				case Coroutine other: return other.done;
				case AsyncOperation op: return op.isDone;
				case CustomYieldInstruction cy: return !cy.keepWaiting;
				default: return true;
			}
		}

		// Once a frame, after Update.
		internal static void ResumeAll()
		{
			foreach (var c in running.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed) { Finish(c); continue; }
				if (c.wait is WaitForEndOfFrame || Time.frameCount < c.notBeforeFrame) continue;
				bool ready;
				try { ready = Ready(c); }
				catch (Exception e) { Host.ReportException(e); Finish(c); continue; }
				if (ready) Advance(c);
			}
		}

		internal static void EndOfFrame()
		{
			inEndOfFrame = true;
			try
			{
				foreach (var c in running.ToArray())
				{
					if (c.done) continue;
					if (c.owner.destroyed) { Finish(c); continue; }
					if (c.wait is WaitForEndOfFrame && Time.frameCount >= c.notBeforeFrame) Advance(c);
				}
			}
			finally { inEndOfFrame = false; }
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string name, float time)
		{
			if (mb.destroyed) return;
			invokes.Add(new InvokeEntry { owner = mb, name = name, due = Time.timeD + Math.Max(0f, time) });
		}

		internal static void CancelInvoke(MonoBehaviour mb)
		{
			invokes.RemoveAll(e => ReferenceEquals(e.owner, mb));
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			invokes.RemoveAll(e => ReferenceEquals(e.owner, mb) && e.name == name);
		}

		internal static void RunInvokes()
		{
			foreach (var e in invokes.ToArray())
			{
				if (!invokes.Contains(e)) continue;
				if (e.owner.destroyed) { invokes.Remove(e); continue; }
				if (!Time.Reached(e.due)) continue;
				invokes.Remove(e);
				var m = Lifecycle.Find(e.owner.GetType(), e.name);
				if (m == null) { Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called."); continue; }
				Lifecycle.Invoke(e.owner, m, null);
			}
		}
	}
}
