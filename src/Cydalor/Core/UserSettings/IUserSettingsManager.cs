/*
 * Declares typed settings over the stores: initialized with a config, loaded under a conflict
 * policy, read and written by key, saved whole or per store, and cleared.
 */
using Cydalor.Core.Async;

namespace Cydalor.Core.UserSettings {
	/// <summary>
	/// Typed settings over the stores; see UserSettingsManager.
	/// </summary>
	public interface IUserSettingsManager {
		void UserSettingsInit(UserSettingsConfig config);
		Task Load(ConflictResolutionPolicy conflictResolutionPolicy);
		void Set<T>(string key, T value);
		T Get<T>(string key, T defaultValue);
		bool HasKey(string key);
		Task Save();
		Task SaveStore(string store);
		void ClearKey(string key);
		void ClearAll();
	}
}
