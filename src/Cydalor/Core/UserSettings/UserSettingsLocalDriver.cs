/*
 * Keeps one store's settings as a string map in memory and persists the whole map as a single JSON
 * string in PlayerPrefs under driverKey plus "__appSettings".
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Cydalor.Core.Async;

namespace Cydalor.Core.UserSettings {
	public class UserSettingsLocalDriver : IUserSettingsDriver {

		private readonly string _settingsStoreKey;

		private Dictionary<string, string> _localSettingsCache = new Dictionary<string, string>();

		public UserSettingsLocalDriver(string driverKey) {
			_settingsStoreKey = driverKey + "__appSettings";
		}

		/// <summary>
		/// Replaces the in-memory map with what PlayerPrefs holds, discarding unsaved in-memory
		/// edits; a null result becomes an empty map so later merges have a target.
		/// </summary>
		public Task<Dictionary<string, string>> Load() {
			string fileContents = UnityEngine.PlayerPrefs.GetString(_settingsStoreKey);
			_localSettingsCache = JsonConvert.DeserializeObject<Dictionary<string, string>>(fileContents);

			if (_localSettingsCache == null){
				_localSettingsCache = new Dictionary<string, string>();
			}
			return Task.FromResult(_localSettingsCache);
		}

		/// <summary>
		/// Entries are copied into the cache before this returns, so the caller may clear its
		/// dictionary right after.
		/// </summary>
		public Task Store(Dictionary<string, string> settings) {
			foreach (KeyValuePair<string, string> kvp in settings){
				_localSettingsCache[kvp.Key] = kvp.Value;
			}
			SaveSettingsCacheToDisk();
			return Task.FromResult();
		}

		/// <summary>
		/// Only the in-memory map changes; the removal reaches PlayerPrefs on the next Store.
		/// </summary>
		public void ClearKey(string key) {
			_localSettingsCache.Remove(key);
		}

		/// <summary>
		/// PlayerPrefs.DeleteAll wipes every PlayerPrefs entry, including other drivers' stores.
		/// </summary>
		public void ClearAll() {
			_localSettingsCache.Clear();
			UnityEngine.PlayerPrefs.DeleteAll();
		}

		private void SaveSettingsCacheToDisk(){		
			string writeSerialized = JsonConvert.SerializeObject(_localSettingsCache);
			UnityEngine.PlayerPrefs.SetString(_settingsStoreKey, writeSerialized);
			UnityEngine.PlayerPrefs.Save();
		}

	}
}
