/*
 * Exception carrying only a message, which is passed to the base class.
 */
using System;

namespace Cydalor.Core.UserSettings {
	public class UserSettingsException : Exception {

		public UserSettingsException (string message) : base (message) {
		}
	}
}
