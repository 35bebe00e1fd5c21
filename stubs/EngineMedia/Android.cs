// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass: not the engine, and no device; only the
// members the game's scripts call. The Java side answers as a phone with no other apps installed:
// - UnityPlayer.currentActivity is the app's activity;
// - activity.getPackageManager() and activity.getContentResolver() give a package manager and a resolver;
// - packageManager.getLaunchIntentForPackage(name) is null (no other app can be launched);
// - Settings$Secure.getString(resolver, "android_id") is 16 hex digits drawn once per run; other
//   settings are null;
// - Uri.parse(s) gives a Uri object holding s; Intent.ACTION_VIEW is "android.intent.action.VIEW".
// Every call is kept in Host.androidCalls as "class.member(args)"; a call the stand-in has no answer for
// is also printed ("Android: ...") and answers the type's default (null, 0, false).
using System;
using System.Globalization;
using StandIn;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;
		internal readonly object value;   // what the Java object holds (a Uri's text), else null

		internal AndroidJavaObject(string className, object value = null)
		{
			this.className = className;
			this.value = value;
		}

		public void Call(string methodName, params object[] args) => Bridge.Call<object>(this, methodName, args);
		public T Call<T>(string methodName, params object[] args) => Bridge.Call<T>(this, methodName, args);
		public T CallStatic<T>(string methodName, params object[] args) => Bridge.Call<T>(this, methodName, args);
		public T GetStatic<T>(string fieldName) => Bridge.GetStatic<T>(this, fieldName);

		public void Dispose() { }

		public override string ToString() => value != null ? value.ToString() : className;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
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
		static string androidId;

		internal static T GetStatic<T>(AndroidJavaObject owner, string field)
		{
			string call = owner.className + "." + field;
			object answer = null;
			if (call == UnityPlayer + ".currentActivity")
				answer = activity ?? (activity = new AndroidJavaObject(Activity));
			else if (call == Intent + ".ACTION_VIEW")
				answer = "android.intent.action.VIEW";
			else
				Host.Print("Android: " + call);
			Host.androidCalls.Add(call);
			return answer is T t ? t : default(T);
		}

		internal static T Call<T>(AndroidJavaObject target, string method, object[] args)
		{
			args = args ?? new object[0];
			string call = target.className + "." + method + "(" + Args(args) + ")";
			object answer = null;
			bool known = true;
			switch (target.className + "." + method)
			{
				case Activity + ".getPackageManager":
					answer = packageManager ?? (packageManager = new AndroidJavaObject(PackageManager));
					break;
				case Activity + ".getContentResolver":
					answer = contentResolver ?? (contentResolver = new AndroidJavaObject(ContentResolver));
					break;
				case PackageManager + ".getLaunchIntentForPackage":
					answer = null;   // no other app is installed
					break;
				case Uri + ".parse":
					answer = new AndroidJavaObject(Uri, args.Length > 0 ? args[0] as string : null);
					break;
				case SecureSettings + ".getString":
					answer = args.Length > 1 && args[1] as string == "android_id" ? AndroidId() : null;
					break;
				default:
					known = false;
					break;
			}
			if (!known) Host.Print("Android: " + call);
			Host.androidCalls.Add(call);
			return answer is T t ? t : default(T);
		}

		static string AndroidId()
		{
			if (androidId == null)
			{
				byte[] b = new byte[8];
				System.Random.Shared.NextBytes(b);
				androidId = Convert.ToHexString(b).ToLowerInvariant();
			}
			return androidId;
		}

		static string Args(object[] args)
		{
			var parts = new string[args.Length];
			for (int i = 0; i < args.Length; i++) parts[i] = Arg(args[i]);
			return string.Join(", ", parts);
		}

		static string Arg(object a)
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
