// Stand-in for the AdinCube SDK (an ad network): plain. Interstitial.Init and Rewarded.Fetch load an
// ad a moment of game time later and raise OnAdCached / OnAdFetched; Show raises OnAdShown at once and,
// a moment later, (rewarded: OnAdCompleted, then) OnAdHidden. Each step prints one line.
using System;

public static class AdinCube
{
	public static void SetAndroidAppKey(string key)
	{
	}

	public static class Interstitial
	{
		private static readonly AdinCubeSlot sSlot = new AdinCubeSlot("interstitial", false);

		public static void Init() { sSlot.Load(); }
		public static bool IsReady() { return sSlot.Ready; }
		public static void Show() { sSlot.Show(); }
	}

	public static class Rewarded
	{
		private static readonly AdinCubeSlot sSlot = new AdinCubeSlot("rewarded video", true);

		public static void Fetch() { sSlot.Load(); }
		public static bool IsReady() { return sSlot.Ready; }
		public static void Show() { sSlot.Show(); }
	}
}

public static class AdinCubeInterstitialEventManager
{
	public static event Action OnAdCached;
	public static event Action OnAdShown;
	public static event Action OnAdHidden;

	internal static void Raise(string what)
	{
		Action a = what == "loaded" ? OnAdCached : what == "shown" ? OnAdShown : what == "hidden" ? OnAdHidden : null;
		if (a != null)
			a();
	}
}

public static class AdinCubeRewardedEventManager
{
	public static event Action OnAdFetched;
	public static event Action OnAdShown;
	public static event Action OnAdCompleted;
	public static event Action OnAdHidden;

	internal static void Raise(string what)
	{
		Action a = what == "loaded" ? OnAdFetched : what == "shown" ? OnAdShown : what == "completed" ? OnAdCompleted : what == "hidden" ? OnAdHidden : null;
		if (a != null)
			a();
	}
}

/// <summary>One ad placement: loading, ready, showing.</summary>
internal class AdinCubeSlot
{
	private readonly string mName;
	private readonly bool mRewarded;
	private bool mLoading;

	public bool Ready { get; private set; }

	public AdinCubeSlot(string name, bool rewarded)
	{
		mName = name;
		mRewarded = rewarded;
	}

	private void Raise(string what)
	{
		if (mRewarded)
			AdinCubeRewardedEventManager.Raise(what);
		else
			AdinCubeInterstitialEventManager.Raise(what);
	}

	public void Load()
	{
		if (mLoading || Ready)
			return;
		mLoading = true;
		AdStandInClock.After(AdStandInClock.Moment, () =>
		{
			mLoading = false;
			Ready = true;
			Raise("loaded");
		});
	}

	public void Show()
	{
		if (!Ready)
		{
			Console.WriteLine("[Ad] " + mName + " not ready");
			return;
		}
		Ready = false;
		Console.WriteLine("[Ad] " + mName + " shown");
		Raise("shown");
		if (mRewarded)
		{
			AdStandInClock.After(AdStandInClock.Moment, () =>
			{
				Console.WriteLine("[Ad] " + mName + " completed");
				Raise("completed");
			});
		}
		// Queued after the completion, so it runs after it in the same frame even when that one fails.
		AdStandInClock.After(AdStandInClock.Moment, () =>
		{
			Console.WriteLine("[Ad] " + mName + " hidden");
			Raise("hidden");
		});
	}
}
