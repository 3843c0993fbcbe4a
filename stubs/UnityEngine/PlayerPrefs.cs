// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in the JSON file "PlayerPrefs.json" in
// Application.persistentDataPath; read on first use, written by Save (and when the player quits).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints = new Dictionary<string, int>();
			public Dictionary<string, float> Floats = new Dictionary<string, float>();
			public Dictionary<string, string> Strings = new Dictionary<string, string>();
		}

		static Store sStore;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Data
		{
			get
			{
				if (sStore != null) return sStore;
				sStore = new Store();
				try
				{
					if (File.Exists(FilePath)) sStore = JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) ?? new Store();
				}
				catch (Exception e) { Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message); }
				return sStore;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { int v; return Data.Ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return Data.Strings.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { DeleteKey(key); Data.Ints[key] = value; }
		public static void SetString(string key, string value) { DeleteKey(key); Data.Strings[key] = value ?? ""; }
		public static void DeleteKey(string key) { Data.Ints.Remove(key); Data.Floats.Remove(key); Data.Strings.Remove(key); }
		public static void DeleteAll() { sStore = new Store(); }

		public static void Save()
		{
			if (sStore == null) return;
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(sStore, Formatting.Indented));
		}

		/// <summary>
		/// Unity's PlayerPrefs has no such member: dropping the cache makes the next access read
		/// the JSON file again, so changes not yet written by Save are lost.
		/// </summary>
		internal static void ClearCache() { sStore = null; }
	}
}
