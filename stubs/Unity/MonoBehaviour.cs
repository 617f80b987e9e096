// Stand-in for UnityEngine.MonoBehaviour (the engine is not here): a script component; its message methods
// (Awake, OnEnable, Start, Update, ...) are found by reflection, public or not; coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		internal bool awoken, started, enableCalled, destroyCalled;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<(string name, float at)> invokes = new List<(string, float)>();

		/// <summary>The named method, public or not, declared by the script or a base, taking nothing or the one value.</summary>
		internal static MethodInfo FindMethod(Type type, string name, object value = null)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 || ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value)))
						return m;
				}
			return null;
		}

		/// <summary>FindMethod for the engine's messages, cached per type.</summary>
		internal static MethodInfo Message(Type type, string name)
		{
			lock (messages)
			{
				if (!messages.TryGetValue((type, name), out MethodInfo m))
					messages[(type, name)] = m = FindMethod(type, name);
				return m;
			}
		}

		internal object Send(string message, params object[] args)
		{
			MethodInfo m = Message(GetType(), message);
			if (m == null) return null;
			int count = m.GetParameters().Length;
			return StandInEngine.Call(this, m, count == 0 ? null : args.Length == count ? args : new object[count]);
		}

		/// <summary>The object became active: Awake the first time, then OnEnable if enabled.</summary>
		internal void Activate()
		{
			if (destroyed) return;
			if (!awoken) { awoken = true; StandInEngine.AddBehaviour(this); Send("Awake"); }
			if (enabled && !enableCalled && owner.activeInHierarchy) { enableCalled = true; Send("OnEnable"); }
		}

		/// <summary>The object became inactive: OnDisable, and its coroutines and invokes stop.</summary>
		internal void Deactivate()
		{
			StopAllCoroutines();
			CancelInvoke();
			if (enableCalled) { enableCalled = false; Send("OnDisable"); }
		}

		internal void EnabledChanged()
		{
			if (owner == null || owner.isAsset || !awoken || !owner.activeInHierarchy) return;
			if (enabled) Activate();
			else if (enableCalled) { enableCalled = false; Send("OnDisable"); }
		}

		/// <summary>Runs the routine to its first yield now; the engine steps it on from there.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);

		/// <summary>Starts the named coroutine method (public or not), with one optional argument.</summary>
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = FindMethod(GetType(), methodName, value);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			return Begin(routine, methodName);
		}

		Coroutine Begin(IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			Coroutine co = new Coroutine(this, routine, methodName);
			if (owner == null || !owner.activeInHierarchy || destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.RemoveAll(c => c.done);
			coroutines.Add(co);
			StandInEngine.AddCoroutine(co);
			co.Step();
			return co;
		}

		/// <summary>Stops the coroutines this script started by that name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in coroutines) if (co.methodName == methodName) co.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in coroutines) co.done = true;
			coroutines.Clear();
		}

		/// <summary>Calls the named method after time seconds.</summary>
		public void Invoke(string methodName, float time) { invokes.Add((methodName, Time.time + time)); }

		public void CancelInvoke() { invokes.Clear(); }

		/// <summary>Calls the invokes that are due.</summary>
		internal void RunInvokes()
		{
			for (int i = 0; i < invokes.Count; i++)
			{
				var inv = invokes[i];
				if (Time.time < inv.at) continue;
				invokes.RemoveAt(i--);
				MethodInfo m = Message(GetType(), inv.name);
				if (m != null) StandInEngine.Call(this, m, null);
				if (destroyed || !owner.activeInHierarchy) return;
			}
		}
	}
}
