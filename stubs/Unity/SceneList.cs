// Stand-in for the engine's scene and prefab files (the engine is not here): builds objects from a plain list, one
// object a line ("path #tag (inactive) : Type, Type"; "Type.field = N" or "Type.field = value"), then does the inspector's
// part: every inspector field of a script that the list left empty gets a blank placeholder (see DESIGN.md).
// A value for a GameObject or component field is the path of an object in the same list (the component of the
// field's type on it); an array field takes a length or a comma list whose blank items the fill makes up; an event
// field (a Button's onClick) takes "Type.Method", the inspector-wired call to a script of the same list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	internal static class SceneList
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Regex valueLine = new Regex(@"^\s*([A-Za-z_]\w*)\.([A-Za-z_]\w*)\s*=\s*(.*?)\s*$");
		static Dictionary<string, Type> types;

		/// <summary>Builds the list's objects (as prefab assets if asset) and answers its roots; no lifecycle runs here.</summary>
		internal static List<GameObject> Build(string file, bool asset)
		{
			bool wasBuilding = StandInEngine.building, wasAsset = StandInEngine.buildingAsset;
			StandInEngine.building = true;
			StandInEngine.buildingAsset = asset;
			try { return BuildLines(file, File.ReadAllLines(file)); }
			finally { StandInEngine.building = wasBuilding; StandInEngine.buildingAsset = wasAsset; }
		}

		static List<GameObject> BuildLines(string file, string[] lines)
		{
			Dictionary<string, GameObject> byPath = new Dictionary<string, GameObject>();
			List<GameObject> roots = new List<GameObject>();
			List<Component> listed = new List<Component>();
			List<(Component target, string member, string text)> values = new List<(Component, string, string)>();
			foreach (string raw in lines)
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				Match v = valueLine.Match(line);
				if (v.Success)
				{
					Component target = listed.FindLast(c => c.GetType().Name == v.Groups[1].Value);
					if (target == null) Debug.LogError(file + ": no " + v.Groups[1].Value + " for " + line);
					else values.Add((target, v.Groups[2].Value, v.Groups[3].Value));
					continue;
				}
				string comps = null, tag = null;
				int colon = line.IndexOf(':');
				if (colon >= 0) { comps = line.Substring(colon + 1); line = line.Substring(0, colon); }
				bool inactive = line.Contains("(inactive)");
				line = line.Replace("(inactive)", "");
				int hash = line.IndexOf('#');
				if (hash >= 0) { tag = line.Substring(hash + 1).Trim(); line = line.Substring(0, hash); }
				GameObject go = Path(line.Trim(), byPath, roots);
				if (!string.IsNullOrEmpty(tag)) go.tag = tag;
				if (inactive) go.SetActive(false);
				if (comps == null) continue;
				foreach (string part in comps.Split(','))
				{
					string typeName = part.Trim();
					if (typeName.Length == 0) continue;
					Type type = Resolve(typeName);
					if (type == null) { Debug.LogError(file + ": unknown component type " + typeName); continue; }
					Component c = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
					listed.Add(c);
				}
			}
			foreach (var (target, member, text) in values) SetValue(target, member, text, file, byPath, listed);
			List<Component> present = new List<Component>();
			foreach (GameObject go in byPath.Values) present.AddRange(go.components);
			for (int i = 0; i < present.Count; i++)
				if (IsScript(present[i].GetType())) Fill(present[i], present);
			return roots;
		}

		/// <summary>The object at a path like "Canvas/Panel/Title", made (with its parents) if new.</summary>
		static GameObject Path(string path, Dictionary<string, GameObject> byPath, List<GameObject> roots)
		{
			if (byPath.TryGetValue(path, out GameObject go)) return go;
			int cut = path.LastIndexOf('/');
			go = new GameObject(cut < 0 ? path : path.Substring(cut + 1));
			if (cut < 0) roots.Add(go);
			else go.transform.SetParent(Path(path.Substring(0, cut), byPath, roots).transform, false);
			byPath[path] = go;
			return go;
		}

		/// <summary>A component type by simple (or full) name: the game's types first, then the engine's.</summary>
		internal static Type Resolve(string name)
		{
			if (types == null || !types.ContainsKey(name))
			{
				try { Assembly.Load("Game"); } catch (Exception) { }
				Dictionary<string, Type> map = new Dictionary<string, Type>();
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] all;
					try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = Array.FindAll(e.Types, t => t != null); }
					bool engine = a == typeof(Component).Assembly;
					foreach (Type t in all)
					{
						if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) continue;
						if (!map.ContainsKey(t.Name) || !engine && map[t.Name].Assembly == typeof(Component).Assembly) map[t.Name] = t;
						map[t.FullName] = t;
					}
				}
				types = map;
			}
			types.TryGetValue(name, out Type found);
			return found;
		}

		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		/// <summary>A game script (not an engine component).</summary>
		internal static bool IsScript(Type t) => typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly != typeof(MonoBehaviour).Assembly;

		static void SetValue(Component target, string member, string text, string file, Dictionary<string, GameObject> byPath, List<Component> listed)
		{
			try
			{
				for (Type t = target.GetType(); t != null; t = t.BaseType)
				{
					FieldInfo f = t.GetField(member, Fields);
					if (f != null && f.GetValue(target) is Events.UnityEventBase e) { Wire(e, text, listed); return; }
					if (f != null) { f.SetValue(target, Parse(text, f.FieldType, byPath)); return; }
					PropertyInfo p = t.GetProperty(member, Fields);
					if (p != null && p.CanWrite) { p.SetValue(target, Parse(text, p.PropertyType, byPath)); return; }
				}
				Debug.LogError(file + ": " + target.GetType().Name + " has no field " + member);
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
			{
				Debug.LogError(file + ": bad value for " + target.GetType().Name + "." + member + ": " + e.Message);
			}
		}

		/// <summary>An inspector-wired (persistent) call on an event: "Type.Method", a public method without
		/// parameters of the list's last script of that type.</summary>
		static void Wire(Events.UnityEventBase e, string text, List<Component> listed)
		{
			int dot = text.LastIndexOf('.');
			Component script = dot < 0 ? null : listed.FindLast(c => c.GetType().Name == text.Substring(0, dot));
			MethodInfo m = script?.GetType().GetMethod(text.Substring(dot + 1), BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
			e.persistent.Add((script, m ?? throw new ArgumentException("no method " + text)));
		}

		/// <summary>A list value: an array length or comma list, an object path, or an int, float, bool, string or enum.</summary>
		static object Parse(string text, Type type, Dictionary<string, GameObject> byPath)
		{
			if (IsList(type)) return Activator.CreateInstance(type, Parse(text, type.GetGenericArguments()[0].MakeArrayType(), byPath));
			if (type.IsArray)
			{
				Type et = type.GetElementType();
				if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int length)) return Array.CreateInstance(et, length);
				string[] items = text.Split(',');
				Array a = Array.CreateInstance(et, items.Length);
				for (int i = 0; i < items.Length; i++)
					if (items[i].Trim().Length > 0) a.SetValue(Parse(items[i].Trim(), et, byPath), i);
				return a;
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (!byPath.TryGetValue(text, out GameObject go)) go = GameObject.Find(text);
				if (go == null) throw new ArgumentException("no object " + text);
				if (type == typeof(GameObject)) return go;
				return go.GetComponent(type) ?? throw new ArgumentException(text + " has no " + type.Name);
			}
			if (type == typeof(string)) return text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"' ? text.Substring(1, text.Length - 2) : text;
			if (type.IsEnum) return Enum.Parse(type, text, true);
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		/// <summary>Fills the script's empty inspector fields with placeholders, as DESIGN.md says.</summary>
		static void Fill(Component script, List<Component> present)
		{
			for (Type t = script.GetType(); IsScript(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(HideInInspector), true)) continue;
					Type ft = f.FieldType;
					object value = f.GetValue(script);
					if (ft.IsArray && !ft.IsSZArray) continue;
					if (ft.IsArray || IsList(ft))
					{
						Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
						if (value == null) f.SetValue(script, ft.IsArray ? Array.CreateInstance(et, 0) : Activator.CreateInstance(ft));
						else if (typeof(Object).IsAssignableFrom(et))
						{
							IList a = (IList)value;
							for (int i = 0; i < a.Count; i++)
								if (a[i] == null) a[i] = Placeholder(script, f.Name + "_" + i, et, present, false);
						}
					}
					else if (value == null && ft == typeof(string)) f.SetValue(script, "");
					else if (value == null && typeof(Object).IsAssignableFrom(ft)) f.SetValue(script, Placeholder(script, f.Name, ft, present, true));
				}
		}

		/// <summary>A blank stand-in for an empty field: a child object named after it (with the component, which
		/// joins present), the script of that type already present (if reuse), or a blank asset.</summary>
		static object Placeholder(Component script, string name, Type type, List<Component> present, bool reuse)
		{
			if (reuse && IsScript(type))
			{
				Component have = present.Find(c => type.IsInstanceOfType(c));
				if (have != null) return have;
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
				GameObject child = new GameObject(name);
				child.transform.SetParent(script.transform, false);
				if (type == typeof(GameObject)) return child;
				if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
				Component c = child.AddComponent(type);
				present.Add(c);
				return c;
			}
			if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
			Object blank = (Object)Activator.CreateInstance(type);
			blank.name = name;
			return blank;
		}
	}
}
