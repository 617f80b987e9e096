// Stand-in for the engine's player loop (the engine is not here): the driver a host calls. Boot builds the first
// scene; Frame runs one frame in the engine's order (Start, Update, Invoke, coroutines, LateUpdate, end of frame,
// destroys, scene swap); Run and RunUntil pace frames at about Application.targetFrameRate on the real clock.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class StandInEngine
	{
		internal static readonly Stopwatch clock = Stopwatch.StartNew();
		static readonly List<GameObject> live = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> running = new List<Coroutine>();
		static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
		static readonly List<AsyncOperation> loadOps = new List<AsyncOperation>();
		static string nextScene;
		internal static string activeScene = "";
		/// <summary>Set while a scene list is built (no lifecycle yet) and while a prefab asset is built (none at all).</summary>
		internal static bool building, buildingAsset;

		/// <summary>The folder that holds Resources/ and Scenes/.</summary>
		public static string DataPath { get; set; } = AppContext.BaseDirectory;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; set; }

		/// <summary>Builds the first scene and starts the lifecycle (its Awake/OnEnable run now, Start in the first frame).</summary>
		public static void Boot(string firstScene)
		{
			QuitRequested = false;
			Time.time = (float)clock.Elapsed.TotalSeconds;
			LoadNow(firstScene);
		}

		/// <summary>Runs frames at about the target frame rate for that many real seconds, or until quit.</summary>
		public static void Run(float seconds) => RunUntil(() => false, seconds);

		/// <summary>Runs paced frames until done answers true (true), or the time is up or quit is asked (false).</summary>
		public static bool RunUntil(Func<bool> done, float timeoutSeconds)
		{
			double end = clock.Elapsed.TotalSeconds + timeoutSeconds;
			while (!QuitRequested)
			{
				if (done()) return true;
				if (clock.Elapsed.TotalSeconds >= end) return false;
				double frameStart = clock.Elapsed.TotalSeconds;
				Frame();
				double wait = 1.0 / Math.Max(1, Application.targetFrameRate) - (clock.Elapsed.TotalSeconds - frameStart);
				if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
			}
			return done();
		}

		/// <summary>One frame, without sleeping.</summary>
		public static void Frame()
		{
			float now = (float)clock.Elapsed.TotalSeconds;
			Time.deltaTime = Math.Min(Math.Max(now - Time.time, 0f), 1f / 3f);
			Time.time = now;
			Time.frameCount++;

			MonoBehaviour[] list = behaviours.ToArray();
			foreach (MonoBehaviour mb in list)
				if (Runs(mb) && !mb.started)
				{
					mb.started = true;
					if (mb.Send("Start") is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
				}
			foreach (MonoBehaviour mb in list)
				if (Runs(mb) && mb.started) mb.Send("Update");
			foreach (MonoBehaviour mb in list)
				if (Object.Alive(mb) && mb.owner.activeInHierarchy && mb.invokes.Count > 0) mb.RunInvokes();
			StepCoroutines(false);
			foreach (MonoBehaviour mb in list)
				if (Runs(mb) && mb.started) mb.Send("LateUpdate");
			StepCoroutines(true);

			DestroyDue();
			if (nextScene != null)
			{
				string name = nextScene;
				nextScene = null;
				LoadNow(name);
			}
			behaviours.RemoveAll(b => b.destroyed);
			running.RemoveAll(c => c.done);
		}

		/// <summary>
		/// A finger taps a UI object: it is selected and the pointer is over it while the touch begins (one frame) and
		/// ends (one frame), as a script's Update sees them; the caller then fires the click, as a release does.
		/// </summary>
		public static void Tap(GameObject target)
		{
			EventSystems.EventSystem.selected = EventSystems.EventSystem.pointerOver = target;
			Input.Touching(TouchPhase.Began);
			Frame();
			Input.Touching(TouchPhase.Ended);
			Frame();
			Input.Touching(null);
			EventSystems.EventSystem.pointerOver = null;
		}

		/// <summary>The device leaves (true) or returns to (false) the app: OnApplicationPause to every awake script.</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (Object.Alive(mb)) mb.Send("OnApplicationPause", paused);
		}

		static bool Runs(MonoBehaviour mb) => Object.Alive(mb) && mb.enabled && mb.owner.activeInHierarchy;

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (co.done) continue;
				if (!Object.Alive(co.owner) || !co.owner.owner.activeInHierarchy) { co.done = true; continue; }
				if (co.Ready(endOfFrame)) co.Step();
			}
		}

		internal static void Register(GameObject go) { live.Add(go); }
		internal static void AddBehaviour(MonoBehaviour mb) { behaviours.Add(mb); }
		internal static void AddCoroutine(Coroutine co) { running.Add(co); }

		/// <summary>The live scene objects (not prefab assets, not destroyed), oldest first.</summary>
		internal static List<GameObject> Live()
		{
			List<GameObject> list = new List<GameObject>(live.Count);
			foreach (GameObject go in live) if (!go.destroyed) list.Add(go);
			return list;
		}

		/// <summary>Calls a script method; an exception is logged, as the engine does, and the frame goes on.</summary>
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
			return null;
		}

		/// <summary>Runs Awake/OnEnable or OnDisable below go if its activeInHierarchy changed from before.</summary>
		internal static void ActiveChanged(GameObject go, bool before)
		{
			if (go.isAsset || building || go.destroyed) return;
			bool now = go.activeInHierarchy;
			if (now == before) return;
			if (now) Activate(go);
			else Deactivate(go);
		}

		/// <summary>Awake/OnEnable on every script of go and its active children, parents first.</summary>
		internal static void Activate(GameObject go)
		{
			if (!go.activeSelf || go.destroyed) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) mb.Activate();
			foreach (Transform child in go.transform.children.ToArray())
				Activate(child.gameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb) mb.Deactivate();
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
		}

		internal static void QueueDestroy(Object obj, float t) { doomed.Add((obj, Time.time + t)); }

		/// <summary>Destroys what is due (what OnDestroy destroys in turn too).</summary>
		static void DestroyDue()
		{
			while (true)
			{
				int i = doomed.FindIndex(d => d.at <= Time.time);
				if (i < 0) return;
				Object obj = doomed[i].obj;
				doomed.RemoveAt(i);
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			if (obj is GameObject go)
			{
				DestroyTree(go);
				go.transform.parent?.children.RemoveAll(t => ReferenceEquals(t, go.transform));
			}
			else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.owner.components.RemoveAll(x => ReferenceEquals(x, c));
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			live.Remove(go);
			go.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb && !mb.owner.isAsset)
			{
				mb.Deactivate();
				if (mb.awoken && !mb.destroyCalled) { mb.destroyCalled = true; mb.Send("OnDestroy"); }
			}
			c.destroyed = true;
		}

		/// <summary>Asks for a scene swap at the end of this frame; false (with the engine's error) if there is no such scene.</summary>
		internal static bool RequestScene(string name, AsyncOperation op)
		{
			if (!File.Exists(ScenePath(name)))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return false;
			}
			nextScene = name;
			if (op != null) loadOps.Add(op);
			return true;
		}

		static string ScenePath(string name) => Path.Combine(DataPath, "Scenes", name + ".scene");

		/// <summary>Destroys the roots not kept on load, builds the scene list, runs its Awake/OnEnable, fires sceneLoaded.</summary>
		static void LoadNow(string name)
		{
			string path = ScenePath(name);
			if (!File.Exists(path)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no " + path); return; }
			foreach (GameObject go in Live())
				if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			activeScene = name;
			List<GameObject> roots = SceneList.Build(path, false);
			foreach (GameObject root in roots) Activate(root);
			SceneManager.RaiseLoaded(new Scene(name));
			// What destroyed itself while the scene woke (a second copy of a kept object) is gone before any Start.
			DestroyDue();
			foreach (AsyncOperation op in loadOps) op.isDone = true;
			loadOps.Clear();
		}
	}
}
