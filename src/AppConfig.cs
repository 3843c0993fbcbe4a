/*
 * Loads a JSON resource into a tree of Config nodes held in one static field and answers typed
 * lookups by dotted path. Initialize must run first; until then Get returns its default.
 * DownloadConfig, a coroutine, builds URLs from a template stored in the config itself. It tries a
 * build-specific file and then a shared one, merges the first that arrives over the loaded values
 * and writes it to a per-build cache file; when neither arrives, the cached file from an earlier
 * run is merged instead. Config converts leaf strings to int, float, bool or string on demand and
 * memoizes each key's first answer.
 */
using UnityEngine;
using System;
using System.IO;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System.Linq;

public class AppConfig : IEnumerable<KeyValuePair<string, object>> {

	/// <summary>
	/// The single loaded configuration shared by every static member; it is null until Initialize
	/// succeeds, and Config.Load also returns null when the resource is missing.
	/// </summary>
	private static Config cfg;

	public AppConfig () {}

	public static void Initialize(string localConfigPath) {
		cfg = Config.Load(localConfigPath);
	}

	public static void Initialize(TextAsset localConfigAsset) {
		cfg = Config.Load(localConfigAsset);
	}

	/// <summary>
	/// Delegates to Config.Get, so a dotted key like "Config.WebTimeout" walks into the nested
	/// "Config" object; with no config loaded, the caller's default comes back unchanged.
	/// </summary>
	public static T Get<T>(string key, T defaultValue = default(T)) {
		if (cfg != null) {
			return cfg.Get<T> (key, defaultValue);
		} else {
			return defaultValue;
		}
	}

	/// <summary>
	/// Enumerates the top-level entries of the shared static config, not per-instance data; leaf
	/// values come back as strings.
	/// </summary>
	public IEnumerator<KeyValuePair<string, object>> GetEnumerator() {
		return cfg.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}

	public static IEnumerator DownloadConfig() {
		// Returning early when no URL template is configured leaves the loaded config untouched
		// and skips the cache fallback as well.
		string configUrlTemplate = Get<string> ("Config.WebUrlTemplateAndroid", null);

		if (configUrlTemplate == null) {
			yield break;
		}

		Debug.Log(BuildVersion.BuildId());
		string buildId = BuildVersion.BuildId().Replace(".", "_");

		// Each URL replaces the {configFilename} placeholder and gets a random query value from
		// 10000 to 9999999; for a build id of "1.2.3" the first file name becomes
		// Config_1_2_3.json.
		string buildSpecificConfigUrl = configUrlTemplate.Replace("{configFilename}", "Config_" + buildId + ".json") + "?t=" + UnityEngine.Random.Range(10000, 10000000).ToString() ;
		string defaultConfigUrl = configUrlTemplate.Replace("{configFilename}", "Config.json") + "?t=" + UnityEngine.Random.Range(10000, 10000000).ToString() ;
		string[] configUrls = new string[]{buildSpecificConfigUrl, defaultConfigUrl};

		// Timeout in seconds for each URL, read from the nested Config section; it is 15 seconds
		// when absent.
		float timeout = Get<float> ("Config.WebTimeout", 15f);

		bool recievedConfig = false;
		WWW configWebRequest = null;
		foreach(string configUrl in configUrls) {
			float timer = timeout;
			configWebRequest = new WWW(configUrl);
			// The timer counts down by frame time while the request runs, yielding one frame per
			// pass, so the wait ends when the download completes or when the budget goes negative.
			while (!configWebRequest.isDone) {
				timer -= Time.deltaTime;
				if (timer < 0f) {
					break;
				} 
				yield return null;
			} 
						
			// A negative timer marks a timeout; otherwise a finished request either reports an
			// error or counts as received. Receiving stops the loop, so the shared Config.json is
			// fetched only when the build-specific file fails.
			if (timer < 0f) {
				Logger.Log(string.Format("[Config] Timed out fetching [{0}]", configUrl));
			} else if (configWebRequest.error != null) {
				Logger.Log(string.Format("[Config] Config file loading error [{0}] - {1}", configUrl, configWebRequest.error));
			} else {
				recievedConfig = true;
			}
			if (recievedConfig) {
				break;
			}
		}

		if (recievedConfig && configWebRequest.error == null) {
			Logger.Log("[Config] Merging in config file. [" + configWebRequest.url + "]");
			Logger.Log(configWebRequest.text);
			// Merge first, then cache the raw text, so the cache file holds exactly the last
			// downloaded JSON for this build id.
			UpdateConfig(configWebRequest.text);
			CacheConfig(configWebRequest.text);
		} else {
			Logger.Log("[Config] No config loaded from the web.");
			LoadCachedConfig();
		}
	}

