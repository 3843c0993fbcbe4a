namespace Cydalor.Core.Ads
{
	/// <summary>
	/// The placements AdinCubeAdProvider keeps a status for.
	/// </summary>
	public enum AdType
	{
		BootAd,
		Interstitial,
		Continue
	}

	/// <summary>
	/// Where one AdinCube placement stands.
	/// </summary>
	public enum AdStatus
	{
		NotReady,
		Ready,
		Showing,
		Closed,
		Failed
	}
}
