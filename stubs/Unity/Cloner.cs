// Part of the stand-in engine (the engine is not here): Instantiate's deep copy. Copies a GameObject hierarchy with
// its components and their inspector values; references into the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly object Skip = new object();

		internal static Object Clone(Object original)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// An Object that is neither a GameObject nor a Component comes back as a fresh
				// instance of its type with only the name copied, unlike Unity, which also copies
				// its serialized fields.
				Object copy = (Object)Activator.CreateInstance(original.GetType());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<(Component from, Component to)> pairs = new List<(Component, Component)>();
			bool wasBuilding = StandInEngine.building, wasAsset = StandInEngine.buildingAsset;
			StandInEngine.building = true;
			StandInEngine.buildingAsset = false;
			GameObject root;
			try
			{
				root = CopyTree(source, null, map, pairs);
				root.name = source.name + "(Clone)";
				foreach (var (from, to) in pairs) CopyFields(from, to, map);
			}
			finally { StandInEngine.building = wasBuilding; StandInEngine.buildingAsset = wasAsset; }
			if (!wasBuilding && root.activeInHierarchy) StandInEngine.Activate(root);
			return original is GameObject ? root : map[original];
		}

		static GameObject CopyTree(GameObject from, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject to = new GameObject(from.name) { tag = from.tag, layer = from.layer };
			if (!from.activeSelf) to.SetActive(false);
			RectTransform a = (RectTransform)from.transform, b = (RectTransform)to.transform;
			if (parent != null) b.SetParent(parent, false);
			b.localPosition = a.localPosition;
			b.localRotation = a.localRotation;
			b.localScale = a.localScale;
			b.anchorMin = a.anchorMin;
			b.anchorMax = a.anchorMax;
			b.pivot = a.pivot;
			b.sizeDelta = a.sizeDelta;
			map[from] = to;
			map[a] = b;
			foreach (Component c in from.components)
			{
				if (c is Transform || !Object.Alive(c)) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				copy.owner = to;
				to.components.Add(copy);
				if (c is Behaviour cb) ((Behaviour)copy).enabled = cb.enabled;
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in from.transform.children)
				if (Object.Alive(child.gameObject)) CopyTree(child.gameObject, b, map, pairs);
			return to;
		}

		/// <summary>Engine components keep all their state; scripts their inspector fields (public or [SerializeField]).</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool script = t.Assembly != typeof(Component).Assembly;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsInitOnly && f.GetValue(from) is Events.UnityEventBase e) CopyCalls(e, (Events.UnityEventBase)f.GetValue(to), map);
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (script && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					object v = Copy(f.GetValue(from), map);
					if (v == Skip) { if (script) continue; v = f.GetValue(from); }
					f.SetValue(to, v);
				}
			}
		}

		/// <summary>The inspector-wired calls of an event, their targets in the hierarchy remapped.</summary>
		static void CopyCalls(Events.UnityEventBase from, Events.UnityEventBase to, Dictionary<Object, Object> map)
		{
			foreach (var (target, method) in from.persistent)
				to.persistent.Add((map.TryGetValue(target, out Object m) ? m : target, method));
		}

		/// <summary>A copied value: references into the hierarchy remapped, arrays and lists copied, events fresh
		/// (their inspector-wired calls only); Skip for what the inspector does not hold.</summary>
		static object Copy(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (v is Array && !t.IsSZArray) return Skip;   // the inspector holds no multi-dimensional array
			if (v is Array a)
			{
				if (a.Rank > 1) return Skip;   // the inspector holds no multi-dimensional array
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = Copy(a.GetValue(i), map);
					copy.SetValue(e == Skip ? a.GetValue(i) : e, i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					object c = Copy(e, map);
					list.Add(c == Skip ? e : c);
				}
				return list;
			}
			if (v is Events.UnityEventBase ev && t.GetConstructor(Type.EmptyTypes) != null)
			{
				Events.UnityEventBase copy = (Events.UnityEventBase)Activator.CreateInstance(t);
				CopyCalls(ev, copy, map);
				return copy;
			}
			// A field holding a plain class instance (not an Object, array, List or event) gets
			// Skip, so a script's copy keeps its own default value, whereas Unity also copies
			// fields whose class is marked [Serializable].
			return Skip;
		}
	}
}