	/// <summary>
	/// Reads the per-build cache file written by CacheConfig from the persistent data folder. A
	/// missing or unreadable file, and any error from parsing or merging, is caught here and
	/// reported to the console, and the current config stays as it is.
	/// </summary>
	static void LoadCachedConfig() {
		string filename = string.Format("CachedConfig{0}.json", BuildVersion.BuildId());
		string filePath = string.Format("{0}/{1}", Application.persistentDataPath, filename);
         
		try
		{
			using (StreamReader sr = new StreamReader(filePath))
			{
				String combinedJsonConfig = sr.ReadToEnd();
				UpdateConfig (combinedJsonConfig);
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("The file could not be read:");
			Console.WriteLine(e.Message);
		}
	
	}

	/// <summary>
	/// Overwrites the per-build cache file with the raw downloaded text; the build id is in the
	/// file name, so each build keeps its own cache.
	/// </summary>
	static void CacheConfig(string jsonData) {
		string filename = string.Format("CachedConfig{0}.json", BuildVersion.BuildId());
		string filePath = string.Format("{0}/{1}", Application.persistentDataPath, filename);
		using (StreamWriter outputFile = new StreamWriter(filePath)) {
			outputFile.Write(jsonData);
		}
	}

	/// <summary>
	/// Parses the text into a fresh Config and merges its top-level keys over the loaded one; if
	/// Initialize loaded nothing, the parsed result is dropped.
	/// </summary>
	static void UpdateConfig(string jsonData) {
		JSONNode node = JSON.Parse (jsonData);
		Config newCfg = new Config(node as JSONClass);
		if (cfg != null) {
			cfg.ApplyUpdatedConfig(newCfg);
		}
	}
}

public class Config : IEnumerable<KeyValuePair<string, object>> {

	/// <summary>
	/// Element types that Get accepts; for an array request such as int[], the element type is
	/// checked instead.
	/// </summary>
	private static Type[] allowedTypes = new Type[] { 
		typeof(int),
		typeof(float),
		typeof(bool),
		typeof(string),
		typeof(Config)
	};

	/// <summary>
	/// Maps each top-level key to a nested Config, an object[] for arrays, or the raw JSONData
	/// leaf, as built by ParseJsonNode.
	/// </summary>
	private Dictionary<string, object> mConfigDictionary = new Dictionary<string, object>();
	/// <summary>
	/// Memo of finished lookups by full dotted key, including defaults returned for missing keys.
	/// </summary>
	private Dictionary<string, object> mConfigCache = new Dictionary<string, object>();

	/// <summary>
	/// Builds the tree recursively: every child of the JSON object goes through ParseJsonNode.
	/// </summary>
	public Config(JSONClass jsonData) {
		foreach (KeyValuePair<string, JSONNode> kvp in jsonData.ChildsKvp) {
			mConfigDictionary[kvp.Key] = ParseJsonNode(kvp.Value);
		}
	}

	/// <summary>
	/// Loads through Resources, so the path is relative to a Resources folder; a missing asset logs
	/// an error and yields null.
	/// </summary>
	public static Config Load(string configPath) {
		TextAsset ta = Resources.Load(configPath) as TextAsset;
		if (ta) {
			Logger.Log ("Found config file at path " + configPath);
			return Load(ta);
		} else {
			Logger.Err ("Could not load config file at path " + configPath);
			return null;
		}
	}

	public static Config Load(TextAsset configText) {
		if (configText == null) {
			return null;
		}
		JSONNode node = JSON.Parse (configText.text);
		return new Config(node as JSONClass);
	}

	/// <summary>
	/// The first answer for a key is memoized whatever T or default it was asked with. A later call
	/// with another default gets the first result, and a later call with another T fails the cast.
	/// Type checking happens only on the first call for a key.
	/// </summary>
	public T Get<T>(string key, T defaultValue = default(T)) {
		if (mConfigCache.ContainsKey (key)) {
			return (T)mConfigCache [key];
		}

		Type dataType = typeof(T).GetElementType ();
		if (dataType == null) {
			dataType = typeof(T);
		}
		if (!allowedTypes.Contains (dataType)) {
			throw new InvalidCastException ("Config only supports int, float, bool, double, string, or Config values");
		}

		T value = _Get<T> (key, defaultValue);

		mConfigCache.Add (key, value);

		return value;
	}

