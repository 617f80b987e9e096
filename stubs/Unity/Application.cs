// Stand-in for UnityEngine.Application (the engine is not here): frame rate, quit request, URL opening and language.
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate { get; set; } = 30;
		public static SystemLanguage systemLanguage => SystemLanguage.English;

		/// <summary>Asks the host loop to end.</summary>
		public static void Quit() { StandInEngine.QuitRequested = true; }

		/// <summary>No browser here: prints the address.</summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}
}
