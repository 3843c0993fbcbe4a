// Stand-in for Google Mobile Ads (AdMob, an ad network): plain. An interstitial loads a moment of
// game time after LoadAd and raises OnAdLoaded; Show prints one line, and a moment later the ad is
// closed (OnAdClosed). Only the members the game's code names.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class CustomNativeEventArgs : EventArgs
	{
	}

	public static class MobileAds
	{
		public static void Initialize(string appId)
		{
		}
	}

	public class InterstitialAd
	{
		private bool mLoading;
		private bool mLoaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
			if (mLoading || mLoaded)
				return;
			mLoading = true;
			AdStandInClock.After(AdStandInClock.Moment, () =>
			{
				mLoading = false;
				mLoaded = true;
				if (OnAdLoaded != null)
					OnAdLoaded(this, EventArgs.Empty);
			});
		}

		public bool IsLoaded()
		{
			return mLoaded;
		}

		public void Show()
		{
			if (!mLoaded)
			{
				Console.WriteLine("[Ad] AdMob interstitial not loaded");
				return;
			}
			mLoaded = false;
			Console.WriteLine("[Ad] AdMob interstitial shown");
			AdStandInClock.After(AdStandInClock.Moment, () =>
			{
				Console.WriteLine("[Ad] AdMob interstitial closed");
				if (OnAdClosed != null)
					OnAdClosed(this, EventArgs.Empty);
			});
		}
	}
}
