// Part of the stand-in for Unity (not the engine): Instantiate's copy of a hierarchy. Every component is a new
// instance of its type with its serialized fields copied (public or [SerializeField], not [NonSerialized], static,
// const or readonly); arrays, lists and [Serializable] classes are new copies; references to objects inside the
// copied hierarchy point at their copies, others stay. The stand-in's own component types (this assembly) keep all
// their instance fields but [NonSerialized] ones, since Unity serializes the engine's components' state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace StandIn
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engine = typeof(UnityEngine.Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		sealed class RefEq : IEqualityComparer<object>
		{
			public static readonly RefEq I = new RefEq();
			public new bool Equals(object a, object b) => ReferenceEquals(a, b);
			public int GetHashCode(object o) => RuntimeHelpers.GetHashCode(o);
		}

		internal static UnityEngine.Object Instantiate(UnityEngine.Object original, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null) throw new ArgumentException("Only game objects and components are copied here.");

			var map = new Dictionary<object, object>(RefEq.I);
			var copyRoot = CopyTree(srcGo, map);
			copyRoot.name = srcGo.name + "(Clone)";

			// Fill every component's fields, now that every copy exists.
			foreach (var kv in new List<KeyValuePair<object, object>>(map))
				if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, sc.GetType(), map);

			// Place: under a parent, the original's local values; with none, its world values.
			Transform src = srcGo.transform, dst = copyRoot.transform;
			if (parent != null && !parent.destroyed)
			{
				dst._parent = parent;
				parent.children.Add(dst);
			}
			else
			{
				dst._localPosition = src.position;
				dst._localRotation = src.rotation;
				dst._localScale = src.lossyScale;
			}

			// Every copy takes its original's activeSelf (the root too, whatever its original's parents are).
			foreach (var kv in map)
				if (kv.Key is GameObject sg) ((GameObject)kv.Value)._activeSelf = sg._activeSelf;
			Lifecycle.Refresh(copyRoot);

			return original is GameObject ? copyRoot : (UnityEngine.Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, false);
			go.tag = src.tag;
			map[src] = go;
			var st = src._transform;
			Transform t = go._transform;
			if (st is RectTransform srt)
			{
				var rt = new RectTransform();
				t.MoveTo(rt);
				rt._anchorMin = srt._anchorMin; rt._anchorMax = srt._anchorMax; rt._sizeDelta = srt._sizeDelta; rt._pivot = srt._pivot;
				t = rt;
			}
			t._localPosition = st._localPosition; t._localRotation = st._localRotation; t._localScale = st._localScale;
			map[st] = t;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = go.AttachNew(c.GetType());
				if (c is Behaviour b) ((Behaviour)nc).SetEnabledQuiet(b.enabled);
				map[c] = nc;
			}
			foreach (var child in st.children)
			{
				if (child.destroyed) continue;
				var cc = CopyTree(child._go, map);
				cc._transform._parent = t;
				t.children.Add(cc._transform);
			}
			return go;
		}

		static FieldInfo[] CopiedFields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var fs)) return fs;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(UnityEngine.Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				bool ours = t.Assembly == engine;
				foreach (var f in t.GetFields(Fields))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (ours) { list.Add(f); continue; }
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (!Serializable(f.FieldType)) continue;
					list.Add(f);
				}
			}
			fs = list.ToArray();
			fieldCache[type] = fs;
			return fs;
		}

		// The field types Unity serializes in a script.
		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(UnityEngine.Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			if (t.Assembly == engine) return true;
			return UserSerializable(t);
		}
		// A [Serializable] class or struct of the game's (the framework's own ones, such as Dictionary, are not).
		static bool UserSerializable(Type t) =>
			t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
		static bool Element(Type t) => !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && Serializable(t);

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
		{
			foreach (var f in CopiedFields(type))
				f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
			if (v is UnityEngine.Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Array a)
			{
				Type et = t.GetElementType();
				if (et.IsPrimitive || et.IsEnum || (et.IsValueType && PlainStruct(et))) return a.Clone();
				var na = Array.CreateInstance(et, a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (var e in (IList)v) nl.Add(CopyValue(e, map));
				return nl;
			}
			if (t.IsValueType)
			{
				if (PlainStruct(t)) return v;
				object boxed = RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, boxed, t, map);
				return boxed;
			}
			// [Serializable] classes of the game, and the stand-in's own classes: a new instance.
			if (t.Assembly == engine || UserSerializable(t))
			{
				object n = NewInstance(t);
				map[v] = n;
				CopyFields(v, n, t, map);
				return n;
			}
			return v;
		}

		// With its parameterless constructor (field initializers run, as Unity does), else blank.
		static object NewInstance(Type t) =>
			t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		static readonly Dictionary<Type, bool> plain = new Dictionary<Type, bool>();
		// A struct with only primitive, enum or plain struct fields copies as it is.
		static bool PlainStruct(Type t)
		{
			if (plain.TryGetValue(t, out bool p)) return p;
			plain[t] = true;
			p = true;
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				Type ft = f.FieldType;
				if (ft.IsPrimitive || ft.IsEnum) continue;
				if (ft.IsValueType && PlainStruct(ft)) continue;
				p = false;
				break;
			}
			plain[t] = p;
			return p;
		}
	}
}
