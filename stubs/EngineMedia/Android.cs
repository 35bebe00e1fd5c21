// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass: not the engine, and no device; only the
// members the game's scripts call. The Java side answers as a phone with no other apps installed:
// - UnityPlayer.currentActivity is the app's activity;
// - activity.getPackageManager() and activity.getContentResolver() give a package manager and a resolver;
// - packageManager.getLaunchIntentForPackage(name) is null (no other app can be launched);
// - Settings$Secure.getString(resolver, "android_id") is Host.androidId (16 hex digits drawn once per
//   run unless the host set one); other settings are null;
// - Uri.parse(s) gives a Uri object holding s; Intent.ACTION_VIEW is "android.intent.action.VIEW".
// Every call is kept in Host.androidCalls as "class.member(args)"; a call the stand-in has no answer for
// is also printed ("Android: ...") and answers the type's default (null, 0, false).
using System;
using System.Collections.Generic;
using System.Globalization;
using StandIn;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;
		internal readonly object value;   // what the Java object holds (a Uri's text), else null

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			if (args != null && args.Length > 0)
				Bridge.Unanswered(className + ".<init>(" + Bridge.Args(args) + ")");
			else
				Bridge.Record(className + ".<init>()");
		}

		internal AndroidJavaObject(string className, object value, bool fromJava)
		{
			this.className = className;
			this.value = value;
		}

		public void Call(string methodName, params object[] args) => Bridge.Call<object>(this, methodName, args, false);
		public T Call<T>(string methodName, params object[] args) => Bridge.Call<T>(this, methodName, args, false);
		public void CallStatic(string methodName, params object[] args) => Bridge.Call<object>(this, methodName, args, true);
		public T CallStatic<T>(string methodName, params object[] args) => Bridge.Call<T>(this, methodName, args, true);
		public T GetStatic<T>(string fieldName) => Bridge.GetStatic<T>(this, fieldName);
		public void SetStatic<T>(string fieldName, T val) => Bridge.Unanswered(className + "." + fieldName + " = " + Bridge.Arg(val));

		public void Dispose() { }

		public override string ToString() => value != null ? value.ToString() : className;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, null, true) { }
	}

	// The phone's answers (see the top of the file).
	static class Bridge
	{
		const string UnityPlayer = "com.unity3d.player.UnityPlayer";
		const string Activity = "com.unity3d.player.UnityPlayerActivity";
		const string PackageManager = "android.content.pm.PackageManager";
		const string ContentResolver = "android.content.ContentResolver";
		const string Uri = "android.net.Uri";
		const string Intent = "android.content.Intent";
		const string SecureSettings = "android.provider.Settings$Secure";

		static AndroidJavaObject activity, packageManager, contentResolver;

		static readonly Dictionary<string, object> staticFields = new Dictionary<string, object>
		{
			{ Intent + ".ACTION_VIEW", "android.intent.action.VIEW" },
		};

		internal static void Record(string call) => Host.androidCalls.Add(call);

		internal static void Unanswered(string call)
		{
			Host.androidCalls.Add(call);
			Host.Print("Android: " + call);
		}

		internal static T GetStatic<T>(AndroidJavaObject owner, string field)
		{
			string call = owner.className + "." + field;
			object answer = null;
			bool known = true;
			if (owner.className == UnityPlayer && field == "currentActivity")
				answer = activity ?? (activity = new AndroidJavaObject(Activity, null, true));
			else if (!staticFields.TryGetValue(call, out answer))
				known = false;
			if (known) Record(call); else Unanswered(call);
			return answer is T t ? t : default(T);
		}

		internal static T Call<T>(AndroidJavaObject target, string method, object[] args, bool isStatic)
		{
			args = args ?? new object[0];
			string call = target.className + "." + method + "(" + Args(args) + ")";
			object answer = null;
			bool known = true;
			switch (target.className + "." + method)
			{
				case Activity + ".getPackageManager":
					answer = packageManager ?? (packageManager = new AndroidJavaObject(PackageManager, null, true));
					break;
				case Activity + ".getContentResolver":
					answer = contentResolver ?? (contentResolver = new AndroidJavaObject(ContentResolver, null, true));
					break;
				case PackageManager + ".getLaunchIntentForPackage":
					answer = null;   // no other app is installed
					break;
				case Uri + ".parse":
					answer = new AndroidJavaObject(Uri, args.Length > 0 ? args[0] as string : null, true);
					break;
				case SecureSettings + ".getString":
					answer = args.Length > 1 && args[1] as string == "android_id" ? AndroidId() : null;
					break;
				default:
					known = false;
					break;
			}
			if (known) Record(call); else Unanswered(call);
			return answer is T t ? t : default(T);
		}

		static string AndroidId()
		{
			if (string.IsNullOrEmpty(Host.androidId))
			{
				byte[] b = new byte[8];
				System.Random.Shared.NextBytes(b);
				Host.androidId = Convert.ToHexString(b).ToLowerInvariant();
			}
			return Host.androidId;
		}

		internal static string Args(object[] args)
		{
			var parts = new string[args.Length];
			for (int i = 0; i < args.Length; i++) parts[i] = Arg(args[i]);
			return string.Join(", ", parts);
		}

		internal static string Arg(object a)
		{
			switch (a)
			{
				case null: return "null";
				case string s: return "\"" + s + "\"";
				case AndroidJavaObject o: return o.value != null ? o.className + "(" + o.value + ")" : o.className;
				case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
				default: return a.ToString();
			}
		}
	}
}
