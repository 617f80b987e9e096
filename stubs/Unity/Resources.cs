// Stand-in for UnityEngine.Resources and UnityEngine.TextAsset (the engine is not here): text assets are read from
// DataPath/Resources/<path>.txt|.xml|.bytes, GameObjects are built once from <path>.prefab lists, and art (there is
// none here) answers a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; }
		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".xml", ".bytes" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) => Load(path, typeof(Object));

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		/// <summary>The asset at that path of that type; null for a missing prefab or text.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(StandInEngine.DataPath, "Resources", path);
			bool any = systemTypeInstance == typeof(Object);
			if (any || systemTypeInstance == typeof(GameObject))
			{
				if (loaded.TryGetValue(path + ".prefab", out Object prefab) && Object.Alive(prefab)) return prefab;
				if (File.Exists(file + ".prefab"))
				{
					List<GameObject> roots = SceneList.Build(file + ".prefab", true);
					if (roots.Count > 0) return loaded[path + ".prefab"] = roots[0];
				}
				if (!any) return null;
			}
			if (any || systemTypeInstance == typeof(TextAsset))
			{
				foreach (string ext in textExtensions)
					if (File.Exists(file + ext))
						return new TextAsset(File.ReadAllText(file + ext)) { name = System.IO.Path.GetFileName(path) };
				return null;
			}
			string key = path + "|" + systemTypeInstance.FullName;
			if (!loaded.TryGetValue(key, out Object art) || !Object.Alive(art))
			{
				art = (Object)Activator.CreateInstance(systemTypeInstance);
				art.name = System.IO.Path.GetFileName(path);
				loaded[key] = art;
			}
			return art;
		}

		/// <summary>Nothing to free here; done at once.</summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}
}
