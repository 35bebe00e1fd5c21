// The stand-in's own host API (not part of Unity): what Unity's player loop and the device do for the game —
// scenes registered and loaded, frames stepped, keys pressed, focus and pause sent, printed lines kept.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn
{
	public static partial class Host
	{
		// ---- settings ----
		const float frameTime = 1f / 60f;
		public static int screenWidth = 1080, screenHeight = 1920;
		public static bool internetReachable = false;

		// ---- what the game did ----
		public static readonly List<string> printed = new List<string>();
		public static readonly List<string> openedUrls = new List<string>();
		public static bool quitRequested;

		public static void Print(string line)
		{
			printed.Add(line);
			Console.WriteLine(line);
		}

		// An exception thrown by a game callback: printed, and the frame goes on (as in Unity).
		public static void ReportException(Exception e)
		{
			string where = "";
			if (e.StackTrace != null)
			{
				var lines = e.StackTrace.Split('\n');
				if (lines.Length > 0) where = " " + lines[0].Trim();
			}
			Print("Exception: " + e.GetType().Name + ": " + e.Message + where);
		}

		// ---- registry of live objects ----
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static void Register(GameObject go) => objects.Add(go);
		internal static void Unregister(GameObject go) => objects.Remove(go);
		internal static void Register(Behaviour b) => behaviours.Add(b);
		internal static void Unregister(Behaviour b) => behaviours.Remove(b);

		// Every live game object (active or not), in creation order.
		public static List<GameObject> AllObjects() => new List<GameObject>(objects);

		// A live game object by name, or by path "a/b/c" from an object named a (roots first); active ones first.
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string[] parts = name.Split('/');
			GameObject inactive = null;
			foreach (bool rootsOnly in new[] { true, false })
				foreach (var go in objects.ToArray())
				{
					if (go.destroyed || go.name != parts[0]) continue;
					if (rootsOnly != (go._transform._parent == null)) continue;
					GameObject found = go;
					if (parts.Length > 1)
					{
						var t = go._transform.Find(string.Join("/", parts, 1, parts.Length - 1));
						found = t != null ? t._go : null;
					}
					if (found == null) continue;
					if (found.activeInHierarchy) return found;
					if (inactive == null) inactive = found;
				}
			return inactive;
		}

		// ---- destroy ----
		static readonly List<UnityEngine.Object> toDestroy = new List<UnityEngine.Object>();
		internal static void MarkForDestroy(UnityEngine.Object o) => toDestroy.Add(o);

		static void DestroyMarked()
		{
			// OnDestroy may mark more.
			for (int guard = 0; toDestroy.Count > 0 && guard < 100; guard++)
			{
				var list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (var o in list) if (!o.destroyed) o.DestroyNow();
			}
		}

		// ---- later actions ----
		static readonly List<(Action action, int frame)> later = new List<(Action, int)>();
		// Runs a inside the frame that comes `frames` frames after this one.
		public static void Later(Action a, int frames = 1) => later.Add((a, Time.frameCount + Math.Max(1, frames)));

		static void RunLater()
		{
			var due = new List<Action>();
			for (int i = 0; i < later.Count; i++)
				if (later[i].frame <= Time.frameCount) { due.Add(later[i].action); later.RemoveAt(i); i--; }
			foreach (var a in due)
			{
				try { a(); }
				catch (Exception e) { ReportException(e); }
			}
		}

		// ---- keys ----
		static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> keysThisFrame = new HashSet<KeyCode>();
		// The key goes down and up within the next frame: GetKeyDown and GetKeyUp are true during it.
		public static void PressKey(KeyCode k) => pendingKeys.Add(k);

		// ---- focus and pause ----
		public static void SendFocus(bool focus) => SendToAll("OnApplicationFocus", focus);
		public static void SendPause(bool pause) => SendToAll("OnApplicationPause", pause);
		static void SendToAll(string message, bool value)
		{
			foreach (var b in behaviours.ToArray())
				if (!b.destroyed && b.awoken && b._go.activeInHierarchy) Lifecycle.CallWith(b, message, value);
		}

		// ---- frames ----
		static bool stepping;

		public static void StepSeconds(float seconds)
		{
			int n = Math.Max(1, (int)Math.Ceiling(seconds / frameTime - 1e-4));
			Step(n);
		}
		public static void Step(int frames)
		{
			for (int i = 0; i < frames && !quitRequested; i++) Step();
		}

		// One frame of Unity's player loop.
		public static void Step()
		{
			if (stepping) throw new InvalidOperationException("Host.Step called inside a frame");
			stepping = true;
			try
			{
				Time.Advance(frameTime);
				RunLater();
				SceneLoader.Progress();
				keysThisFrame.Clear();
				keysThisFrame.UnionWith(pendingKeys);
				pendingKeys.Clear();

				foreach (var b in behaviours.ToArray())
					if (b.live && !b.started && !b.destroyed)
					{
						b.started = true;
						Lifecycle.Call(b, "Start");
					}
				CallAll("Update");
				Scheduler.ResumeAll();
				Scheduler.RunInvokes();
				CallAll("OnGUI");
				Scheduler.EndOfFrame();
				DestroyMarked();
				keysThisFrame.Clear();
			}
			finally { stepping = false; }
		}

		static void CallAll(string message)
		{
			foreach (var b in behaviours.ToArray())
				if (b.live && b.started && !b.destroyed) Lifecycle.Call(b, message);
		}
	}
}
