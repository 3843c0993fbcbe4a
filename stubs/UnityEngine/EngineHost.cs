// Stand-in for the Unity engine (UnityEngine): EngineHost, the part of the engine's player loop that the host (the program's start,
// or a test) drives: register scenes and prefabs, load a scene, run frames, set input.
using System;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		static string sPersistentDataPath, sResourcesPath;

		/// <summary>build() creates the scene's objects; their Awake / OnEnable run once it returns, in creation order.</summary>
		public static void RegisterScene(string name, Action build) { World.Scenes[name] = build; }

		/// <summary>Objects made inside build() are assets: no life cycle, not found by Find*, kept over loads. Resources.Load(path) returns it.</summary>
		public static GameObject RegisterPrefab(string path, Func<GameObject> build)
		{
			GameObject prefab = World.BuildPrefab(build);
			World.Prefabs[path] = prefab;
			return prefab;
		}

		/// <summary>Loads at once (Application.LoadLevel waits for the end of the frame).</summary>
		public static void LoadScene(string name) { World.LoadScene(name); }

		/// <summary>One frame (1/30 s of game time): Start for new scripts, triggers, Update, coroutines and Invoke, LateUpdate,
		/// end-of-frame coroutines, pending Destroy, then a pending Application.LoadLevel.</summary>
		public static void Step() { World.Step(); }

		public static bool QuitRequested { get; internal set; }

		public static string PersistentDataPath
		{
			get { return sPersistentDataPath ?? Path.Combine(Path.GetTempPath(), "unity-standin", "persistent"); }
			set { sPersistentDataPath = value; }
		}

		public static string ResourcesPath
		{
			get { return sResourcesPath ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { sResourcesPath = value; }
		}

		/// <summary>Queued: each frame takes at most one change per button.</summary>
		public static void SetMouseButton(int button, bool down) { Input.QueueMouse(button, down); }
		/// <summary>Down (and held) in the next frame only, up in the one after.</summary>
		public static void PressKey(KeyCode key) { Input.QueueKey(key); }

		/// <summary>For tests: forgets every object (no messages run), scenes, prefabs, time, input, the PlayerPrefs cache, the quit
		/// request and sceneLoaded handlers; Random goes back to its first seed. The two paths are kept.</summary>
		public static void Reset()
		{
			World.Reset();
			QuitRequested = false;
		}
	}
}
