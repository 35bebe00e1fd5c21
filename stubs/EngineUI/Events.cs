// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): not the engine; only the members the game's
// scripts call. Listeners added from code are kept in order and called by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		// Listeners added from code are not serialized: a copy made by Instantiate starts without them, as in Unity.
		[NonSerialized] List<UnityAction> m_Listeners;
		List<UnityAction> listeners => m_Listeners ??= new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			if (call != null) listeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			listeners.Clear();
		}

		public void Invoke()
		{
			// A copy, so a listener may add or remove listeners while the event runs.
			foreach (var call in listeners.ToArray())
				call();
		}
	}
}
