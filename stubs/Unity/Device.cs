// Stand-in for UnityEngine's device queries (the engine is not here): Screen, SystemInfo and
// QualitySettings answer as a mid-range landscape phone: 1280x720 at 320 dpi with 2 GB of memory.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1280; } }

		public static int height { get { return 720; } }

		public static float dpi { get { return 320f; } }
	}

	public static class SystemInfo
	{
		/// <summary>Megabytes of system memory.</summary>
		public static int systemMemorySize { get { return 2048; } }
	}

	public static class QualitySettings
	{
		static int level;

		public static int GetQualityLevel() { return level; }

		public static void SetQualityLevel(int index) { level = index; }
	}

	public enum SystemLanguage
	{
		Chinese,
		English,
		German,
		Japanese,
		Korean,
		Spanish,
		ChineseSimplified,
		ChineseTraditional,
	}

	public enum TextAnchor
	{
		UpperLeft, MiddleCenter, MiddleRight
	}
}
