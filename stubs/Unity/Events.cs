// Stand-in for UnityEngine.Events (the engine is not here): UnityEvent keeps its listeners and calls
// them in the order they were added when invoked, after its persistent (inspector-wired) calls, which a
// scene or prefab list declares and RemoveAllListeners keeps.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		internal readonly List<UnityAction> listeners = new List<UnityAction>();
		internal readonly List<(Object target, MethodInfo method)> persistent = new List<(Object, MethodInfo)>();

		public void RemoveAllListeners() { listeners.Clear(); }
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }

		/// <summary>Calls the persistent calls of live targets, then every listener; one added or removed during
		/// the call takes effect next time.</summary>
		public void Invoke()
		{
			foreach (var (target, method) in persistent.ToArray())
				if (Object.Alive(target)) ((UnityAction)method.CreateDelegate(typeof(UnityAction), target))();
			foreach (UnityAction call in listeners.ToArray())
				call();
		}
	}
}
