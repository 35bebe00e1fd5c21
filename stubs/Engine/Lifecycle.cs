// Part of the stand-in for Unity (not the engine): calls the MonoBehaviour messages by reflection, activates and
// deactivates hierarchies, destroys objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
	internal static class Lifecycle
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo> noArg = new Dictionary<(Type, string), MethodInfo>();

		// A parameterless instance method by name, private or inherited, or null.
		internal static MethodInfo Find(Type type, string name)
		{
			var key = (type, name);
			if (noArg.TryGetValue(key, out var m)) return m;
			for (Type t = type; t != null && t != typeof(UnityEngine.Object); t = t.BaseType)
			{
				m = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
				if (m != null) break;
			}
			noArg[key] = m;
			return m;
		}

		// Calls a message with no arguments.
		internal static void Call(Behaviour b, string name)
		{
			var m = Find(b.GetType(), name);
			if (m != null) Invoke(b, m, null);
		}

		internal static void CallWith(Behaviour b, string name, object arg)
		{
			var m = FindOne(b.GetType(), name, arg);
			if (m != null) Invoke(b, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
		}

		static MethodInfo FindOne(Type type, string name, object arg)
		{
			for (Type t = type; t != null && t != typeof(UnityEngine.Object); t = t.BaseType)
			{
				MethodInfo none = null;
				foreach (var m in t.GetMethods(Flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					var ps = m.GetParameters();
					if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
					if (ps.Length == 0) none = m;
				}
				if (none != null) return none;
			}
			return null;
		}

		// SendMessage: true when a method by that name was found on this component.
		internal static bool CallMessage(MonoBehaviour mb, string name)
		{
			var m = FindOne(mb.GetType(), name, null);
			if (m == null) return false;
			Invoke(mb, m, m.GetParameters().Length == 1 ? new object[] { null } : null);
			return true;
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Host.ReportException(e.InnerException ?? e); }
			return null;
		}

		// ---- activation ----
		internal static void Refresh(GameObject go)
		{
			if (go.destroyed) return;
			if (go.activeInHierarchy) ActivateTree(go);
			else DeactivateTree(go);
		}

		static void ActivateTree(GameObject go)
		{
			foreach (var c in go.components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (c is Behaviour b && !b.destroyed) Activate(b);
			}
			foreach (var child in go._transform.children.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (child._go._activeSelf && !child.destroyed) ActivateTree(child._go);
			}
		}

		internal static void Activate(Behaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b.destroyed || !b._go.activeInHierarchy) return;
			if (b.enabled && !b.live)
			{
				b.live = true;
				Call(b, "OnEnable");
			}
		}

		static void DeactivateTree(GameObject go)
		{
			foreach (var c in go.components.ToArray())
				if (c is Behaviour b) Deactivate(b);
			foreach (var child in go._transform.children.ToArray())
				DeactivateTree(child._go);
		}

		static void Deactivate(Behaviour b)
		{
			if (b.live)
			{
				b.live = false;
				Call(b, "OnDisable");
			}
			if (b is MonoBehaviour mb)
			{
				Scheduler.StopAll(mb);
				Scheduler.CancelInvoke(mb);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.destroyed || !b.awoken || !b._go.activeInHierarchy) return;
			if (b.enabled && !b.live)
			{
				b.live = true;
				Call(b, "OnEnable");
			}
			else if (!b.enabled && b.live)
			{
				b.live = false;
				Call(b, "OnDisable");
			}
		}

		// ---- destruction ----
		internal static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed) return;
			var all = new List<GameObject>();
			Gather(go, all);
			// OnDisable for the whole hierarchy, then OnDestroy, then the objects compare equal to null.
			foreach (var g in all)
				foreach (var c in g.components.ToArray())
					if (c is Behaviour b && !b.destroyed) Deactivate(b);
			foreach (var g in all)
				foreach (var c in g.components.ToArray())
					if (c is Behaviour b && !b.destroyed && b.awoken) Call(b, "OnDestroy");
			var t = go._transform;
			if (t._parent != null) { t._parent.children.Remove(t); t._parent = null; }
			foreach (var g in all)
			{
				foreach (var c in g.components)
				{
					c.destroyed = true;
					if (c is Behaviour b) Host.Unregister(b);
				}
				g.destroyed = true;
				Host.Unregister(g);
			}
		}

		static void Gather(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (var child in go._transform.children) Gather(child._go, all);
		}

		/// <summary>
		/// Nothing here refuses a Transform, unlike Unity, which will not destroy a Transform
		/// component and logs an error instead.
		/// </summary>
		internal static void DestroyComponent(Component c)
		{
			if (c is Behaviour b)
			{
				Deactivate(b);
				if (b.awoken) Call(b, "OnDestroy");
				Host.Unregister(b);
			}
			c._go?.components.Remove(c);
			c.destroyed = true;
		}
	}
}
