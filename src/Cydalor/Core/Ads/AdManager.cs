/*
 * Routes ad preload and show requests from game code to registered provider objects and relays the
 * providers' results back to caller callbacks. Providers are registered by key and started
 * together by Init. Each later report is matched to its request through a GUID token kept in one
 * of two dictionaries. Provider events never run caller callbacks directly: they queue them on an
 * action queue that LateUpdate flushes, while failures found before a request is sent call the
 * callback at once. Reward ads share a few fields that can hold back the close callback until a
 * reward arrives or two seconds pass.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using Cydalor.Core.Async;

namespace Cydalor.Core.Ads {

    /// <summary>
    /// Because this class uses StartCoroutine and LateUpdate, SingletonBehaviour must derive from
    /// MonoBehaviour, which lets this single shared instance run coroutines and receive frame
    /// callbacks.
    /// </summary>
    public class AdManager : SingletonBehaviour<AdManager>
    {

        /// <summary>
        /// Show requests in flight, keyed by the GUID token handed to the provider. Entries leave
        /// on an unavailable or close event, not on a display or reward event.
        /// </summary>
        private Dictionary<string, AdRequest> mAdRequests = new Dictionary<string, AdRequest>();
        /// <summary>
        /// Preload requests in flight, keyed by their token. Entries leave when the provider
        /// reports either success or failure.
        /// </summary>
        private Dictionary<string, AdPreloadRequest> mAdPreloadRequests = new Dictionary<string, AdPreloadRequest>();

        /// <summary>
        /// Init reports counted across providers. Init completes once succeeded plus failed reaches
        /// the number of registered providers.
        /// </summary>
        private int providersSucceeded = 0;
        private int providersFailed = 0;
        private Dictionary<string, AdProvider> mAdProviders = new Dictionary<string, AdProvider>();
        /// <summary>
        /// Provider keys in registration order, kept in step with mAdProviders by register and
        /// unregister.
        /// </summary>
        private List<string> mProviderKeyPriorities = new List<string>();

        private Dictionary<string, int> currentAdProviderIndex = new Dictionary<string, int>();
        /// <summary>
        /// Number of closed ads per ad type string, incremented at the end of OnAdClosed.
        /// </summary>
        private Dictionary<string, int> currentAdProviderDisplayCount = new Dictionary<string, int>();

        /// <summary>
        /// Keyed by ad type string rather than provider key. OnAdUnavailable shows how the stored
        /// value evolves.
        /// </summary>
        private Dictionary<string, int> providerFailureCount = new Dictionary<string, int>();

        /// <summary>
        /// Kept because the init outcome is decided later, inside ProviderCompletedInit or
        /// ProviderFailedInit, after Init has returned.
        /// </summary>
        private AdProviderInitializedDelegate initSucceededCallback;
        private AdProviderInitializeFailedDelegate initFailedCallback;
        /// <summary>
        /// Gates PreloadAd, IsPreloaded and ShowAd. It becomes true only when at least one provider
        /// initialized and a success callback was supplied.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// isReward, rewardReceived and deferredCloseEvent are single fields, not per request, so
        /// they describe the most recent ShowAd. ShowAd sets isReward and, for reward types, clears
        /// rewardReceived.
        /// </summary>
        private bool isReward = false;
        private bool rewardReceived = false;
        /// <summary>
        /// Handle of the running DeferredCloseEvt coroutine, or null when no close is held back.
        /// OnAdRewardReceived uses it to stop the wait early.
        /// </summary>
        private Coroutine deferredCloseEvent;

        /// <summary>
        /// Holds caller callbacks raised by provider events until LateUpdate flushes them.
        /// </summary>
        private ActionQueue mActionQueue = new ActionQueue();

        /// <summary>
        /// rewardReceived and rewardParams carry the provider's reported values, or true and the
        /// reward's parameters when a reward ends a deferred close.
        /// </summary>
        public delegate void AdClosedDelegate(bool rewardReceived, Dictionary<string, System.Object> rewardParams);
        public delegate void AdDisplayedDelegate();
        public delegate void AdUnavailableDelegate();
        public delegate void AdPreloadCompletedDelegate();
        public delegate void AdPreloadFailedDelegate();
        public delegate void AdProviderInitializedDelegate();
        public delegate void AdProviderInitializeFailedDelegate();
        public delegate void AdRewardReceived(Dictionary<string, object> rewardParams);

        /// <summary>
        /// Attaches the init handlers to each provider and starts it. The outcome arrives later
        /// through ProviderCompletedInit or ProviderFailedInit, possibly during provider.Init
        /// itself if a provider reports at once. With no providers, the failure delegate is called
        /// directly and the success callback never runs.
        /// </summary>
        public void Init(
            AdProviderInitializedDelegate initSucceededDelegate,
            AdProviderInitializeFailedDelegate initFailedDelegate
            ) {
            Logger.Log("Initializing ad providers");
            this.initSucceededCallback = initSucceededDelegate;
            this.initFailedCallback = initFailedDelegate;
            if (mAdProviders.Values.Count <= 0)
            {
                initFailedDelegate();
                return;
            }

            foreach (AdProvider provider in mAdProviders.Values)
            {
                Logger.Log("Initializing provider: " + provider.GetType());
                // Both handlers come off again on whichever report arrives first. A second report
                // from the same provider then hits only the no-op default and is not counted.
                provider.initCompleteDelegate += ProviderCompletedInit;
                provider.initFailedDelegate += ProviderFailedInit;
                provider.Init();
            }
        }

        /// <summary>
        /// Counts a success and, once all providers have reported, marks the manager initialized
        /// and fires the success callback. Example: with 3 providers reporting fail, ok, ok, the
        /// sum reaches 3 on the last report, which lands here with 2 of 3 succeeded.
        /// </summary>
        private void ProviderCompletedInit(AdProvider provider)
        {
            Logger.Log("Provider initialized successfully: " + provider.GetType());
            provider.initCompleteDelegate -= ProviderCompletedInit;
            provider.initFailedDelegate -= ProviderFailedInit;
            providersSucceeded++;
            if (providersSucceeded + providersFailed >= mAdProviders.Count)
            {
                // initialized is set only inside this null check, so without a success callback
                // the manager stays uninitialized.
                if (initSucceededCallback != null)
                {
                    initialized = true;
                    Logger.Log(String.Format("Finished initializing providers. {0} of {1} succeeded.", providersSucceeded, mAdProviders.Count));
                    initSucceededCallback();
                }
            }
        }

        /// <summary>
        /// Counts a failure. If this is the last report, success is still signalled when any
        /// provider succeeded, and the failure callback runs only when all failed. Example: 2
        /// providers reporting ok then fail give a sum of 2 with 1 succeeded, so the success path
        /// runs.
        /// </summary>
        private void ProviderFailedInit(AdProvider provider)
        {
            Logger.Log("Provider failed to initialize: " + provider.GetType());
            provider.initCompleteDelegate -= ProviderCompletedInit;
            provider.initFailedDelegate -= ProviderFailedInit;
            providersFailed++;
            if (providersSucceeded + providersFailed >= mAdProviders.Count)
            {
                Logger.Log(String.Format("Finished initializing providers. {0} of {1} succeeded.", providersSucceeded, mAdProviders.Count));
                if (providersSucceeded > 0)
                {
                    if (initSucceededCallback != null)
                    {
                        initialized = true;
                        initSucceededCallback();
                    }
                }
                else
                {
                    if (initFailedCallback != null)
                    {
                        initFailedCallback();
                    }
                }
            }
        }

        public bool IsProviderRegistered(string providerKey)
        {
            return mAdProviders.ContainsKey(providerKey);
        }

        /// <summary>
        /// Adds a provider under a unique key and subscribes the manager to its request events.
        /// Nothing happens when the Ads.Enabled config value is false (true when unset) or the key
        /// is already taken. Init starts only the providers registered when it is called.
        /// </summary>
        public void RegisterAdProvider(AdProvider provider, string providerKey)
        {
            bool isAdsEnabled = AppConfig.Get<bool>("Ads.Enabled", true);
            if (!isAdsEnabled) {
                Logger.Log("Registering provider " + providerKey + " failed because that provider is disabled.");
                return;
            }
            if (IsProviderRegistered(providerKey))
            {
                Logger.Err("Attempted to register more than one ad provider with the same key: " + providerKey);
                return;
            }
            // The provider learns its key here, replacing any earlier value.
            provider.ProviderKey = providerKey;
            mProviderKeyPriorities.Add(providerKey);
            mAdProviders.Add(providerKey, provider);
            provider.adDisplayedDelegate += OnAdDisplayed;
            provider.adUnavailableDelegate += OnAdUnavailable;
            provider.adClosedDelegate += OnAdClosed;
            provider.adRewardReceievedDelegate += OnAdRewardReceived;
            provider.adPreloadSucceededDelegate += OnAdPreloadRequestSucceeded;
            provider.adPreloadFailedDelegate += OnAdPreloadRequestFailed;
        }

        /// <summary>
        /// Detaches the request event handlers and drops the key from both collections. An unknown
        /// key only logs a warning.
        /// </summary>
        public void UnregisterAdProvider(string providerKey)
        {
            if (!IsProviderRegistered(providerKey)) {
                Logger.Warn(String.Format("Attempted to unregister ad provider that was not registered '{0}'", providerKey));
                return;
            }
            AdProvider provider = mAdProviders[providerKey];
            provider.adDisplayedDelegate -= OnAdDisplayed;
            provider.adUnavailableDelegate -= OnAdUnavailable;
            provider.adClosedDelegate -= OnAdClosed;
            provider.adRewardReceievedDelegate -= OnAdRewardReceived;
            provider.adPreloadSucceededDelegate -= OnAdPreloadRequestSucceeded;
            provider.adPreloadFailedDelegate -= OnAdPreloadRequestFailed;
            mProviderKeyPriorities.Remove(providerKey);
            mAdProviders.Remove(providerKey);
        }

        /// <summary>
        /// Returns the provider only when it is registered and its IsAvailable reports true;
        /// otherwise it returns null, so callers handle an unavailable provider like an absent one.
        /// </summary>
        public AdProvider GetAdProvider(string providerKey)
        {
            if (!IsProviderRegistered(providerKey))
            {
                Logger.Log("Ad provider not registered: " + providerKey);
                return null;
            }

            if (mAdProviders.Count <= 0) {
                return null;
            }

            if (!mAdProviders.ContainsKey(providerKey))
            {
                return null;
            }

            AdProvider provider = mAdProviders[providerKey];
            if (!provider.IsAvailable())
            {
                Logger.Log("Ad provider registered but is unavailable: " + providerKey);
                return null;
            }
            return mAdProviders[providerKey];
        }

        /// <summary>
        /// Enum forms pass the AdTypes name through ToString. The short forms pass null callbacks
        /// and parameters, so the preload result is only logged.
        /// </summary>
        public void PreloadAd(AdTypes adType)
        {
            PreloadAd(adType.ToString(), null, null, null);
        }

        public void PreloadAd(AdTypes adType, AdPreloadCompletedDelegate preloadComplete, AdPreloadFailedDelegate preloadFailed, Dictionary<string, System.Object> requestParams = null)
        {
            PreloadAd(adType.ToString(), preloadComplete, preloadFailed, requestParams);
        }

        public void PreloadAd(string adType)
        {
            PreloadAd(adType, null, null, null);
        }

        /// <summary>
        /// Sends a preload for one ad type to its mapped provider. Every check before the send
        /// calls preloadFailed synchronously rather than through the action queue. After the send,
        /// the result comes back through OnAdPreloadRequestSucceeded or OnAdPreloadRequestFailed,
        /// matched by token.
        /// </summary>
        public void PreloadAd(string adType, AdPreloadCompletedDelegate preloadComplete, AdPreloadFailedDelegate preloadFailed, Dictionary<string, System.Object> requestParams)
        {
            if (!initialized) {
                if (preloadFailed != null) {
                    preloadFailed();
                }
                return;
            }
            AdTypeConfig adTypeConfig = GetAdProviderConfig(adType);
            // The provider key comes from GetAdProviderConfig, and the preload fails when that key
            // has no registered provider.
            string providerKey = adTypeConfig.ProviderId;
            if (providerKey == null || !IsProviderRegistered(providerKey))
            {
                Logger.Err("Cannot preload ad of type: " + adType + " because that type is not mapped to a registered provider.");
                if (preloadFailed != null)
                {
                    preloadFailed();
                }
                return;
            }

            AdProvider provider = GetAdProvider(providerKey);
            // A registered provider that is unavailable fails the preload like a missing one.
            if (provider == null)
            {
                   Logger.Log("Cannot preload ad on provider " + providerKey + " because that provider is not registered.");
                if (preloadFailed != null)
                {
                    preloadFailed();
                }
                return;
            }

            Logger.Log(String.Format("Preloading ad: {0}", adType));
            // Adds the device identifier, which also lands in the caller's dictionary when one was
            // passed.
            requestParams = AddDefaultRequestParams(requestParams);

            AdPreloadRequest adPreloadRequest = new AdPreloadRequest();
            adPreloadRequest.preloadRequestToken = Guid.NewGuid().ToString();
            adPreloadRequest.requestParams = requestParams;
            adPreloadRequest.preloadComplete = preloadComplete;
            adPreloadRequest.preloadFailed = preloadFailed;
            // Stored before the provider call, so a provider that reports back during
            // HandleAdPreloadRequest still finds its token.
            mAdPreloadRequests [adPreloadRequest.preloadRequestToken] = adPreloadRequest;

            provider.HandleAdPreloadRequest(adPreloadRequest.preloadRequestToken, adType, requestParams);
        }

        public bool IsPreloaded(AdTypes adType) {
            return IsPreloaded(adType.ToString());
        }

        /// <summary>
        /// Returns false before init, for a type whose key is unregistered, or when the provider is
        /// unavailable. Otherwise it returns the provider's own answer for this type.
        /// </summary>
        public bool IsPreloaded(string adType) {
            if (!initialized) {
                return false;
            }
            AdTypeConfig adTypeConfig = GetAdProviderConfig(adType);
            string providerKey = adTypeConfig.ProviderId;
            if (providerKey == null || !IsProviderRegistered(providerKey))
            {
                return false;
            }

            AdProvider provider = GetAdProvider(providerKey);
            return provider != null && provider.IsPreloaded(adType);
        }

        /// <summary>
        /// Enum forms convert with ToString. The four-callback forms reach the full overload with
        /// no reward callback and null parameters.
        /// </summary>
        public void ShowAd(AdTypes adType, AdDisplayedDelegate adDisplayed, AdClosedDelegate adClosed, AdUnavailableDelegate adUnavailable)
        {
            ShowAd(adType.ToString(), adDisplayed, adClosed, adUnavailable, null);
        }

        public void ShowAd(AdTypes adType, AdDisplayedDelegate adDisplayed, AdClosedDelegate adClosed, AdUnavailableDelegate adUnavailable, AdRewardReceived adRewardReceived, Dictionary<string, System.Object> requestParams)
        {
            ShowAd(adType.ToString(), adDisplayed, adClosed, adUnavailable, adRewardReceived, requestParams);
        }

        public void ShowAd(string adType, AdDisplayedDelegate adDisplayed, AdClosedDelegate adClosed, AdUnavailableDelegate adUnavailable)
        {
            ShowAd(adType, adDisplayed, adClosed, adUnavailable, null);
        }

        public void ShowAd(string adType, AdDisplayedDelegate adDisplayed, AdClosedDelegate adClosed, AdUnavailableDelegate adUnavailable, Dictionary<string, System.Object> adParams)
        {
            ShowAd(adType, adDisplayed, adClosed, adUnavailable, null, adParams);
        }

        /// <summary>
        /// Full show path: any check that fails before the send calls adUnavailable synchronously.
        /// Otherwise it records an AdRequest under a fresh GUID and hands the token to the
        /// provider, whose later events are matched by that token.
        /// </summary>
        public void ShowAd(string adType, AdDisplayedDelegate adDisplayed, AdClosedDelegate adClosed, AdUnavailableDelegate adUnavailable, AdRewardReceived adRewardReceived, Dictionary<string, System.Object> requestParams)
        {
            if (!initialized) {
                if (adUnavailable != null) {
                    adUnavailable();
                }
                return;
            }
            AdTypeConfig adTypeConfig = GetAdProviderConfig(adType);
            string providerKey = adTypeConfig.ProviderId;
            Logger.Log(String.Format("Showing ad of type {0}", adType));
            if (providerKey == null || !IsProviderRegistered(providerKey))
            {
                Logger.Err("Cannot display ad of type: " + adType + " because that type is not mapped to a registered provider.");
                if (adUnavailable != null)
                {
                    adUnavailable();
                }
                return;
            }

            // A registered but unavailable provider also yields null here, failing the show as a
            // missing one would.
            AdProvider provider = GetAdProvider(providerKey);
            if (provider == null)
            {
                Logger.Log("Cannot show ad on provider " + providerKey + " because that provider is not registered.");
                if (adUnavailable != null)
                {
                    adUnavailable();
                }
                return;
            }

            requestParams = AddDefaultRequestParams(requestParams);

            // Example: AdTypes.RewardVideo or AdTypes.ContinueGame sets isReward and clears
            // rewardReceived, which arms the close deferral in OnAdClosed. Any other type clears
            // isReward and leaves rewardReceived as it was, which the close check then ignores.
            isReward = (adType == AdTypes.RewardVideo.ToString() || adType == AdTypes.ContinueGame.ToString()) ? true : false;
            if (isReward) {
                rewardReceived = false;
            }

            AdRequest adRequest = new AdRequest();
            adRequest.requestToken = Guid.NewGuid().ToString();
            adRequest.adType = adType;
            adRequest.adDisplayed = adDisplayed;
            adRequest.adClosed = adClosed;
            adRequest.adUnavailable = adUnavailable;
            adRequest.adRewardReceived = adRewardReceived;
            adRequest.requestParams = requestParams;

            // Stored before HandleAdRequest, so events the provider raises during that call still
            // find the request.
            mAdRequests[adRequest.requestToken] = adRequest;
            Logger.Log(String.Format("Making ad request: {0}", adType));
            provider.HandleAdRequest(adRequest.requestToken, adType, adRequest.requestParams);
        }

        /// <summary>
        /// Queues the display callback. The request stays registered because a close or unavailable
        /// event still follows.
        /// </summary>
        private void OnAdDisplayed(string requestToken)
        {
            AdRequest adRequest = GetAdRequest(requestToken);
            if (adRequest != null)
            {
                Logger.Log("OnAdDisplayed called for requestToken " + requestToken);
                if (adRequest.adDisplayed != null)
                {
                    mActionQueue.QueueAction(() =>
                    {
                        adRequest.adDisplayed();
                    });
                }
            }
            else
            {
                Logger.Log("OnAdDisplayed called for requestToken " + requestToken + " but that request token was not found.");
            }
        }

        /// <summary>
        /// Queues the unavailable callback and ends the request, so a later close for the same
        /// token only logs.
        /// </summary>
        private void OnAdUnavailable(string requestToken)
        {
            AdRequest adRequest = GetAdRequest(requestToken);
            if (adRequest != null)
            {
                Logger.Log("OnAdUnavailable called for requestToken " + requestToken);
                if (adRequest.adUnavailable != null)
                {
                    mActionQueue.QueueAction(() =>
                    {
                        adRequest.adUnavailable();
                    });
                }
                RemoveAdRequest(adRequest);

                // Trace: the first call reads 0 and adds 1 to get 1, which meets the limit of 1,
                // so 0 is stored; each call therefore leaves 0 stored.
                var failureCount = 0;
                if (providerFailureCount.ContainsKey(adRequest.adType)) {
                    failureCount = providerFailureCount[adRequest.adType];
                }

                //Increment
                failureCount = failureCount + 1;

                var failureLimit = 1;
                if (failureCount >= failureLimit) {
                    failureCount = 0;
                }

                //Store
                providerFailureCount[adRequest.adType] = failureCount;

            }
            else
            {
                Logger.Log("OnAdUnavailable called for requestToken " + requestToken + " but that request token was not found.");
            }
        }

        /// <summary>
        /// Ends a show request: queues adClosed with the provider's values, removes the request and
        /// bumps the per-type display count. For a reward ad whose reward has not arrived, it
        /// instead starts DeferredCloseEvt and returns, leaving the request registered so a late
        /// reward can still find it.
        /// </summary>
        private void OnAdClosed(string requestToken, bool adRewarded, Dictionary<string, object> rewardParams)
        {
            AdRequest adRequest = GetAdRequest(requestToken);
            if (adRequest != null)
            {
                if (isReward && !rewardReceived) {
                    Logger.Log("Deferring ad close event for token " + requestToken);
                    deferredCloseEvent = StartCoroutine(DeferredCloseEvt(requestToken, adRewarded, rewardParams));
                    return;
                }
                Logger.Log("OnAdClosed called for requestToken " + requestToken);
                if (adRequest.adClosed != null)
                {
                    mActionQueue.QueueAction(() =>
                    {
                        adRequest.adClosed(adRewarded, rewardParams);
                    });
                }
                RemoveAdRequest(adRequest);


                // Example: the second completed RewardVideo close reads 1 and stores 2.
                var displayCount = 0;
                if (currentAdProviderDisplayCount.ContainsKey(adRequest.adType)) {
                    displayCount = currentAdProviderDisplayCount[adRequest.adType];
                }

                //Increment
                displayCount = displayCount + 1;

                //Store
                currentAdProviderDisplayCount[adRequest.adType] = displayCount;


            }
            else
            {
                Logger.Log("OnAdClosed called for requestToken " + requestToken + " but that request token was not found.");
            }
        }
        /// <summary>
        /// Holds a reward ad's close for two seconds of scaled game time. It then marks the reward
        /// as received, so the re-entered OnAdClosed passes the deferral check and closes with the
        /// provider's original adRewarded value.
        /// </summary>
        IEnumerator DeferredCloseEvt (string requestToken, bool adRewarded, Dictionary<string, object> rewardParams) {
            yield return new WaitForSeconds(2.0f);
            // The handle is cleared before re-entering, so a reward arriving afterwards does not
            // try to stop a finished coroutine.
            deferredCloseEvent = null;
            rewardReceived = true;
            OnAdClosed(requestToken,adRewarded,rewardParams);
        }
        /// <summary>
        /// Queues the caller's reward callback and, for reward ads, unblocks or forces the close.
        /// </summary>
        private void OnAdRewardReceived(string requestToken, Dictionary<string, object> rewardParams)
        {
            AdRequest adRequest = GetAdRequest(requestToken);
            if (adRequest != null)
            {
                Logger.Log("OnAdRewardReceived called for requestToken " + requestToken);
                if (adRequest.adRewardReceived != null)
                {
                    mActionQueue.QueueAction(() =>
                    {
                        adRequest.adRewardReceived(rewardParams);
                    });
                }
                // A reward before the close lets that close go through at once. Only a reward
                // arriving during the deferral wait forces the close, using adRewarded true and the
                // reward's own parameters.
                if (isReward) {
                    rewardReceived = true;
                }
                if (isReward && deferredCloseEvent != null) {
                    StopCoroutine(deferredCloseEvent);
                    deferredCloseEvent = null;
                    // The request is still registered here because the deferred OnAdClosed
                    // returned before removing it.
                    OnAdClosed(requestToken,true,rewardParams);
                }
            }
            else
            {
                Logger.Log("OnAdRewardReceived called for requestToken " + requestToken + " but that request token was not found.");
            }
        }

        /// <summary>
        /// Queues the preload success callback and drops the preload request; the request leaves
        /// even when no callback was given.
        /// </summary>
        private void OnAdPreloadRequestSucceeded(string preloadRequestToken)
        {
            AdPreloadRequest preloadRequest = GetAdPreloadRequest(preloadRequestToken);
            if (preloadRequest != null)
            {
                Logger.Log("OnAdPreloadRequestSucceeded called for requestToken " + preloadRequestToken);
                if (preloadRequest.preloadComplete != null)
                {
                    mActionQueue.QueueAction(() =>
                        {
                            preloadRequest.preloadComplete();
                        });
                }
                RemoveAdPreloadRequest(preloadRequest);
            }
            else
            {
                Logger.Log("OnAdPreloadRequestSucceeded called for requestToken " + preloadRequestToken + " but that request token was not found.");
            }
        }

        /// <summary>
        /// Mirrors the success handler with the failure callback and likewise drops the request.
        /// </summary>
        private void OnAdPreloadRequestFailed(string preloadRequestToken)
        {
            AdPreloadRequest preloadRequest = GetAdPreloadRequest(preloadRequestToken);
            if (preloadRequest != null)
            {
                Logger.Log("OnAdPreloadRequestFailed called for requestToken " + preloadRequestToken);
                if (preloadRequest.preloadFailed != null)
                {
                    mActionQueue.QueueAction(() =>
                        {
                            preloadRequest.preloadFailed();
                        });
                }
                RemoveAdPreloadRequest(preloadRequest);
            }
            else
            {
                Logger.Log("OnAdPreloadRequestFailed called for requestToken " + preloadRequestToken + " but that request token was not found.");
            }
        }

        /// <summary>
        /// Null is tested first because Dictionary.ContainsKey throws ArgumentNullException on a
        /// null key. An unknown token logs an error and returns null, which each caller treats as a
        /// stale event.
        /// </summary>
        private AdRequest GetAdRequest(string requestToken)
        {
            // A provider may call back before any request has set its token.
            if (requestToken == null || !mAdRequests.ContainsKey(requestToken))
            {
                Logger.Err(String.Format("No ad request in progress for request token: {0}", requestToken));
                return null;
            }
            return mAdRequests[requestToken];
        }

        private void RemoveAdRequest(AdRequest request)
        {
            Logger.Log("Ad request finalized. Removing requestToken from active requests: " + request.requestToken);
            if (mAdRequests.ContainsKey(request.requestToken))
            {
                mAdRequests.Remove(request.requestToken);
            }
        }

        /// <summary>
        /// Same null-first test as GetAdRequest, for the preload dictionary.
        /// </summary>
        private AdPreloadRequest GetAdPreloadRequest(string preloadRequestToken)
        {
            if (preloadRequestToken == null || !mAdPreloadRequests.ContainsKey(preloadRequestToken))
            {
                Logger.Err(String.Format("No ad preload request in progress for preload request token: {0}", preloadRequestToken));
                return null;
            }
            return mAdPreloadRequests[preloadRequestToken];
        }

        private void RemoveAdPreloadRequest(AdPreloadRequest request)
        {
            Logger.Log("Ad preload request finalized. Removing requestToken from active preload requests: " + request.preloadRequestToken);
            mAdPreloadRequests.Remove(request.preloadRequestToken);
        }

        /// <summary>
        /// Runs the queued caller callbacks once per frame, after all Update calls, so ad callbacks
        /// reach game code at a fixed point in the frame rather than from inside a provider's
        /// event.
        /// </summary>
        private void LateUpdate()
        {
            mActionQueue.Flush();
        }

        /// <summary>
        /// Each type maps to one fixed provider key with a display count of 1. The type argument is
        /// not read, so all preloads and shows go to the same provider.
        /// </summary>
        private AdTypeConfig GetAdProviderConfig(string type)
        {
            AdTypeConfig adTypeConfig = new AdTypeConfig();
            adTypeConfig.ProviderId = "AdinCube";
            adTypeConfig.DisplayCount = 1;
            return adTypeConfig;
        }

        /// <summary>
        /// Reads per-type settings from the config path "Ads.Settings." plus the type, or null when
        /// absent.
        /// </summary>
        private Config GetAdSettings(string type)
        {
            return AppConfig.Get<Config>("Ads.Settings." + type, null);
        }

        /// <summary>
        /// Stores the device unique identifier under Uid, overwriting any caller value. A passed
        /// dictionary is changed in place and returned, and null yields a new one.
        /// </summary>
        private Dictionary<string, System.Object> AddDefaultRequestParams(Dictionary<string, System.Object> requestParams)
        {
            if (requestParams == null)
            {
                requestParams = new Dictionary<string, System.Object>();
            }
            requestParams["Uid"] = SystemInfo.deviceUniqueIdentifier;
            return requestParams;
        }

    }
}
