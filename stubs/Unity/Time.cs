// Stand-in for UnityEngine.Time (the engine is not here): frame times from the real clock, set by StandInEngine each frame.
namespace UnityEngine
{
	public static class Time
	{
		/// <summary>Seconds since boot at the start of this frame.</summary>
		public static float time { get; internal set; }
		/// <summary>Seconds since the previous frame (at most a third of a second).</summary>
		public static float deltaTime { get; internal set; }
		internal static int frameCount;
		public static float realtimeSinceStartup => (float)StandInEngine.clock.Elapsed.TotalSeconds;
	}
}
