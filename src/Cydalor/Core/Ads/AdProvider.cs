/*
 * Defines the contract an ad network wrapper fulfils for AdManager: a subclass starts up in Init,
 * serves preload and show requests, then reports outcomes by invoking the public delegate fields
 * with the token it was handed. AdManager attaches its handlers to those fields on registration
 * and matches each report back to its request.
 */
using System;
using System.Collections.Generic;

namespace Cydalor.Core.Ads
{

    public abstract class AdProvider
    {

        /// <summary>
        /// Set by AdManager.RegisterAdProvider to the key the provider was registered under.
        /// </summary>
        public string ProviderKey;

        /// <summary>
        /// Each field starts as a no-op lambda, so invoking it needs no null check, and it stays
        /// non-null after AdManager removes its handlers with -=.
        /// </summary>
        public AdProviderInitComplete initCompleteDelegate = (AdProvider provider) => { };
        public AdProviderInitFailed initFailedDelegate = (AdProvider provider) => { };
        public AdProviderDisplayedDelegate adDisplayedDelegate = (String requestToken) => { };
        public AdProviderUnavailableDelegate adUnavailableDelegate = (String requestToken) => { };
        public AdProviderClosedDelegate adClosedDelegate = (String requestToken, bool adRewarded, Dictionary<string, System.Object> rewardParams) => { };
        public AdRewardReceivedDelegate adRewardReceievedDelegate = (String requestToken, Dictionary<string, System.Object> rewardParams) => { };
        public AdPreloadRequestSucceededDelegate adPreloadSucceededDelegate = (String requestToken) => { };
        public AdPreloadRequestFailedDelegate adPreloadFailedDelegate = (String requestToken) => { };

        public delegate void AdProviderInitComplete(AdProvider provider);
        public delegate void AdProviderInitFailed(AdProvider provider);
        public delegate void AdProviderDisplayedDelegate(String requestToken);
        public delegate void AdProviderUnavailableDelegate(String requestToken);
        public delegate void AdProviderClosedDelegate(String requestToken, bool adRewarded, Dictionary<string, System.Object> rewardParams);
        public delegate void AdProviderPreloadCompleteDelegate(String preloadRequestToken);
        public delegate void AdProviderPreloadFailedDelegate(String preloadRequestToken);
        public delegate void AdRewardReceivedDelegate(String requestToken, Dictionary<string, System.Object> rewardParams);
        public delegate void AdPreloadRequestSucceededDelegate(String requestToken);
        public delegate void AdPreloadRequestFailedDelegate(String requestToken);

        /// <summary>
        /// Should end by invoking initCompleteDelegate or initFailedDelegate with this provider;
        /// AdManager waits for one report from every provider.
        /// </summary>
        public abstract void Init();
        public abstract void HandleAdPreloadRequest(string preloadRequestToken, string adType, Dictionary<string, System.Object> adRequestParams);
        /// <summary>
        /// The token must come back unchanged in the displayed, unavailable, reward and closed
        /// events.
        /// </summary>
        public abstract void HandleAdRequest(string requestToken, string adType, Dictionary<string, System.Object> adRequestParams);

        /// <summary>
        /// Returning false makes AdManager.GetAdProvider return null, which fails preloads and
        /// shows.
        /// </summary>
        public virtual bool IsAvailable()
        {
            return true;
        }

        public virtual bool IsPreloaded(string adType) {
            return false;
        }
    }
}
