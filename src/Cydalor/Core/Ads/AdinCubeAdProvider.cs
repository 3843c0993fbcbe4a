/*
 * Connects the AdinCube SDK, plus Google Mobile Ads for the boot ad, to the AdProvider callbacks.
 * Init reads platform keys from AppConfig, subscribes to the SDK's static events and starts the
 * first interstitial and rewarded loads; until it succeeds, every request is refused. Preload and
 * show requests store their token per ad kind, and SDK events later report back with whichever
 * token was stored last. The Continue and RewardVideo types share one rewarded placement, one
 * token and one status entry.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;

/// <summary>
/// AdinCube implementation of the ad provider.
/// </summary>
namespace Cydalor.Core.Ads
{
	public class AdinCubeAdProvider : AdProvider
	{
		private const string adBoot = "Boot";
		private const string adInterstitial = "Interstitial";
		private const string adReward = "RewardVideo";
		private const string adContinue = "ContinueGame";

		private string tokenBoot;
		private string tokenInterstitial;
		private string tokenReward;
		/// <summary>
		/// Parameters of the most recent show request of any kind, handed back on reward and on
		/// close.
		/// </summary>
		private Dictionary<string, object> currentParams;

		private Config config;
		private InterstitialAd bootAd;
		private bool isInit = false;
		/// <summary>
		/// Set when a rewarded ad completes and reset before each rewarded show, so the close
		/// callback reports whether the reward was earned.
		/// </summary>
		private bool hasReward;

		/// <summary>
		/// Status per ad kind; the rewarded events write to the Continue entry.
		/// </summary>
		private readonly Dictionary<AdType, AdStatus> adStatus = new Dictionary<AdType, AdStatus>
		{
			{AdType.BootAd, AdStatus.NotReady},
			{AdType.Interstitial, AdStatus.NotReady},
			{AdType.Continue, AdStatus.NotReady},
		};

		#region AdProvider implementation

		public override void Init()
		{
			hasReward = false;

			string iOsKey = "Ads.Providers.AdinCube." + "iOS";
			string androidKey = "Ads.Providers.AdinCube." + "Android";
			// The iOS entry is the default, and only Android switches to the Android entry.
			string configKey = iOsKey;

			if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
				configKey = androidKey;

			config = AppConfig.Get<Config>(configKey);
			
			string key = config.Get<string>("KeyAdin", string.Empty);
			// Without an AdinCube key the init failure is reported and isInit stays false, so
			// later preload and show requests fail at once.
			if (string.IsNullOrEmpty(key))
			{
				UnityEngine.Debug.LogError("Could not get key in config for AdinCube");
				initFailedDelegate.Invoke(this);
				return;
			}

			UnityEngine.Debug.Log("Initialize AdinCube");
			AdinCube.SetAndroidAppKey(key);

			// Add Events
			AdinCubeInterstitialEventManager.OnAdCached += HandleInterstitialCached;
			AdinCubeInterstitialEventManager.OnAdHidden += HandleInterstitialClosed;
			AdinCubeInterstitialEventManager.OnAdShown += HandleInterstitialShown;

			AdinCubeRewardedEventManager.OnAdFetched += HandleRewardCached;
			AdinCubeRewardedEventManager.OnAdCompleted += HandleRewardCompleted;
			AdinCubeRewardedEventManager.OnAdHidden += HandleRewardClosed;
			AdinCubeRewardedEventManager.OnAdShown += HandleRewardShown;

			// Initialize Admob
			MobileAds.Initialize(config.Get<string>("KeyAdMob"));

			AdinCube.Interstitial.Init();
			AdinCube.Rewarded.Fetch();
			
			isInit = true;
			initCompleteDelegate.Invoke(this);
		}

		#endregion

		/// <summary>
		/// Removes the handlers that Init added to the SDK's static events.
		/// </summary>
		~AdinCubeAdProvider()
		{
			// Remove Events
			AdinCubeInterstitialEventManager.OnAdCached -= HandleInterstitialCached;
			AdinCubeInterstitialEventManager.OnAdHidden -= HandleInterstitialClosed;
			AdinCubeInterstitialEventManager.OnAdShown -= HandleInterstitialShown;

			AdinCubeRewardedEventManager.OnAdFetched -= HandleRewardCached;
			AdinCubeRewardedEventManager.OnAdCompleted -= HandleRewardCompleted;
			AdinCubeRewardedEventManager.OnAdHidden -= HandleRewardClosed;
			AdinCubeRewardedEventManager.OnAdShown -= HandleRewardShown;
		}

#region Callbacks

		private void HandleRewardCached()
		{
			adPreloadSucceededDelegate(tokenReward);
			adStatus[AdType.Continue] = AdStatus.Ready;
		}

		private void HandleRewardShown()
		{
			adDisplayedDelegate(tokenReward);
			adStatus[AdType.Continue] = AdStatus.Showing;
		}

		private void HandleRewardCompleted()
		{
			hasReward = true;
			adRewardReceievedDelegate(tokenReward, currentParams);
		}

		private void HandleRewardClosed()
		{
			adClosedDelegate(tokenReward, hasReward, currentParams);
			adStatus[AdType.Continue] = AdStatus.Closed;
		}

		private void HandleInterstitialCached()
		{
			adPreloadSucceededDelegate(tokenInterstitial);
			adStatus[AdType.Interstitial] = AdStatus.Ready;
		}

		private void HandleInterstitialShown()
		{
			adDisplayedDelegate(tokenInterstitial);
			adStatus[AdType.Interstitial] = AdStatus.Showing;
		}

		private void HandleInterstitialClosed()
		{
			// Interstitials never carry a reward, so their close always reports false.
			adClosedDelegate(tokenInterstitial, false, currentParams);
			adStatus[AdType.Interstitial] = AdStatus.Closed;
		}

		/// <summary>
		/// Each boot handler detaches itself from the current bootAd when it fires.
		/// </summary>
		private void HandleBootCached(object sender, EventArgs e)
		{
			if (bootAd != null)
				bootAd.OnAdLoaded -= HandleBootCached;

			adStatus[AdType.BootAd] = AdStatus.Ready;
			adPreloadSucceededDelegate(tokenBoot);
		}

		private void HandleBootCacheFail(object sender, AdFailedToLoadEventArgs adFailedToLoadEventArgs)
		{
			if (bootAd != null)
				bootAd.OnAdFailedToLoad -= HandleBootCacheFail;

			adStatus[AdType.BootAd] = AdStatus.Failed;
			adPreloadFailedDelegate(tokenBoot);
		}

		private void HandleBootClosed(object sender, EventArgs eventArgs)
		{
			if (bootAd != null)
				bootAd.OnAdClosed -= HandleBootClosed;

			adClosedDelegate(tokenBoot, false, currentParams);
			adStatus[AdType.BootAd] = AdStatus.Closed;
			// Asks AdManager to preload the boot ad again so one can be loaded for the next
			// request.
			SingletonBehaviour<AdManager>.Main.PreloadAd(AdTypes.Boot);
		}

#endregion

#region AdProvider implementation

		/// <summary>
		/// Refused at once if Init has not succeeded. For AdinCube formats, a ready ad succeeds
		/// immediately; otherwise a new load starts and the matching cached event reports success
		/// later with the stored token.
		/// </summary>
		public override void HandleAdPreloadRequest(string preloadRequestToken, string adType, Dictionary<string, object> adRequestParams)
		{
			if (!isInit)
			{
				adPreloadFailedDelegate(preloadRequestToken);
				return;
			}

			UnityEngine.Debug.LogFormat("Preload ad: {0}, token is {1}", adType, preloadRequestToken);
			switch (adType)
			{
				case adBoot:
					tokenBoot = preloadRequestToken;
					// Every boot preload replaces bootAd with a new Google InterstitialAd, using
					// the HouseAd unit id from config or an empty id if it is absent.
					bootAd = new InterstitialAd(this.config.Get<string>("HouseAd",string.Empty));
					bootAd.OnAdLoaded += HandleBootCached;
					bootAd.OnAdFailedToLoad += HandleBootCacheFail;
					bootAd.OnAdClosed += HandleBootClosed;
					bootAd.LoadAd(new GoogleMobileAds.Api.AdRequest.Builder().Build());
					break;
				case adInterstitial:
					tokenInterstitial = preloadRequestToken;
					if (AdinCube.Interstitial.IsReady())
					{
						adPreloadSucceededDelegate(preloadRequestToken);
					}
					else
					{
						AdinCube.Interstitial.Init();
					}
					break;
				// Continue and RewardVideo fall through to the same rewarded placement, so
				// preloading either one overwrites tokenReward.
				case adContinue:
				case adReward:
					tokenReward = preloadRequestToken;
					if (AdinCube.Rewarded.IsReady())
					{
						adPreloadSucceededDelegate(preloadRequestToken);
					}
					else
					{
						AdinCube.Rewarded.Fetch();
					}
					break;
				default:
					UnityEngine.Debug.LogErrorFormat("Cannot preload ad for {0}", adType);
					break;
			}
		}

		/// <summary>
		/// Refused when uninitialized or when the requested ad is not loaded. Otherwise the request
		/// token replaces the preload token, so the later display, reward and close callbacks carry
		/// it.
		/// </summary>
		public override void HandleAdRequest(string requestToken, string adType, Dictionary<string, object> adRequestParams)
		{
			if (!isInit)
			{
				adUnavailableDelegate(requestToken);
				return;
			}

			UnityEngine.Debug.LogFormat("Show ad: {0}, token is {1}", adType, requestToken);
			switch (adType)
			{
				case adBoot:
					UnityEngine.Debug.LogFormat("Current boot token is: {0}", tokenBoot);
					if (bootAd == null || !bootAd.IsLoaded())
					{
						adUnavailableDelegate(requestToken);
					}
					else
					{
						tokenBoot = requestToken;
						currentParams = adRequestParams;
						bootAd.Show();
						// No shown handler is attached to the Google boot ad, so display is
						// reported right after Show.
						adDisplayedDelegate(tokenBoot);
					}
					break;
				case adInterstitial:
					UnityEngine.Debug.LogFormat("Current interstitial token is: {0}", tokenInterstitial);
					if (!AdinCube.Interstitial.IsReady())
					{
						adUnavailableDelegate(requestToken);
						break;
					}
					tokenInterstitial = requestToken;
					currentParams = adRequestParams;
					AdinCube.Interstitial.Show();
					break;
				case adContinue:
				case adReward:
					UnityEngine.Debug.LogFormat("Current continue token is: {0}", tokenReward);
					if (!AdinCube.Rewarded.IsReady())
					{
						adUnavailableDelegate(requestToken);
						break;
					}
					tokenReward = requestToken;
					currentParams = adRequestParams;
					hasReward = false;
					AdinCube.Rewarded.Show();
					break;
				default:
					UnityEngine.Debug.LogErrorFormat("Cannot show ad for {0}", adType);
					break;
			}
		}

		/// <summary>
		/// Boot counts as preloaded only when a boot ad exists and has loaded; unknown types return
		/// false.
		/// </summary>
		public override bool IsPreloaded(string adType)
		{
			switch (adType)
			{
				case adBoot:
					return bootAd != null && bootAd.IsLoaded();
				case adInterstitial:
					return AdinCube.Interstitial.IsReady();
				case adContinue:
				case adReward:
					return AdinCube.Rewarded.IsReady();
			}
			return false;
		}
#endregion
	}
}
