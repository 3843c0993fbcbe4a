using System.Collections.Generic;

namespace Cydalor.Core.Ads
{
	/// <summary>
	/// A show request AdManager tracks by its token until the provider closes it or reports it
	/// unavailable.
	/// </summary>
	public class AdRequest
	{
		public string requestToken;
		public string adType;
		public AdManager.AdDisplayedDelegate adDisplayed;
		public AdManager.AdClosedDelegate adClosed;
		public AdManager.AdUnavailableDelegate adUnavailable;
		public AdManager.AdRewardReceived adRewardReceived;
		public Dictionary<string, object> requestParams;
	}

	/// <summary>
	/// A preload request AdManager tracks by its token until the provider answers.
	/// </summary>
	public class AdPreloadRequest
	{
		public string preloadRequestToken;
		public Dictionary<string, object> requestParams;
		public AdManager.AdPreloadCompletedDelegate preloadComplete;
		public AdManager.AdPreloadFailedDelegate preloadFailed;
	}
}
