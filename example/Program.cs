// The host (not part of the game): does what Unity's player and the player's fingers do. It registers the two
// scenes, loads "init" as Unity loads the first scene, then runs typed commands, one a line, from standard input
// or from the file named on the command line; at the end of the input (or on quit) the app quits, which writes the
// saved preferences as Unity does when an app closes.
//
//   dotnet run --project example [--prefs DIR] [--seed N] [--online] [--server DIR|URL] [commands-file]
//
//   --prefs DIR   the folder of the saved progress (sets UNITY_PERSISTENT_DATA_PATH; default: a folder under the
//                 system's temp folder, kept between runs)
//   --seed N      seeds UnityEngine.Random (default: unseeded)
//   --online      the phone reports a network (Application.internetReachability; default: none)
//   --server DIR|URL  the game's web requests (WWW) go to this folder, or to a local server's base URL, instead of
//                 the hosts the code names (sets UNITY_WWW_SERVER; default: the code's own, which nothing answers)
//
// Commands (blank lines and lines starting with # are skipped). Nothing advances between commands unless the
// command says so; click/drag/key/gui run the frames they need.
//   frames N                 run N frames (60 a second)
//   wait SECONDS             run the frames of that many seconds
//   call OBJECT METHOD [ARG] call a public method of the first component of the object that has it, as a button's
//                            click does; ARG is read as int, float, bool or text to match the parameter
//   click OBJECT             tap the object (its click handler or Button)
//   drag OBJECT DX DY        drag from the object's screen point by DX, DY pixels (y up), a frame per step
//   key KEYNAME              press a key (a KeyCode name: Escape, A, S, H ...) and run a frame
//   gui X Y                  click the immediate-mode GUI at pixel X, Y (y down from the top) and run a frame
//   focus true|false         the app gains or loses focus
//   pause true|false         the app is paused (sent to the background) or resumes
//   set OBJECT FIELD VALUE   set a field of the first component of the object that has it, as the inspector does;
//                            VALUE is read as the field's type (an object or component is named as OBJECT is)
//   get OBJECT MEMBER        print a public field or property of each component of the object that has it:
//                            "get PATH Component.MEMBER: VALUE"
//   screen                   print every active, enabled Text: "text PATH: TEXT"
//   quit                     stop
// OBJECT is a name or a path a/b/c (StandIn.Host.Find: active objects first).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		string file = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--prefs" && i + 1 < args.Length) Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.GetFullPath(args[++i]));
			else if (args[i] == "--seed" && i + 1 < args.Length) UnityEngine.Random.InitState(int.Parse(args[++i], CultureInfo.InvariantCulture));
			else if (args[i] == "--online") Host.internetReachable = true;
			else if (args[i] == "--server" && i + 1 < args.Length)
				Environment.SetEnvironmentVariable("UNITY_WWW_SERVER", args[++i].Contains("://") ? args[i] : new Uri(Path.GetFullPath(args[i])).AbsoluteUri);
			else file = args[i];
		}
		TextReader input = file != null ? new StreamReader(file) : Console.In;

		Scenes.Register();
		Run(() => Host.LoadScene("init"));

		string line;
		while (!Host.quitRequested && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (!Run(() => Command(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)))) break;
		}
		// The app closes as Unity's player closes it: the saved preferences are written.
		Run(() => Application.Quit());
		return 0;
	}

	// A command the host cannot follow (a wrong name or argument): printed, and the next command is read.
	class Usage : Exception { public Usage(string message) : base(message) { } }

	// Runs a step of the host. An exception out of the game (a called method) or the stand-in is printed, as the
	// stand-in does for those inside frames; the input goes on.
	static bool Run(Func<bool> action)
	{
		try { return action(); }
		catch (Usage e) { Console.WriteLine("error: " + e.Message); }
		catch (Exception e) { Host.ReportException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
		return true;
	}
	static void Run(Action action) => Run(() => { action(); return true; });

	static bool Command(string[] w)
	{
		switch (w[0])
		{
			case "frames": Host.Step((int)Number(w, 1)); break;
			case "wait": Host.StepSeconds(Number(w, 1)); break;
			case "call": Call(Object(Word(w, 1)), Word(w, 2), w.Length > 3 ? string.Join(" ", w, 3, w.Length - 3) : null); break;
			case "click":
				if (!Host.Click(Object(Word(w, 1)))) Console.WriteLine("click: nothing took the click on " + w[1]);
				break;
			case "drag":
			{
				GameObject go = Object(Word(w, 1));
				Vector2 from = Host.ScreenPoint(go);
				Vector2 by = new Vector2(Number(w, 2), Number(w, 3));
				if (!Host.Drag(go, from, from + by)) Console.WriteLine("drag: nothing took the drag on " + w[1]);
				break;
			}
			case "key":
				if (!Enum.TryParse(Word(w, 1), true, out KeyCode key)) throw new Usage("no key named " + w[1]);
				Host.PressKey(key);
				Host.Step();
				break;
			case "gui":
				Host.ClickGUI(new Vector2(Number(w, 1), Number(w, 2)));
				Host.Step();
				break;
			case "focus": Host.SendFocus(Bool(w, 1)); break;
			case "pause": Host.SendPause(Bool(w, 1)); break;
			case "set": Set(Object(Word(w, 1)), Word(w, 2), Word(w, 3)); break;
			case "get": Get(Object(Word(w, 1)), Word(w, 2)); break;
			case "screen": Screen(); break;
			case "quit": return false;
			default: throw new Usage("unknown command " + w[0]);
		}
		return true;
	}

	static string Word(string[] w, int i) => i < w.Length ? w[i] : throw new Usage(w[0] + ": argument " + i + " missing");
	static float Number(string[] w, int i) =>
		float.TryParse(Word(w, i), NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : throw new Usage(w[0] + ": not a number: " + w[i]);
	static bool Bool(string[] w, int i) => bool.TryParse(Word(w, i), out bool b) ? b : throw new Usage(w[0] + ": not true or false: " + w[i]);

	static GameObject Object(string name)
	{
		GameObject go = Host.Find(name);
		if (go == null) throw new Usage("no object named " + name);
		return go;
	}

	// As a button's OnClick entry: the first component of the object with a public method of that name taking
	// nothing or one argument of a type the text reads as.
	static void Call(GameObject go, string method, string arg)
	{
		foreach (Component c in go.GetComponents<Component>())
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
			{
				if (m.Name != method) continue;
				ParameterInfo[] ps = m.GetParameters();
				object[] values;
				if (arg == null && (ps.Length == 0 || ps[0].IsOptional)) values = ps.Length == 0 ? null : Defaults(ps);
				else if (arg != null && ps.Length >= 1 && Parse(arg, ps[0].ParameterType, out object v))
				{
					values = Defaults(ps);
					values[0] = v;
				}
				else continue;
				if (values != null && Array.Exists(values, x => x == Type.Missing)) continue;
				m.Invoke(c, values);
				return;
			}
		throw new Usage("no component of " + go.name + " has a public " + method + (arg == null ? "()" : "(" + arg + ")"));
	}

	// As the inspector: a public or [SerializeField] field of the first component that has one of that name.
	static void Set(GameObject go, string field, string arg)
	{
		foreach (Component c in go.GetComponents<Component>())
		{
			FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f == null || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
			if (!Parse(arg, f.FieldType, out object v)) throw new Usage("set: " + arg + " is not a " + f.FieldType.Name);
			f.SetValue(c, v);
			return;
		}
		throw new Usage("no component of " + go.name + " has a field " + field);
	}

	static void Get(GameObject go, string member)
	{
		bool found = false;
		foreach (Component c in go.GetComponents<Component>())
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
			MemberInfo m = (MemberInfo)c.GetType().GetField(member, flags) ?? c.GetType().GetProperty(member, flags);
			if (m == null) continue;
			object v = m is FieldInfo f ? f.GetValue(c) : ((PropertyInfo)m).GetValue(c);
			Console.WriteLine("get " + SceneKit.PathOf(go) + " " + c.GetType().Name + "." + member + ": " +
				(v is UnityEngine.Object o ? (o == null ? "null" : o.name) : Convert.ToString(v, CultureInfo.InvariantCulture)));
			found = true;
		}
		if (!found) throw new Usage("no component of " + go.name + " has a public " + member);
	}

	static object[] Defaults(ParameterInfo[] ps)
	{
		var values = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++) values[i] = i == 0 || ps[i].IsOptional ? ps[i].DefaultValue : Type.Missing;
		return values;
	}

	static bool Parse(string s, Type t, out object value)
	{
		value = null;
		var inv = CultureInfo.InvariantCulture;
		if (t == typeof(int) && int.TryParse(s, NumberStyles.Integer, inv, out int i)) value = i;
		else if (t == typeof(float) && float.TryParse(s, NumberStyles.Float, inv, out float f)) value = f;
		else if (t == typeof(bool) && bool.TryParse(s, out bool b)) value = b;
		else if (t == typeof(string)) value = s;
		else if (t.IsEnum && Enum.TryParse(t, s, true, out object e)) value = e;
		else if (t == typeof(GameObject)) value = Host.Find(s);
		else if (typeof(Component).IsAssignableFrom(t)) value = Host.Find(s)?.GetComponent(t);
		return value != null;
	}

	// Every active, enabled Text, in creation order.
	static void Screen()
	{
		foreach (GameObject go in Host.AllObjects())
		{
			if (!go.activeInHierarchy) continue;
			foreach (Text t in go.GetComponents<Text>())
				if (t.isActiveAndEnabled)
					Console.WriteLine("text " + SceneKit.PathOf(go) + ": " + t.text.Replace("\n", "\\n"));
		}
	}
}
