// Stand-in for UnityEngine.GameObject (the engine is not here): a named, tagged object with active flags, a
// RectTransform and a list of components; finding, adding components and SendMessage by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		internal bool keepOnLoad;
		bool selfActive = true;
		readonly RectTransform rect;

		public GameObject(string name)
		{
			this.name = name;
			rect = new RectTransform();
			rect.owner = this;
			components.Add(rect);
			if (StandInEngine.buildingAsset) isAsset = true;
			else StandInEngine.Register(this);
		}

		public Transform transform => rect;
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf => selfActive;
		public bool activeInHierarchy => selfActive && (rect.parent == null || rect.parent.gameObject.activeInHierarchy);

		public bool CompareTag(string tag) => this.tag == tag;

		/// <summary>Switches the object on or off; a change of activeInHierarchy runs Awake/OnEnable or OnDisable below it.</summary>
		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			bool before = activeInHierarchy;
			selfActive = value;
			StandInEngine.ActiveChanged(this, before);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		/// <summary>Adds a component; on an active live object its Awake and OnEnable run at once.</summary>
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.owner = this;
			components.Add(c);
			if (c is MonoBehaviour mb && !isAsset && !StandInEngine.building && activeInHierarchy) mb.Activate();
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && Alive(c)) return c;
			return null;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T t && Alive(c)) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

		/// <summary>This object's component or the first found depth-first below it, skipping children switched off
		/// (unless asked). The object asked is searched even when it or a parent is off: the game reads texts of
		/// objects it has just hidden (GameMainVC.updateButtonText, TurnOverVC.UpdateView).</summary>
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, true, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool top, bool includeInactive, List<T> list)
		{
			if (!top && !includeInactive && !go.activeSelf) return;
			foreach (Component c in go.components)
				if (c is T t && Alive(c)) list.Add(t);
			foreach (Transform child in go.rect.children)
				Collect(child.gameObject, false, includeInactive, list);
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		/// <summary>Calls the named method (public or not, with no or one argument) on every script of this object.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour) || !Alive(c)) continue;
				MethodInfo m = MonoBehaviour.FindMethod(c.GetType(), methodName, value);
				if (m == null) continue;
				received = true;
				object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
				StandInEngine.Call(c, m, args);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>An active object by name, or by a path from a root ("Canvas/Panel").</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int cut = path.IndexOf('/');
				string rootName = path.Substring(0, cut);
				foreach (GameObject go in StandInEngine.Live())
					if (go.rect.parent == null && go.name == rootName)
					{
						Transform t = go.rect.Find(path.Substring(cut + 1));
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in StandInEngine.Live())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in StandInEngine.Live())
				if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in StandInEngine.Live())
				if (go.tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}
}
