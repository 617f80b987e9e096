// The example host: it does the engine host's part and nothing else. It starts the stand-in engine on the first
// scene (CompanyLogo), runs frames until `quit`, Application.Quit or the end of standard input, and between frames
// takes typed commands in the manner of a person pressing the buttons that a prefab would wire:
//   call Type.Method [args]   a public handler on the newest active script of that type (or a Button field, or
//                             `Type.buttons i` for a Button array's element: a tap and its click, which selects it)
//   click name                the newest active button of that object name (a clone the code made, such as a grid's cell)
//   set Type.field value      an InputField's text, a Toggle, a Slider, or a plain field or property (no value: empty
//                             text); `Type.field i` turns toggle i of a Toggle array on, `Type.field i value` sets slider i
//   get Type.member           prints a value          show   prints the active objects with their texts
//   wait seconds              lets frames run         quit
//   key escape                presses the back key for one frame
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Program
{
	static void Main()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		var lines = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();

		StandInEngine.Boot("CompanyLogo");
		while (!StandInEngine.QuitRequested)
		{
			if (!lines.TryTake(out string line, 0))
			{
				if (lines.IsCompleted) break;
				StandInEngine.Run(1f / Application.targetFrameRate);
				continue;
			}
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			try
			{
				switch (words[0])
				{
					case "quit": return;
					case "wait": StandInEngine.Run(float.Parse(words[1])); break;
					case "show": foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.parent == null)) Show(t, ""); break;
					case "call": Call(words[1], words.Length > 2 ? words[2].Split(' ') : new string[0]); break;
					case "click": Object.FindObjectsOfType(typeof(Button)).Cast<Button>().Last(b => b.name == words[1]).onClick.Invoke(); break;
					case "set": Set(words[1], words.Length > 2 ? words[2] : ""); break;
					case "get": Console.WriteLine(words[1] + " = " + Format(Get(words[1]))); break;
					case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
					default: Console.WriteLine("unknown command: " + words[0]); break;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
		}
	}

	static void Show(Transform t, string indent)
	{
		if (!t.gameObject.activeSelf) return;
		Text text = t.GetComponent<Text>();
		Console.WriteLine(indent + t.name + (text != null && text.text != "" ? "  \"" + text.text + "\"" : ""));
		for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), indent + "  ");
	}

	/// <summary>"Type.member": the type, the newest active script of it (null for a static member), and the member name.</summary>
	static (Type type, object target, string member) Resolve(string path)
	{
		int dot = path.LastIndexOf('.');
		string typeName = path.Substring(0, dot);
		Type type = new[] { typeof(Global).Assembly, typeof(GameObject).Assembly }.SelectMany(a => a.GetTypes())
			.FirstOrDefault(x => x.Name == typeName || x.FullName == typeName) ?? throw new Exception("no type " + typeName);
		object target = typeof(Component).IsAssignableFrom(type) ? Object.FindObjectsOfType(type).LastOrDefault() : null;
		return (type, target, path.Substring(dot + 1));
	}

	const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

	static void Call(string path, string[] args)
	{
		var (type, target, member) = Resolve(path);
		object field = type.GetField(member, Members)?.GetValue(target);
		if (field is Button[] buttons && args.Length == 1) field = buttons[int.Parse(args[0])];
		if (field is Button button) { StandInEngine.Tap(button.gameObject); button.onClick.Invoke(); return; }
		MethodInfo method = type.GetMethods(Members).FirstOrDefault(m => m.Name == member && m.GetParameters().Length == args.Length)
			?? throw new Exception("no method " + path + " with " + args.Length + " arguments");
		if (!method.IsStatic && target == null) throw new Exception("no active " + type.Name);
		object[] values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
		object result = method.Invoke(target, values);
		if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
	}

	static void Set(string path, string value)
	{
		var (type, target, member) = Resolve(path);
		FieldInfo field = type.GetField(member, Members);
		PropertyInfo property = field == null ? type.GetProperty(member, Members) : null;
		object current = field != null ? field.GetValue(target) : property?.GetValue(target);
		if (current is InputField input) input.text = value;
		else if (current is Toggle toggle) toggle.isOn = bool.Parse(value);
		else if (current is Toggle[] group) for (int i = 0; i < group.Length; i++) group[i].isOn = i == int.Parse(value);
		else if (current is Slider slider) slider.value = float.Parse(value);
		else if (current is Slider[] sliders) sliders[int.Parse(value.Split(' ')[0])].value = float.Parse(value.Split(' ')[1]);
		else if (field != null) field.SetValue(target, Convert(value, field.FieldType));
		else if (property != null) property.SetValue(target, Convert(value, property.PropertyType));
		else throw new Exception("no member " + path);
	}

	static object Get(string path)
	{
		var (type, target, member) = Resolve(path);
		FieldInfo field = type.GetField(member, Members);
		if (field != null) return field.GetValue(target);
		PropertyInfo property = type.GetProperty(member, Members) ?? throw new Exception("no member " + path);
		return property.GetValue(target);
	}

	static object Convert(string text, Type type) =>
		type.IsEnum ? Enum.Parse(type, text) : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);

	static string Format(object value) =>
		value is Array array ? "[" + string.Join(", ", array.Cast<object>()) + "]"
		: value is Text text ? text.text : value?.ToString() ?? "null";
}
