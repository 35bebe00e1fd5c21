// Stand-in for Unity's UnityEngine.Object: not the engine; only the members the game's scripts call.
// An object compares equal to null once destroyed; Destroy acts at the end of the frame.
using System.Runtime.CompilerServices;
using StandIn;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		internal bool destroyMarked;
		string _name = "";

		public virtual string name { get => _name; set => _name = value ?? ""; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other)
		{
			if (other == null) return destroyed;
			return other is Object o && this == o;
		}
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		// ---- Instantiate ----
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null);
		// The copy keeps the original's local position, rotation and scale under the parent.
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent);

		// ---- Destroy ----
		public static void Destroy(Object obj)
		{
			if (IsNull(obj) || obj.destroyMarked) return;
			obj.destroyMarked = true;
			Host.MarkForDestroy(obj);
		}
		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			obj.DestroyNow();
		}
		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target)) return;
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			// Unity moves the root of the object to the kept scene.
			Transform t = go.transform;
			while (t.parent != null) t = t.parent;
			t.gameObject.keptOnLoad = true;
		}

		// The actual destruction: callbacks, unlinking, and the object then compares equal to null.
		internal virtual void DestroyNow() { destroyed = true; }
	}
}
