/*
 * Holds every setting as a string in one session cache and routes each write to a named store
 * driver, picked by regex rules from UserSettingsConfig. Writes collect per store in
 * _unsavedSettings until SaveStore hands them to the driver. That happens at once when the matched
 * rule says so, or on Save, app pause and quit. UserSettingsInit must be called before any other
 * method, because it sets the config and creates the Local and Remote drivers and their pending
 * maps. Values are limited to a few primitive types, written with ToString and read back with
 * Convert.ChangeType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Cydalor.Core.Async;

namespace Cydalor.Core.UserSettings {
	public class UserSettingsManager : UnityEngine.MonoBehaviour, IUserSettingsManager {

		private static readonly Type[] _allowedTypes = new Type[] { 
			typeof (int),
			typeof (float),
			typeof (bool),
			typeof (double),
			typeof (string), 
			typeof (long)
		};

		// Congig for how this persistence layer should operate.
		private UserSettingsConfig _config;

		private SettingConfig _defaultSettingConfig;

		private Dictionary<string, IUserSettingsDriver> _drivers = new Dictionary<string, IUserSettingsDriver>();

		//Stores settings that have been loaded or set this session, otherwise return default.
		private Dictionary<string, string> _settingsCache = new Dictionary <string, string>();

		//Any changed settings that have not yet been saved.
		private Dictionary<string, Dictionary<string, string>> _unsavedSettings = new Dictionary <string,Dictionary<string, string>>();

		//Stores with a cleared key that has not yet been saved.
		private HashSet<string> _storesWithClearedKeys = new HashSet<string>();

		/// <summary>
		/// Calling this again replaces both drivers and their pending maps, dropping unsaved
		/// writes.
		/// </summary>
		public void UserSettingsInit (UserSettingsConfig config) {
			_config = config;
			_defaultSettingConfig = new SettingConfig {
				Store = _config.DefaultSettingsStore,
				SaveImmediately = _config.SaveImmediatelyByDefault
			};
			_drivers["Local"] = new UserSettingsLocalDriver("Local");
			_drivers["Remote"] = new UserSettingsLocalDriver("Remote");

			foreach (KeyValuePair<string, IUserSettingsDriver> pair in _drivers) {
				_unsavedSettings[pair.Key] = new Dictionary<string, string>();
			}
		}

		/// <summary>
		/// Loads every store and replaces the session cache with their union; when a key is in
		/// several stores, the result merged last wins. Entries set before loading finishes are
		/// lost when the cache is replaced.
		/// </summary>
		public Task Load(ConflictResolutionPolicy conflictResolutionPolicy) {
			List<Task<Dictionary<string, string>>> tasks = new List<Task<Dictionary<string, string>>>();
			foreach (KeyValuePair<string, IUserSettingsDriver> pair in _drivers) {
				tasks.Add(pair.Value.Load());
			}

			return Task.WhenAll(tasks).Then((results) => {
				UnityEngine.Debug.Log("All user settings load tasks completed.");
				Dictionary<string, string> newSettingsCache = new Dictionary<string, string>();
				foreach (Task<Dictionary<string, string>> result in results){
					Dictionary<string, string> driverSettings = result.Result;
					if (driverSettings != null){
						foreach (KeyValuePair<string, string> kvp in driverSettings) {
							newSettingsCache[kvp.Key] = kvp.Value;
						}
					}
				}
				_settingsCache = newSettingsCache;
			});
		}

		/// <summary>
		/// Serializing first means a disallowed type throws before anything changes. With no
		/// matching rule, the key goes to the default store; in PlayerConfig that is "Remote" with
		/// immediate saving, so Set("volume", 3) reaches PlayerPrefs at once.
		/// </summary>
		public void Set<T>(string key, T value) {
			SettingConfig sconfig = GetSettingConfig(key);
			string serialized = SerializeValue(value);

			_settingsCache[key] = serialized;

			string storeKey = sconfig.Store;
			if (!_drivers.ContainsKey(storeKey)) {
				throw new InvalidOperationException("Driver " + storeKey + " does not exist");
			}

			if (!_unsavedSettings.ContainsKey(storeKey)) {
				_unsavedSettings[storeKey] = new Dictionary<string, string>();
			}
			_unsavedSettings[storeKey][key] = serialized;

			if (sconfig.SaveImmediately) {
				SaveStore(storeKey);
			}
		}

		/// <summary>
		/// Only the session cache is read, so values are visible only after Load or Set; a stored
		/// "True" read as bool gives true.
		/// </summary>
		public T Get<T>(string key, T defaultValue) {
			if (_settingsCache.ContainsKey(key)) {
				string serialzedValue = _settingsCache[key];
				return DeserializeValue<T>(serialzedValue);
			}
			return defaultValue;
		}

		public bool HasKey(string key) {
			return _settingsCache.ContainsKey(key);
		}

		public Task Save() {
			List<Task> tasks = new List<Task>();
			foreach (KeyValuePair<string, IUserSettingsDriver> pair in _drivers) {
				tasks.Add(SaveStore(pair.Key));
			}
			return Task.WhenAll(tasks);
		}

		/// <summary>
		/// With no pending values, the write still happens when ClearKey flagged this store, so a
		/// removal alone reaches storage; the flag is checked only when there are no pending
		/// values. The pending map is cleared right after Store, which relies on the driver copying
		/// the entries, as UserSettingsLocalDriver does synchronously.
		/// </summary>
		public Task SaveStore(string store) {
			if (!_drivers.ContainsKey(store)) {
				throw new InvalidOperationException("No player settings driver registered for key " + store);
			} 

			Task storeTask = Task.FromResult();

			if (_unsavedSettings.ContainsKey(store)) {
				Dictionary<string, string> storeSettingsDirty = _unsavedSettings[store];
				if (storeSettingsDirty.Count > 0 || _storesWithClearedKeys.Remove(store)){
					IUserSettingsDriver driver = _drivers[store];
					storeTask = driver.Store(storeSettingsDirty);
					storeSettingsDirty.Clear();
				}
			}

			return storeTask;
		}

		/// <summary>
		/// Removes the key from every in-memory copy and flags every store, so its next SaveStore
		/// rewrites storage without the key.
		/// </summary>
		public void ClearKey(string key) {
			_settingsCache.Remove(key);

			foreach (KeyValuePair<string, IUserSettingsDriver> pair in _drivers) {
				pair.Value.ClearKey(key);
				_unsavedSettings [pair.Key].Remove (key);
				_storesWithClearedKeys.Add(pair.Key);
			}
		}

		/// <summary>
		/// Storage is wiped at once through the drivers, so no save is needed afterwards.
		/// </summary>
		public void ClearAll() {
			_settingsCache.Clear();
			foreach (KeyValuePair<string, IUserSettingsDriver> pair in _drivers) {
				pair.Value.ClearAll();
				_unsavedSettings[pair.Key].Clear();
			}
		}

		/// <summary>
		/// Unity calls this with true when the app goes to the background; pending writes are
		/// flushed then and on quit.
		/// </summary>
		private void OnApplicationPause(bool pauseState) {
			if (pauseState){
				Save();
			}
		}

		private void OnApplicationQuit() {
			Save();
		}

		/// <summary>
		/// Rules are tried in the dictionary's enumeration order and the first match wins. IsMatch
		/// is unanchored, so the pattern "vol" matches "audio.volume". With no match, the defaults
		/// built in UserSettingsInit apply.
		/// </summary>
		private SettingConfig GetSettingConfig(string key) {
			if (_config.Settings != null) {
				foreach (KeyValuePair<string, SettingConfig> pair in _config.Settings){
					string regexString = pair.Key;
					if (Regex.IsMatch(key, regexString)) {
						return pair.Value;
					}
				}
			}
			return _defaultSettingConfig;
		}

		private string SerializeValue<T>(T value) {
			if (!_allowedTypes.Contains (typeof (T))) {
				throw new InvalidCastException ("UserSettings only supports int, float, bool, double, long, or string values");
			}
			return value.ToString();
		}

		/// <summary>
		/// Convert.ChangeType parses with the current culture and throws when the stored text does
		/// not fit T.
		/// </summary>
		private T DeserializeValue<T>(string serializedValue) {
			if (!_allowedTypes.Contains (typeof (T))) {
				throw new InvalidCastException ("UserSettings only supports int, float, bool, double, long, or string values");
			}
			return (T) Convert.ChangeType(serializedValue, typeof(T));
		}
	}
}
