/*
 * Static entry point over one UserSettingsManager component on a GameObject that survives scene
 * loads. Load creates that component once and reinitializes it with immediate saving to the
 * default "Remote" store. It then loads stored values and fires LoadComplete once before clearing
 * it. Every other member uses the manager, so Load must run first.
 */
using Cydalor.Core.Async;
using Cydalor.Core.UserSettings;
using System;
using UnityEngine;

public class PlayerConfig {

	private static UserSettingsManager _userSettingsManager;

	private static Type[] allowedTypes = new Type[] { 
		typeof(int),
		typeof(float),
		typeof(bool),
		typeof(double),
		typeof(string),
		typeof(long)
	};

	public static Action LoadComplete;

	public static void Load() {
		Debug.Log("LOADING PLAYER CONFIG");
		UserSettingsConfig config = new UserSettingsConfig();
		config.SaveImmediatelyByDefault = true;

		if (_userSettingsManager == null) {
			GameObject managerObject = new GameObject("UserSettingsManager");
			GameObject.DontDestroyOnLoad(managerObject);
			_userSettingsManager = managerObject.AddComponent<UserSettingsManager>();
		}
		_userSettingsManager.UserSettingsInit(config);
		// LoadComplete is cleared after it fires, so listeners must subscribe again before the
		// next Load.
		_userSettingsManager.Load(ConflictResolutionPolicy.TakeNewest).Then (() => {
			if (LoadComplete != null) {
				LoadComplete.Invoke();
				LoadComplete = null;
			}
		});
	}
		
	public static bool IsSet(string key) {
		return _userSettingsManager.HasKey(key);
	}

	public static T Get<T>(string key, T defaultValue = default(T)) {
		return _userSettingsManager.Get<T>(key, defaultValue);
	}

	public static void Set<T>(string key, T value) {
		_userSettingsManager.Set<T>(key, value);
	}

	public static void Unset(string key) {
		_userSettingsManager.ClearKey(key);
	}

	public static void Save() {
		_userSettingsManager.Save();
	}

	public static void Sync() {
		//STUBBED
	}

	public static void ClearAll() {
		_userSettingsManager.ClearAll();
	}
}