	/// <summary>
	/// Walks one dotted segment per call. For "Config.WebTimeout", dotIndex is 6, nextKey is
	/// "Config" and remaining is "WebTimeout", so the nested Config under "Config" resolves the
	/// rest. A key starting with a dot is looked up whole, and a missing segment at any level gives
	/// the default.
	/// </summary>
	public T _Get<T>(string key, T defaultValue) {

		int dotIndex = key.IndexOf ('.');

		string nextKey = key;
		string remaining = null;
		if (dotIndex > 0) {
			nextKey = key.Substring (0, dotIndex);
			remaining = key.Substring (dotIndex).TrimStart (new char[] { '.' });
		}

		if (!string.IsNullOrEmpty(remaining)) {
			if (mConfigDictionary.ContainsKey(nextKey)) {
				Config c = mConfigDictionary [nextKey] as Config;
				return c._Get (remaining, defaultValue);
			}
		} else {
			if (mConfigDictionary.ContainsKey(nextKey)) {
				object v = mConfigDictionary [nextKey];
				// Leaf values are parsed to T on each uncached lookup. A parse failure inside
				// ConvertJsonData returns the default rather than throwing, and a failed cast of
				// its result is logged and falls through to the default.
				if (v is JSONData) {
					try {
						return (T)ConvertJsonData(typeof(T), v as JSONData, defaultValue);
					} catch (Exception) {
						Logger.Err ("Could not cast key to Value: " + key);
					}

				} else if (v is object[]) {
					Type dataType = typeof(T).GetElementType ();
					if (dataType != null) {
						object[] arr = mConfigDictionary [nextKey] as object[];

						Type elementType = typeof(T).GetElementType ();
						Array arrayClass = Array.CreateInstance (elementType, arr.Length);
						for(int i=0;i<arr.Length;i++) {
							object element = arr [i];
							if (element is JSONData) {
								arrayClass.SetValue (ConvertJsonData (dataType, element as JSONData, defaultValue), i);
							} else {
								arrayClass.SetValue (element, i);
							}
						}
						try {
							return (T)(object)arrayClass;
						} catch (Exception ) {
							Logger.Err ("Could not cast key to Array: " + key);
						}
					} else {
						Logger.Err ("Requested item is array. Cannot cast away array qualifier.");
					}

				} else {
					try {
						return (T)mConfigDictionary[nextKey];
					} catch (Exception) {
						Logger.Err ("Could not cast key to Config: " + key);
					}
				}
			} 
		}

		return defaultValue;
	}

	/// <summary>
	/// Parses numbers with the invariant culture so "1.5" reads the same on every device. Float and
	/// double also accept surrounding spaces, bool accepts only true or false in any letter case,
	/// and any other type yields null.
	/// </summary>
	private object ConvertJsonData(Type type, JSONData data, object defaultValue) {
		if (type == typeof(int)) {
			int i = 0;
			if (Int32.TryParse (data.Value, NumberStyles.Integer | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i)) {
				return i;
			} else {
				return defaultValue;
			}
		} else if (type == typeof(float)) {
			float f = 0f;
			if (float.TryParse (data.Value, NumberStyles.Float | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out f)) {
				return f;
			} else {
				return defaultValue;
			}
		} else if (type == typeof(double)) {
			double d = 0;
			if (double.TryParse (data.Value, NumberStyles.Float | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out d)) {
				return d;
			} else {
				return defaultValue;
			}
		} else if (type == typeof(bool)) {
			bool b;
			if (bool.TryParse (data.Value, out b)) {
				return b;
			} else {
				return defaultValue;
			}
		} else if (type == typeof(string)) {
			return data.Value;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Mirrors the JSON tree: objects become Config, arrays become object[] with each element
	/// parsed the same way, leaf values stay JSONData for parsing on lookup, and anything else
	/// becomes null.
	/// </summary>
	private object ParseJsonNode(JSONNode node) {
		if (node is JSONClass) {
			return new Config(node as JSONClass);
		} else if (node is JSONArray) {
			JSONArray array = (node as JSONArray);
			object[] o = new object[array.Count];
			for (int i = 0; i < array.Count; i++) {
				JSONNode child = array [i];
				o [i] = ParseJsonNode (child);
			}
			return o;
		} else if (node is JSONData) {
			return node;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Merges only top-level keys. A key in the update replaces the whole value, so an incoming
	/// "Config" object replaces every nested entry under "Config", including ones the update omits.
	/// </summary>
	public void ApplyUpdatedConfig(Config cfg) {
		foreach (KeyValuePair<string, object> kvp in cfg.mConfigDictionary) {
			if (mConfigDictionary.ContainsKey (kvp.Key)) {
				mConfigDictionary [kvp.Key] = kvp.Value;
			} else {
				mConfigDictionary.Add(kvp.Key, kvp.Value);
			}
		}
	}

	/// <summary>
	/// Leaf values are unwrapped to their string text; nested Config objects and arrays are yielded
	/// as stored.
	/// </summary>
	public IEnumerator<KeyValuePair<string, object>> GetEnumerator() {
		foreach (KeyValuePair<string, object> kvp in mConfigDictionary) {
			if (kvp.Value is JSONData) {
				JSONData jd = (JSONData)kvp.Value;
				yield return new KeyValuePair<string, object> (kvp.Key, jd.Value);
			} else {
				yield return new KeyValuePair<string, object> (kvp.Key, kvp.Value);
			}

		}
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}

}
