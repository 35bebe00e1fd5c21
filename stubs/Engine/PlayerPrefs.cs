// Stand-in for Unity's PlayerPrefs: not the engine; only the members the game's scripts call.
// Kept in a plain file under Application.persistentDataPath: one line per key, "type<TAB>key<TAB>value", escaped.
// Loaded when first used (again if the folder moved), written on Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.txt";
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

		static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (values == null || loadedFrom != path) Load(path);
				return values;
			}
		}

		static void Load(string path)
		{
			values = new Dictionary<string, object>();
			loadedFrom = path;
			if (!File.Exists(path)) return;
			foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
			{
				var parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), v = Unescape(parts[2]);
				switch (parts[0])
				{
					case "i": if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i; break;
					case "f": if (float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f; break;
					case "s": values[key] = v; break;
				}
			}
		}

		/// <summary>
		/// In this stub the file is written only when Save is called, and the game's setters change
		/// memory alone; Unity also writes preferences to disk when the application quits.
		/// </summary>
		public static void Save()
		{
			var d = Values;
			var sb = new StringBuilder();
			foreach (var kv in d)
			{
				string type, v;
				switch (kv.Value)
				{
					case int i: type = "i"; v = i.ToString(CultureInfo.InvariantCulture); break;
					case float f: type = "f"; v = f.ToString("R", CultureInfo.InvariantCulture); break;
					default: type = "s"; v = (string)kv.Value; break;
				}
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(loadedFrom, sb.ToString(), new UTF8Encoding(false));
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			if (s.IndexOf('\\') < 0) return s;
			var sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}

		public static void SetInt(string key, int value) => Values[key] = value;
		public static void SetFloat(string key, float value) => Values[key] = value;
		public static void SetString(string key, string value) => Values[key] = value ?? "";

		// A key of another type answers the default, as in Unity.
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) => Values.Remove(key);
		public static void DeleteAll() => Values.Clear();
	}
}
