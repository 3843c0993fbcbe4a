using System.Collections.Generic;
using Cydalor.Core.Async;

namespace Cydalor.Core.UserSettings {
	/// <summary>
	/// One settings store: loads and stores its settings as strings.
	/// </summary>
	public interface IUserSettingsDriver {
		Task<Dictionary<string, string>> Load();
		Task Store(Dictionary<string, string> settings);
		void ClearKey(string key);
		void ClearAll();
	}
}
