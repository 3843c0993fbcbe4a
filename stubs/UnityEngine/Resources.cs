// Stand-in for the Unity engine (UnityEngine): Resources (registered prefabs, or text files of EngineHost.ResourcesPath as
// TextAssets), TextAsset, and UnityEngine.SceneManagement (Scene, LoadSceneMode, SceneManager.sceneLoaded).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] mBytes;
		public TextAsset(string text) { mBytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes, string name) { mBytes = bytes; this.name = name; }

		public string text
		{
			get
			{
				int skip = mBytes.Length >= 3 && mBytes[0] == 0xEF && mBytes[1] == 0xBB && mBytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(mBytes, skip, mBytes.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] sExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv" };
		static readonly Dictionary<string, TextAsset> sTexts = new Dictionary<string, TextAsset>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>The prefab registered under path (or its component of the type), else a TextAsset from ResourcesPath/path.(json|txt|bytes...); null when neither exists.</summary>
		public static Object Load(string path, Type type)
		{
			GameObject prefab;
			if (World.Prefabs.TryGetValue(path, out prefab) && !Object.Dead(prefab))
			{
				if (type.IsInstanceOfType(prefab)) return prefab;
				return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
			}
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			TextAsset asset;
			if (sTexts.TryGetValue(path, out asset)) return asset;
			foreach (var ext in sExtensions)
			{
				string file = Path.Combine(EngineHost.ResourcesPath, path + ext);
				if (!File.Exists(file)) continue;
				asset = new TextAsset(File.ReadAllBytes(file), Path.GetFileName(path));
				sTexts[path] = asset;
				return asset;
			}
			return null;
		}

		/// <summary>Objects of the type in the scene, active or not (assets left out).</summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return (T[])World.Find(typeof(T), true); }

		internal static void Clear() { sTexts.Clear(); }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0 }

	public struct Scene
	{
	}

	public static class SceneManager
	{
		/// <summary>Raised after a scene was built and its objects woke (before their Start).</summary>
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		internal static void RaiseSceneLoaded(Scene scene)
		{
			var handlers = sceneLoaded;
			if (handlers == null) return;
			foreach (Action<Scene, LoadSceneMode> h in handlers.GetInvocationList())
			{
				try { h(scene, LoadSceneMode.Single); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		internal static void Clear() { sceneLoaded = null; }
	}
}
