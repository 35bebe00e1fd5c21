// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): not the engine; only the members the game's
// scripts call. Listeners added from code are kept in order and called by Invoke.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			if (call != null) listeners.Add(call);
		}

		public void Invoke()
		{
			// A copy, so a listener may add listeners while the event runs.
			foreach (var call in listeners.ToArray())
				call();
		}
	}
}
