// Stand-in for Unity's Component, Behaviour and MonoBehaviour: not the engine; only the members the game's
// scripts call. The lifecycle methods (Awake, OnEnable, Start, Update, ...) are found by reflection, private ones too.
using System.Collections;
using StandIn;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _go;

		public GameObject gameObject => _go;
		public Transform transform => _go?._transform;
		public override string name { get => _go != null ? _go.name : base.name; set { if (_go != null) _go.name = value; else base.name = value; } }

		public T GetComponent<T>() => _go.GetComponent<T>();
		public T[] GetComponents<T>() => _go.GetComponents<T>();

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (this is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
				return;
			}
			Lifecycle.DestroyComponent(this);
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		// Lifecycle state: Awake done, OnEnable done (and no OnDisable since), Start done.
		internal bool awoken, live, started;

		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				Lifecycle.EnabledChanged(this);
			}
		}
		internal void SetEnabledQuiet(bool v) { _enabled = v; }
		public bool isActiveAndEnabled => live;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine);

		public void Invoke(string methodName, float time) => Scheduler.AddInvoke(this, methodName, time);

		public void CancelInvoke(string methodName) => Scheduler.CancelInvoke(this, methodName);
	}
}
