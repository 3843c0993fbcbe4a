namespace Cydalor.Core.Ads
{
	/// <summary>
	/// The ad placements; AdManager and the providers pass them around by name (ToString).
	/// </summary>
	public enum AdTypes
	{
		Boot,
		Interstitial,
		RewardVideo,
		ContinueGame
	}
}
