// Stand-in for UnityEngine.SceneManagement (the engine is not here): scene loads are done by StandInEngine at the
// end of the frame from the scene lists in DataPath/Scenes; sceneLoaded fires after the new scene's Awake/OnEnable.
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public struct Scene
	{
		internal Scene(string name) { this.name = name; }

		public string name { get; }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => new Scene(StandInEngine.activeScene);

		/// <summary>Replaces the scene at the end of this frame.</summary>
		public static void LoadScene(string sceneName) { StandInEngine.RequestScene(sceneName, null); }

		/// <summary>Like LoadScene; the operation is done once the new scene is loaded (null if there is no such scene).</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation(false);
			return StandInEngine.RequestScene(sceneName, op) ? op : null;
		}

		/// <summary>Calls each sceneLoaded handler; an exception is logged and the others still run.</summary>
		internal static void RaiseLoaded(Scene scene)
		{
			if (sceneLoaded == null) return;
			foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
			{
				try { handler(scene, LoadSceneMode.Single); }
				catch (System.Exception e) { Debug.LogException(e); }
			}
		}
	}
}
