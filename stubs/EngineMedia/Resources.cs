// Stand-in for Unity's Resources.Load and TextAsset: not the engine; only the members the game's
// scripts call. Assets are read from the Resources folder beside the running program (the game library's
// build copies src/Resources/** there). A path has no extension, as in Unity:
// - a TextAsset is the file <path>.txt, its text read as UTF-8;
// - a ScriptableObject of type T is the file <path>.json, read into a new T with
//   JsonUtility.FromJsonOverwrite (the JSON shape is the type's serialized fields, see JsonUtility.cs);
//   then Awake and OnEnable run, as when Unity loads an asset; its name is the file name;
// - any other type, or a missing file, gives null.
// Loading the same path as the same type again gives the same object, as Unity's loaded assets do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string _text;

		public TextAsset(string text) { _text = text; }

		public string text => _text;
	}

	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
		static readonly string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path) || systemTypeInstance == null) return null;
			string key = path.Replace('\\', '/').Trim('/');
			if (loaded.TryGetValue((key, systemTypeInstance), out Object known) && known != null) return known;

			Object asset = null;
			if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
			{
				if (!systemTypeInstance.IsAbstract)
				{
					string file = FileFor(key, ".json");
					if (file != null) asset = ReadScriptableObject(file, systemTypeInstance);
				}
			}
			else if (systemTypeInstance == typeof(TextAsset))
			{
				string file = FileFor(key, ".txt");
				if (file != null) asset = new TextAsset(File.ReadAllText(file));
			}
			if (asset == null) return null;
			asset.name = Path.GetFileName(key);
			loaded[(key, systemTypeInstance)] = asset;
			return asset;
		}

		static string FileFor(string key, string ext)
		{
			string file = Path.Combine(folder, key.Replace('/', Path.DirectorySeparatorChar) + ext);
			return File.Exists(file) ? file : null;
		}

		static Object ReadScriptableObject(string file, Type type)
		{
			object o;
			try { o = Activator.CreateInstance(type, true); }
			catch (MissingMethodException) { return null; }
			JsonUtility.FromJsonOverwrite(File.ReadAllText(file), o);
			Object asset = (Object)o;
			// Unity calls these on a loaded asset once its data is in.
			Invoke(asset, "Awake");
			Invoke(asset, "OnEnable");
			return asset;
		}

		static void Invoke(object target, string method)
		{
			for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m == null) continue;
				try { m.Invoke(target, null); }
				catch (TargetInvocationException e) { Host.ReportException(e.InnerException); }
				return;
			}
		}
	}
}
