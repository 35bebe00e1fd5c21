// Stand-in for Unity's UnityEngine.SceneManagement: not the engine; only the members the game's scripts call.
// A scene is the build action the host registered under its name (Host.RegisterScene).
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public static class SceneManager
	{
		// Builds the scene over a few frames: progress rises to 0.9, then the scene is built and the operation is done.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
			SceneLoader.Begin(sceneName, mode);
	}
}

namespace StandIn
{
	using UnityEngine;
	using UnityEngine.SceneManagement;

	public static partial class Host
	{
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		// Loads a scene at once, in single mode (as Unity loads the first scene at start).
		public static void LoadScene(string name) => SceneLoader.Build(name, LoadSceneMode.Single);
	}

	internal static class SceneLoader
	{
		const int LoadFrames = 3;
		sealed class Pending { public AsyncOperation op; public string name; public LoadSceneMode mode; public int frames; }
		static readonly List<Pending> pending = new List<Pending>();

		internal static AsyncOperation Begin(string name, LoadSceneMode mode)
		{
			if (!Host.scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			var op = new AsyncOperation();
			pending.Add(new Pending { op = op, name = name, mode = mode });
			return op;
		}

		// Once a frame: progress rises to 0.9; the frame after, the scene is built.
		internal static void Progress()
		{
			foreach (var p in pending.ToArray())
			{
				if (p.frames < LoadFrames)
				{
					p.frames++;
					p.op._progress = 0.9f * p.frames / LoadFrames;
					continue;
				}
				pending.Remove(p);
				Build(p.name, p.mode);
				p.op.Complete();
			}
		}

		internal static void Build(string name, LoadSceneMode mode)
		{
			if (!Host.scenes.TryGetValue(name, out Action build)) throw new ArgumentException("No scene registered as '" + name + "'");
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in Host.AllObjects())
					if (!go.destroyed && go._transform._parent == null && !go.keptOnLoad) go.DestroyNow();
			}
			Time.LevelLoaded();
			build();
		}
	}
}
