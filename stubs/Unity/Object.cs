// Stand-in for UnityEngine.Object (the engine is not here): names, ids, Instantiate (deep copy of a hierarchy),
// Destroy at the end of the frame, and the engine's rule that a destroyed object compares equal to null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int instanceId = ++nextId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value ?? ""; }

		public int GetInstanceID() => instanceId;

		internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = !Alive(a), bn = !Alive(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);

		public override bool Equals(object o) => o is Object other ? this == other : o == null && !Alive(this);
		public override int GetHashCode() => instanceId;
		public override string ToString() => name + " (" + GetType().Name + ")";

		/// <summary>Destroys the object at the end of this frame, or after t seconds.</summary>
		public static void Destroy(Object obj, float t = 0f) { if (Alive(obj)) StandInEngine.QueueDestroy(obj, t); }

		/// <summary>Keeps a root object (or a component's root) through scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		/// <summary>The oldest live component of that type on an active object.</summary>
		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>Every live component of that type on active objects, oldest first (the host picks the newest).</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in StandInEngine.Live())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c) && Alive(c)) found.Add(c);
			found.Sort((a, b) => a.instanceId.CompareTo(b.instanceId));
			return found.ToArray();
		}

		/// <summary>Copies a GameObject hierarchy, or a component's GameObject (answering the matching component).</summary>
		public static Object Instantiate(Object original) => Cloner.Clone(original);

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);
	}
}
