// Stand-in for UnityEngine.Random (the engine is not here): random numbers from one shared generator.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		/// <summary>An int from min (inclusive) to max (exclusive).</summary>
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
	}
}
