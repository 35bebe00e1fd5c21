// Stand-in for Unity's GameObject: not the engine; only the members the game's scripts call.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		internal bool keptOnLoad;
		string _tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		// Made inactive while a copy is being filled (Instantiate), so no Awake runs before the fields are set.
		internal GameObject(string name, bool active)
		{
			this.name = name;
			_activeSelf = active;
			AttachTransform(new Transform());
			Host.Register(this);
		}

		internal void AttachTransform(Transform t)
		{
			t._go = this;
			if (_transform != null) components[components.IndexOf(_transform)] = t;
			else components.Insert(0, t);
			_transform = t;
		}

		public Transform transform => _transform;
		/// <summary>
		/// Any string is accepted here and null becomes "Untagged"; Unity throws a UnityException
		/// for a tag not defined in the project.
		/// </summary>
		public string tag { get => _tag; set => _tag = value ?? "Untagged"; }

		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy
		{
			get
			{
				// A destroyed object reads as inactive here, while Unity throws a
				// MissingReferenceException when a destroyed GameObject is accessed.
				if (destroyed) return false;
				for (Transform t = _transform; t != null; t = t._parent)
					if (!t._go._activeSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (destroyed || _activeSelf == value) return;
			_activeSelf = value;
			Lifecycle.Refresh(this);
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (destroyed) return null;
			if (type == typeof(Transform)) return _transform;
			if (typeof(RectTransform).IsAssignableFrom(type))
			{
				if (_transform is RectTransform rt0) return rt0;
				var rt = (RectTransform)Activator.CreateInstance(type, true);
				_transform.MoveTo(rt);
				return rt;
			}
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
				throw new ArgumentException("AddComponent: cannot add " + type.FullName);
			var c = AttachNew(type);
			if (c is Behaviour b && activeInHierarchy) Lifecycle.Activate(b);
			return c;
		}

		// Creates and attaches a component with no callbacks (Instantiate fills it first).
		internal Component AttachNew(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c._go = this;
			components.Add(c);
			if (c is Behaviour b) Host.Register(b);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
				if (c is T t && !c.destroyed) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in components)
				if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; t != null; t = t._parent)
			{
				if (!t._go.activeInHierarchy) continue;
				var c = t._go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		// ---- messages ----
		public void SendMessage(string methodName) => SendMessage(methodName, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options)
		{
			if (destroyed || !activeInHierarchy) return;
			bool received = false;
			foreach (var c in components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.destroyed) continue;
				if (Lifecycle.CallMessage(mb, methodName)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			Lifecycle.DestroyGameObject(this);
		}
	}
}
