namespace Cydalor.Core.UserSettings {
	/// <summary>
	/// How Load should settle a key held by more than one store.
	/// </summary>
	public enum ConflictResolutionPolicy {
		TakeNewest
	}
}
