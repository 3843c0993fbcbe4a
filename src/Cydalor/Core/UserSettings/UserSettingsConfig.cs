/*
 * Plain data for where each user setting is stored and whether it saves at once; Settings keys are
 * regex patterns that UserSettingsManager matches against setting keys.
 */
using System.Collections.Generic;

namespace Cydalor.Core.UserSettings {
	public class SettingConfig {
		public string Store;
		public bool SaveImmediately;

		public override string ToString() {
			return string.Format("Store: {0} SaveImmediately: {1}", Store, SaveImmediately);
		}
	}

	public class UserSettingsConfig {
		public string DefaultSettingsStore = "Remote";
		public bool SaveImmediatelyByDefault;

		public Dictionary <string, SettingConfig> Settings;
	}
}
