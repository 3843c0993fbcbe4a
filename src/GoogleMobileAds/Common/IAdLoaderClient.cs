using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Implemented once per platform. LoadAd returns nothing, so callers learn the outcome only
    /// through the two events.
    /// </summary>
    public interface IAdLoaderClient
    {
        /// <summary>
        /// Raised when a Native Ad is loaded successfully.
        /// Return type: <see cref="GoogleMobileAds.Api.CustomNativeEventArgs"/>
        /// </summary>
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// Raised when a NativeCustomTemplate ad fails to load.
        /// Return type: <see cref="GoogleMobileAds.Api.AdFailedToLoadEventArgs"/>
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Loads an ad. Calling LoadAd cancels any pending ad requests.
        /// A maximum of 1 simultaneous ad request is allowed per AdLoader.
        /// Request more ads from 2 AdLoader instances if needed.
        /// </summary>
        void LoadAd(AdRequest request);
    }
}
