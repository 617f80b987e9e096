// Stand-in for UnityEngine.PlayerPrefs (the engine is not here): keys kept in a UTF-8 text file, one
// "KEY<TAB>int|float|string<TAB>value" a line; the file is PLAYERPREFS_FILE or playerprefs.txt in the working
// folder, read on first use and written by Save() and by each Set (the engine writes them on quit, so a new
// start sees every key set before it).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, (string kind, string value)> entries;

		static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string p && p.Length > 0 ? p : "playerprefs.txt";

		static Dictionary<string, (string kind, string value)> Entries
		{
			get
			{
				if (entries != null) return entries;
				entries = new Dictionary<string, (string, string)>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						string[] parts = line.Split('\t', 3);
						if (parts.Length == 3) entries[parts[0]] = (parts[1], Unescape(parts[2]));
					}
				return entries;
			}
		}

		static string Get(string key, string kind) => Entries.TryGetValue(key, out var e) && e.kind == kind ? e.value : null;

		public static int GetInt(string key, int defaultValue = 0)
			=> int.TryParse(Get(key, "int"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;

		public static float GetFloat(string key, float defaultValue = 0f)
			=> float.TryParse(Get(key, "float"), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;

		public static string GetString(string key, string defaultValue = "") => Get(key, "string") ?? defaultValue;

		public static void SetInt(string key, int value) { Entries[key] = ("int", value.ToString(CultureInfo.InvariantCulture)); Save(); }
		public static void SetFloat(string key, float value) { Entries[key] = ("float", value.ToString("R", CultureInfo.InvariantCulture)); Save(); }
		public static void SetString(string key, string value) { Entries[key] = ("string", value ?? ""); Save(); }

		/// <summary>Writes every key to the file.</summary>
		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (var e in Entries) sb.Append(e.Key).Append('\t').Append(e.Value.kind).Append('\t').Append(Escape(e.Value.value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

		static string Unescape(string s)
		{
			if (s.IndexOf('\\') < 0) return s;
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
